/*
 * Chooses which placement routine handles a batch of cards from the card count and the game
 * settings, then forwards the cards and returns that routine's result.
 */
using System.Collections.Generic;
using UnityEngine;
public class AI_Module {
	
	private const int FULL_HAND = 13;
	private const int FIRST_CARD = 5;
	private const int STEP_P_CARD = 3;
	private const int STEP_O_CARD = 1;
	
	enum GameType {
		UNDEFINED = 0,
		CLASSIC = 1,
		PINEAPPLE_FIRST = 2,
		PINEAPPLE_SECOND = 3
	}
		
	private AI_Classic aiClassic;
	private AI_Pineapple aiPineapple;
	
	public AI_Module() {
		aiClassic = new AI_Classic();
		aiPineapple = new AI_Pineapple();
	}
	
	public List<Card> toPlaceCard(int step, GameSettings gameSettings, List<Card> settedCards, List<Card> toPlaceCards)
    {
        // Thirteen or more cards form a full hand and always go to the classic placer, whatever
        // the settings.
        if (toPlaceCards.Count >= FULL_HAND)
            return this.toPlaceCard(AI_Module.GameType.CLASSIC, 0, 0, settedCards, toPlaceCards);
        if (gameSettings.CountOfIncomingCardsOnStartRound == 5 && (gameSettings.CountOfIncomingCardsEveryStep == 3 || gameSettings.CountOfIncomingCardsEveryStep == 1))
        {
            AI_Module.GameType gameType = AI_Module.GameType.UNDEFINED;
            int needCards = 0;
            if (toPlaceCards.Count == 5)
                gameType = AI_Module.GameType.PINEAPPLE_FIRST;
            else if (toPlaceCards.Count == 3 || toPlaceCards.Count == 1)
            {
                gameType = AI_Module.GameType.PINEAPPLE_SECOND;
                // Cards to keep this step: for example, 3 incoming with 1 passed gives 2.
                needCards = gameSettings.CountOfIncomingCardsEveryStep - gameSettings.CountOfPassCardsEveryStep;
            }
            if (gameType != AI_Module.GameType.UNDEFINED)
                return this.toPlaceCard(gameType, step, needCards, settedCards, toPlaceCards);
        }
        // Settings or counts that match no mode return the input list unchanged.
        return toPlaceCards;
    }
	
	private List<Card> toPlaceCard(GameType gameType, int step, int needCards, List<Card> settedCards, List<Card> toPlace){	
		switch (gameType) 
		{
			case GameType.CLASSIC:
				return aiClassic.toPlaceCards(toPlace);
			case GameType.PINEAPPLE_FIRST:		
				return aiPineapple.toPlace5Cards(toPlace);
			case GameType.PINEAPPLE_SECOND:
				return aiPineapple.toPlace3Card(settedCards, toPlace, needCards, step);	
		}
		// Reached only by a type the switch does not handle, such as UNDEFINED, which the public
		// method never passes.
		return null;
	}
}

/*
 * Turns a list of players into one Scoring record per seat for a round. Each player's cards are
 * packed into a Tricipital, and all of them go to one HandEvaluator along with the game settings.
 * That evaluator is then asked, seat by seat, for line scores, royalties, bonuses, misset status
 * and the next-round Fantasyland flag. The order of playerList gives the position index used
 * throughout, so the evaluator's arrays and the returned list line up by seat.
 */
using System.Collections.Generic;
using UnityEngine;

public class GamePointsEvaluator
{
	public GamePointsEvaluator ()
	{
	}

	// NOTE: This is the main method.  It will tie together the other 
	//       classes into producing the scores for each gameplayer.

	public List<Scoring> getPointsEvaluator(GameSettings gameSetting, List<PokerPlayer> playerList, bool isFirst)
	{
		List<Scoring> scoreList = new List<Scoring>();

		// One Tricipital per player, in the same order, so the loop bound equals playerList.Count
		// and playerPosition indexes both lists.
		List<Tricipital> tricipitalList = getTricipitalList(playerList);

		// A single evaluator is shared by every seat, so its pairwise results are computed once,
		// cached, and reused for all players.
		HandEvaluator evaluator = new HandEvaluator (tricipitalList, gameSetting);

		for (int playerPosition = 0; playerPosition < tricipitalList.Count; playerPosition++) {
			Scoring scoring = calculatePointValuesForPlayer(evaluator, playerList[playerPosition], playerPosition, isFirst);
			// The seat index, not any identifier held by PokerPlayer, becomes playerId.
			scoring.playerId = playerPosition;
			scoring.playerSurrender = playerList[playerPosition].Leave;
			scoring.isFantasyLand = evaluator.shouldBeNextRoundFantasyLand (playerPosition, playerList[playerPosition].Fantasy);
			scoreList.Add (scoring);
		}

		return scoreList;
	}

	private List<Tricipital> getTricipitalList(List<PokerPlayer> playerList)
	{
		// NOTE: Tricipital = three hands
		List<Tricipital> tricipitalList = new List<Tricipital>();
		
		foreach (PokerPlayer pokerPlayer in playerList)
		{
			tricipitalList.Add( toTricipital(pokerPlayer.Cards.Cards()));
		}
			
		return tricipitalList;
	
	}

	private Tricipital toTricipital(List<Card> cards)
	{
	
		Tricipital tricipital = new Tricipital ();
		
		foreach (Card card in cards) 
		{		
			// Cards are handed to setCardHand one at a time, in the order the player's card
			// collection returns them.
			tricipital.setCardHand(card);		
		}
		return tricipital;
	}

	// NOTE: This is the main method which will produce the Scoring results 
	//       for each player.
	private Scoring calculatePointValuesForPlayer(HandEvaluator evaluator, PokerPlayer pokerPlayer, int playerPosition, bool isFirst)
	{	   
		Scoring scoring = new Scoring(pokerPlayer);

		scoring.points.TOP_ROYALTIES = evaluator.getTopRoyaltiesForPlayerAtPosition (playerPosition);
		scoring.points.TOP_LINE = evaluator.getTopTotalForPlayerAtPosition (playerPosition);

		scoring.points.MIDDLE_ROYALTIES = evaluator.getMiddleRoyaltiesForPlayerAtPosition (playerPosition);
		scoring.points.MIDDLE_LINE = evaluator.getMiddleTotalForPlayerAtPosition (playerPosition);

		scoring.points.BOTTOM_ROYALTIES = evaluator.getBottomRoyaltiesForPlayerAtPosition (playerPosition);
		scoring.points.BOTTOM_LINE = evaluator.getBottomTotalForPlayerAtPosition (playerPosition);

		scoring.points.SCOOP_POINTS = evaluator.getScoopPointsForPlayerAtPosition (playerPosition);
		scoring.points.SURRENDER_POINTS = evaluator.getSurrenderScoreForPlayerAtPosition (playerPosition);
		scoring.points.NATURAL_POINTS = evaluator.getNaturalScoreForPlayerAtPosition (playerPosition);
		scoring.points.IS_MISSET = evaluator.isPlayerMisset (playerPosition);

		scoring.points.ROUND_TOTAL = evaluator.totalPointsForPlayerAtPosition (playerPosition);
		// The _X figures are the same values scaled by SCORE_MULTIPLIER; for example, a round
		// total of -4 with a multiplier of 2 gives -8.
		scoring.points.ROUND_TOTAL_X = scoring.points.ROUND_TOTAL * evaluator.rules.SCORE_MULTIPLIER;

		// This round's total is added to the stored Score only when isFirst is true; otherwise
		// TOTAL is the stored Score unchanged.
		if (isFirst) {
			scoring.points.TOTAL = pokerPlayer.Score + scoring.points.ROUND_TOTAL;
		} else {
			scoring.points.TOTAL = pokerPlayer.Score;
		}


		scoring.points.TOTAL_X = scoring.points.TOTAL * evaluator.rules.SCORE_MULTIPLIER;

		return scoring;
	}
	
}

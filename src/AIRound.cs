/*
 * Runs a round of a card game against computer players, using the ArtificialIntelligence object
 * that HandlerAI holds as shared state. NewRound resets the round and shuffles the deck. Callers
 * then pass action entries through SetIteration and call StartNextIteration, which deals cards to
 * queued players. Computer players place their cards after a delay through CardsInstaledAI. Check
 * scores the round once every player has queued a Check and no waits remain. AIUser keeps each
 * player's cards and a queue of pending actions whose head is the current one, and AIUserControl
 * rotates the dealer and lists fantasy players.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Engine.Data;
using Engine.Source.Common;
using Engine.Wrapper;
using Core.Poker;

public class AIRound:BaseObject
{
	/// <summary>
	/// Delay shared by all running coroutines. Each one adds its step before waiting and subtracts
	/// it afterwards, so coroutines started together fire one after another. With the default 0.25,
	/// Check starting COUREndRound and then two COURPlayerReady gives waits of 0.28125, 0.53125 and
	/// 0.78125 seconds.
	/// </summary>
	public float curentCorutineTime=0.25f;
	public float courutineWait=0.25f; // 1/4 of second (0.5/2)
	
	/// <summary>
	/// Reads and writes go straight to the HandlerAI singleton, so this class and AIUserControl
	/// always act on the same game state.
	/// </summary>
	ArtificialIntelligence _ai{
		get{return HandlerAI.Instance.AI;}
		set{HandlerAI.Instance.AI=value;}
	}
	
	/// <summary>
	/// The round counter advances only when FantasyRound is false, so a fantasy round does not
	/// count toward the total. Users get new empty card lists, the deck is shuffled using the
	/// DeckMustBeShuffle flag, and AIParams is told the dealer, the mover and the total of ROUNDS
	/// times RoundsCount before GameStarted is set.
	/// </summary>
	public void NewRound(){
		if(!_ai.RoundInfo.FantasyRound) _ai.RoundInfo.NumberRound++;
		_ai.RoundInfo.IterationNumber=0;
		_ai.RoundInfo.indeteferNextIteration=0;
		_ai.RoundInfo.aimod=new AI_Module();
		_ai.RoundInfo.CurrentIteration=new List<AIQueueParameter>();
		_ai.RoundInfo.IterationHistory=new List<AIQueueParameter>();
		
		foreach(var v in _ai.Users){
			v.LastCards= new List<Card>();
			v.Cards = new List<Card>();
		}
		
		_ai.RoundInfo.Deck.ShuffleTheDeck(_ai.RoundInfo.DeckMustBeShuffle);
		
		AIParams.Instance.NextDealer(_ai.Dealer);
		AIParams.Instance.PlayerMove(_ai.UserMove);
		AIParams.Instance.NewRound(_ai.RoundInfo.NumberRound,_ai.GameSettingsAI.ROUNDS * _ai.RoundInfo.RoundsCount,_ai.RoundInfo.FantasyRound, _ai.UsersControl.FantasyUsers());
		
		_ai.GameStarted = true;
	}
	
	/// <summary>
	/// Duplicates are judged by action type, parameter and owner together, so the same action for a
	/// different owner is still added.
	/// </summary>
	bool QueueItertionContain(AIQueueParameter param)
	{
		foreach(AIQueueParameter aqp in _ai.RoundInfo.CurrentIteration) {
			if(aqp.TypeAction == param.TypeAction && aqp.Parametr == param.Parametr && aqp.Owner == param.Owner) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Each new entry goes to both the live queue and the history. An entry already in the live
	/// queue is skipped for both lists, but one removed from the live queue earlier is accepted
	/// again.
	/// </summary>
	public void SetIteration(List<AIQueueParameter> ci){
		foreach(AIQueueParameter itr in ci){
			if(!QueueItertionContain(itr)){
				_ai.RoundInfo.CurrentIteration.Add(itr);
				_ai.RoundInfo.IterationHistory.Add(itr);
			}
		}
	}
	
	/// <summary>
	/// IterationCheck runs first so that IterationNumber is current before dealing, since SendCard
	/// stamps it on each card and uses it for the deal size.
	/// </summary>
	public void StartNextIteration(){
		int checkCount=0; 
		bool cardSent=false;
		IterationCheck();
		
		AIQueueParameter card_send = null;
		
		foreach(var t in _ai.RoundInfo.CurrentIteration)
		{
			if(t.TypeAction == AIQueueAction.SendCards)
			{
				// In bot games every SendCards entry is served in this pass. The move passes to
				// the receiver unless it is in fantasy while other players still wait for cards or
				// are due them.
				if(AISelectGameMode.Instance.IsBot)
				{
				    SendCard(t.Parametr);
				    AIUser uu = _ai.Users.FirstOrDefault(pl => pl.Name == t.Parametr);
				    if (!uu.InFantasy || LastInQueue(uu.Name))
				    {
				        _ai.UserMove = uu.Name;
				    }
				}
				else if(!cardSent)
				{
					// Outside bot games one entry is served per call. In a fantasy round the first
					// entry for a fantasy player is dealt at once; otherwise card_send ends up as
					// the last SendCards entry seen, which is dealt below.
					if(_ai.RoundInfo.FantasyRound){
						List<string> FantsT=_ai.UsersControl.FantasyUsers();
						foreach(var u in FantsT){
							if(t.Parametr!=u) continue;
							card_send = t;
							SendCard (t.Parametr);
							cardSent=true;
							_ai.UserMove=t.Parametr;
							break;
						}
					}
					card_send = t;
				}
			}
			
			if(t.TypeAction==AIQueueAction.Check) checkCount++;
		}
		
		// Example: entries SendCards A then SendCards B with no fantasy players leave card_send on
		// B, so only B is dealt now and A stays queued for a later call.
		if(!cardSent && card_send!=null)
		{
            SendCard(card_send.Parametr);
            AIUser uu = _ai.Users.FirstOrDefault(pl => pl.Name == card_send.Parametr);
            if (!uu.InFantasy || LastInQueue(uu.Name))
            {
                _ai.UserMove = uu.Name;
            }
		}
		
		// Bot games served every SendCards entry, so all are removed; otherwise only the served
		// one is, and a null card_send removes nothing.
		if(!AISelectGameMode.Instance.IsBot){
			if(card_send!=null) _ai.RoundInfo.CurrentIteration.Remove(card_send);
		}
		else
        {
	        _ai.RoundInfo.CurrentIteration.RemoveAll(i => i.TypeAction == AIQueueAction.SendCards);
        }
		
		// The round is scored only when there are at least as many Check entries as players and no
		// WaitCards or WaitUser entry is left.
		if (checkCount>=_ai.Users.Count && !ContainQueueType(_ai.RoundInfo.CurrentIteration, new []{ AIQueueAction.WaitCards, AIQueueAction.WaitUser })){
			Check ();
		}
	}
	
	/// <summary>
	/// Returns false while any WaitCards entry belongs to a player not in fantasy; waits for
	/// fantasy players do not hold back the next iteration.
	/// </summary>
	public bool NextIteration(){
		foreach(AIQueueParameter r in _ai.RoundInfo.CurrentIteration){
			if(r.TypeAction==AIQueueAction.WaitCards){
				AIUser ok = _ai.Users.FirstOrDefault(res=>res.Name==r.Parametr);
				if(!ok.InFantasy) return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Each NextItr entry is removed and counted. When the count equals the number of players not
	/// in fantasy, IterationNumber advances and the count restarts: with three players, one in
	/// fantasy, two NextItr entries are needed. The test is equality, so an overshooting count does
	/// not advance.
	/// </summary>
	void IterationCheck(){
		for(int i=_ai.RoundInfo.CurrentIteration.Count(e=>e.TypeAction==AIQueueAction.NextItr);i>0;i--){
			_ai.RoundInfo.CurrentIteration.Remove(_ai.RoundInfo.CurrentIteration.FirstOrDefault(e=>e.TypeAction==AIQueueAction.NextItr));
			_ai.RoundInfo.indeteferNextIteration++;
		}
		if(_ai.RoundInfo.indeteferNextIteration==(_ai.Users.Count-_ai.Users.Count(pp=>pp.InFantasy))){
			_ai.RoundInfo.indeteferNextIteration=0;
			_ai.RoundInfo.IterationNumber++;
		}
	}
	
	/// <summary>
	/// Copies each AI player's cards onto the matching PokerGame participant, gets one Scoring per
	/// player, then sets fantasy flags and fouls from it. FantasyRound is cleared first and set
	/// again only if some player qualifies; NewRound reads it to decide whether to count the round.
	/// </summary>
	void Check(){
		_ai.RoundInfo.FantasyRound=false;
		foreach(var p in _ai.Users){
			PokerPlayer poker = AIParams.GetGame().Participants.FirstOrDefault(pl=>pl.Name==p.Name);
			poker.Cards.SetCards(p.Cards);
		}
		
		// The stored flag is -1 until the first scored round saves 1, so isMore is true only
		// before any round has been scored with these preferences.
		int b0=PlayerPrefs.GetInt("isFirstEndRound",-1);
		bool isMore = 1 != b0;
		
		List<Scoring> scorings = _ai.GamePoints.getPointsEvaluator(_ai.GameSettingsAI,AIParams.GetGame().Participants,isMore);
		
		StartCoroutine(COUREndRound(scorings));
		
		foreach(var str in _ai.Users){
			// In bot games every other player is marked ready after a delay, except after the
			// final round.
			if (AISelectGameMode.Instance.IsBot && str.Name != Wrapper.currentUser.Name && _ai.RoundInfo.NumberRound!=_ai.GameSettingsAI.ROUNDS * _ai.RoundInfo.RoundsCount) {
				StartCoroutine(COURPlayerReady(str.Name));
			}
			
			foreach(var sc in scorings){
				if(sc.userName!=str.Name) continue;
				str.InFantasy=sc.isFantasyLand;
				if(str.InFantasy) {
					PokerGame game = HandlerGames.GetGame();
					if(game!=null) {
						if(game.Participants!=null){
							PokerPlayer Player = game.Participants.FirstOrDefault(pa=>pa.Name==str.Name);
							if(Player!=null) Player.Fantasy=true;
						}
						else Debug.Log("paticipants in game is null");
					}else Debug.Log("game is null");
					_ai.RoundInfo.FantasyRound=true;
				}
				
				// A Scoring with IS_MISSET adds one foul to the player.
				if(sc.points.IS_MISSET) str.FoulCount++;
				break;
			}
		}
		
		_ai.RoundInfo.IterationNumber = 0;
		_ai.RoundInfo.indeteferNextIteration = 0;
		PlayerPrefs.SetInt("isFirstEndRound",1);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Marks a player ready after the shared delay; when the local player is also played by a bot,
	/// the next round starts from here.
	/// </summary>
	IEnumerator COURPlayerReady(string nname){
		curentCorutineTime+=courutineWait;
		yield return new WaitForSeconds(curentCorutineTime);
		AIParams.Instance.PlayerReadyAI(nname);
		if(_ai.MeAsBot) _ai.NextRound();
		curentCorutineTime-=courutineWait;
		yield break;
	}
	
	/// <summary>
	/// Reports scores after one eighth of the step. The game ends only when the round count reaches
	/// ROUNDS times RoundsCount and no player is in fantasy, so a fantasy player still gets a
	/// round. Bot games continue with the first player other than AIMe, or an empty name if there
	/// is none.
	/// </summary>
	IEnumerator COUREndRound(List<Scoring> scor){
		curentCorutineTime+=courutineWait/8;
		yield return new WaitForSeconds(curentCorutineTime);
		AIParams.Instance.OnEndRound(scor);
		if(_ai.RoundInfo.NumberRound>=_ai.GameSettingsAI.ROUNDS * _ai.RoundInfo.RoundsCount && _ai.UsersControl.FantasyUsers().Count==0){
			AIUser uss = _ai.Users.FirstOrDefault(u => u.Name != AIParams.Instance.AIMe);
			string nn = string.Empty;
			if(uss!=null) nn=uss.Name;
			_ai.GameStarted=false;
			if(AISelectGameMode.Instance.IsBot){
				AIParams.Instance.Continue();
				AIParams.Instance.ContinueReady(nn);
			}else AIParams.Instance.EndGame();
				
			HandlerAI.Instance.SerializeCPUGame();
			
		}
		curentCorutineTime-=courutineWait/8;
		yield break;
	}
	
	/// <summary>
	/// Repeats the last deal to each player whose cards are not yet placed, giving each the move in
	/// turn. LastCards is reused, so no new cards leave the deck.
	/// </summary>
	public void ReSendCards(){
		foreach(var p in _ai.Users){
			if(p.CardsToSet){
				 _ai.UserMove = p.Name;
				 SendCard (p.Name, p.LastCards);
			}
		}
	}
	
	/// <summary>
	/// Draws from the deck when no cards are given, else reuses them. CardsToSet stays true and
	/// LastCards keeps the deal until CardsInstaledAI runs, which lets ReSendCards repeat it.
	/// </summary>
	void SendCard(string pokerPlayerName, List<Card> ccards =null)
	{
		AIUser pp = _ai.Users.FirstOrDefault(pl=>pl.Name==pokerPlayerName);
		List<Card> cards = new List<Card>();
		
		if(ccards==null) { cards.AddRange(_ai.RoundInfo.Deck.GiveMeFewCards(CardsPerIteration(pp.InFantasy)));}
		else{ cards.AddRange(ccards);}
		
		pp.CardsToSet=true;
        foreach (var c in cards){ c.CardId = _ai.RoundInfo.IterationNumber; }
		pp.LastCards = cards;
		
		// Outside bot games the cards go out through OnGetCard with the number from CardsState. In
		// bot games the table first gets an empty list for this player.
		if (!AISelectGameMode.Instance.IsBot) {
		    AIParams.Instance.OnGetCard (CardsState (pp.Name), pokerPlayerName, cards);
		} else {
            AIParams.Instance.OnReceivedCardTable(pokerPlayerName, new List<Card>());

            // The local player either places cards through AI_Module like the others, or gets them
            // through OnGetCard with its own CardsState number.
            if (pokerPlayerName == Wrapper.currentUser.Name)
            {
                if (_ai.MeAsBot)
                {
                    List<Card> toPlaceCards = _ai.RoundInfo.aimod.toPlaceCard(_ai.RoundInfo.IterationNumber, _ai.GameSettingsAI, pp.Cards, cards);
                    AIParams.Instance.GetCardsFromOthers(pokerPlayerName, toPlaceCards);
                    StartCoroutine(COURInstalCard(toPlaceCards, pp.Name));
                }
                else
                {
                    AIParams.Instance.OnGetCard(CardsState(""), pokerPlayerName, cards);
                }
            }
            else
            {
                // Other players' placements are shown through CardsForGame, face down unless hands
                // are face up and the player is not in fantasy, and applied after the shared
                // delay.
                List<Card> toPlaceCards =_ai.RoundInfo.aimod.toPlaceCard(_ai.RoundInfo.IterationNumber,_ai.GameSettingsAI, pp.Cards, cards);
                AIParams.Instance.GetCardsFromOthers(pokerPlayerName, CardsForGame(toPlaceCards, pp.InFantasy));
                StartCoroutine(COURInstalCard(toPlaceCards, pp.Name));
            }
		}
	    HandlerAI.Instance.SerializeCPUGame();
	}
	
	IEnumerator COURInstalCard(List<Card> cards, string nname){
		curentCorutineTime+=courutineWait;
		yield return new WaitForSeconds(curentCorutineTime);
		CardsInstaledAI(cards, nname);
		curentCorutineTime-=courutineWait;
		yield break;
	}
	
	/// <summary>
	/// Cards marked CardPassed are removed from the given list itself and the rest join the
	/// player's cards. The player's head WaitCards entry and each player's head WaitUser entry for
	/// this player are dequeued. Then one matching entry of each kind leaves the live queue; if
	/// none is found, Remove gets null and nothing changes.
	/// </summary>
	public void CardsInstaledAI(List<Card> cardsRequest, string nameplayer){
	    AIUser user = _ai.Users.FirstOrDefault(o => o.Name == nameplayer);
            
        user.CardsToSet = false;
	    
		cardsRequest.RemoveAll(c => c.CardPassed);
		user.Cards.AddRange(cardsRequest);
		user.DequeueWaitCards();
        
        // All is used only to visit every player; the lambda returns true so none is skipped.
        _ai.Users.All(pl => {pl.DequeueWaitPlayer(nameplayer); return true;});
		
        var cardsToRemove = _ai.RoundInfo.CurrentIteration.Find(i => (i.TypeAction == AIQueueAction.WaitCards && i.Parametr == nameplayer));
        _ai.RoundInfo.CurrentIteration.Remove(cardsToRemove);
		
        cardsToRemove = _ai.RoundInfo.CurrentIteration.Find(i => (i.TypeAction == AIQueueAction.WaitUser && i.Parametr == nameplayer));
        _ai.RoundInfo.CurrentIteration.Remove(cardsToRemove);
		
		_ai.NextAction();
		HandlerAI.Instance.SerializeCPUGame();
	}
	
	bool ContainQueueType(List<AIQueueParameter> p, AIQueueAction[] pr){
		foreach(AIQueueParameter qp in p){
			for(int lp=0;lp<pr.Length;lp++){
				if(qp.TypeAction==pr[lp]) return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// A fantasy player gets the fantasy count; others get the start-of-round count at iteration 0
	/// and the per-step count after that.
	/// </summary>
	int CardsPerIteration(bool fant){
		if(fant) return _ai.GameSettingsAI.CountOfCardsForFantasyLand;
		if(_ai.RoundInfo.IterationNumber==0) return _ai.GameSettingsAI.CountOfIncomingCardsOnStartRound;
		return _ai.GameSettingsAI.CountOfIncomingCardsEveryStep;
	}
	
	/// <summary>
	/// True only when no player outside fantasy has a WaitCards or SendCards entry anywhere in its
	/// queue, not just at its head.
	/// </summary>
	bool LastInQueue(string name){
		foreach(AIUser user in _ai.Users){
			if(user.InFantasy) continue;
			foreach(AIQueueParameter ai in user.QueueAction){
				if(ai.TypeAction==AIQueueAction.WaitCards || ai.TypeAction==AIQueueAction.SendCards) return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Returns the same list when hands are face up and the player is not in fantasy; otherwise
	/// returns new face-down copies.
	/// </summary>
	public List<Card> CardsForGame(List<Card> card, bool f){
		if(_ai.GameSettingsAI.HANDS_SET_FACEUP && !f) return card;
		return CardsToBacks(card);
	}
	
	/// <summary>
	/// An empty name means the local user. Returns 5 for a fantasy player, 3 on the first iteration
	/// and 4 after that; a name not found counts as not in fantasy.
	/// </summary>
	int CardsState(string pname=""){
		AIUser user;
		if(pname==string.Empty){
			user = _ai.Users.FirstOrDefault(p=>p.Name==Wrapper.currentUser.Name); 
		}else{
			user = _ai.Users.FirstOrDefault(p=>p.Name==pname);
		}
		if(user!=null && user.InFantasy) return 5;
		return _ai.RoundInfo.IterationNumber==0?3:4;
	}
	
	/// <summary>
	/// Copies keep hand and index but get state 2, which Card calls BACK_STATE, with suit and rank
	/// -1, so only the position is shown.
	/// </summary>
	List<Card> CardsToBacks(List<Card> Cards){
		List<Card> r=new List<Card>();
		foreach(Card c in Cards){
			r.Add(new Card(2,c.Hand, c.Index, true));
		}
		return r;
	}
}

/// <summary>
/// One player's round state, serializable so it can be saved with the game; the head of QueueAction
/// is the player's current action.
/// </summary>
[System.Serializable]
public class AIUser
{
	public bool InFantasy=false;
	public string Name=string.Empty;
	public int FoulCount;
	public bool CardsToSet=false;
	public List<Card> Cards;
	public List<Card> LastCards;
	public List<AIQueueParameter> QueueAction;
	
	public AIUser(){Cards=new List<Card>();LastCards=new List<Card>(); QueueAction=new List<AIQueueParameter>(); InFantasy=false; CardsToSet=false;}
	
	public AIUser(string name){
		Name=name; Cards=new List<Card>(); LastCards = new List<Card>(); QueueAction=new List<AIQueueParameter>(); 
		InFantasy=false; CardsToSet=false; FoulCount=0;
	}
	
	public override string ToString (){ return Name;	}
	
	/// <summary>
	/// An empty queue reads as a new Check entry that is not stored.
	/// </summary>
	public AIQueueParameter QueueElement(){
		if(QueueAction.Count>0) return QueueAction[0];
		else return new AIQueueParameter{TypeAction=AIQueueAction.Check};
	}
	
	/// <summary>
	/// A Check at the head is never removed, so once reached it stays the player's current action.
	/// </summary>
	public void Dequeue(){
		if(QueueAction.Count>0 && QueueAction[0].TypeAction!=AIQueueAction.Check) QueueAction.RemoveAt(0);
	}
	
	/// <summary>
	/// When hands are face up this returns LastCards itself, so changes to the result change the
	/// player's data; otherwise it returns face-down copies.
	/// </summary>
	public List<Card> GetLastCards(){
		if(HandlerAI.Instance.AI.GameSettingsAI.HANDS_SET_FACEUP) return LastCards;
		else return LastToBacks();
	}
	
	List<Card> LastToBacks(){
		List<Card> r=new List<Card>();
		foreach(Card c in LastCards){
			r.Add(new Card(2,c.Hand, c.Index, true));
		}
		return r;
	}
	
	public void DequeueWaitCards()
	{
	    if (QueueAction.Count <= 0)
	        return;
	    
		if(QueueAction[0].TypeAction==AIQueueAction.WaitCards)
        {
			Dequeue();
		}
	}
	
	/// <summary>
	/// Only a WaitUser entry for that player at the head is removed; a matching entry further back
	/// stays.
	/// </summary>
	public void DequeueWaitPlayer(string playerName){
	    if (QueueAction.Count <= 0)
	        return;
	    
		if(QueueAction[0].TypeAction==AIQueueAction.WaitUser && QueueAction[0].Parametr== playerName){
			Debug.LogError("user:"+Name+" not wait - "+playerName);
			Dequeue();
		}
	}
}

/// <summary>
/// Tracks dealer and turn order by position in the Users list.
/// </summary>
public class AIUserControl
{
	public AIUserControl(){}
	
	/// <summary>
	/// Users must already be filled: the move goes to the player after the new dealer.
	/// </summary>
	public AIUserControl(string owner){
		_ai.Dealer=owner;
		_ai.UserMove=_ai.Users[MoveRigth()].Name;
	}
	
	ArtificialIntelligence _ai{
		get{return HandlerAI.Instance.AI;}
		set{HandlerAI.Instance.AI=value;}
	}
	
	/// <summary>
    /// Converting Dealer from string to AIUser
    /// </summary>
	public AIUser GetDealerAsUser(){
		return _ai.Users.FirstOrDefault(p=>p.Name==_ai.Dealer);
	}
	
	/// <summary>
	/// With three players and the dealer at index 2, this returns 0. A dealer not in the list gives
	/// FindIndex -1, so the result is also 0.
	/// </summary>
	public int MoveRigth(){
		int i=_ai.Users.FindIndex(p=>p.Name==_ai.Dealer);
		return (i+1>=_ai.Users.Count)?0:i+1;
	}
	
	public void NextDealer(){ _ai.Dealer=_ai.Users[MoveRigth()].Name; }
	
	/// <summary>
	/// Names of players in fantasy, in Users order; the list is empty when there are none.
	/// </summary>
	public List<string> FantasyUsers(){
		List<string> FU=new List<string>();
		foreach(AIUser p in _ai.Users){
			if(p.InFantasy) FU.Add(p.Name);
		}
		return FU;
	}
}

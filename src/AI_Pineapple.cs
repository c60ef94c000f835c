/*
 * Lays out cards for a three-row card game using only their ranks and suits, giving each card a
 * row index of 0, 1 or 2 on a Tricipital. toPlace5Cards sorts an opening set high to low and tries
 * patterns from royal flush down to two same-suit cards. toPlace3Card places later drawn cards
 * around cards already laid out. The finders searchSame, searchSameFlush and searchStraight work
 * on copies and call clearCard on the cards they take, and later loops treat Suit or Rank of -1 as
 * already taken. toPlace3Card shares getCards, numberCard, markFlush and markStraight with its
 * helpers: toPlaceBottom sets the flags, and the branches after it read them.
 */
using UnityEngine;
using System.Collections.Generic;

public class AI_Pineapple
{


	
	/// <summary>
	/// Ranks run from 0 for a two up to 12 for an ace, so adjacent cards differ by exactly 1 and
	/// tests such as Rank &gt;= CARD_Q pick out queens, kings and aces.
	/// </summary>
	private const int CARD_A = 12;
	private const int CARD_K = 11;
	private const int CARD_Q = 10;
	private const int CARD_J = 9;
	private const int CARD_10 = 8;
	private const int CARD_9 = 7;
	private const int CARD_8 = 6;
	private const int CARD_7 = 5;
	private const int CARD_6 = 4;
	private const int CARD_5 = 3;
	private const int CARD_4 = 2;
	private const int CARD_3 = 1;
	private const int CARD_2 = 0;

	/// <summary>
	/// Set by toPlaceBottom when row 2 is drawing to a flush or straight, and read by addToPair and
	/// toPlace3Card. They are reset only when toPlaceBottom passes its guard; otherwise values from
	/// an earlier call on this instance carry over.
	/// </summary>
	private bool markFlush = false;
	private bool markStraight = false;
	/// <summary>
	/// How many drawn cards toPlace3Card still has to place; each helper decrements it per card
	/// placed and stops at zero.
	/// </summary>
	private int numberCard;
	/// <summary>
	/// Copies of the drawn cards, sorted low to high. Placed entries are cleared with clearCard,
	/// and the loops treat Suit == -1 as already placed.
	/// </summary>
	private Card[] getCards;


	public AI_Pineapple ()
	{

	}

	/// <summary>
	/// Expects five cards. The searches run from strongest pattern to weakest, and the first one
	/// that returns true fixes the layout; setRandomCard is the fallback when none match.
	/// </summary>
	public List<Card> toPlace5Cards (List<Card> cards)// xep bai chiu
	{
		Tricipital hand = new Tricipital ();
		Card[] arrayCards = cards.ToArray ();
		// Descending order is required: the straight checks compare each card with the one before
		// it, and searchSame only finds equal ranks that sit next to each other.
		sortBubble (arrayCards);
		if (searchRoyalFlush (hand, arrayCards))
			return hand.getAllHands ();

		if (searchStraightFlush (hand, arrayCards))
			return hand.getAllHands ();

		if (searchQuads (hand, arrayCards))
			return hand.getAllHands ();

		if (searchFullHouse (hand, arrayCards))
			return hand.getAllHands ();

		if (searchFlush (hand, arrayCards))
			return hand.getAllHands ();

		if (searchStaight (hand, arrayCards))
			return hand.getAllHands ();

		if (search4Flush (hand, arrayCards)) 
			return hand.getAllHands ();

		if (search4Staight (hand, arrayCards))
			return hand.getAllHands ();

		if (searchTrips (hand, arrayCards))
			return hand.getAllHands ();

		if (searchTwoPairs (hand, arrayCards))
			return hand.getAllHands ();

		if (search3CardFlush (hand, arrayCards))
			return hand.getAllHands ();

		if (searchPairX (hand, arrayCards))
			return hand.getAllHands ();

		if (search2CardFlush (hand, arrayCards))
			return hand.getAllHands ();
		
			return setRandomCard (hand, arrayCards);
	}

	/// <summary>
	/// Each copy in getCards gets CardId = step, so every card placed now carries step, and the
	/// result is whatever getCardForState returns for that step. The order is to extend row 2
	/// first, then match pairs in row 1, then spread whatever is left.
	/// </summary>
	public List<Card> toPlace3Card (List<Card> cardsInstalled, List<Card> needToInstall, int numberCard, int step)// xep bai comer
	{
		this.getCards = copyArray (needToInstall); 
		// Ascending sort, so every later loop offers the lowest remaining card first.
		sortBubbleRever (getCards);
		this.numberCard = numberCard;
		foreach (Card a in getCards) 
		{
			a.CardId = step;		
		}
		Tricipital hand = new Tricipital();
		foreach (Card card in cardsInstalled)		// add nhung the da xep vao "hand"
		{			
			hand.setCardHand(card);
		}
		// May set markFlush or markStraight, which choose the branch below.
		toPlaceBottom (hand);
		if (this.numberCard > 0 && !hand.isFull(1)) 
		{
			addToPair(1,hand);
		}
			
		

		if (this.numberCard > 0) 
		{
			// Taken when row 2 has a flush or straight draw and still has room. The else-if
			// handles neither flag; the final else handles a flag with row 2 already full and
			// spreads cards the same way as the else-if.
			if ((markFlush || markStraight) && !hand.isFull (2))
			{
					int pointValue = 1;
					// Here getSizeHand is compared with 11. A remaining card goes to addUp as soon
					// as it differs in rank from some top card, so it is skipped only when every
					// top card shares its rank or the top is empty. For example, with top [Q] and
					// drawn 5 and Q, the 5 goes up and the Q does not.
					if (isLastTwoCard (hand, CARD_K))
					{
						foreach(Card a in getCards)
						{
							foreach(Card ab in hand.getTopHand())
							{
							 if(a.Suit != -1 && this.numberCard>0 && a.Rank != ab.Rank) 
							    {
									hand.addUp(new Card(a.CardId,a.Suit,a.Rank,string.Empty));
									a.clearCard();
									this.numberCard --;
									break;
								}
							}
						}
					}
					// numberAdd alternates the target row. It starts at 1; on a failed addFix it
					// drops to 0, or wraps from -1 back to 1, and the card is tried again. If that
					// also fails, the card is forced with add into the row numberAdd now names.
					int index = 0;
					int numberAdd = pointValue;
					while (index <getCards.Length)
					{
						if(getCards[index].Suit != -1 && this.numberCard > 0)
						{							
							Card cardx = this.getCards[index];
							// A queen or higher goes up only while no top card is a jack or higher
							// and isBetter finds that row 1 already has a higher card or a pair.
							if(cardx.Rank >= CARD_Q && !isTopHaveHightCard(hand) && isBetter(hand,cardx.Rank,1) )
							{
								Debug.Log("<color=red> 1 " + cardx.Rank + " " + numberAdd + "</color>");
								hand.addUp(new Card(cardx.CardId,cardx.Suit,cardx.Rank,string.Empty));
								this.getCards[index].clearCard();
								this.numberCard --;
							}else if (hand.addFix (new Card (cardx.CardId, cardx.Suit, cardx.Rank, string.Empty), numberAdd))
							{
								Debug.Log("<color=red> 2 " + cardx.Rank + " " + numberAdd + "</color>");
								this.getCards[index].clearCard();
								this.numberCard --;
							}else{
								numberAdd--;
								if(numberAdd <0)
								{
									numberAdd = pointValue;
								}
								if(hand.addFix (new Card (cardx.CardId, cardx.Suit, cardx.Rank, string.Empty), numberAdd))
								{
									Debug.Log("<color=red> 3 " + cardx.Rank + " " + numberAdd + "</color>");
									this.getCards[index].clearCard();
									this.numberCard --;
								}else{
									Debug.Log("<color=red> 4 " + cardx.Rank + " " + numberAdd + "</color>");
									hand.add(new Card(cardx.CardId,cardx.Suit,cardx.Rank,string.Empty),numberAdd);
									this.getCards[index].clearCard();
									this.numberCard --;
								}
							}
						}
						index ++;
					}

			} else if (!markFlush && !markStraight) 
			{	

				if (isLastTwoCard (hand, CARD_K)) 
				{
						foreach(Card a in getCards)
					{
						foreach(Card ab in hand.getTopHand())
						{
							if(a.Suit != -1 && this.numberCard>0 && a.Rank != ab.Rank) 
							{
								hand.addUp(new Card(a.CardId,a.Suit,a.Rank,string.Empty));
								a.clearCard();
								this.numberCard --;
								break;
							}
						}
					}
				
				}
				foreach (Card a in getCards) {
					if (a.Suit != -1 && this.numberCard > 0) {
						Debug.Log("<color=red> 6 " + a.Rank + " addDown</color>");
						// Every remaining card goes to the one-argument add, with no row index,
						// until numberCard runs out.
						hand.add (new Card (a.CardId, a.Suit, a.Rank, string.Empty));
						a.clearCard();
						this.numberCard--;
					}					
				}
			}else{
				if (isLastTwoCard (hand, CARD_K)) 
				{
					foreach(Card a in getCards)
					{
						foreach(Card ab in hand.getTopHand())
						{
							if(a.Suit != -1 && this.numberCard >0 && a.Rank != ab.Rank) 
							{
								hand.addUp(new Card(a.CardId,a.Suit,a.Rank,string.Empty));
								a.clearCard();
								this.numberCard --;
								break;
							}
						}
					}					
				}
				foreach (Card a in getCards) {
					if (a.Suit != -1 && this.numberCard > 0)
					{
						Debug.Log("<color=red> 8 " + a.Rank + " addDown</color>");
						hand.add (new Card (a.CardId, a.Suit, a.Rank, string.Empty));
						a.clearCard();
						this.numberCard --;
					}					
				}
			}

		}
		return hand.getCardForState (step);
	}

	/// <summary>
	/// True when row num holds any card ranked above rank, or holds two cards of equal rank. For
	/// example, row 1 holding a king (11) checked against a queen (10) returns true on the first
	/// card.
	/// </summary>
	private bool isBetter (Tricipital hand, int rank, int num)
	{
		Card[] cards = copyArray (hand.getCard (num));
		// searchSame needs equal ranks to be adjacent, hence the sort on the copy.
		sortBubble (cards);
		foreach (Card a  in cards) 
		{
			if (a.Rank > rank) 
			{
				return true;
			}
		}
		List<Card[]> array = searchSame (cards, 2);
		return array.Count > 0;
	}

	/// <summary>
	/// Compares hand.getSizeHand() with num; toPlace3Card passes CARD_K, so the test is for a size
	/// of 11.
	/// </summary>
	private bool isLastTwoCard (Tricipital hand, int num)
	{		
		return hand.getSizeHand () == num;
	}

	/// <summary>
	/// True when any top card is a jack (rank 9) or higher.
	/// </summary>
	private bool isTopHaveHightCard (Tricipital hand)
	{
		foreach (Card a in hand.getTopHand()) {
			if( a.Rank >=CARD_J)
				return true;
		}
		return false;
	}


	/// <summary>
	/// Acts only when row 2 has room, already holds a card, and cards remain. bottom is a sorted
	/// copy taken once, so its length stays fixed for every check below: a four-card row can only
	/// be completed by complete4Flush or complete4Staight, and at most one of addToFlush(3) and
	/// addToFlush(2) can match its length.
	/// </summary>
	private void toPlaceBottom (Tricipital hand)
	{
		if (!hand.isFull (2) && hand.getCard (2).Count > 0 && this.numberCard > 0) {
			Card[] bottom = copyArray (hand.getCard (2));
			sortBubble (bottom);
			markFlush = false;
			markStraight = false;
			complete4Flush (hand, bottom);

			complete4Staight (hand, bottom);
			if (!markStraight) {
				addToFlush(3,hand, bottom);
				addToFlush(2,hand, bottom);
			} 

			// Only a row 2 with no flush or straight draw falls back to pairing drawn cards with
			// it.
			if (!markStraight && !markFlush && this.numberCard > 0)
				addToPair (2, hand);
			
		}
		return;
	}

	/// <summary>
	/// cards[0] must be the ace, and each next card must be one rank lower and of the same suit,
	/// e.g. ranks 12, 11, 10, 9, 8 all of one suit.
	/// </summary>
	bool  searchRoyalFlush (Tricipital hand, Card[] cards)
	{
		if (cards [0].Rank == CARD_A) {
			for (int i = 1; i < cards.Length; i++) {
				if (cards [i - 1].Rank != cards [i].Rank + 1 || cards [i - 1].Suit != cards [i].Suit)
					return false;
			}
			foreach (Card card in cards) {
				hand.add (card, 2);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// The same chain test without requiring an ace on top; any one-suit run puts all cards in row
	/// 2.
	/// </summary>
	bool  searchStraightFlush (Tricipital hand, Card[] cards)
	{
		for (int i = 1; i < cards.Length; i++) {
			if (cards [i - 1].Rank != cards [i].Rank + 1 || cards [i - 1].Suit != cards [i].Suit)
				return false;
		}
		foreach (Card card in cards) {
			hand.add (card, 2);
		}
		return true;
	}

	/// <summary>
	/// For each card, counts the other cards of equal rank; three others means four of a kind, and
	/// the whole hand goes to row 2.
	/// </summary>
	bool  searchQuads (Tricipital hand, Card[] cards)
	{
		int numberSameCard = 3;

		int count = 0; 
		for (int i = 0; i < cards.Length; i++) { 
			count = 0;
			for (int j = 0; j < cards.Length; j++) {
				if (i == j) {
					continue;
				}
				if (cards [i].Rank == cards [j].Rank)
					count++;
			}
			if (count == numberSameCard) {
				foreach (Card card in cards) {
					hand.add (card, 2);
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Looks for a card with exactly two equal partners, then requires the remaining two to match.
	/// With ranks 9, 9, 5, 5, 5, i = 0 and i = 1 find one partner each, and i = 2 finds two with
	/// rest [9, 9], so it returns true. Trips with unmatched kickers return false at once, leaving
	/// them to searchTrips. Expects five cards, since it reads lstSameNot[0] and [1].
	/// </summary>
	public bool searchFullHouse(Tricipital hand, Card[] cards)
	{
		int remains = 2; 
		int sameCard = 0;
		List<Card> lstSame, lstSameNot;
		for (int i = 0; i < cards.Length; i++) {
			sameCard = 0;
			lstSameNot = new List<Card> ();
			lstSame = new List<Card> ();
			lstSame.Add (cards [i]);
			for (int j = 0; j < cards.Length; j++) {
				if (i == j) {
					continue;
				}
				if (cards [i].Rank == cards [j].Rank) {
					lstSame.Add (cards [j]);
					sameCard++;
				} else
					lstSameNot.Add (cards [j]);
			}
			if (sameCard == remains) {
				if (lstSameNot [0].Rank == lstSameNot [1].Rank) {
					foreach (Card card in cards) {
						hand.add(card,2);
					}
					return true;
				} else
					return false;
			}
		}
		return false;
	}

	/// <summary>
	/// All cards must share one suit; ranks are not checked here.
	/// </summary>
	bool  searchFlush (Tricipital hand, Card[] cards)
	{
		for (int i = 1; i < cards.Length; i++) {
			if (cards [i - 1].Suit != cards [i].Suit)
				return false;
		}
		foreach (Card card in cards) {
			hand.add (card,2);
		}
		return true;
	}

	/// <summary>
	/// Four cards of one suit go to row 2. The leftover in the copy, found by Suit != -1, goes to
	/// row 0 if it is a queen and to row 1 otherwise.
	/// </summary>
	bool search4Flush (Tricipital hand, Card[] cards)
	{
		int size = 4;
		Card[] cardCopy = copyArray (cards);
		List<Card[]> flush = searchSameFlush (cardCopy,size);
		if (flush.Count > 0) {
			foreach (Card card in flush[0]) {
				hand.add (card, 2);
			}
			foreach (Card card in cardCopy) {
				if (card.Suit != -1) {
					if (card.Rank == CARD_Q) {
						hand.add (card, 0);
					} else {
						hand.add (card, 1);
					}
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Acts only when row 2 holds exactly four cards of one suit. It sets markFlush, then adds the
	/// first drawn card of that suit (the lowest, given the ascending getCards) to row 2 and
	/// returns. markFlush stays set even if no drawn card matches.
	/// </summary>
	bool complete4Flush (Tricipital hand, Card[] have)
	{	
		if (this.numberCard > 0) 
		{
			int size = 4;
			if (have.Length == size) {
				Card[] arrayFalsh = copyArray (have);
				List<Card[]> flush = searchSameFlush (arrayFalsh, size);
				if (flush.Count > 0) {
					markFlush = true;
					Card[] cards = flush [0];
					int suitFlush = cards [0].Suit;

					for (int i = 0; i < getCards.Length; i++) {
						if (getCards [i].Suit == suitFlush) {
							hand.add (new Card (getCards [i].CardId, getCards [i].Suit, getCards [i].Rank, string.Empty), 2);
							getCards[i].clearCard();
							this.numberCard -= 1; 
							return true;
						}
					}
					return false;
				}
			}
		}
		return false;
	}



	/// <summary>
	/// First checks for a plain descending run. If that fails, it accepts the ace-low run: cards
	/// from index 1 on must still descend by one, and cards[0].Rank - CARD_A equals the last rank
	/// only for an ace over a two, e.g. 12, 3, 2, 1, 0.
	/// </summary>
	bool  searchStaight (Tricipital hand, Card[] cards)
	{

		bool twoScore = true;
		for (int i = 1; i < cards.Length; i++) {
			if (cards [i - 1].Rank != cards [i].Rank + 1) {
				twoScore = false;
				break;
			}
		}
		if (!twoScore) {
			for (int i = 2; i < cards.Length; i++) {
				if (cards [i - 1].Rank != cards [i].Rank + 1)
					return false;
			}
			if (cards [0].Rank - CARD_A != cards [cards.Length - 1].Rank)
				return false;
		}
		foreach (Card card in cards) {
			hand.add (card, 2);
		}
		return true;
	}

	/// <summary>
	/// A four-card run goes to row 2. The loop returns at the first card left uncleared, which goes
	/// to row 0 if it is a queen and to row 1 otherwise.
	/// </summary>
	bool search4Staight (Tricipital hand, Card[] cards)
	{
		int size = 4;
		Card[]  cardCopy = copyArray (cards);
		List<Card[]> a = searchStraight (cardCopy,size);
		if (a.Count > 0) {
			foreach (Card card in a[0]) {
				hand.add (card, 2);
			}
			foreach (Card card in cardCopy) {
				if (card.Suit != -1) {
					if (card.Rank == CARD_Q) {
						hand.add (card, 0);
					} else {
						hand.add (card, 1);
					}
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Needs row 2 to hold exactly a four-card run, which toPlaceBottom sorts high to low. The
	/// first drawn card, lowest first, that sits one rank above first or one below end is added to
	/// row 2; e.g. run 7, 6, 5, 4 accepts rank 8 or rank 3. When first is an ace, first.Rank + 1 is
	/// 13 and never matches.
	/// </summary>
	bool complete4Staight (Tricipital hand, Card[] have)
	{	
		if (numberCard>0) {
			int size = 4;
			if (have.Length == size) {
				Card[] arrayCopy = copyArray (have);
				List<Card[]> straight = searchStraight (arrayCopy, size);
				if (straight.Count > 0) {
					markStraight = true;
					Card[] cards = straight [0];
					Card first = cards [0];
					Card end = cards [cards.Length - 1];
					foreach (Card card in getCards) {
						if (card.Suit != -1) {
							if ((first.Rank + 1) == card.Rank) {
								hand.add (new Card (card.CardId, card.Suit, card.Rank, string.Empty), 2);
								card.clearCard();
								numberCard -= 1; 
								return true;
							} else {
								if (end.Rank == card.Rank + 1) {
									hand.add (new Card (card.CardId, card.Suit, card.Rank, string.Empty), 2);
									card.clearCard();
									numberCard -= 1; 
									return true;
								} else {
									// With CARD_A as 12, this holds only for an ace when the
									// lowest card of the run has rank 0: the wheel.
									if (end.Rank + CARD_A == card.Rank) {
										hand.add (new Card (card.CardId, card.Suit, card.Rank, string.Empty), 2);
										card.clearCard();
										numberCard -= 1;
										return true;
									}
								}
							}
						}
					}

				}
			}
		}
		return false;
	}

	/// <summary>
	/// Takes the first card with exactly two equal partners and puts the three in row 2. Among the
	/// others, a queen goes to row 0, and the rest alternate rows 1, 0, 1 via pointHand. For
	/// example, kickers K and 5 put the K in row 1 and the 5 in row 0.
	/// </summary>
	bool  searchTrips (Tricipital hand, Card[] cards)
	{
		int remains = 2; 
		int sameCard = 0;
		List<Card> lstSame, lstSameNot;
		for (int i = 0; i < cards.Length; i++) {
			sameCard = 0;
			lstSameNot = new List<Card> ();
			lstSame = new List<Card> ();
			lstSame.Add (cards [i]);
			for (int j = 0; j < cards.Length; j++) {
				if (i == j) {
					continue;
				}
				if (cards [i].Rank == cards [j].Rank) {
					lstSame.Add (cards [j]);
					sameCard++;
				} else
					lstSameNot.Add (cards [j]);
			}
			if (sameCard == remains) {
				foreach (Card card in lstSame) {
					hand.add (card, 2);
				}
				for (int j = 0,pointHand = 1; j<lstSameNot.Count; j++) {
					if (lstSameNot [j].Rank == CARD_Q) {
						hand.add (lstSameNot [j], 0);
					} else {
						hand.add (lstSameNot [j], pointHand);
						pointHand--;
						if (pointHand < 0)
							pointHand = 1;
					}
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// searchSame returns one group per adjacent equal pair, and exactly two groups means two pair.
	/// The four paired cards go to row 2, and only the single kicker goes to row 0 if it is a
	/// queen, or to row 1 otherwise.
	/// </summary>
	bool searchTwoPairs (Tricipital hand, Card[] cards)
	{
		int size = 2;	
		Card[] cardCopy = copyArray (cards);
		List<Card[]> two_pair = searchSame (cardCopy, size);
		if (two_pair.Count == size) {
			foreach (Card[] item in two_pair) {
				foreach (Card card in item) {
					hand.add (card, 2);
				}
			}
			foreach (Card card in cardCopy) {
				if (card.Suit != -1) {
					if (card.Rank == CARD_Q) {
						hand.add (card, 0);
					} else {
						hand.add (card, 1);
					}
					break;
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Three cards of one suit go to row 2; each other card goes to row 0 if it is a queen or king,
	/// and to row 1 otherwise.
	/// </summary>
	bool search3CardFlush (Tricipital hand, Card[] cards)
	{
		int size = 3;
		Card[] cardCopy = copyArray (cards);
		List<Card[]> flush = searchSameFlush (cardCopy,size);
		if (flush.Count > 0) {
			foreach (Card card in flush[0]) {
				hand.add (card, 2);
			}
			foreach (Card card in cardCopy) {
				if (card.Suit != -1) {
					if (card.Rank == CARD_Q || card.Rank == CARD_K) {
						hand.add (card, 0);
					} else {
						hand.add (card, 1);
					}
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// When have holds exactly lengthFlush cards all of one suit, sets markFlush and moves every
	/// remaining drawn card of that suit into row 2, stopping once numberCard reaches zero.
	/// </summary>
	void addToFlush (int lengthFlush,Tricipital hand, Card[] have)
	{

		if (this.numberCard > 0) {
			if(have.Length == lengthFlush)
			{
				Card[] arrayFlush = copyArray (have);
				List<Card[]> flush = searchSameFlush (arrayFlush, lengthFlush);
				if(flush.Count>0)
				{
					markFlush = true;
					Card[] cards = flush [0];
					int suitFlush = cards [0].Suit;
					foreach (Card a in getCards) 
					{
						if (a.Suit != -1 && a.Suit == suitFlush) {
							hand.add (new Card (a.CardId, a.Suit, a.Rank, string.Empty), 2);
							a.clearCard();
							numberCard -= 1;
						} 
						if (this.numberCard == 0) 
						{
							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Reached only after two pair has failed, so one pair goes to row 2. Leftovers: a queen or
	/// king goes to row 0, a jack or ace (rank above CARD_10 and not caught before) to row 1, and a
	/// ten or lower to row 2.
	/// </summary>
	bool searchPairX(Tricipital hand, Card[] cards)
	{
		int size = 2;	
		Card[] cardCopy = copyArray (cards);
		List<Card[]> pairX = searchSame (cardCopy, size);
		if (pairX.Count > 0) {
			foreach (Card card in pairX[0]) {
				hand.add (card, 2);
			}
			for (int i = 0,pointHand=2; i<cardCopy.Length; i++) {
				Card card = cardCopy [i];
				if (card.Suit != -1) {
					if (card.Rank == CARD_Q || card.Rank == CARD_K) {
						hand.add (card, 0);
					} else if(card.Rank > CARD_10){
						hand.add (card, 1);
					}else{
						hand.add (card,2);
					}
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Moves drawn cards whose rank matches a card already in row numHand into that row. With no
	/// flush or straight draw, it first checks the bottom row: trips there set pointArrayBottem to
	/// 1 and leave matches free, while a pair sets it to 2. In that case a match stays in numHand
	/// only if isBigCard finds the bottom pair ranks higher; otherwise it goes to the one-argument
	/// add. Returns as soon as cards run out or the row fills.
	/// </summary>
	void addToPair (int numHand, Tricipital hand)
	{

		if (!hand.isFull (numHand) && hand.getCard (numHand).Count > 0 && this.numberCard > 0) 
		{
			Card[] arrayAdd = copyArray (hand.getCard (numHand));
			int pointArrayBottem = 0;
			List<Card[]> listBigger = new List<Card[]>();
			if (!markFlush && !markStraight) 
			{
				Card[] bottom = copyArray (hand.getBottomHand ());
				sortBubble (bottom);
				listBigger = searchSame (bottom,3);
				if(listBigger.Count > 0)
				{
					pointArrayBottem = 1;
				}else{
					bottom = copyArray (hand.getBottomHand ());
					sortBubble (bottom);
					listBigger = searchSame (bottom,2);
					if(listBigger.Count > 0)
					{
						pointArrayBottem = 2;
					}
				}
			}
			foreach (Card a in getCards) 
			{
				if (a.Suit != -1) 
				{
					foreach (Card item in arrayAdd) 
					{
						if (a.Rank == item.Rank) 
						{
							if(pointArrayBottem !=2)
							{
								Debug.Log("<color=red> 9 " + a.Rank + " addDown</color>");
								hand.add (new Card (a.CardId, a.Suit, a.Rank, string.Empty), numHand);
							}else if(isBigCard(listBigger,a))
							{
								hand.add (new Card (a.CardId, a.Suit, a.Rank, string.Empty), numHand);
							}else{
								hand.add (new Card (a.CardId, a.Suit, a.Rank, string.Empty));
							}
							a.clearCard();
							this.numberCard -= 1;
							if (this.numberCard == 0 || hand.isFull (numHand))
								return;
						}
					}
				} 
			}
		}
		return;
	}

	/// <summary>
	/// True when array is empty or any card in it outranks card. For example, a bottom pair of
	/// kings (11) against a drawn 7 (5) gives true, and a pair of fives (3) against that 7 gives
	/// false.
	/// </summary>
	bool isBigCard (List<Card[]> array, Card card)
	{
		int ranki = card.Rank;
		if (array.Count > 0) {
			foreach (Card[] arr in array) {
				foreach (Card arri in arr) {
					if (arri.Rank > ranki) {
						return true;
					}
				}
			}
			return false;
		} else
			return true;
	}

	/// <summary>
	/// With size 2, one group comes back per suit holding two or more cards, and with five cards at
	/// most two such groups exist. The first group goes to row 2 and the second to row 1; leftovers
	/// go to row 0 if they are a queen or king, and to row 1 otherwise.
	/// </summary>
	bool search2CardFlush (Tricipital hand, Card[] cards)
	{
		int size = 2;	
		Card[] cardCopy = copyArray (cards);
		List<Card[]> flush = searchSameFlush (cardCopy,size);
		if (flush.Count > 0) {
			for (int i = 0, numMax = 2; i < flush.Count; i++) {
				foreach (Card card in flush[i]) {
					hand.add (card, numMax);
				}
				numMax--;
			}
			foreach (Card card in cardCopy) {
				if (card.Suit != -1) {
					if (card.Rank == CARD_Q || card.Rank == CARD_K) {
						hand.add (card, 0);
					} else {
						hand.add (card, 1);
					}
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// The layout is fixed, not random: numberSet runs 2, 1, 0, then wraps to 3 and is decremented
	/// to 2. So the sorted cards land in rows 2, 1, 0, 2, 1, highest first.
	/// </summary>
	private List<Card> setRandomCard (Tricipital hand, Card[] cards)
	{	
		for (int i = cards.Length,numberSet = 2; i > 0; i--,numberSet--) {
			hand.add(cards[cards.Length -i],numberSet);
			if(numberSet ==0)
				numberSet = 3;
		}
	
		return hand.getAllHands ();
	}

	/// <summary>
	/// Walks a rank-sorted array for runs of same adjacent equal ranks, skipping slots whose Rank
	/// is -1. Each run found is returned as fresh five-argument Card objects, and its slots in arr
	/// are cleared, so callers read the leftovers from arr. For example, ranks 11, 11, 6, 6, 2 with
	/// same = 2 give two groups.
	/// </summary>
	private List<Card[]> searchSame (Card[] arr, int same)
	{
		List<Card[]> arrayList = new List<Card[]> ();
		for (int i = 0; i < arr.Length - (same - 1); i ++) {			
			if (arr [i].Rank != -1) {
				bool isTrue = true;
				Card[] Arrparm = new Card[same];
				for (int j = i; j < i+same - 1; j ++) {				
					if (arr[j].Rank != arr[j+1].Rank) {
						isTrue = false;
					}
				}
				if (isTrue) {
					int st = i;
					int numberSame = 0;
					while (st < i + same) {
						Arrparm[numberSame] = new Card(arr[st].Suit, arr[st].Rank, 0, 0, 0);
						arr[st].clearCard();
						st++;
						numberSame++;
					}

					arrayList.Add (Arrparm);
				}
			}
		}
		return arrayList;
	}
	/// <summary>
	/// Checks the four suit codes, the powers of two from 2^15 down to 2^12, in that order. For
	/// each suit it collects the first size cards of that suit; if it gets that many, they are
	/// copied into a new group and cleared in arr. Groups come out in suit order, not rank order.
	/// </summary>
	public  List<Card[]>searchSameFlush (Card[] arr, int size)
	{
		int[] arraySuit = new int[4];
		arraySuit [0] = (int)Mathf.Pow (2, 15);
		arraySuit [1] = (int)Mathf.Pow (2, 14);
		arraySuit [2] = (int)Mathf.Pow (2, 13);
		arraySuit [3] = (int)Mathf.Pow (2, 12); 

		
		List<Card[]> arrayList = new List<Card[]> ();
		for (int t = 0; t < 4; t ++) {
			int flush = 0;
			Card[] cardSame = new Card[size];
			int head = 0;
			int indexCardSame = 0;
			while (head < arr.Length) {
				if (arr [head].Suit != -1 && arr [head].Suit == arraySuit [t]) 
				{
					cardSame[indexCardSame] = arr[head];
					flush++;
					indexCardSame ++;
					if(indexCardSame == size)
						break;
				} 
				head++;
			}
			if (flush == size) {
				Card[] Arrparm = new Card[size];
				for (int i = 0; i < size; i++) {
					Arrparm[i] = new Card (cardSame[i].Suit, cardSame[i].Rank, 0, 0, 0);
					cardSame[i].clearCard();
				}
				arrayList.Add (Arrparm);
			} 
		}
		return arrayList;
	}
	/// <summary>
	/// Assumes descending order. From each start card it scans forward and extends the chain with
	/// any card exactly one rank below the current head, stepping over duplicates; e.g. ranks 7, 6,
	/// 6, 5, 4 with size 4 yield 7, 6, 5, 4. A chain that reaches size is copied out and its cards
	/// are cleared in arr.
	/// </summary>
	public List<Card[]> searchStraight (Card[] arr, int size)
	{
		List<Card[]> arrayList = new List<Card[]> ();
		for (int i = 0; i < arr.Length; i++) {
			Card[] arrInParam = new Card[size];
			Card head = arr [i];
			arrInParam [0] = head;

			int j = i;
			int index = 1;
			while (j < arr.Length) {			
				if (head.Rank == arr [j].Rank + 1) {
					head = arr [j];
					arrInParam [index] = head;
					index++;
					if (index == size) {
						Card[] Arrparm = new Card[size];
						for (int indexInPara = 0; indexInPara<size; indexInPara++) {
							Arrparm[indexInPara] = new Card (arrInParam[indexInPara].Suit, arrInParam[indexInPara].Rank, 0, 0, 0);
							arrInParam[indexInPara].clearCard();
						}
						arrayList.Add (Arrparm); 
						break;
					}

				}
				j++;
			}
		}
		return arrayList;
	}
	/// <summary>
	/// Builds new Card objects with the same CardId, Suit and Rank and an empty string, so clearing
	/// the copies leaves the caller's cards as they were.
	/// </summary>
	private Card[] copyArray (Card[] cards)
	{
		Card[] copyArrayy = new Card[cards.Length];
		for (int i = 0; i < cards.Length; i++) {
			Card card = cards[i];
			copyArrayy[i] = new Card(card.CardId, card.Suit, card.Rank, "");
		}
		return copyArrayy;
	}
	private Card[] copyArray (List<Card> cards)
	{
		Card[] copyArrayy = new Card[cards.Count];
		for (int i = 0; i < cards.Count; i++) {
			Card card = cards[i];
			copyArrayy[i] = new Card(card.CardId, card.Suit, card.Rank, "");
		}
		return copyArrayy;
	}
	/// <summary>
	/// Sorts high to low: comparing every i against every j and swapping when arr[i] is larger ends
	/// with ranks descending, e.g. [1, 2] becomes [2, 1].
	/// </summary>
	private void sortBubble (Card[] arr)
	{
		for (int i = 0; i < arr.Length; i++) {
			for (int j = 0; j < arr.Length; j++) {
				if (arr [i].Rank > arr [j].Rank) {
					Card cardTemp = arr [i];
					arr [i] = arr [j];
					arr [j] = cardTemp;
				}
			}
		}
	}

	/// <summary>
	/// The same double loop with the comparison flipped, so ranks end up ascending.
	/// </summary>
	private void sortBubbleRever (Card[] arr)
	{
		for (int i = 0; i < arr.Length; i++) {
			for (int j = 0; j < arr.Length; j++) {
				if (arr [i].Rank < arr [j].Rank) {
					Card cardTemp = arr [i];
					arr [i] = arr [j];
					arr [j] = cardTemp;
				}
			}
		}
	}

}

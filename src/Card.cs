/*
 * Holds one playing card: suit and rank as integers, its position as hand and index, a display
 * state and an id, plus flags for validity, face-down and passed. Every setter of those six
 * properties rebuilds the NRM text, so NRM and ToString show current values. Static helpers order
 * cards by rank, then suit, highest first, and are wrapped in non-generic IComparer objects for
 * sorting.
 */
using UnityEngine;
using Core.Poker;

[System.Serializable]
public class Card: System.IComparable
{
	/// <summary>
	/// A card whose suit and rank both equal this value is built as invalid.
	/// </summary>
	private const int IVALID_MARKER = -2;
	private const int FRONT_STATE = 1;
	private const int BACK_STATE = 2;
	
	/// <summary>
	/// Backing fields for CardState, Suit, CardId, Rank, Hand and Index, in that order.
	/// </summary>
	private int _st, _su, _id, _rk, _hnd, _idx;
	
	[HideInInspector] public string NRM;
	
	public bool IsValid=false;
	[HideInInspector] public bool CardPassed = false;
	public int CardDouble;
	public bool IsBack=false;
	
	public Card(){}
	
	/// <summary>
	/// Builds a placeholder at a hand position with suit and rank -1 and the given state; it is
	/// valid and has CardDouble 1.
	/// </summary>
	public Card(int i, int hand, int indx, bool back)
	{	
		CardState = i;
		this.IsValid=true;
		this.Suit=-1;
        this.Rank=-1;
	    Hand = hand;
	    Index = indx;
	    CardPassed = false;
	    CardDouble = 1;
	}
	
	public Card(int _suit, int _value, int _hand, int _index, int _state)
	{
        Suit=_suit;
        Rank=_value;
        Hand = _hand;
        Index = _index;
	    // Both values -2 make the card invalid; both -1, or state 2, make it face down.
	    IsValid= !(_suit == IVALID_MARKER && _value == IVALID_MARKER);
	    CardPassed = false;
	    IsBack = (_suit == -1 && _value == -1) || _state == BACK_STATE;
	    CardState = _state;
    }
	
	public Card(int _suit, int _value, int _hand, int _index, int _cardDouble, int _state)
	{
        Suit=_suit;
        Rank=_value;
        Hand = _hand;
        Index = _index;
	    IsValid= !(_suit == IVALID_MARKER && _value == IVALID_MARKER);
	    CardPassed = false;
	    CardDouble = _cardDouble;
	    IsBack = (_suit == -1 && _value == -1) || _state == BACK_STATE;
	    CardState = _state;
    }
	public Card(int _suit, int _value, int _state)
	{
	     IsValid= !(_suit == IVALID_MARKER && _value == IVALID_MARKER);
         Suit=_suit;
         Rank=_value;

         CardPassed = false;
	     IsBack = (_suit == -1 && _value == -1) || _state == BACK_STATE;
	     CardState = _state;
    }
    
    /// <summary>
    /// Sets only id, suit and rank; IsValid keeps its default false and the other fields stay zero.
    /// </summary>
    public Card(int id, int _suit, int _value, string empty)
	{
        CardId = id;
        Suit=_suit;
        Rank=_value;
    }

    /// <summary>
    /// Converts a PokerCard through its server mappings; a back-only card gets BACK_STATE and
    /// IsBack.
    /// </summary>
    public Card(PokerCard pc) {
	    IsValid= true;
        Suit=PokerCard.GetSuitForServer(pc.suit);
        Rank=PokerCard.GetRankForServer(pc.rank);
        CardPassed = false;
        IsBack = pc.isBackOnly;
        CardState = pc.isBackOnly ? BACK_STATE : FRONT_STATE;
    }

	/// <summary>
	/// Suits are compared as decimal text, not as numbers, so a suit of 10 would sort before 2.
	/// </summary>
	int System.IComparable.CompareTo(object obj)
	{
		Card a = (Card)obj;
		string s1 = Suit.ToString() + string.Empty;
        string s2 = a.getCardSuit().ToString() + string.Empty;

		return s1.CompareTo(s2);
	}

	/// <summary>
	/// A card in BACK_STATE shows BACK instead of rank and suit, followed by its position, a quoted
	/// + or - for CardPassed, and its id.
	/// </summary>
	private void CardView()
	{
	    string s = PokerCard.GetRankForDebug(Rank) + "\t" +PokerCard.GetSuitForDebug(Suit);
	    if(CardState == BACK_STATE){
	        s="BACK";
	    }
	    NRM = s + "\t" + "(" + Hand + ", " + Index + ")\t" + "pass: " + (CardPassed == true ? "\"+\"" : "\"-\"") + " \tid: " + CardId;
	}
	
	public override string ToString()
	{
	    CardView();
	    return NRM;
	}
	public string debug(string s){
	    var str = s + " " + PokerCard.GetRankForDebug(Rank) + " - " +PokerCard.GetSuitForDebug(Suit) + " hand " + Hand + " inx "+ Index;
	    return str;
	}
	
	
    public int Suit{
        get{ return _su; }
        set{ 
           _su = value;
	       CardView();
	    }
    }
    
    public int Rank{
        get{ return _rk; }
        set{ 
           _rk = value;
	       CardView();
	    }
    }
    
    public int Hand{
        get{ return _hnd; }
        set{ 
           _hnd = value;
	       CardView();
	    }
    }
    
    public int Index{
        get{ return _idx; }
        set{ 
           _idx = value;
	       CardView();
	    }
    }
    
    public int CardState{
        get{ return _st; }
        set{ 
           _st = value;
	       CardView();
	    }
    }
    
    public int CardId{
        get{ return _id; }
        set{ 
           _id = value;
	       CardView();
	    }
    }
	public int getCardValue(){ return this.Rank; }
	public int getCardSuit() {  return this.Suit; }   

	/**
     * Clears the card for subsequent reuse
     */
	public void clearCard()
	{   this.Suit = -1;
        this.Rank = -1; 
	}
    
    /// <summary>
    /// The higher suit comes first: this returns -1 when the left suit is greater.
    /// </summary>
    public static int compareBySuit(Card lhs, Card rhs){
        int suitLhs, suitRhs;
        if ((suitLhs = lhs.getCardSuit()) > (suitRhs = rhs.getCardSuit()))   return -1;
        else if (suitLhs < suitRhs) return 1;
        return 0;
    }
  
    /// <summary>
    /// The higher rank comes first; for equal ranks the higher suit does.
    /// </summary>
    public static int compareByRank(Card lhs, Card rhs){
        int valueLhs, valueRhs;
        if ((valueLhs = lhs.getCardValue()) > (valueRhs = rhs.getCardValue())) return -1;
        else if (valueLhs < valueRhs) return 1;
        return compareBySuit(lhs, rhs);
    }

    #region sort_comparable

    private class CompareBySuit : System.Collections.IComparer
    {
        int System.Collections.IComparer.Compare(object a, object b)
        {
            return compareBySuit((Card)a, (Card)b);
        }        
    }
    
    private class CompareByRank : System.Collections.IComparer
    {
        int System.Collections.IComparer.Compare(object a, object b)
        {
            return compareByRank((Card)a, (Card)b);
        }        

    }
    #endregion
    
    // sorting comp
    public static System.Collections.IComparer sortCompareBySuit()    {
        // Each call returns a new comparer object for the non-generic sort methods.
        return new CompareBySuit();
    }  
    public static System.Collections.IComparer sortCompareByRank()  {
        return new CompareByRank();
    }
        
}

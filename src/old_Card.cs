/*
 * Holds one card's suit, rank, hand position, index and display flags, built either from
 * server-style integers or from a PokerCard. A card is invalid only when suit and value are both
 * -2. State 2 marks a card that shows its back.
 */
using System;

[Serializable]
public class old_Card
{
  /// <summary>
  /// -2 in both suit and value marks an invalid card.
  /// </summary>
  private const int IVALID_MARKER = -2;
  public bool IsValid;
  public int Suit;
  public int Rank;
  public int Hand;
  public int Index;
  public int CardId = -1;
  public bool CardPassed;
  public int CardDouble;
  public bool IsBack;
  public int CardState;

  /// <summary>
  /// Hand and index place the card within a hand; CardDouble keeps its default of 0 in this
  /// overload.
  /// </summary>
  public old_Card(int _suit, int _value, int _hand, int _index, int _state)
  {
    this.Suit = _suit;
    this.Rank = _value;
    this.Hand = _hand;
    this.Index = _index;
    this.IsValid = !(_suit == -2 && _value == -2);
    this.CardPassed = false;
    this.IsBack = _state == 2;
    this.CardState = _state;
  }

  public old_Card(int _suit, int _value, int _hand, int _index, int _cardDouble, int _state)
  {
    this.Suit = _suit;
    this.Rank = _value;
    this.Hand = _hand;
    this.Index = _index;
    this.IsValid = !(_suit == -2 && _value == -2);
    this.CardPassed = false;
    this.CardDouble = _cardDouble;
    this.IsBack = _state == 2;
    this.CardState = _state;
  }

  /// <summary>
  /// Hand and Index are left at 0 here because only suit, value and state are given.
  /// </summary>
  public old_Card(int _suit, int _value, int _state)
  {
    this.IsValid = !(_suit == -2 && _value == -2);
    this.Suit = _suit;
    this.Rank = _value;
    this.CardPassed = false;
    this.IsBack = _state == 2;
    this.CardState = _state;
  }

  /// <summary>
  /// Suit and rank are converted to server numbering through PokerCard. Such a card is always
  /// valid, and its state is 2 when only the back is shown, otherwise 1.
  /// </summary>
  public old_Card(PokerCard pc)
  {
    this.IsValid = true;
    this.Suit = PokerCard.GetSuitForServer(pc.suit);
    this.Rank = PokerCard.GetRankForServer(pc.rank);
    this.CardPassed = false;
    this.IsBack = pc.isBackOnly;
    this.CardState = pc.isBackOnly ? 2 : 1;
  }

  public string debug(string s)
  {
    // Produces text such as "tag <rank> - <suit> hand 0 inx 3", with rank and suit formatted
    // through PokerCard.
    return s + " " + PokerCard.GetRankForDebug(this.Rank) + " - " + PokerCard.GetSuitForDebug(this.Suit) + " hand " + (object) this.Hand + " inx " + (object) this.Index;
  }
}

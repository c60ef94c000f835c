/*
 * Converts a server object whose card fields are space-separated number strings into parallel
 * integer lists and Card objects, much like HandEx's object constructor. The state is used only
 * while building and is not stored. Every list starts empty, so an absent key leaves an empty list
 * rather than null.
 */
using System.Collections.Generic;
using Sfs2X.Entities.Data;

public class SfsToCards
{
  public List<int> CardRankArr = new List<int>();
  public List<int> CardDoubleArr = new List<int>();
  public List<int> CardSuitArr = new List<int>();
  public List<int> CardHandArr = new List<int>();
  public List<int> CardIndexArr = new List<int>();
  public List<int> CardIdArr = new List<int>();
  public List<Card> Cards = new List<Card>();
  
  /// <summary>
  /// Leaves every list empty, with no cards.
  /// </summary>
  public SfsToCards()
  {
  }
  
  public SfsToCards(ISFSObject obj, int stateCard)
  {
    if (obj.ContainsKey("cardId"))
      this.CardIdArr = this.GetList(obj.GetUtfString_Debug("cardId"));
    if (obj.ContainsKey("cardHand"))
      this.CardHandArr = this.GetList(obj.GetUtfString_Debug("cardHand"));
    if (obj.ContainsKey("cardIndex"))
      this.CardIndexArr = this.GetList(obj.GetUtfString_Debug("cardIndex"));
    if (obj.ContainsKey("cardSuit"))
      this.CardSuitArr = this.GetList(obj.GetUtfString_Debug("cardSuit"));
    if (obj.ContainsKey("cardValue"))
      this.CardRankArr = this.GetList(obj.GetUtfString_Debug("cardValue"));
    if (obj.ContainsKey("cardDoubleHand"))
      this.CardDoubleArr = this.GetList(obj.GetUtfString_Debug("cardDoubleHand"));
    this.Cards = new List<Card>();
    // The loops use one list's count to index the others, so those lists must be at least as long.
    // For example, cardSuit "1 2" with cardId "7" throws at index 1.
    switch (stateCard)
    {
      case -1:
      case 0:
        if (this.CardSuitArr == null)
          break;
        for (int index = 0; index < this.CardSuitArr.Count; ++index)
        {
          Card card = new Card(this.CardSuitArr[index], this.CardRankArr[index], this.CardHandArr[index], this.CardIndexArr[index], stateCard);
          card.CardId = this.CardIdArr[index];
          this.Cards.Add(card);
        }
        break;
      case 1:
        if (this.CardRankArr == null)
          break;
        // State 1 keeps only suit and value, so the hand and index lists are not read.
        for (int index = 0; index < this.CardSuitArr.Count; ++index)
        {
          Card card = new Card(this.CardSuitArr[index], this.CardRankArr[index], stateCard);
          card.CardId = this.CardIdArr[index];
          this.Cards.Add(card);
        }
        break;
      case 2:
        if (this.CardHandArr == null)
          break;
        for (int index = 0; index < this.CardHandArr.Count; ++index)
        {
          // Back-facing cards get -1 for suit and value and keep only their hand, index and id.
          Card card = new Card(-1, -1, this.CardHandArr[index], this.CardIndexArr[index], stateCard);
          card.CardId = this.CardIdArr[index];
          this.Cards.Add(card);
        }
        break;
      default:
        UnityEngine.Debug.LogError((object) ("unknown STATE " + (object) stateCard));
        break;
    }
  }
  
  /// <summary>
  /// Uses the same rules as HandBase.GetList: "3  9" gives {3, 9}, and a non-numeric token throws.
  /// </summary>
  private List<int> GetList(string s)
  {
    List<int> intList = new List<int>();
    string[] strArray = s.Split(new char[1]
    {
      ' '
    }, System.StringSplitOptions.RemoveEmptyEntries);
    for (int index = 0; index < strArray.Length; ++index)
      intList.Add(System.Convert.ToInt32(strArray[index]));
    return intList;
  }
}

/*
 * Builds a hand from server data in one of two shapes: an object whose card fields are
 * space-separated number strings, or an array holding one object per card. Each constructor fills
 * parallel integer lists for suit, value, hand position, index, id and double, plus a matching
 * list of Card objects. The state code decides which fields are read. The overridden accessors
 * expose these lists to HandBase's debug dump and to other callers, and entry i of each list
 * describes m_cards[i].
 */
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;

public class HandEx : HandBase
{
  /// <summary>
  /// Parallel lists: position i in each one belongs to the same card.
  /// </summary>
  public List<int> cardValue;
  public List<int> cardDouble;
  public List<int> cardSuit;
  public List<int> cardHand;
  public List<int> cardIndex;
  public List<int> cardId;
  public int cardState;
  public List<Card> m_cards;

  /// <summary>
  /// In the object form, any key may be absent, which leaves that list null. Each case below guards
  /// only one list, so the lists it indexes must be present and at least as long, or indexing
  /// throws.
  /// </summary>
  public HandEx(ISFSObject obj, int stateCard)
  {
    if (obj.ContainsKey("cardId"))
      this.cardId = GetList(obj.GetUtfString_Debug("cardId"));
    if (obj.ContainsKey("cardHand"))
      this.cardHand = GetList(obj.GetUtfString_Debug("cardHand"));
    if (obj.ContainsKey("cardIndex"))
      this.cardIndex = GetList(obj.GetUtfString_Debug("cardIndex"));
    if (obj.ContainsKey("cardSuit"))
      this.cardSuit = GetList(obj.GetUtfString_Debug("cardSuit"));
    if (obj.ContainsKey("cardValue"))
      this.cardValue = GetList(obj.GetUtfString_Debug("cardValue"));
    if (obj.ContainsKey("cardDoubleHand"))
      this.cardDouble = GetList(obj.GetUtfString_Debug("cardDoubleHand"));
    // cardState must be set before the switch, because STATE reads it.
    this.cardState = stateCard;
    this.m_cards = new List<Card>();
    switch (this.STATE)
    {
      // States -1 and 0 build full cards with suit, value, hand and index. For example, suits {1,
      // 2}, values {10, 14}, hands {0, 0} and indexes {0, 1} give two cards in hand 0 at positions
      // 0 and 1.
      case -1:
      case 0:
        if (this.CARD_SUIT == null)
          break;
        for (int index = 0; index < this.CARD_SUIT.Count; ++index)
        {
          Card card = new Card(this.CARD_SUIT[index], this.CARD_VALUE[index], this.CARD_HAND[index], this.CARD_INDEX[index], this.STATE);
          card.CardId = this.CARD_ID[index];
          this.m_cards.Add(card);
        }
        break;
      case 1:
        // State 1 cards carry only suit and value; the loop runs for CARD_SUIT's count and reads
        // CARD_VALUE and CARD_ID at the same positions.
        if (this.CARD_VALUE == null)
          break;
        for (int index = 0; index < this.CARD_SUIT.Count; ++index)
        {
          Card card = new Card(this.CARD_SUIT[index], this.CARD_VALUE[index], this.STATE);
          card.CardId = this.CARD_ID[index];
          this.m_cards.Add(card);
        }
        break;
      case 2:
        // State 2 cards have no face: suit and value are passed as -1, and only placement and id
        // are kept.
        if (this.CARD_HAND == null)
          break;
        for (int index = 0; index < this.CARD_HAND.Count; ++index)
        {
          Card card = new Card(-1, -1, this.CARD_HAND[index], this.CARD_INDEX[index], this.STATE);
          card.CardId = this.CARD_ID[index];
          this.m_cards.Add(card);
        }
        break;
      default:
        Debug.LogError((object) ("unknown STATE " + (object) this.STATE));
        break;
    }
  }

  /// <summary>
  /// The array form starts every list empty rather than null, so its accessors never return null;
  /// each array element is one card object.
  /// </summary>
  public HandEx(ISFSArray arr, int stateCard)
  {
    this.cardValue = new List<int>();
    this.cardDouble = new List<int>();
    this.cardSuit = new List<int>();
    this.cardHand = new List<int>();
    this.cardIndex = new List<int>();
    this.cardId = new List<int>();
    this.m_cards = new List<Card>();
    this.cardState = stateCard;
    for (int index = 0; index < arr.Size(); ++index)
    {
      // The id is read for every element before the state switch, whatever the state.
      int debug1 = arr.GetSFSObject(index).GetInt_Debug("cardId");
      switch (this.STATE)
      {
        case -1:
        case 0:
          int debug2 = arr.GetSFSObject(index).GetInt_Debug("cardSuit");
          int debug3 = arr.GetSFSObject(index).GetInt_Debug("cardValue");
          int debug4 = arr.GetSFSObject(index).GetInt_Debug("cardIndex");
          int debug5 = arr.GetSFSObject(index).GetInt_Debug("cardHand");
          this.cardSuit.Add(debug2);
          this.cardValue.Add(debug3);
          this.cardIndex.Add(debug4);
          this.cardHand.Add(debug5);
          this.m_cards.Add(new Card(debug2, debug3, debug5, debug4, this.STATE));
          break;
        case 1:
          int debug6 = arr.GetSFSObject(index).GetInt_Debug("cardSuit");
          int debug7 = arr.GetSFSObject(index).GetInt_Debug("cardValue");
          this.cardSuit.Add(debug6);
          this.cardValue.Add(debug7);
          this.m_cards.Add(new Card(debug6, debug7, this.STATE));
          break;
        case 2:
          int debug8 = arr.GetSFSObject(index).GetInt_Debug("cardIndex");
          int debug9 = arr.GetSFSObject(index).GetInt_Debug("cardHand");
          this.cardIndex.Add(debug8);
          this.cardHand.Add(debug9);
          this.m_cards.Add(new Card(-1, -1, debug9, debug8, this.STATE));
          break;
        default:
          UnityEngine.Debug.LogError((object) ("unknown STATE " + (object) this.STATE));
          break;
      }
      // The id, the double flag and the optional passed flag are applied after the state-specific
      // fields, to the card most recently added to m_cards.
      this.cardId.Add(debug1);
      this.m_cards[this.m_cards.Count - 1].CardId = debug1;
      // Here cardDoubleHand is read for every element, whereas the object form reads it only when
      // the key exists; CardPassed is set only if the element carries it.
      this.cardDouble.Add(arr.GetSFSObject(index).GetInt_Debug("cardDoubleHand"));
      if (arr.GetSFSObject(index).ContainsKey("cardPassed"))
        this.m_cards[this.m_cards.Count - 1].CardPassed = arr.GetSFSObject(index).GetBool_Debug("cardPassed");
    }
  }

  /// <summary>
  /// Like the base class, this type reports no specific hand type.
  /// </summary>
  public override EHandType HAND_TYPE
  {
    get
    {
      return EHandType.eNone;
    }
  }

  public override List<int> CARD_VALUE
  {
    get
    {
      return this.cardValue;
    }
  }

  public override List<int> CARD_DOUBLE
  {
    get
    {
      return this.cardDouble;
    }
  }

  public override List<int> CARD_SUIT
  {
    get
    {
      return this.cardSuit;
    }
  }

  public override List<int> CARD_HAND
  {
    get
    {
      return this.cardHand;
    }
  }

  public override List<int> CARD_INDEX
  {
    get
    {
      return this.cardIndex;
    }
  }

  public override List<int> CARD_ID
  {
    get
    {
      return this.cardId;
    }
  }

  public override int STATE
  {
    get
    {
      return this.cardState;
    }
  }
}

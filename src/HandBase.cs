/*
 * Models a card hand whose virtual accessors return empty defaults: no hand type, null card lists
 * and state -1. A subclass overrides them to supply the real data. _Debug reads whatever the
 * accessors return and formats each non-empty list through AddDebugList. It logs the result as an
 * error, and also shows it as a popup when showMessage is set. GetList is the shared parser that
 * turns space-separated integer strings from the server into lists.
 */
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;

public class HandBase : IHand
{
  public virtual EHandType HAND_TYPE
  {
    get
    {
      return EHandType.eNone;
    }
  }

  public virtual List<int> CARD_VALUE
  {
    get
    {
      return null;
    }
  }

  public virtual List<int> CARD_DOUBLE
  {
    get
    {
      return null;
    }
  }

  public virtual List<int> CARD_SUIT
  {
    get
    {
      return null;
    }
  }

  public virtual List<int> CARD_HAND
  {
    get
    {
      return null;
    }
  }

  public virtual List<int> CARD_INDEX
  {
    get
    {
      return null;
    }
  }

  public virtual List<int> CARD_ID
  {
    get
    {
      return null;
    }
  }

  public virtual int STATE
  {
    get
    {
      // -1 is the default state; HandEx treats -1 the same as 0 when it builds cards.
      return -1;
    }
  }

  public virtual bool showMessage { get; set; }

  public virtual void _Debug()
  {
    string str = string.Empty + "type: " + (object) this.HAND_TYPE + "\n";
    // A null CARD_VALUE is reported, but the dump goes on and still checks each of the other
    // lists.
    if (this.CARD_VALUE == null)
      UnityEngine.Debug.LogError((object) "CARD_VALUE is null");
    if (this.CARD_VALUE != null && this.CARD_VALUE.Count != 0)
      str += this.AddDebugList(this.CARD_VALUE, "VALUE");
    if (this.CARD_SUIT != null && this.CARD_SUIT.Count != 0)
      str += this.AddDebugList(this.CARD_SUIT, "SUIT");
    if (this.CARD_HAND != null && this.CARD_HAND.Count != 0)
      str += this.AddDebugList(this.CARD_HAND, "HAND");
    if (this.CARD_INDEX != null && this.CARD_INDEX.Count != 0)
      str += this.AddDebugList(this.CARD_INDEX, "INDEX");
    if (this.CARD_ID != null && this.CARD_ID.Count != 0)
      str += this.AddDebugList(this.CARD_ID, "ID");
    string s = str + "STATE " + (object) this.STATE;
    if (this.showMessage)
      NGUI_CreatePopup.instance.CreatePopup("END ROUND ARRAY", s, "done");
    UnityEngine.Debug.LogError((object) s);
  }

  protected string AddDebugList(List<int> list, string listName)
  {
    string str = listName + "[ ";
    for (int index = 0; index < list.Count; ++index)
    {
      // Suit lists are recognised by the name "SUIT" and printed through
      // PokerCard.GetSuitForDebug; every other list prints raw integers, so {3, 5} named "VALUE"
      // gives "VALUE[ 3 5 ]\n".
      if (listName == "SUIT")
        str = str + PokerCard.GetSuitForDebug(list[index]) + " ";
      else
        str = str + (object) list[index] + " ";
    }
    return str + "]\n";
  }

  public static List<int> GetList(string s)
  {
    List<int> intList = new List<int>();
    // RemoveEmptyEntries makes extra spaces harmless: "  4 12 " gives {4, 12} and an empty string
    // gives an empty list, while a non-numeric token makes Convert.ToInt32 throw.
    string[] strArray = s.Split(new char[1]{ ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
    for (int index = 0; index < strArray.Length; ++index)
      intList.Add(System.Convert.ToInt32(strArray[index]));
    return intList;
  }
}

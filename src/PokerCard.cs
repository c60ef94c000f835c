/*
 * Holds one card's rank, suit, placement and visual state, and converts to and from the server's
 * card codes. Colour changes go through CardIsSetNow and Passed. Both setters use the arrays that
 * CreatePassColor builds from the renderer's toShow parts, so that method has to run before either
 * setter changes colours. Each server suit is one code mapped to an ECardSuit, and each server
 * rank is the enum value minus one.
 */
using UnityEngine;

public class PokerCard : BaseObject
{
    /// <summary>
    /// Server suit codes, matched in Compare, GetSuitForServer and GetSuitForDebug.
    /// </summary>
    const int ServerSuitHeart = 8192;
    const int ServerSuitClub = 16384;
    const int ServerSuitDiamond = 32768;
    const int ServerSuitSpade = 4096;

    public CardRenderer cardRender;
    public FlipCard cardFlip;
    public CardDrag cardDrag;
    public ECardRank rank;
    public ECardSuit suit;
    public bool isToSetOnly;
    public bool isBackOnly;

    public System.Action onCardSet;
    public bool SendOnServerNow;
    #region Changeable

    //Место для сэта карты
    [System.NonSerialized]
    [HideInInspector]
    public CCardsZonePlaceholder CurrentPlaceholder;
    //Позиция в общей строке
    public int handIndex = -1;
    //Позиция в зоне
    public int posIndex = -1;

    bool _pas = false; //Спасована/нет
    public bool _set = false; // Вошла в комбинацию, выделена/нет
    public SpriteRenderer face;
    public int CardID;
    Color[] initialColors;
    Color[] discardColors;

    [System.NonSerialized]
    [HideInInspector]
    public CardsZoneLayout LastCardsZoneLayout;
    #endregion
    public bool CardIsSetNow
    {
        get
        {
            return _set;
        }
        set
        {
            // Clearing the set flag restores the initial colours, unless the card is passed.
            if (value == false)
                SetCARDColor();
            _set = value;
        }
    }
    public bool Passed
    {
        get
        {
            return _pas;
        }
        set
        {

            // Only setting true darkens the card; setting false leaves the colour restore to
            // SetCARDColor.
            if (value == true)
                SetPassColor();
            _pas = value;

        }
    }
    public PokerCard()
    {
    }

    /// <summary>
    /// Records the current colours as the initial ones and lerps each toward black: 0.5 on white
    /// gives (0.5, 0.5, 0.5). The arrays are sized to toShow at this moment, so parts added later
    /// have no entry.
    /// </summary>
    public void CreatePassColor(float black_percentage)
    {
        int i = 0;
        initialColors = new Color[cardRender.toShow.Count];
        discardColors = new Color[cardRender.toShow.Count];
        foreach (SpriteRenderer Renderer in cardRender.toShow)
        {
            initialColors[i] = Renderer.color;
            discardColors[i] = Color.Lerp(initialColors[i], Color.black, black_percentage);
            i++;

        }
    }

    public void SetMaxColor()
    {
        // The border colour is applied only to a card that is in a combination.
        if (face != null && CardIsSetNow)
            face.color = CardsColorBorders.GetCardColor(2);
    }

    public void SetMinColor()
    {
        if (face != null && CardIsSetNow)
            face.color = CardsColorBorders.GetCardColor(1);
    }

    public void SetCARDColor()
    {
        if (!Passed)
        {
            int i = 0;
            foreach (SpriteRenderer Renderer in cardRender.toShow)
            {
                Renderer.color = initialColors[i];
                i++;
            }
        }
    }

    private void SetPassColor()
    {
        int i = 0;
        foreach (SpriteRenderer Renderer in cardRender.toShow)
        {
            Renderer.color = discardColors[i];
            i++;
        }
    }
    public bool Compare(Card card)
    {
        bool pass = true;
        switch (card.Suit)
        {
            case ServerSuitHeart: pass = suit == ECardSuit.heart; break;
            case ServerSuitDiamond: pass = suit == ECardSuit.diamond; break;
            case ServerSuitClub: pass = suit == ECardSuit.club; break;
            case ServerSuitSpade: pass = suit == ECardSuit.spade; break;
            default: pass = false; break;
        }
        // Example: server rank 0 matches the ECardRank whose value is 1.
        return pass && ((int)rank == (card.Rank + 1));
    }

    public static int GetSuitForServer(ECardSuit suit)
    {
        switch (suit)
        {
            case ECardSuit.heart: return ServerSuitHeart;
            case ECardSuit.club: return ServerSuitClub;
            case ECardSuit.diamond: return ServerSuitDiamond;
            case ECardSuit.spade: return ServerSuitSpade;
            // Suits outside the four known ones map to -1.
            default: return -1;
        }
    }
    public static int GetRankForServer(ECardRank rank)
    {
        return (int)rank - 1;
    }

    public void Reset()
    {
        cardFlip.Reset();
        SendOnServerNow = false;
        // Order matters: clearing CardIsSetNow while Passed is still true skips the colour
        // restore, so SetCARDColor runs again after Passed is cleared.
        CardIsSetNow = false;
        onCardSet = null;
        Passed = false;

        SetCARDColor();
        gameObject.transform.localPosition = new Vector3(0, 0, -1);
    }

    public static string GetSuitForDebug(int suit)
    {
        switch (suit)
        {
            case ServerSuitHeart: return "chirva ";
            case ServerSuitClub: return "krest  ";
            case ServerSuitDiamond: return "buba   ";
            case ServerSuitSpade: return "picka  ";
            default: return "e" + suit;
        }
    }

    public static string GetRankForDebug(int rank)
    {
        string enumName = ((ECardRank)(rank + 1)).ToString();
        // Drops the first character of the enum name, then keeps one character for a two-character
        // name and two characters otherwise.
        return enumName.Substring(1, enumName.Length == 2 ? 1 : 2);
    }

    public void SetCard(ECardRank set_rank, ECardSuit set_suit)
    {
        rank = set_rank;
        suit = set_suit;
    }
    public void SetCard(Card card)
    {
        // Copies only the passed state and the id; rank and suit come from the other overload.
        Passed = card.CardPassed;
        CardID = card.CardId;
    }

    public void CardSet()
    {
        if (onCardSet != null)
        {
            onCardSet();
        }
    }
}

/*
 * Reorders the player's unpassed cards on the active table and puts them back into the
 * placeholders in the new order. Each SortClick moves a shared mode through three steps: 0 for
 * origin order, 1 for rank then suit, 2 for suit then rank. It gathers the cards, records the
 * first gathered order as the origin order, sorts, and tweens card i into placeholder i. The rank
 * and suit sorts run one comparer over the whole list and the other over each run of equal keys.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class CardsSort : MonoBehaviour
{
    public class SuitComparer : IComparer<PokerCard>
    {

        #region IComparer implementation

        public int Compare(PokerCard x, PokerCard y)
        {
            // Null cards sort after every card, and two nulls compare equal.
            if (x == null)
            {
                return y == null ? 0 : 1;
            }
            else
            {
                if (y == null)
                    return -1;
            }
            return x.suit == y.suit ? 0 : x.suit < y.suit ? -1 : 1;
        }

        #endregion

    }
    public class RankComparer : IComparer<PokerCard>
    {

        #region IComparer implementation

        public int Compare(PokerCard x, PokerCard y)
        {
            // Same null handling as SuitComparer, comparing rank instead of suit.
            if (x == null)
            {
                return y == null ? 0 : 1;
            }
            else
            {
                if (y == null)
                    return -1;
            }
            return x.rank == y.rank ? 0 : x.rank < y.rank ? -1 : 1;
        }

        #endregion

    }

    public float TimeToCardCange = 0.3f;
    /// <summary>
    /// Сортирует по одной масти. От меньшего к большему
    /// </summary>
    /// <param name="pokerCards">Poker cards.</param>
    public void SortSuit(ref List<PokerCard> pokerCards)
    {
        if (pokerCards.Count <= 1)
            return;
        pokerCards.Sort(new SuitComparer());
        // Each entry is {start, count} for a run of equal suits. Example: suits 0,0,1,2,2 give
        // {0,2}, {2,1} and {3,2}, and each run is then sorted by rank.
        List<List<int>> stepsSuit = new List<List<int>>();
        int lastSuit = (int)pokerCards[0].suit;
        int lastSuitIndex = 0;
        int SuitCount = 0;
        for (int i = 0; i < pokerCards.Count; i++)
        {
            if ((int)pokerCards[i].suit != lastSuit)
            {
                stepsSuit.Add(new List<int>() { lastSuitIndex, SuitCount });
                lastSuit = (int)pokerCards[i].suit;
                lastSuitIndex += SuitCount;
                SuitCount = 0;
            }
            SuitCount++;
        }
        // The last run is never closed inside the loop, so it is added here.
        stepsSuit.Add(new List<int>() { lastSuitIndex, SuitCount });
        for (int k = 0; k < stepsSuit.Count; k++)
        {
            pokerCards.Sort(stepsSuit[k][0], stepsSuit[k][1], new RankComparer());
        }
    }
    /// <summary>
    /// Сортирует по номиналу. первыми идут начиная с единички, идущие по масти. От меньшего к большему 
    /// </summary>
    /// <param name="pokerCards">Poker cards.</param>
    public void SortValue(ref List<PokerCard> pokerCards)
    {
        // Needs at least one card, because the first rank is read at index 0; SortClick calls it
        // only with two or more cards.
        pokerCards.Sort(new RankComparer());
        List<List<int>> stepsSuit = new List<List<int>>();
        int lastSuit = (int)pokerCards[0].rank;
        int lastSuitIndex = 0;
        int SuitCount = 0;
        for (int i = 0; i < pokerCards.Count; i++)
        {
            if ((int)pokerCards[i].rank != lastSuit)
            {
                stepsSuit.Add(new List<int>() { lastSuitIndex, SuitCount });
                lastSuit = (int)pokerCards[i].rank;
                lastSuitIndex += SuitCount;
                SuitCount = 0;
            }
            SuitCount++;
        }
        stepsSuit.Add(new List<int>() { lastSuitIndex, SuitCount });
        for (int k = 0; k < stepsSuit.Count; k++)
        {
            pokerCards.Sort(stepsSuit[k][0], stepsSuit[k][1], new SuitComparer());
        }
    }
    /// <summary>
    /// Сортирует по первоначальному положению при раздачи. слева направо 
    /// </summary>
    /// <param name="pokerCards">Poker cards.</param>
    public void SortOrigin(ref List<PokerCard> pokerCards)
    {
        // Keeps the order recorded in NeedSaveState and drops recorded cards that are no longer in
        // the list. Cards that were never recorded are left out of the result.
        List<PokerCard> result = new List<PokerCard>();
        PokerGame CurrentGame = HandlerGames.GetGame();
        for (int j = 0; j < CurrentGame.TableAceSorting.NeedSaveState.Count; j++)
        {
            if (pokerCards.Contains(CurrentGame.TableAceSorting.NeedSaveState[j]))
            {
                result.Add(CurrentGame.TableAceSorting.NeedSaveState[j]);
            }
        }
        pokerCards = new List<PokerCard>(result);
    }

    public void SortClick()
    {
        PokerGame CurrentGame = HandlerGames.GetGame();
        // Cycles 0 → 1 → 2 → 0; the mode advances even when the click returns early below for
        // having one card or none.
        CurrentGame.TableAceSorting.SortingState += CurrentGame.TableAceSorting.SortingState == 2 ? -2 : 1;
        List<PokerCard> PokerCards = new List<PokerCard>();
        CCardsZone ZoneLayout;
        if (Table3D.Instance._table)
        {
            ZoneLayout = Table3D.Instance.Table1.ZoneSetCards.
                gameObject.GetComponentInChildren<CardsZoneLayout>().Zones[0];
        }
        else
        {
            ZoneLayout = Table3D.Instance.Table2.ZoneSetCards.
                gameObject.GetComponentInChildren<CardsZoneLayout>().Zones[0];
        }

        for (int i = 0; i < ZoneLayout.Placeholders.Count; i++)
        {
            if (!ZoneLayout.Placeholders[i].IsFree())
            {
                // Finds the card under the parent of the placeholder's background object.
                PokerCard pokerCardInPlace = ZoneLayout.Placeholders[i].Background.gameObject.transform
                    .parent.GetComponentInChildren<PokerCard>();
                if (pokerCardInPlace != null && !pokerCardInPlace.Passed)
                {
                    PokerCards.Add(pokerCardInPlace);
                }
            }
        }
        if (PokerCards.Count <= 1)
            return;
        // The origin order is recorded once, on the first click that finds two or more cards.
        if (CurrentGame.TableAceSorting.NeedSaveState == null)
        {
            CurrentGame.TableAceSorting.NeedSaveState = new List<PokerCard>(PokerCards);
        }
        switch (CurrentGame.TableAceSorting.SortingState)
        {
            case 0:
                {
                    SortOrigin(ref PokerCards);
                    break;
                }
            case 1:
                {
                    SortValue(ref PokerCards);
                    break;
                }
            case 2:
                {
                    SortSuit(ref PokerCards);
                    break;
                }
        }
        for (int i = 0; i < PokerCards.Count; i++)
        {
            PokerCard card = PokerCards[i];
            // Card i goes to placeholder i, with a callback that tweens it to local (0, 0, -1)
            // over TimeToCardCange seconds.
            HelpFunc.SetCardInPlaceholder(ZoneLayout.Placeholders[i], card,
                () => { TweenPosition.Begin(card.gameObject, TimeToCardCange, new Vector3(0, 0, -1)); }
            );
        }
    }
}

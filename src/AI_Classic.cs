/*
 * Groups a hand for placement: it sorts fresh copies of the cards by rank, highest first, and runs
 * same-rank, flush and straight searches that each copy out the groups they find and clear the
 * taken cards in that shared array. The groups then go to a Tricipital in a fixed priority order,
 * followed by each card not left at Rank -1.
 */
using System.Collections.Generic;
using UnityEngine;


public class AI_Classic {

    public AI_Classic() { }

    public List<Card> toPlaceCards(List<Card> cards) {
        Tricipital ph = new Tricipital();
        Card[] cardsCopy = new Card[cards.Count];
        for (int i = 0; i < cardsCopy.Length; i++)
        {
            cardsCopy[i] = new Card(cards[i].Suit, cards[i].Rank, 0, 0, 0);
        }
        sortBubble(cardsCopy);

        // Fours are taken first so they cannot be split into triples or pairs; the last argument
        // caps how many groups each search returns. Flushes and straights are sought only after
        // all same-rank cards have been cleared.
        List<Card[]> fourOfAKind = searchSame(cardsCopy, 4, 2);
        List<Card[]> three3 = searchSame(cardsCopy, 3, 3);
        List<Card[]> pair = searchSame(cardsCopy, 2, 5);



        List<Card[]> flush = searchFlush(cardsCopy, 5);
        List<Card[]> streight = seatchStraight(cardsCopy, 5);
        setCard(ph, fourOfAKind);
        // Triples and pairs, both in descending order, pair up by position: triples of 12 and 5
        // with one pair of 9 give 12s with 9s, leaving the 5s for the leftover triples.
        while (three3.Count > 0 && pair.Count > 0) {
            ph.add(three3[0]);
            ph.add(pair[0]);
            three3.RemoveAt(0);
            pair.RemoveAt(0);
        }
        setCard(ph, flush);
        setCard(ph, streight);

        setCard(ph, three3);
        setCard(ph, pair);

        foreach (Card card in cardsCopy)
        {
            if (card.Rank != -1)
            {
                ph.add(card);
            }
        }

        return ph.getAllHands();
    }

    /// <summary>
    /// Swaps whenever arr[i] outranks arr[j] over all i and j, which leaves the array in descending
    /// Rank order: 1,2,3 ends as 3,2,1.
    /// </summary>
    private void sortBubble(Card[] arr) {
        for (int i = 0; i < arr.Length; i++)
        {
            for (int j = 0; j < arr.Length; j++)
            {
                if (arr[i].Rank > arr[j].Rank)
                {
                    Card card = arr[i];
                    arr[i] = arr[j];
                    arr[j] = card;
                }
            }
        }
    }

    public void setCard(Tricipital hand,List<Card[]> list)
    {
        if (list != null && list.Count > 0)
        {
            foreach (Card[] pocket in list) {
                hand.add(pocket);
            }
        }
    }

    /// <summary>
    /// Equal ranks are adjacent after sorting, so a window of `same` cards whose neighbours match
    /// is a set; it is copied, cleared in arr, and the search stops at maxNum sets.
    /// </summary>
    public List<Card[]> searchSame(Card[] arr, int same, int maxNum)
    {
        List<Card[]> list = new List<Card[]>();
        for (int i = 0; i < arr.Length - (same - 1); i++)
        {
            if (arr[i].Rank != -1)
            {
                bool flag = true;
                Card[] arrNew = new Card[same];
                for (int j = i; j < i + same - 1; j++)
                {
                    if (arr[j].Rank != arr[j + 1].Rank)
                    {
                        flag = false;
                    }
                }
                if (flag)
                {
                    for (int j = i, z = 0; j < i + same; j++, z++)
                    {
                        arrNew[z] = new Card(arr[j].Suit, arr[j].Rank, 0, 0, 0);
                        arr[j].clearCard();
                    }
                    list.Add(arrNew);
                    if (list.Count >= maxNum) return list;
                }
            }
        }
        return list;
    }

    public List<Card[]> searchFlush(Card[] arr, int size)
    {
        int[] suitArr = new int[4];

        suitArr[0] = 32768;
        suitArr[1] = 16384;
        suitArr[2] = 8192;
        suitArr[3] = 4096;

        List<Card[]> list = new List<Card[]>();
        for (int i = 0; i < 4; i++)
        {
            int num = 0;
            Card[] cardsCopy = new Card[size];
            // Takes the first, so highest, `size` cards of this suit; fewer means no flush, and
            // each suit yields at most one.
            for (int j = 0, z = 0; j < arr.Length; j++)
            {
                if (arr[j].Suit != -1 && arr[j].Suit == suitArr[i])
                {
                    cardsCopy[z] = arr[j];
                    num++;
                    z++;
                    if (z == size) break;
                }
            }
            if (num == size)
            {
                Card[] cardsNew = new Card[size];
                for (int j = 0; j < size; j++)
                {
                    cardsNew[j] = new Card(cardsCopy[j].Suit, cardsCopy[j].Rank, 0, 0, 0);
                    cardsCopy[j].clearCard();
                }
                list.Add(cardsNew);
            }
        }
        return list;
    }

    /// <summary>
    /// From each start card, follows cards exactly one rank lower and passes over repeats:
    /// 10,9,9,8,7,6 gives 10,9,8,7,6, which is copied out and cleared.
    /// </summary>
    public List<Card[]> seatchStraight(Card[] arr, int size)
    {
        List<Card[]> list = new List<Card[]>();
        for (int i = 0; i < arr.Length; i++)
        {
            Card[] cardsCopy = new Card[size];
            Card card = arr[i];
            cardsCopy[0] = card;
            for (int j = i, n = 1; j < arr.Length; j++)
            {
                if (card.Rank == (arr[j].Rank + 1))
                {
                    card = arr[j];
                    cardsCopy[n] = card;
                    n++;
                    if (n == size)
                    {
                        Card[] arrNew = new Card[size];
                        for (int k = 0; k < size; k++)
                        {
                            arrNew[k] = new Card(cardsCopy[k].Suit,cardsCopy[k].Rank,0,0,0);
                            cardsCopy[k].clearCard();
                        }
                        list.Add(arrNew);
                        break;
                    }
                }
            }
        }
        return list;
    }
}

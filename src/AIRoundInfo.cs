/*
 * Holds the serializable state of one AI round and builds and deals a 52-card deck. AIRoundInfo
 * gathers the round counters, fantasy flag, action lists and deck with their starting values.
 * AIDeck fills its list either in a fixed order or shuffled, then hands cards out from the front.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Xml.Serialization;
using System.Xml.Schema;

/// <summary>
/// догадайся из функций яляется какая мантекя инфы :)
/// </summary>
[Serializable]
public class AIRoundInfo
{
    //<----------------------------------->//
    //-- Номер раунда --//
    public int NumberRound;
    //-- Сохранене колоды --//
    public AIDeck Deck;
    //-- Номер иттераци (взаимодействия игроков) --//
    public int IterationNumber;
    //-- Фантазия --//
    public bool FantasyRound;
    //-- Текущаяя итеррация --//
    public List<AIQueueParameter> CurrentIteration;
    //-- История взаимодействия --//
    public List<AIQueueParameter> IterationHistory;
    //-- для определения --//
    public int indeteferNextIteration;

    public AI_Module aimod;

    public bool DeckMustBeShuffle;

    public int RoundsCount;

    /// <summary>
    /// RoundsCount starts at 1 and NumberRound at 0. The deck starts empty and DeckMustBeShuffle
    /// starts true.
    /// </summary>
    public AIRoundInfo()
    {
        RoundsCount = 1;
        NumberRound = 0;
        Deck = new AIDeck();
        IterationNumber = 0;
        FantasyRound = false;
        CurrentIteration = new List<AIQueueParameter>();
        indeteferNextIteration = 0;
        aimod = new AI_Module();
        DeckMustBeShuffle = true;
    }
}
[Serializable]
public class AIDeck
{
    private const int CARD_COLOR = 4;
    private const int CARD_RANK = 13;
    public List<Card> DeckCards;
    //---//
    public AIDeck()
    {
        DeckCards = new List<Card>();
    }
    //===========================================
    /// <summary>
    /// создание перемешиваия колоды
    /// </summary>
    public void ShuffleTheDeck(bool sortDect)
    {
        // The list is replaced, so each builder appends to a fresh empty list. true selects the
        // random build and false the fixed order.
        DeckCards = new List<Card>();
        if (sortDect)
        {
            CreateDeck();
        }
        else
        {
            CreateDeckNotSort();
        }
    }
    //===========================================
    public Card GiveMeOneCard()
    {
        // Draws from the front of the list and returns null on an empty deck instead of throwing.
        if (DeckCards.Count > 0)
        {
            Card c = DeckCards[0];
            DeckCards.RemoveAt(0);
            return c;
        }
        return null;
    }
    //===========================================
    public List<Card> GiveMeFewCards(int count)
    {
        var list = new List<Card>();
        //-- на кажлый хотим получить --// 
        for (int i = 0; i < count; i++)
        {
            // Each draw past the end adds a null, so asking for 5 cards with 3 left returns 3
            // cards followed by 2 nulls.
            list.Add(GiveMeOneCard());
        }
        return list;
    }
    //===========================================
    /// <summary>
    ///  Созадем колоды
    /// </summary>
    private void CreateDeckNotSort()
    {
        // Ranks go from 12 down to 0 and suit indexes from 3 down to 0. The first card dealt is
        // rank 12 of suit index 3, and the 52nd is rank 0 of suit index 0.
        for (int i = CARD_RANK - 1; i >= 0; i--)
        {
            for (int j = CARD_COLOR - 1; j >= 0; j--)
            {
                DeckCards.Add(new Card(GetSuit(j), i, 0, 0, 0));
            }
        }
    }
    //===========================================
    /// <summary>
    /// Создаем колоды, перемешиваем их (аки взрослые)
    /// </summary>
    private void CreateDeck()
    {
        var deck = new List<Card>();
        var deckres = new List<Card>();
        for (int i = 0; i < CARD_RANK; i++)
        {
            for (int j = 0; j < CARD_COLOR; j++)
            {
                deck.Add(new Card(GetSuit(j), i, 0, 0, 0));
            }
        }
        //-- созадем колоду --//
        while (deck.Count != 0)
        {
            // Taking a random remaining card and removing it each time puts all 52 cards into
            // deckres exactly once, in random order.
            int tempitr = UnityEngine.Random.Range(0, deck.Count);
            Card temp = deck[tempitr];
            deckres.Add(temp);
            deck.RemoveAt(tempitr);
        }
        //-- перемешиваем колоды --//
        int startmixerpos = 0;
        int lastmixerpos = deckres.Count / 2;
        // Interleaves the two halves. With 52 cards the output is deckres[0], deckres[26],
        // deckres[1], deckres[27] … deckres[25], deckres[51], and all cards are kept.
        while (startmixerpos < deckres.Count / 2)
        {
            DeckCards.Add(deckres[startmixerpos]);
            DeckCards.Add(deckres[lastmixerpos]);
            startmixerpos++;
            lastmixerpos++;
        }
    }
    //===========================================
    /// <summary>
    /// Получить значение масти
    /// </summary>
    private int GetSuit(int suit)
    {
        // Maps suit index 0 to 3 to the value the Card constructor takes. Any other index gives 0.
        switch (suit)
        {
            case 0: return 32768;
            case 1: return 16384;
            case 2: return 4096;
            case 3: return 8192;
            default: return 0;
        }
    }
}

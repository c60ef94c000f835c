/*
 * Scores one round of a three-row poker variant for every seat at once. Each hand has a three-card
 * top row and five-card middle and bottom rows. Row strengths come from PokerLib evaluators, where
 * a lower rank number means a stronger hand, and are cached per player. For each category (line
 * wins, scoop, royalties, naturals, surrender), a lazily built array holds every seat's total. It
 * is filled by adding each pairwise score to one seat and subtracting it from the other, so every
 * array sums to zero. Misset checks, natural bonuses and the criss-cross seating rule feed into
 * each comparison, and the arrays are fixed once built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HandEvaluator
{
    private const int TOP_ROW_SIZE = 3;
    private const int MIDDLE_ROW_SIZE = 5;
    private const int BOTTOM_ROW_SIZE = 5;
    private const int TOP_LINE = 0;
    private const int MIDDLE_LINE = 1;
    private const int BOTTOM_LINE = 2;
    /// <summary>
    /// One entry per seat; every per-seat array below is sized and indexed by this list.
    /// </summary>
    private List<Tricipital> hands;
    public GameSettings rules;

    /// <summary>
    /// Per-seat cache of three PokerLib ranks indexed by TOP_LINE, MIDDLE_LINE and BOTTOM_LINE; a
    /// null entry means that seat has not been evaluated yet.
    /// </summary>
    public int[][] handRanks;
    /// <summary>
    /// Written by isPlayerMisset each time it runs; the scoring code reads that method's return
    /// value rather than this array.
    /// </summary>
    public bool[] handsMisset;

    /// <summary>
    /// Each of these per-seat arrays stays null until its getter first runs, then holds the final
    /// totals for the round.
    /// </summary>
    public int[] surrenderScores;
    public int[] naturalHands;

    public int[] topTotals;
    public int[] middleTotals;
    public int[] bottomTotals;

    public int[] scoopPoints;

    public int[] topRoyalties;
    public int[] middleRoyalties;
    public int[] bottomRoyalties;

    /// <summary>
    /// Gates the line, scoop and natural comparisons, but only for arrays that have not been built
    /// yet.
    /// </summary>
    public bool shouldEvaluate;

    public HandEvaluator(List<Tricipital> hands, GameSettings config)
    {
        this.hands = hands;
        this.rules = config;

        // Only these two arrays are allocated up front; the score arrays are created on demand by
        // their calculate methods.
        handsMisset = new bool[hands.Count];
        handRanks = new int[hands.Count][];
        this.shouldEvaluate = true;
    }

    /// <summary>
    /// Must be called before the first score getter to have any effect, because built arrays are
    /// cached and never recomputed.
    /// </summary>
    public void setShouldEvaluate(bool shouldEvaluate)
    {
        this.shouldEvaluate = shouldEvaluate;
    }

    /// <summary>
    /// Adds all nine categories. The first call builds every cached array, and later calls only
    /// read them.
    /// </summary>
    public int totalPointsForPlayerAtPosition(int playerPosition)
    {
        int points = 0;
        points += getSurrenderScoreForPlayerAtPosition(playerPosition);
        points += getNaturalScoreForPlayerAtPosition(playerPosition);
        points += getTopTotalForPlayerAtPosition(playerPosition);
        points += getMiddleTotalForPlayerAtPosition(playerPosition);
        points += getBottomTotalForPlayerAtPosition(playerPosition);
        points += getScoopPointsForPlayerAtPosition(playerPosition);
        points += getTopRoyaltiesForPlayerAtPosition(playerPosition);
        points += getMiddleRoyaltiesForPlayerAtPosition(playerPosition);
        points += getBottomRoyaltiesForPlayerAtPosition(playerPosition);

        return points;
    }

    // Surrender

    public int getSurrenderScoreForPlayerAtPosition(int playerPosition)
    {
        // playerPosition must lie in 0 to hands.Count - 1; the same holds for every per-seat
        // getter.
        return calculateSurrenderScores()[playerPosition];
    }

    private int[] calculateSurrenderScores()
    {
        if (surrenderScores == null)
        {
            surrenderScores = new int[hands.Count];

            // Each unordered pair is visited once with player < opponent; the pair's score is
            // credited to player and debited to opponent.
            for (int player = 0; player < hands.Count - 1; player++)
            {
                for (int opponent = player + 1; opponent < hands.Count; opponent++)
                {
                    if (shouldEvaluatePlayersInCrissCross(player, opponent))
                    {
                        int surrenderScore = surrenderScoreForPVP (player, opponent);
                        surrenderScores [player] += surrenderScore;
                        surrenderScores [opponent] -= surrenderScore;
                    }
                }
            }
        }

        return surrenderScores;
    }

    private int surrenderScoreForPVP (int player, int opponent)
    {
        bool playerLeave = false;
        bool opponentLeave = false;

        if (playerLeave && opponentLeave)
        {
            // Neither player wins.
            return 0;
        }
        else if (opponentLeave)
        {
            // Player wins if the opponent left the game.
            return this.rules.SURRENDER_POINTS;
        }
        else if (playerLeave)
        {
            // Player loses if they left the game.
            return -1 * this.rules.SURRENDER_POINTS;
        }

        return 0;
    }

    // Naturals

    public int getNaturalScoreForPlayerAtPosition(int playerPosition)
    {
        return calculateNaturalScores()[playerPosition];
    }

    /// <summary>
    /// A positive bonus is charged to every other opponent, whether seated earlier or later.
    /// </summary>
    private int[] calculateNaturalScores()
    {
        if (naturalHands == null)
        {
            naturalHands = new int[hands.Count];

            // Unlike the line totals, this loop runs over ordered pairs, charging each natural
            // against every other eligible seat. Two seats holding naturals therefore both collect
            // and both pay. Heads-up example: seat 0 with bonus 3 and seat 1 with bonus 5 end at 3
            // - 5 = -2 and 5 - 3 = +2.
            for (int player = 0; player < hands.Count; player++)
            {
                int naturalBonus = naturalsBonusForPlayer(player);
                if (naturalBonus > 0)
                {
                    for (int opponent = 0; opponent < hands.Count; opponent++)
                    {
                        // The criss-cross exclusion applies here too, so a seat two places away
                        // neither pays nor receives this natural.
                        if (opponent != player && shouldEvaluate && shouldEvaluatePlayersInCrissCross(player, opponent))
                        {
                            naturalHands[player] += naturalBonus;
                            naturalHands[opponent] -= naturalBonus;
                        }
                    }
                }
            }
        }

        return naturalHands;
    }

    /// <summary>
    /// Returns the sum of every natural pattern the hand meets, so one hand can earn several
    /// bonuses. A misset hand, or a table with naturals disabled, earns zero.
    /// </summary>
    public int naturalsBonusForPlayer(int player)
    {
        Tricipital hand = this.hands[player];
        if (!rules.NATURALS_ALLOWED)
        {
            return 0;
        }

        // Passing the misset check also guarantees the 3/5/5 row sizes that the rank lookups in
        // the flush and straight tests rely on.
        if (isPlayerMisset(player))
        {
            return 0;
        }

        int bonus = 0;
        if (isNoBroadWayCards(hand))
        {
            bonus += rules.NATURALS_BONUS_NO_BROADWAY;
        }

        if (isThreeFlushes(player, hand))
        {
            bonus += rules.NATURALS_BONUS_THREE_FLUSHES;
        }

        if (isThreeStraights(player, hand))
        {
            bonus += rules.NATURALS_BONUS_THREE_STRAIGHTS;
        }

        if (isSixPairs(hand))
        {
            bonus += rules.NATURALS_BONUS_SIX_PAIRS;
        }

        if (isCompleteStraight(hand))
        {
            bonus += rules.NATURALS_BONUS_DRAGON;
        }

        return bonus;
    }

    // Three flushes

    private bool isThreeFlushes(int player, Tricipital hand)
    {
        // check if bottom hand is a flush
        int bottomCardRank = getBottomCardRank(player);
        int bottomRankString = PokerLib.hand_rank(bottomCardRank);

        // hand_rank categories 4, 1 and 0 (flush, straight flush and royal flush, per the royalty
        // switch below) count as a flush row; any other category ends the test early.
        if (bottomRankString != 4 && bottomRankString != 1 && bottomRankString != 0)
        {
            return false;
        }

        int middleCardRank = getMiddleCardRank(player);
        int middleRankString = PokerLib.hand_rank(middleCardRank);

        if (middleRankString != 4 && middleRankString != 1 && middleRankString != 0)
        {
            return false;
        }

        // Once both five-card rows pass, the top row's three suits are compared directly.
        return isThreeCardFlush(hand.getTopHand());
    }

    private bool isThreeCardFlush(List<Card> cards)
    {
        Card card1 = cards[0];
        Card card2 = cards[1];
        Card card3 = cards[2];

        return card1.getCardSuit() == card2.getCardSuit() && card2.getCardSuit() == card3.getCardSuit();
    }

    // No broadway cards

    private bool isNoBroadWayCards(Tricipital hand)
    {
        // Any card valued 10 or higher (ten through ace, with ace as 14) disqualifies the whole
        // hand.
        foreach (Card card in hand.getAllHands())
        {
            if (card.getCardValue() >= 10)
            {
                return false;
            }
        }

        return true;
    }

    // Dragon

    private bool isCompleteStraight(Tricipital hand)
    {
        List<Card> cardList = hand.getAllHands();
        Card[] cards = cardList.ToArray();
        Array.Sort(cards, Card.sortCompareByRank());
        // The countdown from 14 matches only if the sorted cards read 14, 13, ..., 2 with every
        // value exactly once. A repeated value breaks the sequence and returns false.
        int val = 14;
        foreach (Card card in cards)
        {
            if (card.getCardValue() != val--)
            { // value != 14(A), 13, 12, 11, 10, 9, 8, 7, 6, 5, 4, 3, 2
                return false;
            }
        }
        return true;
    }

    // Six Pair

    private bool isSixPairs(Tricipital hand)
    {
        List<Card> cardList = hand.getAllHands();
        Card[] cards = cardList.ToArray();
        Array.Sort(cards, Card.sortCompareByRank());
        // A pair resets lastVal to -1, so a third matching card starts a new run. Three sevens
        // count as one pair, and four sevens as two. Exactly six pairs are required.
        int lastVal = -1;
        int pairCount = 0;
        foreach (Card card in cards)
        {
            if (card.getCardValue() == lastVal)
            { // found a pair
                lastVal = -1;
                pairCount++;
            }
            else
            {
                lastVal = card.getCardValue();
            }
        }
        return pairCount == 6;
    }

    // Three straights

    private bool isThreeStraights(int player, Tricipital hand)
    {
        int bottomCardRank = getBottomCardRank(player);
        int bottomRankString = PokerLib.hand_rank(bottomCardRank);

        // Categories 5, 1 and 0 (straight, straight flush and royal flush) pass for the bottom and
        // middle rows.
        if (bottomRankString != 5 && bottomRankString != 1 && bottomRankString != 0)
        {
            return false;
        }

        int middleCardRank = getMiddleCardRank(player);
        int middleRankString = PokerLib.hand_rank(middleCardRank);

        if (middleRankString != 5 && middleRankString != 1 && middleRankString != 0)
        {
            return false;
        }

        return isThreeCardStraight(hand.getTopHand());
    }

    private bool isThreeCardStraight(List<Card> cards)
    {
        Card[] hand = cards.ToArray();
        // After sorting, card1 is expected to hold the highest value, as both the ace-low check
        // and the descending comparison assume.
        Array.Sort(hand, Card.sortCompareByRank());
        Card card1 = hand[0];
        Card card2 = hand[1];
        Card card3 = hand[2];

        // Sorted high to low, A-3-2 reads 14, 3, 2 and is accepted as the low straight. Otherwise
        // each card must be exactly one below the one before, so 14, 13, 12 passes and 5, 5, 4
        // fails.
        if (card1.getCardValue() == 14 && card3.getCardValue() == 2 && card2.getCardValue() == 3)
        { // low ace 3 2
            return true;
        }

        return card2.getCardValue() + 1 == card1.getCardValue() && card3.getCardValue() + 1 == card2.getCardValue();
    }

    public bool isPlayerMisset(int player)
    {
        Tricipital hand = this.hands[player];

        List<Card> topHand = hand.getTopHand();
        List<Card> middleHand = hand.getAverageHand();
        List<Card> bottomHand = hand.getBottomHand();

        // The count check comes first because the rank evaluators read fixed card positions in
        // each row.
        if (topHand.Count != TOP_ROW_SIZE ||
            middleHand.Count != MIDDLE_ROW_SIZE ||
            bottomHand.Count != BOTTOM_ROW_SIZE)
        {
            // Having the wrong number of cards in one of the rows means the player is misset.
            this.handsMisset[player] = true;
            return true;
        }

        int topCardRank = getTopCardRank(player);
        int middleCardRank = getMiddleCardRank(player);
        int bottomCardRank = getBottomCardRank(player);

        // Under HIGH_ONLY only top is compared with bottom; the middle row may be stronger or
        // weaker than either.
        if (this.rules.HIGH_ONLY) {

            if (topCardRank < bottomCardRank)
            {
                // If the top hand is stronger than the bottom hand then the player is misset.
                this.handsMisset[player] = true;
            }
            else
            {
                // The top hand is not stronger than the bottom hand,
                // so the player is not misset.
                this.handsMisset[player] = false;
            }
        } else {
            // Equal ranks between rows do not count as misset; only a strictly stronger upper row
            // does.
            if ((topCardRank < middleCardRank) || (middleCardRank < bottomCardRank))
            {
                // If the top hand is stronger than the middle hand, or the middle hand is
                // stronger than the bottom hand then the player is misset.
                this.handsMisset[player] = true;
            }
            else
            {
                // The top hand is not stronger than the middle hand, and the middle hand is
                // not stronger than the bottom hand, so the player is not misset.
                this.handsMisset[player] = false;
            }    
        }

        // The stored flag and the return value agree, since every branch above writes handsMisset
        // before returning.
        return this.handsMisset[player];
    }

    // Top, Middle, and Bottom Lines

    public int getTopTotalForPlayerAtPosition(int playerPosition)
    {
        return calculateTopTotals()[playerPosition];
    }

    private int[] calculateTopTotals()
    {
        if (topTotals == null)
        {
            topTotals = new int[hands.Count];

            // Each pair is visited once, with player1 always the lower seat, and the line score is
            // taken from player1's side.
            for (int player1 = 0; player1 < hands.Count - 1; player1++)
            {
                for (int player2 = player1 + 1; player2 < hands.Count; player2++)
                {
                    if (shouldEvaluate && shouldEvaluatePlayersInCrissCross(player1, player2))
                    {
                        int topLineScore = topLineScoreForPVP(player1, player2);
                        topTotals[player1] += topLineScore;
                        topTotals[player2] -= topLineScore;
                    }
                }
            }
        }

        return topTotals;
    }

    /// <summary>
    /// Checks run in order: misset outcomes first, then the naturals stop, then the rank
    /// comparison. A misset player loses the line to any non-misset opponent, and two misset
    /// players tie.
    /// </summary>
    private int topLineScoreForPVP(int player1, int player2)
    {
        bool isPlayer1Misset = isPlayerMisset(player1);
        bool isPlayer2Misset = isPlayerMisset(player2);

        if (isPlayer1Misset)
        {
            return isPlayer2Misset ? 0 : -1 * rules.POINTS_PER_LINE;
        }
        else if (isPlayer2Misset)
        {
            return rules.POINTS_PER_LINE;
        }

        // With NATURALS_END_HAND, a natural held by either player voids the line between them. A
        // misset penalty is settled before this check is reached.
        if (rules.NATURALS_END_HAND)
        {
            // determine if a natural or three naturals have occurred.
            if (naturalsBonusForPlayer(player1) > 0 || naturalsBonusForPlayer(player2) > 0)
            {
                return 0;
            }
        }

        int player1Rank = getTopCardRank(player1);
        int player2Rank = getTopCardRank(player2);

        // The lower PokerLib rank wins. For example, ranks 1600 and 2400 give player1
        // +POINTS_PER_LINE, and equal ranks give 0.
        if (player1Rank < player2Rank)
        {
            return rules.POINTS_PER_LINE;
        }
        else if (player2Rank < player1Rank)
        {
            return -1 * rules.POINTS_PER_LINE;
        }

        return 0;
    }

    public int getMiddleTotalForPlayerAtPosition(int playerPosition)
    {
        return calculateMiddleTotals()[playerPosition];
    }

    private int[] calculateMiddleTotals()
    {
        if (middleTotals == null)
        {
            middleTotals = new int[hands.Count];

            for (int player1 = 0; player1 < hands.Count - 1; player1++)
            {
                for (int player2 = player1 + 1; player2 < hands.Count; player2++)
                {
                    if (shouldEvaluate && shouldEvaluatePlayersInCrissCross(player1, player2))
                    {
                        int middleLineScore = middleLineScoreForPVP(player1, player2);
                        middleTotals [player1] += middleLineScore;
                        middleTotals [player2] -= middleLineScore;
                    }
                }
            }
        }

        return middleTotals;
    }

    private int middleLineScoreForPVP(int player1, int player2)
    {
        bool isPlayer1Misset = isPlayerMisset(player1);
        bool isPlayer2Misset = isPlayerMisset(player2);

        if (isPlayer1Misset)
        {
            return isPlayer2Misset ? 0 : -1 * rules.POINTS_PER_LINE;
        }
        else if (isPlayer2Misset)
        {
            return rules.POINTS_PER_LINE;
        }

        if (rules.NATURALS_END_HAND)
        {
            if (naturalsBonusForPlayer(player1) > 0 || naturalsBonusForPlayer(player2) > 0)
            {
                return 0;
            }
        }

        int player1Rank = getMiddleCardRank(player1);
        int player2Rank = getMiddleCardRank(player2);

        // HIGH_ONLY reverses the middle comparison, so the weaker middle row takes the point. With
        // POINTS_PER_LINE of 1, a player1 holding the lower rank scores -1 instead of +1.
        int multiplier = this.rules.HIGH_ONLY ? -1 : 1;

        if (player1Rank < player2Rank)
        {
            return multiplier * rules.POINTS_PER_LINE;
        }
        else if (player2Rank < player1Rank)
        {
            return multiplier * -1 * rules.POINTS_PER_LINE;
        }

        return 0;
    }

    public int getBottomTotalForPlayerAtPosition(int playerPosition)
    {
        return calculateBottomTotals()[playerPosition];
    }

    private int[] calculateBottomTotals()
    {
        if (bottomTotals == null)
        {
            bottomTotals = new int[hands.Count];

            for (int player1 = 0; player1 < hands.Count - 1; player1++)
            {
                for (int player2 = player1 + 1; player2 < hands.Count; player2++)
                {
                    if (shouldEvaluate && shouldEvaluatePlayersInCrissCross(player1, player2))
                    {
                        int bottomLineScore = bottomLineScoreForPVP(player1, player2);
                        bottomTotals [player1] += bottomLineScore;
                        bottomTotals [player2] -= bottomLineScore;
                    }
                }
            }
        }

        return bottomTotals;
    }

    private int bottomLineScoreForPVP(int player1, int player2)
    {
        bool isPlayer1Misset = isPlayerMisset(player1);
        bool isPlayer2Misset = isPlayerMisset(player2);

        if (isPlayer1Misset)
        {
            return isPlayer2Misset ? 0 : -1 * rules.POINTS_PER_LINE;
        }
        else if (isPlayer2Misset)
        {
            return rules.POINTS_PER_LINE;
        }

        if (rules.NATURALS_END_HAND)
        {
            if (naturalsBonusForPlayer(player1) > 0 || naturalsBonusForPlayer(player2) > 0)
            {
                return 0;
            }
        }

        // Same rule as the top line: the lower bottom-row rank takes POINTS_PER_LINE.
        int player1Rank = getBottomCardRank(player1);
        int player2Rank = getBottomCardRank(player2);

        if (player1Rank < player2Rank)
        {
            return rules.POINTS_PER_LINE;
        }
        else if (player2Rank < player1Rank)
        {
            return -1 * rules.POINTS_PER_LINE;
        }

        return 0;
    }

    // Scoop points

    public int getScoopPointsForPlayerAtPosition(int playerPosition)
    {
        return calculateScoopTotals()[playerPosition];
    }

    private int[] calculateScoopTotals()
    {
        if (scoopPoints == null)
        {
            scoopPoints = new int[hands.Count];

            for (int player1 = 0; player1 < hands.Count - 1; player1++)
            {
                for (int player2 = player1 + 1; player2 < hands.Count; player2++)
                {
                    if (shouldEvaluate && shouldEvaluatePlayersInCrissCross(player1, player2))
                    {
                        int scoopBonus = scoopBonusForPVP(player1, player2);
                        scoopPoints[player1] += scoopBonus;
                        scoopPoints[player2] -= scoopBonus;
                    }
                }
            }
        }

        return scoopPoints;
    }

    /// <summary>
    /// Recomputes the three line scores for this pair instead of reading the cached totals. A scoop
    /// needs all three lines strictly in one direction, so any tied or voided line, including the
    /// naturals stop, gives no scoop. A misset player facing a non-misset one loses every line and
    /// is therefore scooped.
    /// </summary>
    private int scoopBonusForPVP(int player1, int player2)
    {
        int top = topLineScoreForPVP(player1, player2);
        int middle = middleLineScoreForPVP(player1, player2);
        int bottom = bottomLineScoreForPVP(player1, player2);
        if (top > 0 && middle > 0 && bottom > 0)
        {
            return rules.SCOOP_POINTS;
        }
        else if (top < 0 && middle < 0 && bottom < 0)
        {
            return -1 * rules.SCOOP_POINTS;
        }
        return 0;
    }

    // Royalties

    public int getTopRoyaltiesForPlayerAtPosition(int playerPosition)
    {
        return calculateTopRoyalties()[playerPosition];
    }

    private int[] calculateTopRoyalties()
    {
        if (topRoyalties == null)
        {
            topRoyalties = new int[hands.Count];

            for (int player1 = 0; player1 < hands.Count - 1; player1++)
            {
                for (int player2 = player1 + 1; player2 < hands.Count; player2++)
                {
                    // Royalty totals are gated by shouldEvaluatePlayers and the criss-cross rule
                    // rather than by the shouldEvaluate flag.
                    if (shouldEvaluatePlayers(player1, player2) && shouldEvaluatePlayersInCrissCross(player1, player2))
                    {
                        int topLineScore = topLineRoyaltiesForPVP(player1, player2);
                        topRoyalties[player1] += topLineScore;
                        topRoyalties[player2] -= topLineScore;
                    }
                }
            }
        }

        return topRoyalties;
    }

    private int topLineRoyaltiesForPVP(int player1, int player2)
    {
        // The naturals check comes before the misset check here, so a natural voids royalties even
        // against a misset opponent.
        if (rules.NATURALS_END_HAND)
        {
            // determine if a natural or three naturals have occurred.
            if (naturalsBonusForPlayer(player1) > 0 || naturalsBonusForPlayer(player2) > 0)
            {
                return 0;
            }
        }

        bool isPlayer1Misset = isPlayerMisset(player1);
        bool isPlayer2Misset = isPlayerMisset(player2);
        int player1Points = 0;
        int player1Rank = 0;

        if (!isPlayer1Misset)
        {	
            player1Rank = getTopCardRank(player1);
            player1Points = getThreeCardRoyaltyForRank(player1Rank);
        }

        int player2Points = 0;
        int player2Rank = 0;

        if (!isPlayer2Misset)
        {
            player2Rank = getTopCardRank(player2);
            player2Points = getThreeCardRoyaltyForRank(player2Rank);
        }

        // A misset player earns no royalty but still pays the opponent's full royalty; two misset
        // players exchange nothing.
        if (isPlayer1Misset)
        {
            return isPlayer2Misset ? 0 : -1 * player2Points;
        }
        else if (isPlayer2Misset)
        {
            return player1Points;
        }

        // With ONLY_HIGHER_ROYALTY, only the owner of the stronger row collects their own royalty,
        // and tied rows pay nothing. Otherwise both royalties are netted; for example, 6 against 2
        // gives player1 +4.
        if (rules.ONLY_HIGHER_ROYALTY)
        {
            if (!isPlayer1Misset)
            {
                if (player1Rank < player2Rank || isPlayer2Misset)
                { // Player 1 has the stronger hand
                    return player1Points;
                }
            }

            if (!isPlayer2Misset)
            {
                if (player2Rank < player1Rank || isPlayer1Misset)
                { // Player 2 has the stronger hand
                    return -1 * player2Points;
                }
            }

            return 0;
        }
        return player1Points - player2Points;
    }

    public int getMiddleRoyaltiesForPlayerAtPosition(int playerPosition)
    {
        return calculateMiddleRoyalties()[playerPosition];
    }

    private int[] calculateMiddleRoyalties()
    {
        if (middleRoyalties == null)
        {
            middleRoyalties = new int[hands.Count];

            for (int player1 = 0; player1 < hands.Count - 1; player1++)
            {
                for (int player2 = player1 + 1; player2 < hands.Count; player2++)
                {
                    if (shouldEvaluatePlayers(player1, player2) && shouldEvaluatePlayersInCrissCross(player1, player2))
                    {
                        int middleLineScore = middleLineRoyaltiesForPVP(player1, player2);
                        middleRoyalties [player1] += middleLineScore;
                        middleRoyalties [player2] -= middleLineScore;
                    }
                }
            }
        }

        return middleRoyalties;
    }

    /// <summary>
    /// Follows the top-line royalty rules, using the middle-line royalty table and five-card ranks.
    /// </summary>
    private int middleLineRoyaltiesForPVP(int player1, int player2)
    {
        if (rules.NATURALS_END_HAND)
        {
            // determine if a natural or three naturals have occurred.
            if (naturalsBonusForPlayer(player1) > 0 || naturalsBonusForPlayer(player2) > 0)
            {
                return 0;
            }
        }

        bool isPlayer1Misset = isPlayerMisset(player1);
        bool isPlayer2Misset = isPlayerMisset(player2);
        int player1Points = 0;
        int player1Rank = 0;

        if (!isPlayer1Misset)
        {	
            player1Rank = getMiddleCardRank(player1);
            player1Points = getMiddleCardRoyaltyForRank(player1Rank);
        }

        int player2Points = 0;
        int player2Rank = 0;

        if (!isPlayer2Misset)
        {
            player2Rank = getMiddleCardRank(player2);
            player2Points = getMiddleCardRoyaltyForRank(player2Rank);
        }

        if (isPlayer1Misset)
        {
            return isPlayer2Misset ? 0 : -1 * player2Points;

        }
        else if (isPlayer2Misset)
        {
            return player1Points;
        }

        if (rules.ONLY_HIGHER_ROYALTY)
        {
            if (!isPlayer1Misset)
            {
                if (player1Rank < player2Rank || isPlayer2Misset)
                { // Player 1 has the stronger hand
                    return player1Points;
                }
            }

            if (!isPlayer2Misset)
            {
                if (player2Rank < player1Rank || isPlayer1Misset)
                { // Player 2 has the stronger hand
                    return -1 * player2Points;
                }
            }

            return 0;
        }
        return player1Points - player2Points;
    }

    public int getBottomRoyaltiesForPlayerAtPosition(int playerPosition)
    {
        return calculateBottomRoyalties()[playerPosition];
    }

    private int[] calculateBottomRoyalties()
    {
        if (bottomRoyalties == null)
        {
            bottomRoyalties = new int[hands.Count];

            for (int player1 = 0; player1 < hands.Count - 1; player1++)
            {
                for (int player2 = player1 + 1; player2 < hands.Count; player2++)
                {
                    if (shouldEvaluatePlayers(player1, player2) && shouldEvaluatePlayersInCrissCross(player1, player2))
                    {
                        int bottomLineScore = bottomLineRoyaltiesForPVP(player1, player2);
                        bottomRoyalties[player1] += bottomLineScore;
                        bottomRoyalties[player2] -= bottomLineScore;
                    }
                }
            }
        }

        return bottomRoyalties;
    }

    /// <summary>
    /// Follows the top-line royalty rules, using the bottom-line royalty table and five-card ranks.
    /// </summary>
    private int bottomLineRoyaltiesForPVP(int player1, int player2)
    {
        if (rules.NATURALS_END_HAND)
        {
            if (naturalsBonusForPlayer(player1) > 0 || naturalsBonusForPlayer(player2) > 0)
            {
                return 0;
            }
        }

        bool isPlayer1Misset = isPlayerMisset(player1);
        bool isPlayer2Misset = isPlayerMisset(player2);
        int player1Points = 0;
        int player1Rank = 0;

        if (!isPlayer1Misset)
        {	
            player1Rank = getBottomCardRank(player1);
            player1Points = getBottomCardRoyaltyForRank(player1Rank);			
        }

        int player2Points = 0;
        int player2Rank = 0;

        if (!isPlayer2Misset)
        {
            player2Rank = getBottomCardRank(player2);
            player2Points = getBottomCardRoyaltyForRank(player2Rank);			
        }

        if (isPlayer1Misset)
        {
            return isPlayer2Misset ? 0 : -1 * player2Points;

        }
        else if (isPlayer2Misset)
        {
            return player1Points;
        }

        if (rules.ONLY_HIGHER_ROYALTY)
        {
            if (!isPlayer1Misset)
            {
                if (player1Rank < player2Rank || isPlayer2Misset)
                { // Player 1 has the stronger hand
                    return player1Points;
                }
            }

            if (!isPlayer2Misset)
            {
                if (player2Rank < player1Rank || isPlayer1Misset)
                { // Player 2 has the stronger hand
                    return -1 * player2Points;
                }
            }

            return 0;
        }
        return player1Points - player2Points;
    }

    private int getThreeCardRoyaltyForRank (int playerHandRank)
    {
        // hand_rank3 turns the raw top-row rank into a category. Per the cases below, 10 to 22 are
        // the pairs from 22 to AA, and 23 to 35 are the trips from 222 to AAA. Any other category
        // pays 0.
        int newPlayerRank = PokerLib.hand_rank3((Int16) playerHandRank);
        switch(newPlayerRank) {
            case 23:
                return rules.TOP_LINE_ROYALTIES.ROYALTY_222;
            case 24:
                return rules.TOP_LINE_ROYALTIES.ROYALTY_333;
            case 25:
                return rules.TOP_LINE_ROYALTIES.ROYALTY_444;
            case 26:
                return rules.TOP_LINE_ROYALTIES.ROYALTY_555;
            case 27:
                return rules.TOP_LINE_ROYALTIES.ROYALTY_666;
            case 28:
                return rules.TOP_LINE_ROYALTIES.ROYALTY_777;
            case 29:
                return rules.TOP_LINE_ROYALTIES.ROYALTY_888;
            case 30:
                return rules.TOP_LINE_ROYALTIES.ROYALTY_999;
            case 31:
                return rules.TOP_LINE_ROYALTIES.ROYALTY_TTT;
            case 32:
                return rules.TOP_LINE_ROYALTIES.ROYALTY_JJJ;
            case 33:
                return rules.TOP_LINE_ROYALTIES.ROYALTY_QQQ;
            case 34:
                return rules.TOP_LINE_ROYALTIES.ROYALTY_KKK;
            case 35:
                return rules.TOP_LINE_ROYALTIES.ROYALTY_AAA;
            case 22:
                return rules.TOP_LINE_ROYALTIES.ROYALTY_AA;
            case 21:
                return rules.TOP_LINE_ROYALTIES.ROYALTY_KK;
            case 20:
                return rules.TOP_LINE_ROYALTIES.ROYALTY_QQ;
            case 19:
                return rules.TOP_LINE_ROYALTIES.ROYALTY_JJ;
            case 18:
                return rules.TOP_LINE_ROYALTIES.ROYALTY_TT;
            case 17:
                return rules.TOP_LINE_ROYALTIES.ROYALTY_99;
            case 16:
                return rules.TOP_LINE_ROYALTIES.ROYALTY_88;
            case 15:
                return rules.TOP_LINE_ROYALTIES.ROYALTY_77;
            case 14:
                return rules.TOP_LINE_ROYALTIES.ROYALTY_66;
            case 13:
                return rules.TOP_LINE_ROYALTIES.ROYALTY_55;
            case 12:
                return rules.TOP_LINE_ROYALTIES.ROYALTY_44;
            case 11:
                return rules.TOP_LINE_ROYALTIES.ROYALTY_33;
            case 10:
                return rules.TOP_LINE_ROYALTIES.ROYALTY_22;
        }
        return 0;
    }

    private int getMiddleCardRoyaltyForRank (int playerHandRank)
    {
        // hand_rank maps the five-card rank to a category, 0 for a royal flush through 8 for a
        // pair. Any other category pays 0.
        int newPlayerRank = PokerLib.hand_rank(playerHandRank);


        switch(newPlayerRank) {
            case 0:
                return rules.MIDDLE_LINE_ROYALTIES.ROYALTY_ROYAL_FLUSH;
            case 1:
                return rules.MIDDLE_LINE_ROYALTIES.ROYALTY_STRAIGHT_FLUSH;
            case 2:
                return rules.MIDDLE_LINE_ROYALTIES.ROYALTY_FOUR_OF_A_KIND;
            case 3:
                return rules.MIDDLE_LINE_ROYALTIES.ROYALTY_FULL_HOUSE;
            case 4:
                return rules.MIDDLE_LINE_ROYALTIES.ROYALTY_FLUSH;
            case 5:
                return rules.MIDDLE_LINE_ROYALTIES.ROYALTY_STRAIGHT;
            case 6:
                return rules.MIDDLE_LINE_ROYALTIES.ROYALTY_THREE_OF_A_KIND;
            case 7:
                return rules.MIDDLE_LINE_ROYALTIES.ROYALTY_TWO_PAIR;
            case 8:
                return rules.MIDDLE_LINE_ROYALTIES.ROYALTY_PAIR;
        }
        return 0;
    }

    private int getBottomCardRoyaltyForRank (int playerHandRank)
    {
        // Same category mapping as the middle row, but paid from the bottom-line royalty table.
        int newPlayerRank = PokerLib.hand_rank(playerHandRank);


        switch(newPlayerRank) {
            case 0:
                return rules.BOTTOM_LINE_ROYALTIES.ROYALTY_ROYAL_FLUSH;
            case 1:
                return rules.BOTTOM_LINE_ROYALTIES.ROYALTY_STRAIGHT_FLUSH;
            case 2:
                return rules.BOTTOM_LINE_ROYALTIES.ROYALTY_FOUR_OF_A_KIND;
            case 3:
                return rules.BOTTOM_LINE_ROYALTIES.ROYALTY_FULL_HOUSE;
            case 4:
                return rules.BOTTOM_LINE_ROYALTIES.ROYALTY_FLUSH;
            case 5:
                return rules.BOTTOM_LINE_ROYALTIES.ROYALTY_STRAIGHT;
            case 6:
                return rules.BOTTOM_LINE_ROYALTIES.ROYALTY_THREE_OF_A_KIND;
            case 7:
                return rules.BOTTOM_LINE_ROYALTIES.ROYALTY_TWO_PAIR;
            case 8:
                return rules.BOTTOM_LINE_ROYALTIES.ROYALTY_PAIR;
        }
        return 0;
    }

    private int getThreeCardRank(List<Card> topCards)
    {
        // Cards are converted to PokerLib's encoding first; only the first three entries of the
        // list are read.
        return PokerLib.eval_3hand_fast(
            convertToEvaluatorCard(topCards[0]),
            convertToEvaluatorCard(topCards[1]),
            convertToEvaluatorCard(topCards[2])
        );
    }

    private int getFiveCardRank(List<Card> cards)
    {
        return PokerLib.eval_5hand_fast(
            convertToEvaluatorCard(cards[0]),
            convertToEvaluatorCard(cards[1]),
            convertToEvaluatorCard(cards[2]),
            convertToEvaluatorCard(cards[3]),
            convertToEvaluatorCard(cards[4])
        );
    }

    /// <summary>
    /// Evaluates all three rows on first request and caches them, so every later rank lookup for
    /// the seat is an array read. The rows must already hold 3, 5 and 5 cards.
    /// </summary>
    private int[] calculateRanks(int player)
    {
        if (handRanks[player] == null)
        {			
            handRanks[player] = new int[3];
            Tricipital hand = this.hands[player];
            handRanks[player][TOP_LINE] = getThreeCardRank(hand.getTopHand());
            handRanks[player][MIDDLE_LINE] = getFiveCardRank(hand.getAverageHand());
            handRanks[player][BOTTOM_LINE] = getFiveCardRank(hand.getBottomHand());
        }

        return handRanks[player];
    }

    public int getTopCardRank(int player)
    {
        return calculateRanks(player)[TOP_LINE];
    }

    public int getMiddleCardRank(int player)
    {
        return calculateRanks(player)[MIDDLE_LINE];
    }

    public int getBottomCardRank(int player)
    {
        return calculateRanks(player)[BOTTOM_LINE];
    }

    private int convertToEvaluatorCard(Card card)
    {
        return PokerLib.card_with_rank_and_suit(card.getCardValue(), card.getCardSuit());
    }

    private bool shouldEvaluatePlayers(int player1, int player2)
    {
        bool isPlayer1Active = false;
        bool isPlayer2Active = false;

        return !(isPlayer1Active || isPlayer2Active);
    }

    /// <summary>
    /// When CRISS_CROSS is set, seats two apart are never compared. With four seats, 0-2 and 1-3
    /// are skipped, while 0-1, 1-2, 2-3 and 0-3 are scored.
    /// </summary>
    private bool shouldEvaluatePlayersInCrissCross(int player1, int player2)
    {
        if (this.rules.CRISS_CROSS)
        {
            return !(Math.Abs (player1 - player2) == 2);
        }

        return true;
    }
		
    /// <summary>
    /// A seat not in Fantasyland now can qualify only through its top row, by a hand_rank3 category
    /// at or above ENTER_FANTASYLAND. A seat already there stays if any one row meets its
    /// REMAIN_FANTASYLAND threshold. Misset hands, or a table with FANTASYLAND off, never qualify.
    /// </summary>
    public bool shouldBeNextRoundFantasyLand (int player, bool isCurrentRoundFantasyLand)
    {
        bool enterFantasyLand = false;
        bool playerHasLeft = false;
        if (!isPlayerMisset (player) && rules.FANTASYLAND && !playerHasLeft) {
            int topCards = PokerLib.hand_rank3 (getTopCardRank (player));
            int middleCards = PokerLib.hand_rank (getMiddleCardRank (player));
            int bottomCards = PokerLib.hand_rank (getBottomCardRank(player));
            if (isCurrentRoundFantasyLand) {
                // Top categories rise with strength, so that test uses <=. Five-card categories
                // fall with strength, so middle and bottom use >=; for example, a bottom threshold
                // of 2 is met by categories 2, 1 or 0.
                enterFantasyLand = rules.TOP_LINE_ROYALTIES.REMAIN_FANTASYLAND <= topCards || rules.MIDDLE_LINE_ROYALTIES.REMAIN_FANTASYLAND >= middleCards || rules.BOTTOM_LINE_ROYALTIES.REMAIN_FANTASYLAND >= bottomCards;
            } else {
                enterFantasyLand = rules.TOP_LINE_ROYALTIES.ENTER_FANTASYLAND <= topCards;
            }
        }
        return enterFantasyLand;
    }
}

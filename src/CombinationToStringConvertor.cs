/*
 * Holds two static lookup tables that turn integer hand codes into display strings, and both are
 * filled once by the static constructor before first use. TopCombinations maps 10 to 22 onto pairs
 * from "22" up to "AA", and 23 to 35 onto trips from "222" up to "AAA", so a higher key always
 * means a higher hand. MiddleBottomCombinations maps 0 to 9 onto hand names from "Royal Flush"
 * down to "High Card".
 */
using System.Collections.Generic;

public static class CombinationToStringConvertor
{
    /// <summary>
    /// readonly only stops the field being reassigned, so callers can still add or remove entries;
    /// reading a key that is not present with the indexer throws KeyNotFoundException.
    /// </summary>
    public static readonly Dictionary<int, string> TopCombinations;
    public static readonly Dictionary<int, string> MiddleBottomCombinations;
    
    static CombinationToStringConvertor()
    {
        TopCombinations = new Dictionary<int, string>(25);
        MiddleBottomCombinations = new Dictionary<int, string>(9);

        // Keys run without gaps, so a code outside 10..35 has no entry.
        TopCombinations.Add(10, "22");
        TopCombinations.Add(11, "33");
        TopCombinations.Add(12, "44");
        TopCombinations.Add(13, "55");
        TopCombinations.Add(14, "66");
        TopCombinations.Add(15, "77");
        TopCombinations.Add(16, "88");
        TopCombinations.Add(17, "99");
        TopCombinations.Add(18, "TT");
        TopCombinations.Add(19, "JJ");
        TopCombinations.Add(20, "QQ");
        TopCombinations.Add(21, "KK");
        TopCombinations.Add(22, "AA");
        TopCombinations.Add(23, "222");
        TopCombinations.Add(24, "333");
        TopCombinations.Add(25, "444");
        TopCombinations.Add(26, "555");
        TopCombinations.Add(27, "666");
        TopCombinations.Add(28, "777");
        TopCombinations.Add(29, "888");
        TopCombinations.Add(30, "999");
        TopCombinations.Add(31, "TTT");
        TopCombinations.Add(32, "JJJ");
        TopCombinations.Add(33, "QQQ");
        TopCombinations.Add(34, "KKK");
        TopCombinations.Add(35, "AAA");

        // Lower keys name stronger hands: 0 is the best and 9 the weakest.
        MiddleBottomCombinations.Add(0, "Royal Flush");
        MiddleBottomCombinations.Add(1, "Straight Flush");
        MiddleBottomCombinations.Add(2, "Four of Kind");
        MiddleBottomCombinations.Add(3, "Full House");
        MiddleBottomCombinations.Add(4, "Flush");
        MiddleBottomCombinations.Add(5, "Straight");
        MiddleBottomCombinations.Add(6, "Three of Kind");
        MiddleBottomCombinations.Add(7, "Two Pair");
        MiddleBottomCombinations.Add(8, "One Pair");
        MiddleBottomCombinations.Add(9, "High Card");
    }
}

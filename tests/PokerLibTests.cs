/*
 * Checks the hand evaluator's scale. Cards are built from a rank and a one-bit suit code, and
 * five-card and three-card hands get values where a lower value is a stronger hand. hand_rank and
 * hand_rank3 then map those values to category codes. Five builds its cards through C, so each
 * hand reads as rank-suit pairs.
 */
using Xunit;

public class PokerLibTests
{
	const int Spades = 4096, Hearts = 8192, Diamonds = 16384, Clubs = 32768;

	static int C(int rank, int suit)
	{
		return PokerLib.card_with_rank_and_suit(rank, suit);
	}

	static int Five(int r1, int s1, int r2, int s2, int r3, int s3, int r4, int s4, int r5, int s5)
	{
		return PokerLib.eval_5hand_fast(C(r1, s1), C(r2, s2), C(r3, s3), C(r4, s4), C(r5, s5));
	}

	[Fact]
	public void EachCategoryTakesItsPlaceOnTheScale()
	{
		// Ranks run from 0 for a two up to 12 for an ace, so 12 down to 8 in one suit is the royal
		// flush.
		int royal = Five(12, Spades, 11, Spades, 10, Spades, 9, Spades, 8, Spades);
		int straightFlush = Five(7, Hearts, 6, Hearts, 5, Hearts, 4, Hearts, 3, Hearts);
		int quads = Five(12, Spades, 12, Hearts, 12, Diamonds, 12, Clubs, 11, Spades);
		int fullHouse = Five(0, Spades, 0, Hearts, 0, Diamonds, 1, Clubs, 1, Spades);
		int flush = Five(12, Clubs, 11, Clubs, 10, Clubs, 9, Clubs, 7, Clubs);
		// Here the ace plays low, in A-2-3-4-5.
		int wheel = Five(12, Spades, 0, Hearts, 1, Diamonds, 2, Clubs, 3, Spades);
		int trips = Five(5, Spades, 5, Hearts, 5, Diamonds, 12, Clubs, 0, Spades);
		int twoPair = Five(5, Spades, 5, Hearts, 4, Diamonds, 4, Clubs, 0, Spades);
		int pair = Five(5, Spades, 5, Hearts, 12, Diamonds, 4, Clubs, 0, Spades);
		int worst = Five(5, Spades, 3, Hearts, 2, Diamonds, 1, Clubs, 0, Spades);

		// The royal flush scores 1. The three-card 4-3-2 offsuit scores 7917 on the same scale.
		Assert.Equal(1, royal);
		Assert.Equal(11, quads);
		Assert.Equal(323, flush);
		Assert.Equal(1609, wheel);
		Assert.Equal(7917, PokerLib.eval_3hand_fast(C(2, Spades), C(1, Hearts), C(0, Clubs)));
		// hand_rank must return each hand's place in this array. This gives a royal flush code 0,
		// apart from the other straight flushes, and high card code 9.
		int[] order = { royal, straightFlush, quads, fullHouse, flush, wheel, trips, twoPair, pair, worst };
		for (int i = 0; i < order.Length; i++)
			Assert.Equal(i, PokerLib.hand_rank(order[i]));
	}

	[Fact]
	public void TopRowComparesWithTheMiddleOnTheSameScale()
	{
		// Top rows score on the five-card scale. A pair of aces beats the middle's pair of kings,
		// but trip twos lose to trip threes.
		int topAces = PokerLib.eval_3hand_fast(C(12, Spades), C(12, Hearts), C(0, Clubs));
		int middleKings = Five(11, Spades, 11, Hearts, 12, Diamonds, 10, Clubs, 9, Spades);
		int topTwos = PokerLib.eval_3hand_fast(C(0, Spades), C(0, Hearts), C(0, Clubs));
		int middleThrees = Five(1, Spades, 1, Hearts, 1, Diamonds, 12, Clubs, 11, Spades);
		int topHigh = PokerLib.eval_3hand_fast(C(12, Spades), C(3, Hearts), C(0, Clubs));

		Assert.True(topAces < middleKings);
		Assert.True(topTwos > middleThrees);
		// hand_rank3 has its own codes: 22 for a pair of aces, 23 for trips, and under 10 for any
		// high card.
		Assert.Equal(22, PokerLib.hand_rank3(topAces));
		Assert.Equal(23, PokerLib.hand_rank3(topTwos));
		Assert.True(PokerLib.hand_rank3(topHigh) < 10);
	}
}

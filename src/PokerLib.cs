// The project's own PokerLib: Cactus-Kev card codes and hand values on one scale for five-card and three-card hands
// (7917 classes: the 7462 five-card classes, 1 royal flush .. 7917 seven high, with each of the 455 three-card hands
// placed among those of its kind).
using System;
using System.Collections.Generic;

public static class PokerLib
{
	static readonly int[] primes = { 2, 3, 5, 7, 11, 13, 17, 19, 23, 29, 31, 37, 41 };

	// Flush values by rank bits; every other five-card value and all three-card values by prime product.
	static readonly int[] flushes = new int[0x1F01];
	static readonly Dictionary<int, int> unsuited = new Dictionary<int, int>();
	static readonly Dictionary<int, int> threeCards = new Dictionary<int, int>();
	static readonly Dictionary<int, int> topCodes = new Dictionary<int, int>();

	const int LastStraightFlush = 10;
	const int LastQuads = 166;
	const int LastFullHouse = 322;
	const int LastFlush = 1599;
	static readonly int LastStraight, LastTrips, LastTwoPair, LastPair;

	static PokerLib()
	{
		List<int[]> straights = new List<int[]>();
		for (int top = 12; top >= 4; top--)
			straights.Add(new int[] { top, top - 1, top - 2, top - 3, top - 4 });
		straights.Add(new int[] { 3, 2, 1, 0, 12 });

		List<int[]> noStraight = Ranks(5);
		noStraight.RemoveAll(IsStraight);

		int v = 1;
		foreach (int[] s in straights)
			flushes[Bits(s)] = v++;
		for (int q = 12; q >= 0; q--)
			foreach (int[] k in Ranks(1, q))
				unsuited[Product(q, q, q, q, k[0])] = v++;
		for (int t = 12; t >= 0; t--)
			foreach (int[] p in Ranks(1, t))
				unsuited[Product(t, t, t, p[0], p[0])] = v++;
		foreach (int[] h in noStraight)
			flushes[Bits(h)] = v++;
		foreach (int[] s in straights)
			unsuited[Product(s)] = v++;

		LastStraight = v - 1;
		List<int[]> trips = new List<int[]>();
		List<int[]> tripTops = new List<int[]>();
		for (int t = 12; t >= 0; t--)
		{
			tripTops.Add(new int[] { t, t, t });
			foreach (int[] k in Ranks(2, t))
				trips.Add(new int[] { t, t, t, k[0], k[1] });
		}
		v = Place(trips, tripTops, v);
		LastTrips = v - 1;

		foreach (int[] hl in Ranks(2))
			foreach (int[] k in Ranks(1, hl[0], hl[1]))
				unsuited[Product(hl[0], hl[0], hl[1], hl[1], k[0])] = v++;
		LastTwoPair = v - 1;

		List<int[]> pairs = new List<int[]>();
		List<int[]> pairTops = new List<int[]>();
		for (int p = 12; p >= 0; p--)
		{
			foreach (int[] k in Ranks(1, p))
				pairTops.Add(new int[] { p, p, k[0] });
			foreach (int[] k in Ranks(3, p))
				pairs.Add(new int[] { p, p, k[0], k[1], k[2] });
		}
		v = Place(pairs, pairTops, v);
		LastPair = v - 1;

		Place(noStraight, Ranks(3), v);

		for (int r = 12; r >= 0; r--)
		{
			topCodes[threeCards[Product(r, r, r)]] = 23 + r;
			foreach (int[] k in Ranks(1, r))
				topCodes[threeCards[Product(r, r, k[0])]] = 10 + r;
		}
	}

	// Every set of `count` different ranks outside `skip`, best first.
	static List<int[]> Ranks(int count, params int[] skip)
	{
		List<int[]> list = new List<int[]>();
		Fill(new int[count], 0, 12, skip, list);
		return list;
	}

	static void Fill(int[] current, int pos, int top, int[] skip, List<int[]> list)
	{
		if (pos == current.Length)
		{
			list.Add((int[])current.Clone());
			return;
		}
		for (int r = top; r >= 0; r--)
		{
			if (Array.IndexOf(skip, r) >= 0)
				continue;
			current[pos] = r;
			Fill(current, pos + 1, r - 1, skip, list);
		}
	}

	static bool IsStraight(int[] r)
	{
		return r[0] - r[4] == 4 || (r[0] == 12 && r[1] == 3);
	}

	static int Bits(int[] ranks)
	{
		int bits = 0;
		foreach (int r in ranks)
			bits |= 1 << r;
		return bits;
	}

	static int Product(params int[] ranks)
	{
		int product = 1;
		foreach (int r in ranks)
			product *= primes[r];
		return product;
	}

	// Both lists are best first. A 3-card row goes just below the 5-card hands of its kind that it does not beat
	// (missing kickers count as nothing), so every row has a value of its own; returns the next free value.
	static int Place(List<int[]> fives, List<int[]> threes, int v)
	{
		int i = 0;
		foreach (int[] three in threes)
		{
			while (i < fives.Count && !Below(fives[i], three))
				unsuited[Product(fives[i++])] = v++;
			threeCards[Product(three)] = v++;
		}
		while (i < fives.Count)
			unsuited[Product(fives[i++])] = v++;
		return v;
	}

	static bool Below(int[] hand, int[] made)
	{
		for (int i = 0; i < made.Length; i++)
		{
			if (hand[i] != made[i])
				return hand[i] < made[i];
		}
		return false;
	}

	public static int card_with_rank_and_suit(int rank, int suit)
	{
		return primes[rank] | (rank << 8) | suit | (1 << (16 + rank));
	}

	public static int eval_5hand_fast(int c1, int c2, int c3, int c4, int c5)
	{
		if ((c1 & c2 & c3 & c4 & c5 & 0xF000) != 0)
			return flushes[(c1 | c2 | c3 | c4 | c5) >> 16];
		return unsuited[(c1 & 0xFF) * (c2 & 0xFF) * (c3 & 0xFF) * (c4 & 0xFF) * (c5 & 0xFF)];
	}

	public static int eval_3hand_fast(int c1, int c2, int c3)
	{
		return threeCards[(c1 & 0xFF) * (c2 & 0xFF) * (c3 & 0xFF)];
	}

	// 0 royal flush, 1 straight flush, 2 quads, 3 full house, 4 flush, 5 straight, 6 trips, 7 two pair, 8 pair, 9 high card.
	public static int hand_rank(int value)
	{
		if (value > LastPair)
			return 9;
		if (value > LastTwoPair)
			return 8;
		if (value > LastTrips)
			return 7;
		if (value > LastStraight)
			return 6;
		if (value > LastFlush)
			return 5;
		if (value > LastFullHouse)
			return 4;
		if (value > LastQuads)
			return 3;
		if (value > LastStraightFlush)
			return 2;
		if (value > 1)
			return 1;
		return 0;
	}

	// For a top-row value: 10..22 pair 22..AA, 23..35 trips 222..AAA, 9 high card.
	public static int hand_rank3(int value)
	{
		int code;
		return topCodes.TryGetValue(value, out code) ? code : 9;
	}
}

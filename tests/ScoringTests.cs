using System.Collections.Generic;
using Xunit;

public class ScoringTests
{
	// Game card numbering: rank 0..12 is 2..A, suit is a bit code (PokerCard.cs:8-11).
	const string Ranks = "23456789TJQKA";

	// "top | middle | bottom", e.g. "Qs Qh 3c | ...": each card gets its row in Card.Hand.
	static PokerPlayer Player(string rows)
	{
		List<Card> cards = new List<Card>();
		string[] row = rows.Split('|');
		for (int hand = 0; hand < 3; hand++)
		{
			string[] names = row[hand].Trim().Split(' ');
			for (int i = 0; i < names.Length; i++)
			{
				int suit = names[i][1] == 's' ? 4096 : names[i][1] == 'h' ? 8192 : names[i][1] == 'c' ? 16384 : 32768;
				cards.Add(new Card(suit, Ranks.IndexOf(names[i][0]), hand, i, 1));
			}
		}
		PokerPlayer player = new PokerPlayer();
		player.Cards = new CardsList();
		player.Cards.SetCards(cards);
		return player;
	}

	static void Check(List<string> wrong, string what, object expected, object actual)
	{
		if (!expected.Equals(actual))
			wrong.Add(what + ": expected " + expected + ", got " + actual);
	}

	[Fact]
	public void ThreePlayersScoreOneRound()
	{
		GameSettings rules = new GameSettings();
		rules.POINTS_PER_LINE = 2;
		rules.SCOOP_POINTS = 3;
		rules.FANTASYLAND = true;
		rules.TOP_LINE_ROYALTIES.ENTER_FANTASYLAND = 20; // QQ (hand_rank3 code 20)
		rules.TOP_LINE_ROYALTIES.ROYALTY_77 = 2;
		rules.TOP_LINE_ROYALTIES.ROYALTY_QQ = 7;
		rules.TOP_LINE_ROYALTIES.ROYALTY_AA = 9;
		rules.MIDDLE_LINE_ROYALTIES.ROYALTY_PAIR = 0;
		rules.MIDDLE_LINE_ROYALTIES.ROYALTY_TWO_PAIR = 0;
		rules.MIDDLE_LINE_ROYALTIES.ROYALTY_FLUSH = 8;
		rules.BOTTOM_LINE_ROYALTIES.ROYALTY_STRAIGHT = 2;
		rules.BOTTOM_LINE_ROYALTIES.ROYALTY_FLUSH = 4;
		rules.BOTTOM_LINE_ROYALTIES.ROYALTY_FULL_HOUSE = 6;

		List<PokerPlayer> players = new List<PokerPlayer>
		{
			// A: QQ top (royalty 7, enters Fantasyland) | K-high heart flush (middle 8) | nines full of fours (bottom 6)
			Player("Qs Qh 3c | 2h 5h 8h Th Kh | 9s 9d 9c 4s 4d"),
			// B: AA top over a KK middle: fouled, so its AA (9) and straight (2) pay nothing
			Player("As Ad 7c | Kc Kd 6s 5c 2d | 8c 7d 6d 5d 4c"),
			// C: legal: 77 top (2) | jacks and threes (0) | six-high straight (bottom 2)
			Player("7s 7h 2c | Js Jd 3s 3d Ac | 6c 5s 4h 3h 2s"),
		};

		List<Scoring> result = new GamePointsEvaluator().getPointsEvaluator(rules, players, false);
		Scoring.Points a = result[0].points, b = result[1].points, c = result[2].points;
		List<string> wrong = new List<string>();

		// A vs B: B fouled, A wins every row (+2 each) and the scoop (+3), and collects its own
		// royalties 7 + 8 + 6 while B collects none.
		// A vs C: QQ > 77, flush > two pair, full house > straight: +2 each row, scoop +3;
		// royalties exchanged: top 7 - 2 = 5, middle 8 - 0 = 8, bottom 6 - 2 = 4.
		// B vs C: B fouled, C wins every row (+2 each) and the scoop (+3) and collects 2, 0, 2.
		Check(wrong, "A top line", 4, a.TOP_LINE);                // +2 (B) +2 (C)
		Check(wrong, "A middle line", 4, a.MIDDLE_LINE);          // +2 +2
		Check(wrong, "A bottom line", 4, a.BOTTOM_LINE);          // +2 +2
		Check(wrong, "A top royalties", 12, a.TOP_ROYALTIES);     // 7 (B) + 5 (C)
		Check(wrong, "A middle royalties", 16, a.MIDDLE_ROYALTIES); // 8 (B) + 8 (C)
		Check(wrong, "A bottom royalties", 10, a.BOTTOM_ROYALTIES); // 6 (B) + 4 (C)
		Check(wrong, "A scoop", 6, a.SCOOP_POINTS);               // 3 (B) + 3 (C)
		Check(wrong, "A misset", false, a.IS_MISSET);
		Check(wrong, "A round total", 56, a.ROUND_TOTAL);         // 12 lines + 38 royalties + 6 scoop
		Check(wrong, "A Fantasyland", true, result[0].isFantasyLand); // QQ = code 20 >= ENTER 20

		Check(wrong, "B top line", -4, b.TOP_LINE);               // -2 (A) -2 (C)
		Check(wrong, "B middle line", -4, b.MIDDLE_LINE);
		Check(wrong, "B bottom line", -4, b.BOTTOM_LINE);
		Check(wrong, "B top royalties", -9, b.TOP_ROYALTIES);     // -7 (A) -2 (C)
		Check(wrong, "B middle royalties", -8, b.MIDDLE_ROYALTIES); // -8 (A) -0 (C)
		Check(wrong, "B bottom royalties", -8, b.BOTTOM_ROYALTIES); // -6 (A) -2 (C)
		Check(wrong, "B scoop", -6, b.SCOOP_POINTS);              // -3 (A) -3 (C)
		Check(wrong, "B misset", true, b.IS_MISSET);              // AA top beats KK middle
		Check(wrong, "B round total", -43, b.ROUND_TOTAL);        // -12 - 25 - 6
		Check(wrong, "B Fantasyland", false, result[1].isFantasyLand); // AA top, but fouled

		Check(wrong, "C top line", 0, c.TOP_LINE);                // -2 (A) +2 (B)
		Check(wrong, "C middle line", 0, c.MIDDLE_LINE);
		Check(wrong, "C bottom line", 0, c.BOTTOM_LINE);
		Check(wrong, "C top royalties", -3, c.TOP_ROYALTIES);     // -5 (A) +2 (B)
		Check(wrong, "C middle royalties", -8, c.MIDDLE_ROYALTIES); // -8 (A) +0 (B)
		Check(wrong, "C bottom royalties", -2, c.BOTTOM_ROYALTIES); // -4 (A) +2 (B)
		Check(wrong, "C scoop", 0, c.SCOOP_POINTS);               // -3 (A) +3 (B)
		Check(wrong, "C misset", false, c.IS_MISSET);
		Check(wrong, "C round total", -13, c.ROUND_TOTAL);        // 0 lines - 13 royalties + 0 scoop
		Check(wrong, "C Fantasyland", false, result[2].isFantasyLand); // 77 = code 15 < 20

		Assert.True(wrong.Count == 0, string.Join("\n", wrong));
	}

	// The top rows are compared card by card, and each with its own middle, as the game scores them.
	[Fact]
	public void TopRowsRankCardByCardAndAgainstTheMiddle()
	{
		GameSettings rules = new GameSettings();
		rules.POINTS_PER_LINE = 1;
		const string rest = " | 2s 2h 2d 5c 6c | 9s 9h 9d 9c Ks";
		string[][] tops =
		{
			new[] { "7h 4c 2c", "5c 4d 2h", "1" },
			new[] { "Qs 8h 4c", "Qd 8c 3h", "1" },
			new[] { "As Ad 4c", "Ah Ac 2d", "1" },
			new[] { "Qs 8h 4c", "Qd 8c 4h", "0" },
		};
		List<string> wrong = new List<string>();
		foreach (string[] top in tops)
		{
			List<PokerPlayer> players = new List<PokerPlayer> { Player(top[0] + rest), Player(top[1] + rest) };
			Check(wrong, top[0] + " against " + top[1], int.Parse(top[2]), new GamePointsEvaluator().getPointsEvaluator(rules, players, false)[0].points.TOP_LINE);
		}
		List<PokerPlayer> missets = new List<PokerPlayer>
		{
			Player("Qs 5h 4c | Qd 5c 4h 3s 2d | 9s 9h 9d 9c Ks"),
			Player("Ks Kd 3c | Qs Qh 7d 5c 4s | 9s 9h 9d 9c Ks"),
		};
		List<Scoring> result = new GamePointsEvaluator().getPointsEvaluator(rules, missets, false);
		Check(wrong, "Q-5-4 over Q-5-4-3-2 misset", false, result[0].points.IS_MISSET);
		Check(wrong, "KK over QQ misset", true, result[1].points.IS_MISSET);
		Assert.True(wrong.Count == 0, string.Join("\n", wrong));
	}

	// A natural is paid by every opponent, whichever seat holds it: here the second seat's hand
	// without a queen, king or ace.
	[Fact]
	public void ANaturalIsPaidWhateverTheSeat()
	{
		GameSettings rules = new GameSettings();
		rules.NATURALS_ALLOWED = true;
		rules.NATURALS_BONUS_NO_BROADWAY = 3;
		List<PokerPlayer> players = new List<PokerPlayer>
		{
			Player("Ks Kh 3d | Ac Ad 2c 7s 6h | 8c 8d 8h Tc Td"),
			Player("2s 3h 4c | 5s 5h 6c 7d 8s | 9s 9h 9c 4s 4d"),
		};
		List<Scoring> result = new GamePointsEvaluator().getPointsEvaluator(rules, players, false);
		Assert.Equal(-3, result[0].points.NATURAL_POINTS);
		Assert.Equal(3, result[1].points.NATURAL_POINTS);
	}
}

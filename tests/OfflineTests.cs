using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The offline game from the start, driven with the console device: the mode screen, the
// create-game lists, a table against the AI or pass-and-play. The deck is shuffled with the seeded
// random numbers, so the same commands deal the same cards: Open Face starts 4c 5d Ts Qh Qs.
public class OfflineTests
{
	const string Table = "Main/Table3D/Table1";
	const string Window = "Main/CreateGame_set_controller/CreateGame/CreateGame_MainWindow_c";

	// A Pineapple first round that keeps Qh Qs on top over two pair and trips: Fantasyland.
	static readonly Dictionary<string, string> Queens = new Dictionary<string, string>
	{
		{ "Card_rQ_heart", "top" }, { "Card_rQ_spade", "top" }, { "Card_r10_spade", "top" },
		{ "Card_r9_diamond", "middle" }, { "Card_r9_spade", "middle" }, { "Card_r3_heart", "middle" },
		{ "Card_r3_spade", "middle" }, { "Card_rK_heart", "middle" },
		{ "Card_r5_diamond", "bottom" }, { "Card_r5_heart", "bottom" }, { "Card_r5_club", "bottom" },
		{ "Card_r4_club", "bottom" }, { "Card_r7_diamond", "bottom" },
	};

	static void Start(string prefs = null, int seed = 12345)
	{
		UnityEngine.Random.seed = seed;
		Harness.Start(prefs);
	}

	static void Click(string path)
	{
		Assert.Equal(string.Empty, Harness.Do("click " + path));
	}

	// Opens a row's list on the create-game screen and picks the item showing value.
	static void Choose(string row, string list, string value)
	{
		Click(Window + "/" + row + "/Open");
		List<string> values = Regex.Matches(Harness.Screen(), list + @"/grid/Item\(Clone\)/Value: (.+)").Select(m => m.Groups[1].Value).ToList();
		int i = values.IndexOf(value);
		Click(Window + "/" + list + "/grid/Item(Clone)" + (i > 0 ? "#" + (i + 1) : string.Empty));
	}

	static void NewGame(string mode, string rounds, string choice = "OfflineAI")
	{
		Click("Main/AISelectGameMode/" + choice);
		Choose("Rounds", "RoundsList", rounds);
		Choose("Mode", "ModeList", mode);
		Click("Main/CreateGame_set_controller/CreateGame/Create");
		Click("Main/GameViewManager/Page1/Place0/Tile(Clone)");
	}

	// The cards lying in the set zone, in the order of their places.
	static List<string> SetCards()
	{
		return Regex.Matches(Harness.Screen(), Table + @"/ZoneSetCards/set/place(\d+)/(Card_\w+)")
			.OrderBy(m => int.Parse(m.Groups[1].Value)).Select(m => m.Groups[2].Value).ToList();
	}

	// Opens the dealt cards once they have landed.
	static List<string> Open()
	{
		Harness.Do("wait 1");
		Click(Table + "/SetBoxCollider");
		return SetCards();
	}

	static string Drag(string card, string row, string zone)
	{
		string from = Regex.Match(Harness.Screen(), Table + @"/ZoneSetCards/set/place\d+/" + card + @"\b").Value;
		return Harness.Do("drag " + from + " " + Table + "/" + zone + "/" + row);
	}

	static void Place(string card, string row, string zone = "Zone1")
	{
		Assert.Equal(string.Empty, Drag(card, row, zone));
	}

	// Plays each deal until the round ends: each card goes to the row chosen for it, or is
	// discarded when none is.
	static void PlayRound(System.Func<string, string> row, string zone = "Zone1")
	{
		Harness.Do("wait 1");
		while (Harness.Screen().Contains(Table + "/SetBoxCollider"))
		{
			foreach (string card in Open())
				if (row(card) != null)
					Place(card, row(card), zone);
			Click("Main/Table2D/Done");
			Harness.Do("wait 3");
		}
	}

	// Each card to its row: "top", "middle" or "bottom" cards, named as in "rQ_heart".
	static Dictionary<string, string> Rows(params string[] rows)
	{
		Dictionary<string, string> plan = new Dictionary<string, string>();
		for (int r = 0; r < 3; r++)
			foreach (string card in rows[r].Split(' '))
				plan["Card_" + card] = new[] { "top", "middle", "bottom" }[r];
		return plan;
	}

	// Plays pass-and-play turns while cards are dealt: each player's cards go to the rows planned
	// for them (Player 2 sits in Zone0), the others are discarded; a player with no plan fills in.
	static void PlayTurns(Dictionary<string, string> player2, Dictionary<string, string> player1)
	{
		while (Harness.Screen().Contains(Table + "/SetBoxCollider"))
		{
			bool second = Harness.Screen().Contains("Main/Table2D/Id: Player 2");
			Dictionary<string, string> plan = second ? player2 : player1;
			foreach (string card in Open())
				if (plan != null && plan.ContainsKey(card))
					Place(card, plan[card], second ? "Zone0" : "Zone1");
			if (plan == null)
				Click("Main/Table2D/Fill");
			Click("Main/Table2D/Done");
			Harness.Do("wait 3");
		}
	}

	static string Planned(string card)
	{
		string row;
		return Queens.TryGetValue(card, out row) ? row : null;
	}

	// The first row from the bottom with a free place.
	static string FirstFree(int zone)
	{
		return new[] { "bottom", "middle", "top" }.First(r => Table3D.Instance.Table1.Zones[zone].Zones.First(z => z.ZoneName == r).GetFreePlaceholder() != null);
	}

	static List<string> Hand(int zone)
	{
		return Table3D.Instance.Table1.Zones[zone].GetCards().Select(c => c.name).ToList();
	}

	[Fact]
	public void OfflineAiOpensTheCreateScreenWithAnAiOpponent()
	{
		Start();
		Click("Main/AISelectGameMode/OfflineAI");

		string screen = Harness.Screen();
		Assert.True(AISelectGameMode.Instance.IsOffline && AISelectGameMode.Instance.IsBot);
		Assert.Contains("Main/GameViewManager/MainText: Games against the computer", screen);
		Assert.Contains("CreateGame/BuddyFirst/nameLabel: <color=green>(AI)</color>", screen);
		Assert.Contains(Window + "/Mode/Value: Open Face", screen);
		Assert.Contains("Main/CreateGame_set_controller/CreateGame/Create", screen);
	}

	[Fact]
	public void CreatesAPineappleGameOfThreeRounds()
	{
		Start();
		Click("Main/AISelectGameMode/OfflineAI");
		Choose("Rounds", "RoundsList", "3");
		Choose("Mode", "ModeList", "Pineapple");
		Click("Main/CreateGame_set_controller/CreateGame/Create");

		string screen = Harness.Screen();
		Assert.Contains("Page1/Place0/Tile(Clone)/GameName: Pineapple", screen);
		Assert.Contains("Page1/Place0/Tile(Clone)/PlName4: 1/3", screen);
		PokerGame game = HandlerGames.GetGame(AIParams.Instance.AIRoomName);
		Assert.Equal(new[] { 3, 1, 3 }, new[] { game.GameSett.NUMBER_OF_CARDS, game.GameSett.NUMBER_OF_PASSED_CARDS, game.RoundsMustBe });
		Assert.Equal(2, game.Participants.Count);
	}

	[Fact]
	public void DealtCardsAreDraggedIntoTheRowsAndSentWithDone()
	{
		Start();
		NewGame("Open Face", "3");
		// The room keeps the profile's Fantasyland rule, which Open Face has without Pineapple.
		Assert.True(HandlerGames.GetGame(AIParams.Instance.AIRoomName).GameSett.FANTASYLAND);

		Assert.Equal(new[] { "Card_r4_club", "Card_rQ_heart", "Card_r10_spade", "Card_rQ_spade", "Card_r5_diamond" }, Open());
		Place("Card_rQ_heart", "top");
		Place("Card_rQ_spade", "top");
		Place("Card_r10_spade", "middle");
		Place("Card_r4_club", "bottom");
		Assert.DoesNotContain("Main/Table2D/Done", Harness.Screen());
		Place("Card_r5_diamond", "bottom");
		Click("Main/Table2D/Done");
		Harness.Do("wait 3");

		Assert.Equal(new[] { "Card_r10_spade", "Card_r4_club", "Card_r5_diamond", "Card_rQ_heart", "Card_rQ_spade" }, Hand(1).OrderBy(c => c));
		Assert.True(Hand(0).Count >= 5);
		Assert.Equal(new[] { "Card_r8_heart" }, Open());
	}

	[Fact]
	public void ScoresRoyaltiesScoopAndFantasylandThenDealsFantasyland()
	{
		Start();
		NewGame("Pineapple", "3");
		PlayRound(Planned);

		string screen = Harness.Screen();
		Assert.Contains(Table + "/Zone1/BoxScoring/t_r/Chip_earn_green/score: 7", screen);
		Assert.Contains(Table + "/Zone1/BoxScoring/s/Chip_earn_black/score: 3", screen);
		Assert.Contains(Table + "/Zone1/BoxScoring/total/Chip_earn_total/score: 13", screen);
		Assert.Contains(Table + "/Zone1/FantTexture: Fantasyland", screen);
		Assert.Contains(Table + "/Zone0/FoulTexture: Foul", screen);
		Assert.Contains("Main/Table2D/Player1/Score: +13", screen);
		Assert.Equal(4, Table3D.Instance.Table1.ZoneSetCards.GetComponent<CardsZoneLayout>().Zones[1].GetTakenPlaceholder());

		Click("Main/Table2D/NextRound");
		Assert.Equal(14, Open().Count);
	}

	[Fact]
	public void AfterTheLastRoundThePlayerPlaysOnOrEndsTheGame()
	{
		Start();
		NewGame("Open Face", "1");
		PlayRound(c => FirstFree(1));
		Click("Main/Table2D/RoundsEnd");
		Click("Main/Popups/Popup2/Button0");
		Assert.Contains("Main/Table2D/Rounds: Round 2/2", Harness.Screen());

		PlayRound(c => FirstFree(1));
		Harness.Do("wait 1");
		Click("Main/Table2D/RoundsEnd");
		Click("Main/Popups/Popup2/Button0");
		Assert.Contains("Main/Table2D/Rounds: Round 3/3", Harness.Screen());

		PlayRound(c => FirstFree(1));
		Harness.Do("wait 1");
		Click("Main/Table2D/RoundsEnd");
		Click("Main/Popups/Popup2/Button1");
		Harness.Do("wait 1");
		Click("Main/Table2D/GameOver");
		Assert.Equal(0, HandlerGames.GetGameCount());
		Assert.Contains("Main/GameViewManager/MainText: Games against the computer", Harness.Screen());
	}

	[Fact]
	public void ASavedGameIsRestoredFromItsFile()
	{
		string prefs = Directory.CreateTempSubdirectory("ofc-offline").FullName;
		Start(prefs);
		NewGame("Open Face", "3");
		foreach (string card in Open())
			Place(card, "bottom");
		Click("Main/Table2D/Done");
		Harness.Do("wait 3");
		Place(Open()[0], "top");
		Click("Main/Table2D/Done");
		Harness.Do("wait 3");

		Harness.Start(prefs);
		Click("Main/AISelectGameMode/OfflineAI");
		Harness.Do("wait 2");

		Assert.Equal(new[] { "Card_r10_spade", "Card_r4_club", "Card_r5_diamond", "Card_r8_heart", "Card_rQ_heart", "Card_rQ_spade" }, Hand(1).OrderBy(c => c));
		Assert.Equal(new[] { "Card_r8_diamond" }, Open());
	}

	[Fact]
	public void PassAndPlayPlayersTakeTurnsAtOneTable()
	{
		Start();
		NewGame("Open Face", "1", "PassAndPlay");
		List<string> turns = new List<string>();
		while (Harness.Screen().Contains(Table + "/SetBoxCollider"))
		{
			turns.Add(Regex.Match(Harness.Screen(), @"Main/Table2D/Id: (Player \d)").Groups[1].Value);
			int zone = turns.Last() == "Player 2" ? 0 : 1;
			List<string> dealt = Open();
			// The other player's rows are switched off: a drag onto them moves nothing.
			Assert.StartsWith("nothing at", Drag(dealt[0], "top", "Zone" + (1 - zone)));
			Assert.Equal(dealt.OrderBy(c => c), SetCards().OrderBy(c => c));
			foreach (string card in SetCards())
				Place(card, FirstFree(zone), "Zone" + zone);
			Click("Main/Table2D/Done");
			Harness.Do("wait 3");
		}

		Assert.Equal(18, turns.Count);
		Assert.True(turns.Select((p, i) => p == (i % 2 == 0 ? "Player 2" : "Player 1")).All(b => b));
		Assert.Equal(13, Hand(0).Count);
		Assert.Equal(13, Hand(1).Count);
		Assert.Contains("Main/Table2D/GameOver", Harness.Screen());
	}

	// Both players keep a pair of queens or better on top in the first round, so both play the
	// second in Fantasyland, where each is judged by the rules for staying in. Player 2 then keeps
	// queens on top over two pair and trips: enough to enter Fantasyland, not to stay in it.
	// Pass and play, as the AI opponent never qualified in 460 seeded deals.
	[Fact]
	public void TwoPlayersInFantasylandAreBothJudgedByTheRulesForStaying()
	{
		Start(seed: 3);
		NewGame("Pineapple", "3", "PassAndPlay");
		PlayTurns(Rows("r4_club rA_club rA_diamond", "r6_club rK_club r2_club rK_diamond rK_heart", "r9_heart rJ_diamond r10_diamond r8_spade r7_club"),
			Rows("r5_spade rQ_diamond rQ_club", "r4_heart r4_diamond r7_heart r6_spade r6_heart", "r9_diamond rQ_spade rJ_club r10_club rK_spade"));
		Assert.Contains(Table + "/Zone0/FantTexture: Fantasyland", Harness.Screen());
		Assert.Contains(Table + "/Zone1/FantTexture: Fantasyland", Harness.Screen());

		Click("Main/Table2D/NextRound");
		PlayTurns(Rows("r3_diamond rQ_heart rQ_diamond", "rJ_heart r2_diamond rJ_diamond r2_spade rQ_club", "r4_heart r4_diamond r4_spade r8_club r3_club"), null);
		Assert.DoesNotContain(Table + "/Zone0/FoulTexture", Harness.Screen());

		// The third round is dealt as usual, Player 1 first: five cards to each player, not fourteen.
		Click("Main/Table2D/NextRound");
		Assert.Contains("Main/Table2D/Id: Player 1", Harness.Screen());
		foreach (string card in Open())
			Place(card, FirstFree(1));
		Click("Main/Table2D/Done");
		Harness.Do("wait 3");
		Assert.Contains("Main/Table2D/Id: Player 2", Harness.Screen());
		Assert.Equal(5, Open().Count);
	}

	[Fact]
	public void FantasylandCardsAreSortedByValueAndBySuitAndFilledIn()
	{
		Start();
		NewGame("Pineapple", "3");
		PlayRound(Planned);
		Click("Main/Table2D/NextRound");
		List<string> dealt = Open();

		Click("Main/Table2D/Sort");
		Assert.Equal("2 3 3 4 4 6 7 9 9 10 J K A A", string.Join(" ", SetCards().Select(c => c.Split('_')[1].Substring(1))));
		Click("Main/Table2D/Sort");
		Assert.Equal("heart heart diamond diamond diamond diamond club club club spade spade spade spade spade", string.Join(" ", SetCards().Select(c => c.Split('_')[2])));
		Click("Main/Table2D/Sort");
		Assert.Equal(dealt, SetCards());

		Click("Main/Table2D/Fill");
		Harness.Do("wait 1");
		Assert.Equal(13, Hand(1).Count);
		Assert.Contains("Main/Table2D/Done", Harness.Screen());
	}

	[Fact]
	public void TheBadgeCountsTheWaitingGameAndItsTableOpensAsItStood()
	{
		Start();
		NewGame("Open Face", "3");
		Open();
		Place("Card_rQ_heart", "top");
		Assert.Contains("Main/Table2D/Games/Badge/Count: 1", Harness.Screen());

		Click("Main/Table2D/Games");
		Assert.Contains("Page1/Place0/Tile(Clone)/Turn: YOUR TURN", Harness.Screen());
		Click("Main/GameViewManager/Page1/Place0/Tile(Clone)");
		Harness.Do("wait 1");

		Assert.True(Table3D.Instance._table);
		Assert.Equal(new[] { "Card_rQ_heart" }, Hand(1));
		Assert.Equal(new[] { "Card_r10_spade", "Card_r4_club", "Card_r5_diamond", "Card_rQ_spade" }, SetCards().OrderBy(c => c));
		Assert.DoesNotContain("Main/Table2D/NextTable", Harness.Screen());
	}

	[Fact]
	public void TheAiKeepsAMadeStraightAndPutsALeftoverQueenOnTopOfAFourFlush()
	{
		List<Card> five = new List<Card>
		{
			new Card(8192, 12, 0, 0, 0), new Card(8192, 7, 0, 0, 0), new Card(8192, 4, 0, 0, 0),
			new Card(8192, 1, 0, 0, 0), new Card(16384, 10, 0, 0, 0),
		};
		GameSettings pineapple = new GameSettings { CountOfIncomingCardsOnStartRound = 5, CountOfIncomingCardsEveryStep = 3 };

		List<Card> placed = new AI_Module().toPlaceCard(0, pineapple, new List<Card>(), five);

		Assert.Equal(0, placed.Single(c => c.Rank == 10).Hand);
		Assert.All(placed.Where(c => c.Suit == 8192), c => Assert.Equal(2, c.Hand));

		// 9h 8h 7h 6h 5s: the straight stays whole in the bottom row, not a four-flush draw.
		five = new List<Card>
		{
			new Card(8192, 7, 0, 0, 0), new Card(8192, 6, 0, 0, 0), new Card(8192, 5, 0, 0, 0),
			new Card(8192, 4, 0, 0, 0), new Card(4096, 3, 0, 0, 0),
		};
		placed = new AI_Module().toPlaceCard(0, pineapple, new List<Card>(), five);
		Assert.All(placed, c => Assert.Equal(2, c.Hand));
	}

	// Later deals: two of three cards are placed beside the rows already set.
	[Fact]
	public void TheAiCompletesOnlyTheWheelAndKeepsAPairUnderTheBottomPair()
	{
		GameSettings pineapple = new GameSettings { CountOfIncomingCardsOnStartRound = 5, CountOfIncomingCardsEveryStep = 3, CountOfPassCardsEveryStep = 1 };

		// Bottom 5h 4s 3d 2c: the ace makes the wheel, the seven fits neither end.
		List<Card> set = new List<Card> { new Card(8192, 3, 2, 0, 0), new Card(4096, 2, 2, 1, 0), new Card(32768, 1, 2, 2, 0), new Card(16384, 0, 2, 3, 0) };
		List<Card> three = new List<Card> { new Card(16384, 5, 0, 0, 0), new Card(32768, 7, 0, 0, 0), new Card(8192, 12, 0, 0, 0) };
		List<Card> placed = new AI_Module().toPlaceCard(1, pineapple, set, three);
		Assert.Equal(2, placed.Single(c => c.Rank == 12).Hand);
		Assert.Equal(1, placed.Single(c => c.Rank == 5).Hand);

		// Bottom 9s 4h 9d, middle Jc 3s: a jack pairing the middle would beat the bottom's nines.
		set = new List<Card> { new Card(4096, 7, 2, 0, 0), new Card(8192, 2, 2, 1, 0), new Card(32768, 7, 2, 2, 0), new Card(16384, 9, 1, 0, 0), new Card(4096, 1, 1, 1, 0) };
		three = new List<Card> { new Card(32768, 0, 0, 0, 0), new Card(16384, 4, 0, 0, 0), new Card(8192, 9, 0, 0, 0) };
		placed = new AI_Module().toPlaceCard(1, pineapple, set, three);
		Assert.Equal(2, placed.Single(c => c.Rank == 9).Hand);
	}
}

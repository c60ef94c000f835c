/*
 * Builds the offline table part of the main scene from components already on the root. TableScene
 * adds the helper components and fills the animation list, card colours, deal timings and deck. It
 * then builds the two 3D tables, the 2D table screen, the lobby and the create-game window, and
 * finally sets the AI flag and message keys. TableNode, TableText and TableBox are the small
 * builders the other methods use, placing children by local position. Colliders that work only in
 * some phases are created switched off, and whole screens are hidden once built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// The offline table as the main scene held it: the deck with its card prefab, the two 3D
// tables with each player's rows, the table buttons and labels, the lobby tiles and
// the create-game lists.
public static partial class Scenes
{
	/// <summary>
	/// Row names by index: 0 is bottom, 1 is middle, 2 is top. TableZone gives index 2 three places
	/// and the others five.
	/// </summary>
	static readonly string[] TableRows = { "bottom", "middle", "top" };
	/// <summary>
	/// Each name becomes a child of a zone's BoxScoring carrying a BaseObject, nine holders in all.
	/// </summary>
	static readonly string[] TableScoring = { "b", "b_r", "n", "m", "m_r", "t", "t_r", "total", "s" };

	static partial void TableScene(GameObject root)
	{
		// The zones look their animations up in Awake, so the list wakes first.
		Add(root, typeof(LayoutAnimationList)).transform.SetAsFirstSibling();
		// Each of these six components is attached to the root with Add; later steps fetch them
		// again with Get.
		foreach (Type type in new[] { typeof(AAGP), typeof(InstallerChips),
			typeof(NGUI_OnHover_Workaround), typeof(AldeMexButtonPanel), typeof(CardsSort), typeof(CardsColorBorders) })
			Add(root, type);

		TableAnimations(Get<LayoutAnimationList>(root));
		// A placed card's colour: normal, dimmed while not yet sent, highlighted when last dealt.
		Get<CardsColorBorders>(root).Colors = new List<Color> { Color.white, Color.grey, Color.yellow };
		TableTimings(Get<AAGP>(root));
		TableDeck(root);

		Table3D tables = Get<Table3D>(root);
		// Both tables sit at z 1000, with Table2 2000 units right of Table1. Each main collider is
		// 1600 wide and centred on its table, so Table1 spans -800 to 800 and Table2 spans 1200 to
		// 2800, leaving a 400-unit gap.
		tables.Table1 = TableBuild(tables.gameObject, "Table1", new Vector3(0f, 0f, 1000f));
		tables.Table2 = TableBuild(tables.gameObject, "Table2", new Vector3(2000f, 0f, 1000f));
		TableHud(root);
		// The table screen waits hidden until a game is shown; the tables wake with the scene (their
		// zones build their rows in Awake) and the lobby hides them.
		Get<Table2D>(root).gameObject.SetActive(false);
		// The lobby and create-game steps run after the table screen is hidden.
		TableLobby(root);
		TableCreateGame(root);

		// The AI moves on after each placement by itself, as the inspector had it.
		Get<HandlerAI>(root).AutoNextAction = true;
		Get<Messages>(root).masks = new[]
		{
			"PM_INSTALLING_CARDS", "PM_USER_LEAVE", "PM_USER_JOIN", "PM_PLAYER_READY", "PM_IM_READY", "PM_ACCEPT_INVITE",
			"PM_I_ACCEPT_INVITE", "PM_WAIT_ANSWER", "PM_WANT_PLAY", "PM_PLAYER_LEFT", "PR_END_ROUND", "PR_YOUR_TURN",
			"PR_GAME_NOT_STARTED", "PR_NEW_ROUND_CLICK", "PR_COMPLETED", "PR_COMPLETED", "HS_YOU_LEFT", "HS_OPPONENT_LEFT", "PR_ME",
			"NM_PLAYER_1", "NM_PLAYER_2",
		};
	}

	/// <summary>
	/// The parent is set before the local position, so the position is measured from the parent. A
	/// place at (-120, 0, 0) sits 120 units left of its row.
	/// </summary>
	static GameObject TableNode(GameObject parent, string name, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = position;
		return go;
	}

	/// <summary>
	/// Makes a TextMesh on a new positioned child. Callers that need localisation pass the key as
	/// the text and then call Localize on the child.
	/// </summary>
	static TextMesh TableText(GameObject parent, string name, string text, Vector3 position)
	{
		TextMesh mesh = TableNode(parent, name, position).AddComponent<TextMesh>();
		mesh.text = text;
		return mesh;
	}

	/// <summary>
	/// Adds a BoxCollider of the given size; its centre is left at the object's origin.
	/// </summary>
	static BoxCollider TableBox(GameObject go, Vector3 size)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		return box;
	}

	/// <summary>
	/// Two keys make a straight line, so the output equals the input: at half the time the value is
	/// 0.5.
	/// </summary>
	static AnimationCurve TableLinear()
	{
		return new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
	}

	// The placeholder animations the card zones use: a card glides onto its place.
	static void TableAnimations(LayoutAnimationList list)
	{
		// The list is replaced, not extended. All three animations last 0.25 seconds, play once
		// and get their own curve from TableLinear, and both ends set overridePosition.
		list.animations = new List<CLayoutAnimation>();
		foreach (string name in new[] { "placeholder.recievecard", "placeholder.show", "placeholder.hide" })
		{
			CLayoutAnimation anim = new CLayoutAnimation { name = name, time = 0.25f, loop = false, curve = TableLinear() };
			anim.a = new CLayoutAdvanced { overridePosition = true };
			anim.b = new CLayoutAdvanced { overridePosition = true };
			list.animations.Add(anim);
		}
	}

	// Deal timings for each deal size: five to start, one or three a step, thirteen or fourteen in
	// Fantasyland.
	static void TableTimings(AAGP aagp)
	{
		// Each step is named after its count, for example "13 cards", and one step is added for
		// each of the counts 1, 3, 5, 13 and 14.
		aagp.ChipsAnimation = new ChipsAnim();
		aagp.CardsAnimation = new CardsAnim { InfoForDifferentCount = new List<CardsAnim.CardsStep>() };
		foreach (int count in new[] { 1, 3, 5, 13, 14 })
			aagp.CardsAnimation.InfoForDifferentCount.Add(new CardsAnim.CardsStep { Name = count + " cards", Count = count });
	}

	// One deck serves every deck style: its cards are built from four skins (face, rank, suit and
	// back) on the card prefab.
	static void TableDeck(GameObject root)
	{
		PlayingCardSetup deck = Get<PlayingCardSetup>(root);
		deck.basePrefab = TableCardPrefab();
		deck.optimize = false;
		List<CPlayingCardSkin> skins = new List<CPlayingCardSkin>();
		// Each skin starts with an empty transform and empty rank and suit skin arrays.
		foreach (string name in new[] { "face", "rank", "suit", "back" })
			skins.Add(new CPlayingCardSkin { name = name, transformSkin = new CLayoutAdvanced(),
				rankSkin = new CPlayingCardRankSkin[0], suitSkin = new CPlayingCardSuitSkin[0] });
		deck.cardSkins = skins.ToArray();

		List<CDeckInfo> decks = new List<CDeckInfo>();
		// Every entry points at the same PlayingCardSetup, so here the styles differ only by
		// TypeOfDeck and name. Four Color and All-in are marked Paid, while Standard and AldeMex
		// leave Paid unset.
		decks.Add(new CDeckInfo { Name = "Standard", TypeOfDeck = EDeckType.StandardDeck, Deck = deck });
		decks.Add(new CDeckInfo { Name = "Four Color", TypeOfDeck = EDeckType.FourColorDeck, Deck = deck, Paid = true });
		decks.Add(new CDeckInfo { Name = "All-in", TypeOfDeck = EDeckType.AllinDeck, Deck = deck, Paid = true });
		decks.Add(new CDeckInfo { Name = "AldeMex", TypeOfDeck = EDeckType.AldeMexDeck, Deck = deck });
		Get<HandlerDeckControl>(root).Decks = decks;
	}

	static GameObject TableCardPrefab()
	{
		GameObject card = new GameObject("Card");
		// A 50 by 70 box lets the card be clicked and dragged.
		TableBox(card, new Vector3(50f, 70f, 1f));
		// UIDragObject is pointed at the card's own transform, so dragging moves the card itself.
		card.AddComponent<UIDragObject>().target = card.transform;
		PokerCard poker = card.AddComponent<PokerCard>();
		poker.cardRender = card.AddComponent<CardRenderer>();
		FlipCard flip = card.AddComponent<FlipCard>();
		flip.flipCurve = TableLinear();
		flip.loop = false;
		card.AddComponent<CardDrag>();
		card.AddComponent<OnCardsBackgroundHover>();
		return EngineHost.MakePrefab(card);
	}

	// A card row: a collider to drop on, and its places, each with a border and a background.
	static GameObject TableRow(GameObject zone, string name, int places, float y, float step)
	{
		GameObject row = TableNode(zone, name, new Vector3(0f, y, 0f));
		// The drop box spans every place plus 20 units: five places at step 60 give 320, and the
		// fourteen-place set row at step 55 gives 790. Its height is 90.
		TableBox(row, new Vector3(places * step + 20f, 90f, 10f));
		for (int i = 0; i < places; i++)
		{
			// Places are centred on the row: with five places at step 60, (i - 2) * 60 gives -120,
			// -60, 0, 60 and 120. The 2f keeps the division in floats, so an even count such as 14
			// centres on 6.5 rather than 6.
			GameObject place = TableNode(row, "place" + i, new Vector3((i - (places - 1) / 2f) * step, 0f, 0f));
			TableNode(place, "place_border", Vector3.zero).AddComponent<SpriteRenderer>();
			TableNode(place, "place_background", Vector3.zero).AddComponent<SpriteRenderer>();
		}
		return row;
	}

	// A player's zone: three rows (listed bottom, middle, top, so a card's Hand 0 reads Zones[2]),
	// the scoring box with a holder for each chip, the big label and the foul and Fantasyland marks.
	static CardsZoneLayout TableZone(GameObject table, int index, Vector3 position)
	{
		GameObject go = TableNode(table, "Zone" + index, position);
		CardsZoneLayout zone = go.AddComponent<CardsZoneLayout>();
		// NumberOfZone counts from one, so zone index 0 is number 1.
		zone.NumberOfZone = index + 1;
		zone.ColliderCZone = new List<Collider>();
		// The rows take drops only while the player drags a card (Table3D.Colliders).
		for (int r = 0; r < 3; r++)
			zone.ColliderCZone.Add(TableRow(go, TableRows[r], r == 2 ? 3 : 5, (r - 1) * 100f, 60f).GetComponent<Collider>());
		zone.ColliderCZone.ForEach(c => c.enabled = false);
		zone.BoxScoring = TableNode(go, "BoxScoring", Vector3.zero);
		foreach (string name in TableScoring)
			TableNode(zone.BoxScoring, name, Vector3.zero).AddComponent<BaseObject>();
		// The scoring box and both marks start hidden.
		zone.BoxScoring.SetActive(false);
		zone.LabelInfo = TableText(go, "LabelInfo", string.Empty, new Vector3(0f, 160f, 0f)).gameObject;
		zone.FoulTexture = Localize(TableText(go, "FoulTexture", "TABLE_FOUL", new Vector3(-200f, 0f, 0f)).gameObject, "TABLE_FOUL").gameObject;
		zone.FantTexture = Localize(TableText(go, "FantTexture", "TABLE_FANTASYLAND", new Vector3(200f, 0f, 0f)).gameObject, "TABLE_FANTASYLAND").gameObject;
		// The Fantasyland mark also gets a sprite, listed in its Sprite2D_Collect; the foul mark
		// has only its text.
		Sprite2D_Collect mark = zone.FantTexture.AddComponent<Sprite2D_Collect>();
		mark.sprites = new[] { zone.FantTexture.AddComponent<SpriteRenderer>() };
		zone.FoulTexture.SetActive(false);
		zone.FantTexture.SetActive(false);
		return zone;
	}

	// One of the two 3D tables: four players' zones, the dealt cards' zone (a row for the cards to
	// set and one for the discards) with the box that opens them, and the table's drop collider.
	static AldeMexTable TableBuild(GameObject parent, string name, Vector3 position)
	{
		GameObject go = TableNode(parent, name, position);
		AldeMexTable table = go.AddComponent<AldeMexTable>();
		// The list order is the zone-number order, 1 to 4 via TableZone. Index 0 is at the top (y
		// 300), 1 is below centre (y -150), 2 is on the left (x -500) and 3 is on the right (x
		// 500).
		table.Zones = new List<CardsZoneLayout>
		{
			TableZone(go, 0, new Vector3(0f, 300f, 0f)), TableZone(go, 1, new Vector3(0f, -150f, 0f)),
			TableZone(go, 2, new Vector3(-500f, 100f, 0f)), TableZone(go, 3, new Vector3(500f, 100f, 0f)),
		};
		// Dealt cards arrive in ZoneSetCards at y -420. It has a fourteen-place set row, matching
		// the largest count in TableTimings, and a five-place pass row 90 units lower.
		GameObject set = TableNode(go, "ZoneSetCards", new Vector3(0f, -420f, 0f));
		set.AddComponent<CardsZoneLayout>();
		TableRow(set, "set", 14, 0f, 55f);
		TableRow(set, "pass", 5, -90f, 55f);
		table.szas = set.AddComponent<SetZoneAsSet>();
		table.ZoneSetCards = set;
		// The box sits at the set zone's x and y at z -5, sized 200 by 100, and starts off. When
		// it is enabled, a click calls ClickOnSettedCards.
		table.SetBoxCollider = TableBox(TableNode(go, "SetBoxCollider", new Vector3(0f, -420f, -5f)), new Vector3(200f, 100f, 1f));
		table.SetBoxCollider.gameObject.AddComponent<UIButtonEvent>().onClick.Add(new EventDelegate(table, "ClickOnSettedCards"));
		table.SetBoxCollider.enabled = false;
		// The whole-table box, 1600 by 1100 at z 20, also starts off.
		table.TableMainColliders = TableBox(TableNode(go, "TableMainColliders", new Vector3(0f, 0f, 20f)), new Vector3(1600f, 1100f, 1f));
		table.TableMainColliders.enabled = false;
		return table;
	}

	// The table screen: its buttons, each player's label, the round, game and turn labels, and the
	// next-game badge.
	static void TableHud(GameObject root)
	{
		Table2D screen = Get<Table2D>(root);
		AldeMexButtonPanel panel = Get<AldeMexButtonPanel>(root);
		GameObject go = screen.gameObject;
		screen.maskRound = "TABLE_ROUND";
		T2D data = Get<T2D>(root);
		// Most buttons call AldeMexButtonPanel; Sort goes to CardsSort, and Leave and Games go to
		// Table2D itself. Each button's label and its Localize call share one key.
		data.BtnCardSet = Localize(Button(go, "Done", "TABLE_DONE", panel, "OnClickSet"), "TABLE_DONE").gameObject;
		data.BtnNewRound = Localize(Button(go, "NextRound", "TABLE_NEXT_ROUND", panel, "OnClickNewRound"), "TABLE_NEXT_ROUND").gameObject;
		data.BtnGameOver = Localize(Button(go, "GameOver", "TABLE_GAME_OVER", panel, "OnClickGameOver"), "TABLE_GAME_OVER").gameObject;
		data.BtnSorting = Localize(Button(go, "Sort", "TABLE_SORT", Get<CardsSort>(root), "SortClick"), "TABLE_SORT").gameObject;
		data.BtnFillRefreshZone = Localize(Button(go, "Fill", "TABLE_FILL", panel, "OnClickCardsAction"), "TABLE_FILL").gameObject;
		data.BtnNextTable = Localize(Button(go, "NextTable", "TABLE_NEXT_TABLE", panel, "OnClickNextTable"), "TABLE_NEXT_TABLE").gameObject;
		data.BtnRoundsEnd = Localize(Button(go, "RoundsEnd", "TABLE_PLAY_ON", panel, "OnRoundsEndAction"), "TABLE_PLAY_ON").gameObject;
		data.BtnChat = Localize(Button(go, "Chat", "TABLE_CHAT", panel, "OnChatClick"), "TABLE_CHAT").gameObject;
		// The chat notice is a localised text, not a button.
		data.BtnChatNotification = Localize(TableText(go, "ChatNotification", "TABLE_CHAT_NEW", Vector3.zero).gameObject, "TABLE_CHAT_NEW").gameObject;
		Localize(Button(go, "Leave", "TABLE_LEAVE", screen, "LeaveFromTheGame"), "TABLE_LEAVE");
		GameObject games = Localize(Button(go, "Games", "LOBBY_GAMES", screen, "OnShowGameList"), "LOBBY_GAMES").gameObject;
		// The badge on the games button counts the games waiting for the player.
		screen.NotifyGo = TableNode(games, "Badge", Vector3.zero);
		screen.NotifyMesh = TableText(screen.NotifyGo, "Count", string.Empty, Vector3.zero);
		data.RoundsLabel = TableText(go, "Rounds", string.Empty, Vector3.zero);
		data.LabelId = TableText(go, "Id", string.Empty, Vector3.zero);
		data.LabelInfo = TableText(go, "Info", string.Empty, Vector3.zero);
		data.NoneSpriteColor = Color.grey;
		data.WinSpriteColor = Color.green;
		data.LoseSpriteColor = Color.red;
		data.VPlayers = new List<VirtualPlayer>();
		// Four player panels are stacked 100 units apart (y 0, 100, 200, 300), each with name,
		// score, score backdrop and dealer marks, and all are built hidden.
		for (int i = 0; i < 4; i++)
		{
			GameObject main = TableNode(go, "Player" + i, new Vector3(0f, 100f * i, 0f));
			VirtualPlayer vp = new VirtualPlayer { Main = main };
			vp.LabelUserName = TableText(main, "Name", string.Empty, Vector3.zero);
			vp.LabelScore = TableText(main, "Score", string.Empty, new Vector3(100f, 0f, 0f));
			vp.ScoreTexture = TableNode(main, "ScoreBack", Vector3.zero).AddComponent<SpriteRenderer>();
			vp.Dealer = Localize(TableText(main, "Dealer", "TABLE_DEALER", new Vector3(-100f, 0f, 0f)).gameObject, "TABLE_DEALER").gameObject;
			vp.DealerPos = TableNode(main, "DealerPos", new Vector3(-100f, 0f, 0f));
			// DealerPos shares the Dealer label's x of -100; DealerPosNo is at 200.
			vp.DealerPosNo = TableNode(main, "DealerPosNo", new Vector3(200f, 0f, 0f));
			main.SetActive(false);
			data.VPlayers.Add(vp);
		}
	}

	// The lobby: two pages of six tile places, the tiles (a click opens the game's table), and the
	// new-game button.
	static void TableLobby(GameObject root)
	{
		GameViewManager lobby = Get<GameViewManager>(root);
		// The lobby's texts are localisation keys.
		lobby.CPUText = "LOBBY_GAMES_AI";
		lobby.PAPText = "MODE_PASS_AND_PLAY";
		lobby.HeaderText = "LOBBY_GAMES";
		lobby.HistoryText = "LOBBY_HISTORY";
		// Each page gets six places 200 units apart, from y 0 down to y -1000.
		foreach (string name in new[] { "Page1", "Page2" })
		{
			GridChangeSize page = TableNode(lobby.gameObject, name, Vector3.zero).AddComponent<GridChangeSize>();
			page.Items = new List<GameObject>();
			for (int i = 0; i < 6; i++)
				page.Items.Add(TableNode(page.gameObject, "Place" + i, new Vector3(0f, -200f * i, 0f)));
			if (name == "Page1")
				lobby.Page1 = page;
			else
				lobby.Page2 = page;
		}
		GameObject newGame = Localize(Button(lobby.gameObject, "btnNewGame", "LOBBY_NEW_GAME", lobby, "OnNewGame"), "LOBBY_NEW_GAME").gameObject;
		// ButtonCombined is given whatever BoxCollider and TextMesh GetComponent finds on the
		// new-game object; a component that is missing leaves its field null.
		lobby.btnNewGame = newGame.AddComponent<ButtonCombined>();
		Set(lobby.btnNewGame, "ItemCollider", newGame.GetComponent<BoxCollider>());
		Set(lobby.btnNewGame, "Label", newGame.GetComponent<TextMesh>());

		GameObject tile = new GameObject("Tile");
		TableBox(tile, new Vector3(300f, 180f, 1f));
		GameViewElement element = tile.AddComponent<GameViewElement>();
		// A click on a lobby tile calls TableClick on its GameViewElement.
		tile.AddComponent<UIButtonEvent>().onClick.Add(new EventDelegate(element, "TableClick"));
		element.gameViewEvent = "GAME_VIEW_EVEN";
		element.gameViewAhead = "GAME_VIEW_AHEAD";
		element.gameViewBehind = "GAME_VIEW_BEHIND";
		element.PlTempAvas = new SpriteRenderer[3];
		element.PlFBAvas = new SpriteRenderer[3];
		// There are three avatar slots and three photo slots, paired by index.
		for (int i = 0; i < 3; i++)
		{
			element.PlTempAvas[i] = TableNode(tile, "Avatar" + i, Vector3.zero).AddComponent<SpriteRenderer>();
			element.PlFBAvas[i] = TableNode(tile, "Photo" + i, Vector3.zero).AddComponent<SpriteRenderer>();
		}
		// SceneLinker.Link runs on the tile before MakePrefab, so the prefab is made from the
		// linked tile.
		SceneLinker.Link(tile);
		lobby.PrefabBox = EngineHost.MakePrefab(tile);
		// Six boxes per page matches the six places each page got above.
		lobby.BoxOnPage = 6;
		lobby.GeneratePull();
	}

	// The create-game rows (tables, rounds, score multiplier, game mode), each opening its list.
	static void TableCreateGame(GameObject root)
	{
		CreateGame create = Get<CreateGame>(root);
		CreateGame_MainWindow_c window = Get<CreateGame_MainWindow_c>(root);
		GameObject go = window.gameObject;
		window.nt_mark = string.Empty;
		create.settingGame = window;
		// Each row is stored twice, on CreateGame and on the window, under matching numbers. The
		// rows stand 100 units apart, from y 100 down to y -200.
		create.setting1_numberOfTables_c = window.setting1 = TableSetting(go, "Tables", "CREATE_GAME_TABLES", new Vector3(0f, 100f, 0f));
		create.setting2_numberOfRound_c = window.setting2 = TableSetting(go, "Rounds", "CREATE_GAME_ROUNDS", Vector3.zero);
		create.setting3_scoringMultiplier_c = window.setting3 = TableSetting(go, "Multiplier", "CREATE_GAME_MULTIPLIER", new Vector3(0f, -100f, 0f));
		create.setting4_gameMode_c = window.setting4 = TableSetting(go, "Mode", "POP_UP_BUTTON_SELECT_GMODE", new Vector3(0f, -200f, 0f));

		// The item, a 155 by 60 row, is the itemPrefab for every list below; a click calls Work on
		// its NGUI_BaseButton.
		GameObject item = new GameObject("Item");
		TableBox(item, new Vector3(155f, 60f, 1f));
		CreateGameItem_non_ngui_c row = item.AddComponent<CreateGameItem_non_ngui_c>();
		row.selfButton = item.AddComponent<NGUI_BaseButton>();
		item.AddComponent<UIButtonEvent>().onClick.Add(new EventDelegate(row.selfButton, "Work"));
		row.leftSmallLabel = TableText(item, "Note", string.Empty, Vector3.zero);
		row.rightLabel = TableText(item, "Value", string.Empty, Vector3.zero);
		EngineHost.MakePrefab(item);

		// typeParam follows the setting numbers: 1 for tables, 2 for rounds, 4 for mode. Setting 3
		// uses its own multiplier component below.
		window.numberTable = TableList(go, "TablesList", item, window, 1, new[] { "1", "2", "3", "4" });
		window.numberRound = TableList(go, "RoundsList", item, window, 2, new[] { "1", "3", "5", "10", "15" });
		window.gameMode = TableList(go, "ModeList", item, window, 4, new[] { "Standard", "Open Face", "Pineapple" });
		CreateGame_ScoringMultiplier_c multipliers = TableNode(go, "MultiplierList", Vector3.zero).AddComponent<CreateGame_ScoringMultiplier_c>();
		multipliers.itemPrefab = item;
		multipliers.mainWindow = window;
		// The multiplier list holds floats from 1 to 10, unlike the string values of the other
		// three lists.
		multipliers.scoringMultipliers = new[] { 1f, 2f, 3f, 5f, 10f };
		multipliers.grid = TableNode(multipliers.gameObject, "grid", Vector3.zero).AddComponent<UIGrid>();
		window.scoreMultipliers = multipliers;

		create.Create = TableBaseButton(create.gameObject, "Create", "POP_UP_TITLE_CREATE_GAME");
		Localize(create.Create.gameObject, "POP_UP_TITLE_CREATE_GAME");
		create.Cancel = TableBaseButton(create.gameObject, "Cancel", "POP_UP_BUTTON_CANCEL");
		Localize(create.Cancel.gameObject, "POP_UP_BUTTON_CANCEL");
	}

	static CreateGameItem_non_ngui_c TableSetting(GameObject parent, string name, string mask, Vector3 position)
	{
		GameObject go = TableNode(parent, name, position);
		CreateGameItem_non_ngui_c row = go.AddComponent<CreateGameItem_non_ngui_c>();
		row.boxCollider = go.AddComponent<BoxCollider>();
		// The title text is the key itself and is localised; the number and value labels start
		// empty.
		row.leftLabel = TableText(go, "Title", mask, Vector3.zero);
		Localize(row.leftLabel.gameObject, mask);
		row.leftSmallLabel = TableText(go, "Number", string.Empty, Vector3.zero);
		row.rightLabel = TableText(go, "Value", string.Empty, Vector3.zero);
		// The arrow is an NGUI_BaseButton showing >.
		row.arrowButton = TableBaseButton(go, "Open", ">");
		return row;
	}

	static CreateGame_ListParams TableList(GameObject parent, string name, GameObject item, CreateGame_MainWindow_c window, int type, string[] values)
	{
		// Each list sits under the window with its own grid. Its values go into
		// scoringMultipliers, and the suffix is empty for all three string lists.
		CreateGame_ListParams list = TableNode(parent, name, Vector3.zero).AddComponent<CreateGame_ListParams>();
		list.itemPrefab = item;
		list.mainWindow = window;
		list.typeParam = type;
		list.scoringMultipliers = values;
		list.multiplierSuffix = string.Empty;
		list.grid = TableNode(list.gameObject, "grid", Vector3.zero).AddComponent<UIGrid>();
		return list;
	}

	static NGUI_BaseButton TableBaseButton(GameObject parent, string name, string label)
	{
		// Each base button is 100 by 40, shows its text through SetText on its own TextMesh, and
		// calls Work when clicked.
		GameObject go = TableNode(parent, name, Vector3.zero);
		TableBox(go, new Vector3(100f, 40f, 1f));
		NGUI_BaseButton button = go.AddComponent<NGUI_BaseButton>();
		button.textMesh = go.AddComponent<TextMesh>();
		button.SetText(label);
		go.AddComponent<UIButtonEvent>().onClick.Add(new EventDelegate(button, "Work"));
		return button;
	}
}

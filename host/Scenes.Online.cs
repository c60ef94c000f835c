using System;
using System.Collections.Generic;
using UnityEngine;

// The online lobby, game creation, invitations, table chat, buddies, profiles and settle score:
// what the main scene held for them, as far as the code reads it. Parts another area may build
// too (popups, the deck list, message texts) are built here only when still missing.
public static partial class Scenes
{
	static partial void OnlineScene(GameObject root)
	{
		OnlineController(root, typeof(ManagerVersion));
		OnlineController(root, typeof(NGUI_OnHover_Workaround));
		OnlinePopups(root);
		OnlineTexts(root);
		OnlineDeckList(root);
		OnlineLobby(root);
		OnlineCreateGame(root);
		OnlineFindFriends(root);
		OnlineRightMenu(root);
	}

	// A controller that another area's part may add too: added once.
	static Component OnlineController(GameObject root, Type type)
	{
		Transform found = root.transform.Find(type.Name);
		return found != null ? found.GetComponent(type) : Add(root, type);
	}

	static GameObject OnlineChild(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	static TextMesh OnlineText(GameObject parent, string name, string text = "")
	{
		TextMesh mesh = OnlineChild(parent, name).AddComponent<TextMesh>();
		mesh.text = text;
		return mesh;
	}

	// The project's own button: clicking its collider runs Work, which calls what the code added.
	static NGUI_BaseButton OnlineBaseButton(GameObject parent, string name, string label)
	{
		NGUI_BaseButton button = OnlineChild(parent, name).AddComponent<NGUI_BaseButton>();
		OnlineClickable(button, label);
		return button;
	}

	// Makes a button the code already holds clickable, unless another part did.
	static void OnlineClickable(NGUI_BaseButton button, string label)
	{
		if (button.GetComponent<Collider>() != null)
			return;
		button.gameObject.AddComponent<BoxCollider>();
		button.textMesh = button.gameObject.AddComponent<TextMesh>();
		button.label = button.gameObject.AddComponent<UILabel>();
		button.SetText(label);
		button.gameObject.AddComponent<UIButtonEvent>().onClick.Add(new EventDelegate(button, "Work"));
	}

	// Pooled popup windows, one for each button count the code asks for.
	static void OnlinePopups(GameObject root)
	{
		NGUI_CreatePopup popups = Get<NGUI_CreatePopup>(root);
		if (popups.popupWindows != null && popups.popupWindows.Count > 0)
			return;
		popups.parentTo = OnlineChild(root, "Popups");
		popups.popupWindows = new List<NGUI_PopupWindow>();
		for (int count = 1; count <= 3; count++)
		{
			GameObject go = OnlineChild(popups.parentTo, "Popup" + count);
			NGUI_PopupWindow window = go.AddComponent<NGUI_PopupWindow>();
			window.title = OnlineChild(go, "Title").AddComponent<UILabel>();
			window.label = OnlineChild(go, "Text").AddComponent<UILabel>();
			window.buttons = new List<NGUI_BaseButton>();
			for (int i = 0; i < count; i++)
				window.buttons.Add(OnlineBaseButton(go, "Button" + (i + 1), string.Empty));
			go.SetActive(false);
			popups.popupWindows.Add(window);
		}
	}

	// The message texts the code reads by index (Messages.masks, MsgText.masks); plain English,
	// which the localization hands back as it is.
	static void OnlineTexts(GameObject root)
	{
		Messages messages = Get<Messages>(root);
		if (messages.masks == null || messages.masks.Length == 0)
			messages.masks = new[]
			{
				"Setting cards", "Left the table", "Joined the table", "Ready", "I am ready",
				"Accepted", "I accepted", "Waiting for an answer", "Wants to play on", "Left the game",
				"Round over", "YOUR TURN", "Waiting for players", "New round", "Completed",
				"Completed", "You left", "Opponent left", "Me", "Player 1", "Player 2",
			};
		MsgText texts = Get<MsgText>(root);
		if (texts.masks == null || texts.masks.Length == 0)
			texts.masks = new[]
			{
				"No free game slot.", "A slot costs one diamond.", "Facebook permission denied.",
				"Facebook login cancelled.", "Tables for 3-4 players are an upgrade. Buy it?", "No", "Buy",
				"No", "Buy",
			};
	}

	// The lobby resets the current deck; the deck list holds at least the scene's deck.
	static void OnlineDeckList(GameObject root)
	{
		HandlerDeckControl decks = Get<HandlerDeckControl>(root);
		if (decks.Decks != null && decks.Decks.Count > 0)
			return;
		decks.Decks = new List<CDeckInfo>
		{
			new CDeckInfo { Name = "AldeMex", TypeOfDeck = EDeckType.AldeMexDeck, Deck = Get<PlayingCardSetup>(root) },
		};
	}

	// The lobby: header, name, new-game and history buttons, two pages of tiles and the page dots.
	static void OnlineLobby(GameObject root)
	{
		GameViewManager lobby = Get<GameViewManager>(root);
		GameObject go = lobby.gameObject;
		lobby.HeaderText = "Games";
		lobby.HistoryText = "History";
		lobby.MainText = OnlineText(go, "MainText");
		lobby.MyName = OnlineText(go, "MyName");
		lobby.IconGames = OnlineChild(go, "IconGames");
		lobby.IconHistory = OnlineChild(go, "IconHistory");
		Button(go, "HistoryButton", "Games / history", lobby, "GamesWatch");

		GameObject newGame = OnlineChild(go, "btnNewGame");
		lobby.btnNewGame = newGame.AddComponent<ButtonCombined>();
		GameObject newGameCollider = Button(newGame, "ItemCollider", "New game", lobby, "OnNewGame");
		Set(lobby.btnNewGame, "ItemCollider", newGameCollider.GetComponent<BoxCollider>());

		lobby.Page1 = OnlinePage(go, "Page1", lobby.BoxOnPage);
		lobby.Page2 = OnlinePage(go, "Page2", lobby.BoxOnPage);
		lobby.Page2.transform.localPosition = new Vector3(2048, 0, 0);
		OnlineChild(go, "Drag").AddComponent<BoxCollider>().gameObject.AddComponent<DragPages>();

		PlaceCountController dots = OnlineChild(go, "PageDots").AddComponent<PlaceCountController>();
		lobby.elements = dots;
		dots.Grid = OnlineChild(dots.gameObject, "Grid").AddComponent<UIGrid>();
		dots.Grid.cellWidth = 20;
		dots.CenterPosition = OnlineChild(dots.gameObject, "Center").transform;
		dots.ListElementPrefab = EngineHost.MakePrefab(OnlinePageDot(new GameObject("Dot")));
		GameObject first = OnlinePageDot(OnlineChild(dots.Grid.gameObject, "1"));
		dots.Elements = new List<ListElement> { first.GetComponent<ListElement>() };
		first.GetComponent<ListElement>().On();

		lobby.PrefabBox = EngineHost.MakePrefab(OnlineTile());
		WindowMaster windows = Get<WindowMaster>(root);
		windows.gameViewManager = lobby;
		windows.UICountOfBox(lobby.BoxOnPage);
	}

	static GridChangeSize OnlinePage(GameObject parent, string name, int boxes)
	{
		GridChangeSize page = OnlineChild(parent, name).AddComponent<GridChangeSize>();
		page.grid = page.gameObject.AddComponent<UIGrid>();
		page.Items = new List<GameObject>();
		for (int i = 0; i < boxes; i++)
			page.Items.Add(OnlineChild(page.gameObject, "Slot" + (i + 1)));
		return page;
	}

	static GameObject OnlinePageDot(GameObject go)
	{
		go.AddComponent<BoxCollider>();
		ListElement dot = go.AddComponent<ListElement>();
		dot.Full = OnlineChild(go, "Full");
		dot.Empty = OnlineChild(go, "Empty");
		dot.Full.SetActive(false);
		return go;
	}

	// One lobby tile: a click opens its game; names, score, id, rounds, turn and time.
	static GameObject OnlineTile()
	{
		GameObject go = new GameObject("Tile");
		go.AddComponent<BoxCollider>();
		GameViewElement tile = go.AddComponent<GameViewElement>();
		go.AddComponent<UIButtonEvent>().onClick.Add(new EventDelegate(tile, "TableClick"));
		tile.gameViewEvent = "Even";
		tile.gameViewAhead = "Ahead";
		tile.gameViewBehind = "Behind";
		foreach (string field in new[] { "yourMoveIcon", "Player2", "Player3", "Player4", "Loading", "leave", "Indikator", "NewMessageIndicator" })
			Set(tile, field, OnlineChild(go, field));
		foreach (string field in new[] { "GameName", "Turn", "ScoringTxt", "ScoringAmount", "DataTim", "LoadLabel", "TableId", "TableRounds", "PlName1", "PlName2", "PlName3", "PlName4" })
			Set(tile, field, OnlineText(go, field));
		Set(tile, "ScoringBg", OnlineChild(go, "ScoringBg").AddComponent<SpriteRenderer>());
		GameObject cards = OnlineChild(go, "CardsRender");
		Set(tile, "CardsRender", cards.AddComponent<MeshRenderer>());
		cards.GetComponent<MeshRenderer>().material = new Material((Shader)null);
		tile.PlTempAvas = new SpriteRenderer[3];
		tile.PlFBAvas = new SpriteRenderer[3];
		for (int i = 0; i < 3; i++)
		{
			tile.PlTempAvas[i] = OnlineChild(go, "TempAvatar" + (i + 1)).AddComponent<SpriteRenderer>();
			tile.PlFBAvas[i] = OnlineChild(go, "Avatar" + (i + 1)).AddComponent<SpriteRenderer>();
		}
		return go;
	}

	// The create-game set: CreateGame inside the set the code shows and hides, its four setting
	// rows with their choice lists, three invite slots, Create and Cancel.
	static void OnlineCreateGame(GameObject root)
	{
		CreateGame_set_controller set = Get<CreateGame_set_controller>(root);
		CreateGame create = Get<CreateGame>(root);
		if (create.transform.parent == set.transform)
			return;
		create.transform.parent = set.transform;
		set.Windows = new List<Transform> { create.transform };
		set.LeaveMenuButton = OnlineBaseButton(create.gameObject, "Close", "Close");
		create.Create = OnlineBaseButton(create.gameObject, "Create", "Create game");
		create.Cancel = OnlineBaseButton(create.gameObject, "Cancel", "Reset");
		create.spriteCollect = create.gameObject.AddComponent<Sprite2D_Collect>();
		create.spriteCollect.rootObjectToSearch = create.gameObject;
		create.CenterOfTweenPosition = OnlineChild(create.gameObject, "Center").transform;
		create.BuddyFirst = OnlineInviteSlot(create, "Invite1", 0);
		create.BuddySecond = OnlineInviteSlot(create, "Invite2", 1);
		create.BuddyThird = OnlineInviteSlot(create, "Invite3", 2);

		CreateGame_MainWindow_c window = Get<CreateGame_MainWindow_c>(create.gameObject);
		create.settingGame = window;
		// The table count is read back as a number, so it carries no mark.
		window.nt_mark = string.Empty;
		window.setting1 = create.setting1_numberOfTables_c = OnlineSettingRow(window.gameObject, "Tables");
		window.setting2 = create.setting2_numberOfRound_c = OnlineSettingRow(window.gameObject, "Rounds");
		window.setting3 = create.setting3_scoringMultiplier_c = OnlineSettingRow(window.gameObject, "Multiplier");
		window.setting4 = create.setting4_gameMode_c = OnlineSettingRow(window.gameObject, "Mode");
		GameObject item = EngineHost.MakePrefab(OnlineChoice());
		window.numberTable = OnlineChoiceList(window, "TablesList", item, 1, new[] { "1", "2", "3" });
		window.numberRound = OnlineChoiceList(window, "RoundsList", item, 2, new[] { "5", "10", "15", "20" });
		window.gameMode = OnlineChoiceList(window, "ModeList", item, 4, new[] { "Standard", "Open Face", "Pineapple" });
		GameObject multipliers = OnlineChild(window.gameObject, "MultiplierList");
		multipliers.SetActive(false);
		window.scoreMultipliers = multipliers.AddComponent<CreateGame_ScoringMultiplier_c>();
		window.scoreMultipliers.mainWindow = window;
		window.scoreMultipliers.itemPrefab = item;
		window.scoreMultipliers.grid = OnlineChild(multipliers, "Grid").AddComponent<UIGrid>();
		window.scoreMultipliers.scoringMultipliers = new[] { 1f, 2f, 3f, 5f, 10f };
	}

	static CreateGame_AvatarControl OnlineInviteSlot(CreateGame create, string name, int number)
	{
		GameObject go = OnlineChild(create.gameObject, name);
		go.AddComponent<BoxCollider>();
		BuddyIconClick click = go.AddComponent<BuddyIconClick>();
		click.cg = create;
		click.number = number;
		go.AddComponent<UIButtonEvent>().onClick.Add(new EventDelegate(click, "OnClick_callback"));
		CreateGame_AvatarControl slot = go.AddComponent<CreateGame_AvatarControl>();
		slot.plus = OnlineText(go, "plus", "+ invite").gameObject;
		slot.green = OnlineChild(go, "green");
		slot.nameLabel = OnlineText(go, "Name");
		slot.avatarFB = OnlineChild(go, "Avatar").AddComponent<SpriteRenderer>();
		slot.templateAvatar = OnlineChild(go, "TemplateAvatar").AddComponent<SpriteRenderer>();
		return slot;
	}

	static CreateGameItem_non_ngui_c OnlineSettingRow(GameObject parent, string title)
	{
		GameObject go = OnlineChild(parent, title);
		CreateGameItem_non_ngui_c row = go.AddComponent<CreateGameItem_non_ngui_c>();
		row.leftLabel = OnlineText(go, "Title", title);
		row.leftSmallLabel = OnlineText(go, "Number");
		row.rightLabel = OnlineText(go, "Value");
		row.arrowButton = OnlineBaseButton(go, "Change", "Change");
		row.boxCollider = row.arrowButton.GetComponent<BoxCollider>();
		return row;
	}

	// One choice of a list: its value, and a button that picks it.
	static GameObject OnlineChoice()
	{
		GameObject go = new GameObject("Choice");
		CreateGameItem_non_ngui_c item = go.AddComponent<CreateGameItem_non_ngui_c>();
		item.leftSmallLabel = OnlineText(go, "Note");
		item.rightLabel = OnlineText(go, "Value");
		item.selfButton = OnlineBaseButton(go, "Pick", "Pick");
		return go;
	}

	static CreateGame_ListParams OnlineChoiceList(CreateGame_MainWindow_c window, string name, GameObject item, int type, string[] values)
	{
		GameObject go = OnlineChild(window.gameObject, name);
		go.SetActive(false);
		CreateGame_ListParams list = go.AddComponent<CreateGame_ListParams>();
		list.mainWindow = window;
		list.itemPrefab = item;
		list.typeParam = type;
		list.scoringMultipliers = values;
		list.multiplierSuffix = string.Empty;
		list.grid = OnlineChild(go, "Grid").AddComponent<UIGrid>();
		return list;
	}

	// The buddy picker of the create-game set: one row a buddy, Done and Cancel.
	static void OnlineFindFriends(GameObject root)
	{
		FindFriends find = Get<FindFriends>(root);
		if (find.PrefabItem != null)
			return;
		GameObject go = find.gameObject;
		go.SetActive(false);
		go.GetComponent<Sprite2D_Collect>().rootObjectToSearch = go;
		find.ItemsList = OnlineChild(go, "Buddies");
		find.ItemsList.AddComponent<UIGrid>();
		find.GoYToZero = find.ItemsList;
		find.scroll = find.ItemsList.AddComponent<DragPanelResetScroll>();
		Button(go, "Done", "Done", find, "AddFriend");
		Button(go, "Cancel", "Cancel", find, "onCancel");

		GameObject row = new GameObject("Buddy");
		row.AddComponent<BoxCollider>();
		CreateGameFindFriendItem friend = row.AddComponent<CreateGameFindFriendItem>();
		friend.nativeLabel = row.AddComponent<TextMesh>();
		friend.toggle = OnlineText(row, "Chosen", "chosen").gameObject;
		row.AddComponent<UIButtonEvent>().onClick.Add(new EventDelegate(friend, "ChangeToggle"));
		find.PrefabItem = EngineHost.MakePrefab(row);
	}

	// The right menu: tabs for buddies, invitations (with settle-score offers) and search. The
	// invitation and settle-score controllers stay active; their lists sit in the tab contents.
	static void OnlineRightMenu(GameObject root)
	{
		GameObject menu = OnlineChild(root, "RightMenu");
		RightMenuTabController tabs = menu.AddComponent<RightMenuTabController>();
		tabs.MenuContainTabs = menu;
		GameObject buddiesTab = OnlineTab(menu, "BuddiesTab", "Buddies", "PressedBuddies");
		GameObject invitesTab = OnlineTab(menu, "InvitesTab", "Invites", "PressedInvites");
		GameObject searchTab = OnlineTab(menu, "SearchTab", "Search", "PressedSearch");
		tabs.buttons = new[] { buddiesTab, invitesTab, searchTab };

		OnlineController(root, typeof(LayoutAnimationList));
		OpenSideMenu side = menu.AddComponent<OpenSideMenu>();
		side.itIsLeftMenu = false;
		side.layers = new CSideMenuLayer[0];
		TutorialItem tip = OnlineChild(menu, "Tutorial").AddComponent<TutorialItem>();
		tip.tutorialObject = tip.transform;
		tip.tutorialEvent = tip.gameObject.AddComponent<BoxCollider>();
		tip.tutorialEvent.enabled = false;
		side.onCloseTutorial = tip;

		BuddiesMenuSetup buddies = OnlineChild(menu, "BuddiesMenuSetup").AddComponent<BuddiesMenuSetup>();
		buddies.MenuWithBuddy = side;
		buddies.rightMenuCamera = menu.transform;
		buddies.buddiesGrid = OnlineChild(buddies.gameObject, "Grid").AddComponent<UIGrid>();
		buddies.buddyPrefab = EngineHost.MakePrefab(OnlineBuddyRow());

		RoomInvitesInMenu invites = OnlineChild(menu, "RoomInvitesInMenu").AddComponent<RoomInvitesInMenu>();
		invites.Menu = side;
		GameObject invitesList = OnlineChild(invites.gameObject, "Invites");
		invites.Grid = OnlineChild(invitesList, "Grid").AddComponent<SoftUIGrid>();
		invites.noInvitesGO = OnlineText(invitesList, "NoInvites", "No invitations").gameObject;
		invites.notificationText = OnlineText(invitesTab, "Badge");
		invites.notificationObject = invites.notificationText.gameObject;
		invites.notificationTextInvites = invites.notificationText;
		invites.notificationObjectInvites = invites.notificationObject;
		invites.InRoomInvitePrefab = EngineHost.MakePrefab(OnlineInviteRow());

		SettleScoreController settle = OnlineChild(menu, "SettleScoreController").AddComponent<SettleScoreController>();
		settle.grid = OnlineChild(invitesList, "Settle").AddComponent<SoftUIGrid>();
		settle.ssPrefab = EngineHost.MakePrefab(OnlineSettleRow());
		settle.ssNotifyPrefab = EngineHost.MakePrefab(OnlineSettleNotice());

		FriendsSearch search = OnlineChild(menu, "FriendsSearch").AddComponent<FriendsSearch>();
		search.input = OnlineChild(search.gameObject, "Name").AddComponent<UIInput>();
		Button(search.gameObject, "Find", "Find", search, "Search");
		search.ItemsList = OnlineChild(search.gameObject, "Found");
		search.ItemsList.AddComponent<UIGrid>();
		search.addButton = Button(search.gameObject, "Add", "Add as buddy", search, "AddFriend").AddComponent<BottomButton>();
		search.addButton.buttonEvent = search.addButton.GetComponent<UIButtonEvent>();
		search.zoomglass = OnlineChild(search.gameObject, "Glass");
		search.searchingRotor = OnlineText(search.gameObject, "Searching", "Searching...").gameObject;
		search.PrefabItem = EngineHost.MakePrefab(OnlineSearchRow());

		tabs.contents = new[] { buddies.gameObject, invitesList, search.gameObject };
		tabs.dragPanels = new UIDraggablePanel[3];
		for (int i = 0; i < 3; i++)
			tabs.dragPanels[i] = tabs.contents[i].AddComponent<UIDraggablePanel>();
	}

	static GameObject OnlineTab(GameObject menu, string name, string label, string method)
	{
		GameObject go = OnlineChild(menu, name);
		go.AddComponent<BoxCollider>();
		go.AddComponent<TextMesh>().text = label;
		RMTabButton tab = go.AddComponent<RMTabButton>();
		tab.label = go;
		go.AddComponent<UIButtonEvent>().onClick.Add(new EventDelegate(tab, method));
		return go;
	}

	// A buddy row: name, score, last game, online mark; a click opens the buddy's profile.
	static GameObject OnlineBuddyRow()
	{
		GameObject go = new GameObject("Buddy");
		go.AddComponent<BoxCollider>();
		BuddyItem item = go.AddComponent<BuddyItem>();
		go.AddComponent<UIButtonEvent>().onClick.Add(new EventDelegate(item, "ShowStatistic"));
		item.nameLabel2 = OnlineText(go, "Name");
		item.scoreLabel2 = OnlineText(go, "Score");
		item.lastPlayedLabel2 = OnlineText(go, "LastGame");
		item.isOnlineObject = OnlineText(go, "Online", "online").gameObject;
		item.avatar = OnlineChild(go, "Avatar").AddComponent<SpriteRenderer>();
		item.templateAvatar = OnlineChild(go, "TemplateAvatar").AddComponent<SpriteRenderer>();
		item.taGO = item.templateAvatar.gameObject;
		return go;
	}

	// An invitation row: who invites, to what, Accept and Decline (or OK for a declined one).
	static GameObject OnlineInviteRow()
	{
		GameObject go = new GameObject("Invite");
		go.AddComponent<SoftGridPos>();
		InRoomInviteItem item = go.AddComponent<InRoomInviteItem>();
		item.title = OnlineText(go, "Title");
		item.opponents = OnlineText(go, "Opponents");
		item.type = OnlineText(go, "Type");
		item.mul = OnlineText(go, "Multiplier");
		item.rounds = OnlineText(go, "Rounds");
		item.Separator = OnlineChild(go, "Separator");
		item.acceptBtn = Button(go, "Accept", "Accept", item, "AcceptWasPressed");
		item.declineBtn = Button(go, "Decline", "Decline", item, "DeclineWasPressed");
		item.btnText = item.declineBtn.GetComponent<TextMesh>();
		return go;
	}

	static GameObject OnlineSettleRow()
	{
		GameObject go = new GameObject("SettleOffer");
		go.AddComponent<SoftGridPos>();
		RMSettleScoreItem item = go.AddComponent<RMSettleScoreItem>();
		item.title = OnlineText(go, "Title");
		item.acceptBtn = Button(go, "Accept", "Accept", item, "AcceptWasPressed");
		item.declineBtn = Button(go, "Decline", "Decline", item, "DeclineWasPressed");
		return go;
	}

	static GameObject OnlineSettleNotice()
	{
		GameObject go = new GameObject("SettleNotice");
		go.AddComponent<SoftGridPos>();
		SSNotification notice = go.AddComponent<SSNotification>();
		notice.label = OnlineText(go, "Text");
		Button(go, "OK", "OK", notice, "onOk");
		return go;
	}

	// A search result: the player's name; a click chooses it for Add.
	static GameObject OnlineSearchRow()
	{
		GameObject go = new GameObject("Player");
		go.AddComponent<BoxCollider>();
		MenuItemForSearch item = go.AddComponent<MenuItemForSearch>();
		item.nativeLabel = go.AddComponent<TextMesh>();
		item.toggle = OnlineText(go, "Chosen", "chosen").gameObject;
		go.AddComponent<UIButtonEvent>().onClick.Add(new EventDelegate(item, "ChangeToggle"));
		return go;
	}
}

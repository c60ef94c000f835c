using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The online lobby, game creation, invitations, table chat, buddies, profiles and settle score:
// what the main scene held for them, as far as the code reads it. Parts another area may build
// too (popups, the deck list, message texts) are built here only when still missing.
public static partial class Scenes
{
	static partial void OnlineScene(GameObject root)
	{
		foreach (Type type in new[] { typeof(ManagerVersion), typeof(NGUI_OnHover_Workaround), typeof(LayoutAnimationList) })
			OnlineController(root, type);
		OnlinePopups(root);
		OnlineTexts(root);
		OnlineDeckList(root);
		OnlineLobby(root);
		OnlineCreateGame(root);
		OnlineFindFriends(root);
		OnlineRightMenu(root);
		OnlineChat(root);
		OnlineProfile(root);
	}

	// A controller that another area's part may add too: added once.
	static Component OnlineController(GameObject root, Type type)
	{
		Component[] found = root.GetComponentsInChildren(type, true);
		return found.Length > 0 ? found[0] : Add(root, type);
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

	// The project's own button: a click runs Work, which calls what the code handed it.
	static NGUI_BaseButton OnlineBaseButton(GameObject parent, string name, string label)
	{
		return OnlineBaseButton(OnlineChild(parent, name), label);
	}

	static NGUI_BaseButton OnlineBaseButton(GameObject go, string label)
	{
		go.AddComponent<BoxCollider>();
		NGUI_BaseButton button = go.AddComponent<NGUI_BaseButton>();
		button.label = go.AddComponent<UILabel>();
		button.textMesh = go.AddComponent<TextMesh>();
		button.SetText(label);
		go.AddComponent<UIButtonEvent>().onClick.Add(new EventDelegate(button, "Work"));
		return button;
	}

	// Popup windows with one and two buttons, as the popup queue picks them by button count.
	static void OnlinePopups(GameObject root)
	{
		NGUI_CreatePopup popups = Get<NGUI_CreatePopup>(root);
		if (popups.popupWindows != null && popups.popupWindows.Count > 0)
			return;
		popups.popupWindows = new List<NGUI_PopupWindow>();
		for (int count = 1; count <= 2; count++)
		{
			GameObject go = OnlineChild(popups.gameObject, "Popup" + count);
			NGUI_PopupWindow window = go.AddComponent<NGUI_PopupWindow>();
			window.title = OnlineChild(go, "Title").AddComponent<UILabel>();
			window.label = OnlineChild(go, "Text").AddComponent<UILabel>();
			window.buttons = new List<NGUI_BaseButton>();
			for (int i = 1; i <= count; i++)
				window.buttons.Add(OnlineBaseButton(go, "Button" + i, string.Empty));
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
				"Placing cards", "Left the room", "Joined the room", "Ready", "I am ready", "Accepted the invitation",
				"I accepted", "Waiting for an answer", "Wants to play on", "Left the game", "Round over", "YOUR TURN",
				"Not started yet", "Press next round", "Completed", "Completed", "You left", "Opponent left", "Me",
				"Player 1", "Player 2",
			};
		MsgText texts = Get<MsgText>(root);
		if (texts.masks == null || texts.masks.Length == 0)
			texts.masks = new[]
			{
				"No free game slot.", "A slot costs one diamond.", "Facebook permission denied.",
				"Facebook login cancelled.", "Tables for 3-4 players are an upgrade. Buy it?", "No", "Buy", "No", "Buy",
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

	// The lobby: header, name, new-game and history buttons, two pages of six tiles and the page
	// dots; what another part built already is kept.
	static void OnlineLobby(GameObject root)
	{
		GameViewManager lobby = Get<GameViewManager>(root);
		GameObject go = lobby.gameObject;
		if (lobby.HeaderText == string.Empty)
			lobby.HeaderText = "Games";
		if (lobby.HistoryText == string.Empty)
			lobby.HistoryText = "History";
		if (lobby.MainText == null)
			lobby.MainText = OnlineText(go, "MainText");
		if (lobby.MyName == null)
			lobby.MyName = OnlineText(go, "MyName");
		if (lobby.IconGames == null)
			lobby.IconGames = OnlineChild(go, "IconGames");
		if (lobby.IconHistory == null)
			lobby.IconHistory = OnlineChild(go, "IconHistory");
		Button(go, "History", "Games / history", lobby, "GamesWatch");
		if (lobby.btnNewGame == null)
		{
			lobby.btnNewGame = OnlineChild(go, "btnNewGame").AddComponent<ButtonCombined>();
			GameObject click = Button(lobby.btnNewGame.gameObject, "ItemCollider", "New game", lobby, "OnNewGame");
			Set(lobby.btnNewGame, "ItemCollider", click.GetComponent<BoxCollider>());
		}
		if (lobby.Page1 == null)
		{
			lobby.Page1 = OnlinePage(go, "Page1");
			lobby.Page2 = OnlinePage(go, "Page2");
		}
		OnlineChild(go, "Drag").AddComponent<BoxCollider>().gameObject.AddComponent<DragPages>();
		if (lobby.elements == null)
		{
			PlaceCountController dots = OnlineChild(go, "PageDots").AddComponent<PlaceCountController>();
			lobby.elements = dots;
			dots.Grid = OnlineChild(dots.gameObject, "Grid").AddComponent<UIGrid>();
			dots.Grid.cellWidth = 20;
			dots.CenterPosition = OnlineChild(dots.gameObject, "Center").transform;
			dots.ListElementPrefab = EngineHost.MakePrefab(OnlinePageDot(new GameObject("Dot")));
			GameObject first = OnlinePageDot(OnlineChild(dots.Grid.gameObject, "1"));
			dots.Elements = new List<ListElement> { first.GetComponent<ListElement>() };
			first.GetComponent<ListElement>().On();
		}
		if (lobby.PrefabBox == null)
		{
			lobby.PrefabBox = EngineHost.MakePrefab(OnlineTile());
			lobby.BoxOnPage = 6;
			lobby.GeneratePull();
		}
	}

	static GridChangeSize OnlinePage(GameObject parent, string name)
	{
		GridChangeSize page = OnlineChild(parent, name).AddComponent<GridChangeSize>();
		page.Items = new List<GameObject>();
		for (int i = 0; i < 6; i++)
			page.Items.Add(OnlineChild(page.gameObject, "Place" + i));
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
		tile.PlTempAvas = new SpriteRenderer[3];
		tile.PlFBAvas = new SpriteRenderer[3];
		for (int i = 0; i < 3; i++)
		{
			tile.PlTempAvas[i] = OnlineChild(go, "Avatar" + i).AddComponent<SpriteRenderer>();
			tile.PlFBAvas[i] = OnlineChild(go, "Photo" + i).AddComponent<SpriteRenderer>();
		}
		SceneLinker.Link(go);
		return go;
	}

	// The create-game set: the four setting rows with their choice lists, three invite slots,
	// Create, Cancel and Close; rows and buttons another part built already are kept.
	static void OnlineCreateGame(GameObject root)
	{
		CreateGame_set_controller set = Get<CreateGame_set_controller>(root);
		CreateGame create = Get<CreateGame>(root);
		if (create.Create == null)
		{
			CreateGame_MainWindow_c window = Get<CreateGame_MainWindow_c>(root);
			GameObject go = window.gameObject;
			// The table count is read back as a number, so it carries no mark.
			window.nt_mark = string.Empty;
			create.settingGame = window;
			create.setting1_numberOfTables_c = window.setting1 = OnlineSettingRow(go, "Tables", "Tables");
			create.setting2_numberOfRound_c = window.setting2 = OnlineSettingRow(go, "Rounds", "Rounds");
			create.setting3_scoringMultiplier_c = window.setting3 = OnlineSettingRow(go, "Multiplier", "Score multiplier");
			create.setting4_gameMode_c = window.setting4 = OnlineSettingRow(go, "Mode", "Game mode");

			GameObject item = new GameObject("Item");
			CreateGameItem_non_ngui_c choice = item.AddComponent<CreateGameItem_non_ngui_c>();
			choice.selfButton = OnlineBaseButton(item, string.Empty);
			choice.leftSmallLabel = OnlineText(item, "Note");
			choice.rightLabel = OnlineText(item, "Value");
			EngineHost.MakePrefab(item);
			window.numberTable = OnlineList(go, "TablesList", item, window, 1, new[] { "1", "2", "3", "4" });
			window.numberRound = OnlineList(go, "RoundsList", item, window, 2, new[] { "1", "3", "5", "10", "15" });
			window.gameMode = OnlineList(go, "ModeList", item, window, 4, new[] { "Standard", "Open Face", "Pineapple" });
			CreateGame_ScoringMultiplier_c multipliers = OnlineChild(go, "MultiplierList").AddComponent<CreateGame_ScoringMultiplier_c>();
			multipliers.itemPrefab = item;
			multipliers.mainWindow = window;
			multipliers.scoringMultipliers = new[] { 1f, 2f, 3f, 5f, 10f };
			multipliers.grid = OnlineChild(multipliers.gameObject, "grid").AddComponent<UIGrid>();
			window.scoreMultipliers = multipliers;

			create.Create = OnlineBaseButton(create.gameObject, "Create", "Create game");
			create.Cancel = OnlineBaseButton(create.gameObject, "Cancel", "Cancel");
		}
		if (set.LeaveMenuButton == null)
			set.LeaveMenuButton = OnlineBaseButton(create.gameObject, "Close", "Close");
		if (set.Windows == null || set.Windows.Count == 0)
			set.Windows = new List<Transform> { create.transform };
		if (create.CenterOfTweenPosition == null)
			create.CenterOfTweenPosition = OnlineChild(create.gameObject, "Center").transform;
		// The set fades out while the buddy picker is up, and back in after.
		if (create.spriteCollect == null)
		{
			create.spriteCollect = create.gameObject.AddComponent<Sprite2D_Collect>();
			create.spriteCollect.rootObjectToSearch = create.gameObject;
		}
		if (create.BuddyFirst == null)
		{
			create.BuddyFirst = OnlineInviteSlot(create, "BuddyFirst", 0);
			create.BuddySecond = OnlineInviteSlot(create, "BuddySecond", 1);
			create.BuddyThird = OnlineInviteSlot(create, "BuddyThird", 2);
		}
	}

	// An invite slot: a click opens the buddy picker; the invited buddy's name.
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
		slot.nameLabel = OnlineText(go, "nameLabel");
		slot.avatarFB = OnlineChild(go, "avatarFB").AddComponent<SpriteRenderer>();
		slot.templateAvatar = OnlineChild(go, "templateAvatar").AddComponent<SpriteRenderer>();
		return slot;
	}

	static CreateGameItem_non_ngui_c OnlineSettingRow(GameObject parent, string name, string title)
	{
		GameObject go = OnlineChild(parent, name);
		CreateGameItem_non_ngui_c row = go.AddComponent<CreateGameItem_non_ngui_c>();
		row.leftLabel = OnlineText(go, "Title", title);
		row.leftSmallLabel = OnlineText(go, "Number");
		row.rightLabel = OnlineText(go, "Value");
		row.arrowButton = OnlineBaseButton(go, "Open", ">");
		row.boxCollider = row.arrowButton.GetComponent<BoxCollider>();
		return row;
	}

	static CreateGame_ListParams OnlineList(GameObject parent, string name, GameObject item, CreateGame_MainWindow_c window, int type, string[] values)
	{
		CreateGame_ListParams list = OnlineChild(parent, name).AddComponent<CreateGame_ListParams>();
		list.itemPrefab = item;
		list.mainWindow = window;
		list.typeParam = type;
		list.scoringMultipliers = values;
		list.multiplierSuffix = string.Empty;
		list.grid = OnlineChild(list.gameObject, "grid").AddComponent<UIGrid>();
		return list;
	}

	// The buddy picker of the create-game set: one row a buddy, Done and Cancel. It waits hidden
	// and fades in over the set.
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

	// The right menu: a side menu whose tabs (buddies, invites, search) each show one content.
	// The frame is built here as the settings part builds it, when no part has built it yet; the
	// contents are this part's: the buddy list, the invitations with the settle-score offers (their
	// controllers sit on the always-active tab holder) and the player search.
	static void OnlineRightMenu(GameObject root)
	{
		RightMenuTabController tabs = root.GetComponentsInChildren<RightMenuTabController>(true).FirstOrDefault() ?? OnlineRightMenuFrame(root);
		GameObject holder = tabs.gameObject;
		OpenSideMenu side = holder.GetComponentInParent<OpenSideMenu>();
		GameObject invitesTab = tabs.buttons[1];

		// The buddy list; the left menu finds it by the name BuddiesSetup.
		BuddiesMenuSetup buddies = root.GetComponentsInChildren<BuddiesMenuSetup>(true).FirstOrDefault()
			?? OnlineChild(tabs.contents[0], "BuddiesSetup").AddComponent<BuddiesMenuSetup>();
		buddies.gameObject.name = "BuddiesSetup";
		buddies.transform.parent = tabs.contents[0].transform;
		if (buddies.MenuWithBuddy == null)
			buddies.MenuWithBuddy = side;
		buddies.rightMenuCamera = holder.transform;
		buddies.buddiesGrid = OnlineChild(buddies.gameObject, "Grid").AddComponent<UIGrid>();
		buddies.buddyPrefab = EngineHost.MakePrefab(OnlineBuddyRow());

		RoomInvitesInMenu invites = holder.AddComponent<RoomInvitesInMenu>();
		invites.Menu = side;
		invites.Grid = OnlineChild(tabs.contents[1], "Grid").AddComponent<SoftUIGrid>();
		Transform empty = tabs.contents[1].transform.Find("Empty");
		invites.noInvitesGO = empty != null ? empty.gameObject : OnlineText(tabs.contents[1], "Empty", "No invitations").gameObject;
		invites.notificationText = OnlineText(invitesTab, "Badge");
		invites.notificationObject = invites.notificationText.gameObject;
		invites.notificationTextInvites = invites.notificationText;
		invites.notificationObjectInvites = invites.notificationObject;
		invites.InRoomInvitePrefab = EngineHost.MakePrefab(OnlineInviteRow());

		SettleScoreController settle = holder.AddComponent<SettleScoreController>();
		settle.grid = OnlineChild(tabs.contents[1], "Settle").AddComponent<SoftUIGrid>();
		settle.ssPrefab = EngineHost.MakePrefab(OnlineSettleRow());
		settle.ssNotifyPrefab = EngineHost.MakePrefab(OnlineSettleNotice());

		FriendsSearch search = tabs.contents[2].AddComponent<FriendsSearch>();
		GameObject go = search.gameObject;
		search.input = OnlineChild(go, "Name").AddComponent<UIInput>();
		search.input.meshLabel = OnlineText(search.input.gameObject, "Text");
		Button(go, "Find", "Find", search, "Search");
		search.ItemsList = OnlineChild(go, "Found");
		search.ItemsList.AddComponent<UIGrid>();
		search.addButton = Button(go, "Add", "Add as buddy", search, "AddFriend").AddComponent<BottomButton>();
		search.addButton.buttonEvent = search.addButton.GetComponent<UIButtonEvent>();
		search.zoomglass = OnlineChild(go, "Glass");
		search.searchingRotor = OnlineText(go, "Searching", "Searching...").gameObject;
		search.PrefabItem = EngineHost.MakePrefab(OnlineSearchRow());

		// Times ago (a buddy's last game, a table's last move), as the settings part sets them.
		TimeElapsedConverter times = Get<TimeElapsedConverter>(root);
		if (times.Configurate == null || times.Configurate.Count == 0)
		{
			times.Configurate = new List<Diapazon>();
			times.Configurate.Add(new Diapazon { UseSpeciallText = true, name = "just now", Point = new DateConfigurator { count = 60, type = DateConfigurator.ETime.Second } });
			DateConfigurator.ETime[] units = { DateConfigurator.ETime.Minute, DateConfigurator.ETime.Hour, DateConfigurator.ETime.Day, DateConfigurator.ETime.Week, DateConfigurator.ETime.Month };
			int[] counts = { 60, 24, 7, 5, 12 };
			for (int i = 0; i < units.Length; i++)
				times.Configurate.Add(new Diapazon { Point = new DateConfigurator { count = counts[i], type = units[i] } });
		}
	}

	static RightMenuTabController OnlineRightMenuFrame(GameObject root)
	{
		OpenSideMenu side = OnlineChild(OnlineChild(root, "RightMenuAnchor"), "RightMenu").AddComponent<OpenSideMenu>();
		side.itIsLeftMenu = false;
		side.layers = new CSideMenuLayer[0];
		TutorialItem tip = OnlineChild(side.gameObject, "Tutorial").AddComponent<TutorialItem>();
		tip.tutorialObject = tip.transform;
		tip.tutorialEvent = tip.gameObject.AddComponent<BoxCollider>();
		tip.tutorialEvent.enabled = false;
		side.onCloseTutorial = tip;
		GameObject holder = OnlineChild(side.gameObject, "Offset");
		RightMenuTabController tabs = holder.AddComponent<RightMenuTabController>();
		tabs.MenuContainTabs = holder;
		string[] names = { "Buddies", "Invites", "Search" };
		tabs.buttons = new GameObject[3];
		tabs.contents = new GameObject[3];
		tabs.dragPanels = new UIDraggablePanel[3];
		for (int i = 0; i < 3; i++)
		{
			tabs.buttons[i] = OnlineTab(holder, names[i] + "Tab", names[i], "Pressed" + names[i]);
			tabs.contents[i] = OnlineChild(holder, names[i]);
			tabs.dragPanels[i] = tabs.contents[i].AddComponent<UIDraggablePanel>();
		}
		return tabs;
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

	// The table chat: the messages, a field to write in, Send and Close. It waits hidden until the
	// table's chat button shows it.
	static void OnlineChat(GameObject root)
	{
		OnlineController(root, typeof(TestLogoOnTables));
		HandlerChat chat = (HandlerChat)OnlineController(root, typeof(HandlerChat));
		if (chat.ChatScreenObj != null)
			return;
		GameObject go = OnlineChild(root, "Chat");
		go.SetActive(false);
		ChatScreen screen = go.AddComponent<ChatScreen>();
		chat.ChatScreenObj = screen;
		UIInput input = OnlineChild(go, "Message").AddComponent<UIInput>();
		input.meshLabel = OnlineText(input.gameObject, "Text");
		Set(screen, "InputLabel", input);
		Button(go, "Send", "Send", screen, "SendMessage");
		Button(go, "Close", "Close", screen, "Hide");
		GameObject messages = OnlineChild(go, "Messages");
		messages.AddComponent<SpringPanel>();
		Set(screen, "ToCenterDrag", messages);
		Set(screen, "ToCenterPanel", messages.AddComponent<UIPanel>());
		Set(screen, "Grid", OnlineChild(messages, "Grid").AddComponent<UIGrid>());

		GameObject line = new GameObject("Line");
		ChatMessageElement element = line.AddComponent<ChatMessageElement>();
		Set(element, "LTitle", OnlineChild(line, "From").AddComponent<UILabel>());
		Set(element, "LData", OnlineChild(line, "Time").AddComponent<UILabel>());
		Set(element, "LMessage", OnlineChild(line, "Text").AddComponent<UILabel>());
		Set(element, "BkGround", OnlineChild(line, "Back").AddComponent<UISprite>());
		// New messages stand out from read ones.
		Set(element, "NewMsg", Color.white);
		Set(element, "OldMsg", Color.grey);
		Set(screen, "MesageElement", EngineHost.MakePrefab(line));
		// The back key closes this chat.
		foreach (AndroidButtonBack back in root.GetComponentsInChildren<AndroidButtonBack>(true))
			back.chatScreen = screen;
	}

	// A profile: the header with the name, the game-type screen (three game types, normal or
	// versus, settle score and challenge for a buddy) and the statistics page with its locks and
	// the purchase of a buddy's detailed statistics.
	static void OnlineProfile(GameObject root)
	{
		UserProfileController profile = Get<UserProfileController>(root);
		if (profile.gameTypeScreen != null)
			return;
		GameObject page = profile.gameObject;
		page.SetActive(false);
		page.AddComponent<UIPanel>();
		Button(Get<GameViewManager>(root).gameObject, "MyProfile", "My profile", Get<GameViewManager>(root).gameObject.AddComponent<CallMyProfile>(), "callMyStatistics");

		GameObject holder = OnlineChild(root, "Profile");
		profile.avatarGroup = OnlineChild(holder, "Header");
		profile.avatarGroup.SetActive(false);
		profile.PlayerNameLabel = OnlineText(profile.avatarGroup, "Name");
		profile.avatar = OnlineChild(profile.avatarGroup, "Avatar").AddComponent<SpriteRenderer>();
		profile.templateAvatar = OnlineChild(profile.avatarGroup, "TemplateAvatar").AddComponent<SpriteRenderer>();

		GameObject types = profile.gameTypeScreen = OnlineChild(holder, "Types");
		types.SetActive(false);
		string[] names = { "Standard", "Open Face", "Pineapple" };
		profile.threeButton = new UserProfileGameType[3];
		TextMesh[] labels = new TextMesh[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject type = Button(types, names[i].Replace(" ", string.Empty), names[i], null, "QueryPlayerStatistic");
			profile.threeButton[i] = type.AddComponent<UserProfileGameType>();
			profile.threeButton[i].gameType = i;
			type.GetComponent<UIButtonEvent>().onClick[0] = new EventDelegate(profile.threeButton[i], "QueryPlayerStatistic");
			labels[i] = type.GetComponent<TextMesh>();
		}
		profile.normalStatistic = OnlineStatisticKind(types, "Normal", 0, names, labels, profile.threeButton);
		profile.versusStatistic = OnlineStatisticKind(types, "Versus", 1, names, labels, profile.threeButton);
		Button(types, "Back", "Back", profile, "HideStatistic");
		profile.bottomElements = OnlineChild(types, "Buddy");
		Button(profile.bottomElements, "SettleScore", "Settle score", profile, "settleScore");
		Button(profile.bottomElements, "Challenge", "Challenge", Get<GameViewManager>(root), "challengePlayer");

		foreach (string field in new[] { "HandsPlayed", "HandsWon", "HandsWonPercent", "TotalPoints", "AveragePointsPerHand",
			"FouledHands", "FouledHandsPercent", "Scoops", "ScoopsPercent", "Scooped", "ScoopedPercent", "FantasyLand",
			"FantasyLandPercent", "BonusTotal", "BonusTop", "BonusMid", "BonusBot", "BestTop", "BestMid", "BestBot" })
		{
			Set(profile, field, OnlineText(page, field, "-"));
		}
		profile.BestRoyalty = new List<TextMesh>();
		profile.BestChip = new List<GameObject>();
		profile.zone = new List<UserProfileController.place>();
		for (int row = 0; row < 3; row++)
		{
			profile.BestRoyalty.Add(OnlineText(page, "BestRoyalty" + row, "-"));
			GameObject chip = OnlineChild(page, "BestChip" + row);
			chip.AddComponent<SpriteSwitch>().list = new Sprite[2];
			profile.BestChip.Add(chip);
			UserProfileController.place places = new UserProfileController.place { places = new List<GameObject>() };
			for (int i = 0; i < 5; i++)
				places.places.Add(OnlineChild(chip, "Place" + i).AddComponent<SpriteRenderer>().gameObject);
			profile.zone.Add(places);
		}
		profile.lockList = new List<GameObject> { OnlineText(page, "Locked", "Details locked").gameObject };
		profile.dragPanelResetScroll = page.AddComponent<DragPanelResetScroll>();
		Button(page, "Back", "Back", profile, "Hide");
		if (Get<UserProfileBuyInfo>(root) == null)
		{
			UserProfileBuyInfo buy = OnlineChild(page, "BuyInfo").AddComponent<UserProfileBuyInfo>();
			buy.userProfileController = profile;
			Button(buy.gameObject, "BuyStatistics", "Buy opponent statistics", buy, "buyPlayerStatistic");
		}
	}

	// The normal or versus switch of the game-type screen: it writes the type names (with the
	// versus prefix) and tells the type buttons which statistics to ask for.
	static GameObject OnlineStatisticKind(GameObject types, string name, int kind, string[] names, TextMesh[] labels, UserProfileGameType[] buttons)
	{
		GameObject go = Button(types, name, name, null, "ChangeTypePlayerStatistic");
		UserProfileGameType switcher = go.AddComponent<UserProfileGameType>();
		switcher.gameType = kind;
		switcher.prefix = "Versus";
		switcher.stringsList = names;
		switcher.textMeshList = labels;
		switcher.userProfileList = buttons;
		go.GetComponent<UIButtonEvent>().onClick[0] = new EventDelegate(switcher, "ChangeTypePlayerStatistic");
		return go;
	}
}

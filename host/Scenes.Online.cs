using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The online lobby, game creation, invitations, table chat, buddies, profiles and settle score:
// what the main scene held for them, as far as the code reads it. The lobby, create-game set and
// right menu that other parts build are filled in here.
public static partial class Scenes
{
	static partial void OnlineScene(GameObject root)
	{
		foreach (Type type in new[] { typeof(ManagerVersion), typeof(NGUI_OnHover_Workaround), typeof(LayoutAnimationList) })
			Shared(root, type);
		OnlineTexts(root);
		OnlineLobby(root);
		OnlineCreateGame(root);
		OnlineFindFriends(root);
		OnlineRightMenu(root);
		OnlineChat(root);
		OnlineProfile(root);
	}

	// The message texts the code reads by index (MsgText.masks): keys of the language files.
	static void OnlineTexts(GameObject root)
	{
		MsgText texts = Get<MsgText>(root);
		if (texts.masks == null || texts.masks.Length == 0)
			texts.masks = new[]
			{
				"POP_UP_TEXT_NO_FREE_SLOT", "POP_UP_TEXT_SLOT_ONE_DIAMOND", "POP_UP_TEXT_FB_PERMISSION_DENIED",
				"POP_UP_TEXT_FB_LOGIN_CANCELLED", "POP_UP_TEXT_BUY_MULTIPLAYER", "POP_UP_BUTTON_NO", "POP_UP_BUTTON_BUY",
				"POP_UP_BUTTON_NO", "POP_UP_BUTTON_BUY",
			};
	}

	// The lobby's parts that the table part leaves out: its texts, the history button, page dragging
	// and the page dots.
	static void OnlineLobby(GameObject root)
	{
		GameViewManager lobby = Get<GameViewManager>(root);
		GameObject go = lobby.gameObject;
		if (lobby.MainText == null)
			lobby.MainText = TextChild(go, "MainText");
		if (lobby.MyName == null)
			lobby.MyName = TextChild(go, "MyName");
		if (lobby.IconGames == null)
			lobby.IconGames = Child(go, "IconGames");
		if (lobby.IconHistory == null)
			lobby.IconHistory = Child(go, "IconHistory");
		Localize(Button(go, "History", "LOBBY_GAMES_HISTORY", lobby, "GamesWatch"), "LOBBY_GAMES_HISTORY");
		Child(go, "Drag").AddComponent<BoxCollider>().gameObject.AddComponent<DragPages>();
		if (lobby.elements == null)
		{
			PlaceCountController dots = Child(go, "PageDots").AddComponent<PlaceCountController>();
			lobby.elements = dots;
			dots.Grid = Child(dots.gameObject, "Grid").AddComponent<UIGrid>();
			dots.Grid.cellWidth = 20;
			dots.CenterPosition = Child(dots.gameObject, "Center").transform;
			dots.ListElementPrefab = EngineHost.MakePrefab(OnlinePageDot(new GameObject("Dot")));
			GameObject first = OnlinePageDot(Child(dots.Grid.gameObject, "1"));
			dots.Elements = new List<ListElement> { first.GetComponent<ListElement>() };
			first.GetComponent<ListElement>().On();
		}
	}

	static GameObject OnlinePageDot(GameObject go)
	{
		go.AddComponent<BoxCollider>();
		ListElement dot = go.AddComponent<ListElement>();
		dot.Full = Child(go, "Full");
		dot.Empty = Child(go, "Empty");
		dot.Full.SetActive(false);
		return go;
	}

	// The create-game set's parts for online games: Close, the tween centre, the fade, and the three
	// invite slots.
	static void OnlineCreateGame(GameObject root)
	{
		CreateGame_set_controller set = Get<CreateGame_set_controller>(root);
		CreateGame create = Get<CreateGame>(root);
		if (set.LeaveMenuButton == null)
		{
			set.LeaveMenuButton = TableBaseButton(create.gameObject, "Close", "SETTINGS_CLOSE");
			Localize(set.LeaveMenuButton.gameObject, "SETTINGS_CLOSE");
		}
		if (create.CenterOfTweenPosition == null)
			create.CenterOfTweenPosition = Child(create.gameObject, "Center").transform;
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
		GameObject go = Child(create.gameObject, name);
		go.AddComponent<BoxCollider>();
		BuddyIconClick click = go.AddComponent<BuddyIconClick>();
		click.cg = create;
		click.number = number;
		go.AddComponent<UIButtonEvent>().onClick.Add(new EventDelegate(click, "OnClick_callback"));
		CreateGame_AvatarControl slot = go.AddComponent<CreateGame_AvatarControl>();
		slot.plus = Text(go, "plus", "CREATE_GAME_INVITE").gameObject;
		slot.green = Child(go, "green");
		slot.nameLabel = TextChild(go, "nameLabel");
		slot.avatarFB = Child(go, "avatarFB").AddComponent<SpriteRenderer>();
		slot.templateAvatar = Child(go, "templateAvatar").AddComponent<SpriteRenderer>();
		return slot;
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
		find.ItemsList = Child(go, "Buddies");
		find.ItemsList.AddComponent<UIGrid>();
		find.GoYToZero = find.ItemsList;
		find.scroll = find.ItemsList.AddComponent<DragPanelResetScroll>();
		Localize(Button(go, "Done", "TABLE_DONE", find, "AddFriend"), "TABLE_DONE");
		Localize(Button(go, "Cancel", "POP_UP_BUTTON_CANCEL", find, "onCancel"), "POP_UP_BUTTON_CANCEL");

		GameObject row = new GameObject("Buddy");
		row.AddComponent<BoxCollider>();
		CreateGameFindFriendItem friend = row.AddComponent<CreateGameFindFriendItem>();
		friend.nativeLabel = row.AddComponent<TextMesh>();
		friend.toggle = TextChild(row, "Chosen", "chosen").gameObject;
		row.AddComponent<UIButtonEvent>().onClick.Add(new EventDelegate(friend, "ChangeToggle"));
		find.PrefabItem = EngineHost.MakePrefab(row);
	}

	// The right menu: a side menu whose tabs (buddies, invites, search) each show one content.
	// The frame is built here as the settings part builds it, when no part has built it yet; the
	// contents are this part's: the buddy list, the invitations with the settle-score offers (their
	// controllers sit on the always-active tab holder) and the player search.
	static void OnlineRightMenu(GameObject root)
	{
		RightMenuTabController tabs = root.GetComponentsInChildren<RightMenuTabController>(true).First();
		GameObject holder = tabs.gameObject;
		OpenSideMenu side = holder.GetComponentInParent<OpenSideMenu>();
		GameObject invitesTab = tabs.buttons[1];

		// The buddy list; the left menu finds it by the name BuddiesSetup.
		BuddiesMenuSetup buddies = root.GetComponentsInChildren<BuddiesMenuSetup>(true).FirstOrDefault()
			?? Child(tabs.contents[0], "BuddiesSetup").AddComponent<BuddiesMenuSetup>();
		buddies.gameObject.name = "BuddiesSetup";
		buddies.transform.parent = tabs.contents[0].transform;
		if (buddies.MenuWithBuddy == null)
			buddies.MenuWithBuddy = side;
		buddies.rightMenuCamera = holder.transform;
		buddies.buddiesGrid = Child(buddies.gameObject, "Grid").AddComponent<UIGrid>();
		buddies.buddyPrefab = EngineHost.MakePrefab(OnlineBuddyRow());

		RoomInvitesInMenu invites = holder.AddComponent<RoomInvitesInMenu>();
		invites.Menu = side;
		invites.Grid = Child(tabs.contents[1], "Grid").AddComponent<SoftUIGrid>();
		Transform empty = tabs.contents[1].transform.Find("Empty");
		invites.noInvitesGO = empty != null ? empty.gameObject : TextChild(tabs.contents[1], "Empty", "No invitations").gameObject;
		invites.notificationText = TextChild(invitesTab, "Badge");
		invites.notificationObject = invites.notificationText.gameObject;
		invites.notificationTextInvites = invites.notificationText;
		invites.notificationObjectInvites = invites.notificationObject;
		invites.InRoomInvitePrefab = Template(root, OnlineInviteRow());

		SettleScoreController settle = holder.AddComponent<SettleScoreController>();
		settle.grid = invites.Grid;
		settle.ssPrefab = Template(root, OnlineSettleRow());
		settle.ssNotifyPrefab = Template(root, OnlineSettleNotice());

		FriendsSearch search = tabs.contents[2].AddComponent<FriendsSearch>();
		GameObject go = search.gameObject;
		search.input = Child(go, "Name").AddComponent<UIInput>();
		search.input.meshLabel = TextChild(search.input.gameObject, "Text");
		Localize(Button(go, "Find", "SEARCH_FIND", search, "Search"), "SEARCH_FIND");
		search.ItemsList = Child(go, "Found");
		search.ItemsList.AddComponent<UIGrid>();
		search.addButton = Localize(Button(go, "Add", "SEARCH_ADD_BUDDY", search, "AddFriend"), "SEARCH_ADD_BUDDY").gameObject.AddComponent<BottomButton>();
		search.addButton.buttonEvent = search.addButton.GetComponent<UIButtonEvent>();
		search.zoomglass = Child(go, "Glass");
		search.searchingRotor = Text(go, "Searching", "SEARCH_SEARCHING").gameObject;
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

	// A buddy row: name, score, last game, online mark; a click opens the buddy's profile.
	static GameObject OnlineBuddyRow()
	{
		GameObject go = new GameObject("Buddy");
		go.AddComponent<BoxCollider>();
		BuddyItem item = go.AddComponent<BuddyItem>();
		go.AddComponent<UIButtonEvent>().onClick.Add(new EventDelegate(item, "ShowStatistic"));
		item.nameLabel2 = TextChild(go, "Name");
		item.scoreLabel2 = TextChild(go, "Score");
		item.lastPlayedLabel2 = TextChild(go, "LastGame");
		item.isOnlineObject = TextChild(go, "Online", "online").gameObject;
		item.avatar = Child(go, "Avatar").AddComponent<SpriteRenderer>();
		item.templateAvatar = Child(go, "TemplateAvatar").AddComponent<SpriteRenderer>();
		item.taGO = item.templateAvatar.gameObject;
		return go;
	}

	// An invitation row: who invites, to what, Accept and Decline (or OK for a declined one).
	static GameObject OnlineInviteRow()
	{
		GameObject go = new GameObject("Invite");
		go.AddComponent<SoftGridPos>();
		InRoomInviteItem item = go.AddComponent<InRoomInviteItem>();
		item.title = TextChild(go, "Title");
		item.opponents = TextChild(go, "Opponents");
		item.type = TextChild(go, "Type");
		item.mul = TextChild(go, "Multiplier");
		item.rounds = TextChild(go, "Rounds");
		item.Separator = Child(go, "Separator");
		item.acceptBtn = Localize(Button(go, "Accept", "INVITES_ACCEPT", item, "AcceptWasPressed"), "INVITES_ACCEPT").gameObject;
		item.declineBtn = Localize(Button(go, "Decline", "INVITES_DECLINE", item, "DeclineWasPressed"), "INVITES_DECLINE").gameObject;
		item.btnText = item.declineBtn.GetComponent<TextMesh>();
		return go;
	}

	static GameObject OnlineSettleRow()
	{
		GameObject go = new GameObject("SettleOffer");
		go.AddComponent<SoftGridPos>();
		RMSettleScoreItem item = go.AddComponent<RMSettleScoreItem>();
		item.title = TextChild(go, "Title");
		item.acceptBtn = Localize(Button(go, "Accept", "INVITES_ACCEPT", item, "AcceptWasPressed"), "INVITES_ACCEPT").gameObject;
		item.declineBtn = Localize(Button(go, "Decline", "INVITES_DECLINE", item, "DeclineWasPressed"), "INVITES_DECLINE").gameObject;
		return go;
	}

	static GameObject OnlineSettleNotice()
	{
		GameObject go = new GameObject("SettleNotice");
		go.AddComponent<SoftGridPos>();
		SSNotification notice = go.AddComponent<SSNotification>();
		notice.label = TextChild(go, "Text");
		Localize(Button(go, "OK", "OK", notice, "onOk"), "OK");
		return go;
	}

	// A search result: the player's name; a click chooses it for Add.
	static GameObject OnlineSearchRow()
	{
		GameObject go = new GameObject("Player");
		go.AddComponent<BoxCollider>();
		MenuItemForSearch item = go.AddComponent<MenuItemForSearch>();
		item.nativeLabel = go.AddComponent<TextMesh>();
		item.toggle = TextChild(go, "Chosen", "chosen").gameObject;
		go.AddComponent<UIButtonEvent>().onClick.Add(new EventDelegate(item, "ChangeToggle"));
		return go;
	}

	// The table chat: the messages, a field to write in, Send and Close. It waits hidden until the
	// table's chat button shows it.
	static void OnlineChat(GameObject root)
	{
		Shared(root, typeof(TestLogoOnTables));
		HandlerChat chat = (HandlerChat)Shared(root, typeof(HandlerChat));
		if (chat.ChatScreenObj != null)
			return;
		GameObject go = Child(root, "Chat");
		go.SetActive(false);
		ChatScreen screen = go.AddComponent<ChatScreen>();
		chat.ChatScreenObj = screen;
		UIInput input = Child(go, "Message").AddComponent<UIInput>();
		input.meshLabel = TextChild(input.gameObject, "Text");
		Set(screen, "InputLabel", input);
		Localize(Button(go, "Send", "CHAT_SEND", screen, "SendMessage"), "CHAT_SEND");
		Localize(Button(go, "Close", "SETTINGS_CLOSE", screen, "Hide"), "SETTINGS_CLOSE");
		GameObject messages = Child(go, "Messages");
		messages.AddComponent<SpringPanel>();
		Set(screen, "ToCenterDrag", messages);
		Set(screen, "ToCenterPanel", messages.AddComponent<UIPanel>());
		Set(screen, "Grid", Child(messages, "Grid").AddComponent<UIGrid>());

		GameObject line = new GameObject("Line");
		ChatMessageElement element = line.AddComponent<ChatMessageElement>();
		Set(element, "LTitle", Child(line, "From").AddComponent<UILabel>());
		Set(element, "LData", Child(line, "Time").AddComponent<UILabel>());
		Set(element, "LMessage", Child(line, "Text").AddComponent<UILabel>());
		Set(element, "BkGround", Child(line, "Back").AddComponent<UISprite>());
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
		GameObject page = Get<AndroidButtonBack>(root).userProfile = profile.gameObject;
		page.SetActive(false);
		page.AddComponent<UIPanel>();
		Localize(Button(Get<GameViewManager>(root).gameObject, "MyProfile", "LOBBY_MY_PROFILE", Get<GameViewManager>(root).gameObject.AddComponent<CallMyProfile>(), "callMyStatistics"), "LOBBY_MY_PROFILE");

		GameObject holder = Child(root, "Profile");
		profile.avatarGroup = Child(holder, "Header");
		profile.avatarGroup.SetActive(false);
		profile.PlayerNameLabel = TextChild(profile.avatarGroup, "Name");
		profile.avatar = Child(profile.avatarGroup, "Avatar").AddComponent<SpriteRenderer>();
		profile.templateAvatar = Child(profile.avatarGroup, "TemplateAvatar").AddComponent<SpriteRenderer>();

		GameObject types = profile.gameTypeScreen = Get<AndroidButtonBack>(root).userProfileSelect = Child(holder, "Types");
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
		// The language switch writes the type names again, with the prefix in the new language.
		Get<LocalizationManager>(root).userProfile = profile.versusStatistic.GetComponent<UserProfileGameType>();
		Localize(Button(types, "Back", "RULES_CLOSE", profile, "HideStatistic"), "RULES_CLOSE");
		profile.bottomElements = Child(types, "Buddy");
		Localize(Button(profile.bottomElements, "SettleScore", "POP_UP_TITLE_SETTLE_SCORE", profile, "settleScore"), "POP_UP_TITLE_SETTLE_SCORE");
		Localize(Button(profile.bottomElements, "Challenge", "PROFILE_CHALLENGE", Get<GameViewManager>(root), "challengePlayer"), "PROFILE_CHALLENGE");

		foreach (string field in new[] { "HandsPlayed", "HandsWon", "HandsWonPercent", "TotalPoints", "AveragePointsPerHand",
			"FouledHands", "FouledHandsPercent", "Scoops", "ScoopsPercent", "Scooped", "ScoopedPercent", "FantasyLand",
			"FantasyLandPercent", "BonusTotal", "BonusTop", "BonusMid", "BonusBot", "BestTop", "BestMid", "BestBot" })
		{
			Set(profile, field, TextChild(page, field, "-"));
		}
		profile.BestRoyalty = new List<TextMesh>();
		profile.BestChip = new List<GameObject>();
		profile.zone = new List<UserProfileController.place>();
		for (int row = 0; row < 3; row++)
		{
			profile.BestRoyalty.Add(TextChild(page, "BestRoyalty" + row, "-"));
			GameObject chip = Child(page, "BestChip" + row);
			chip.AddComponent<SpriteSwitch>().list = new Sprite[2];
			profile.BestChip.Add(chip);
			UserProfileController.place places = new UserProfileController.place { places = new List<GameObject>() };
			for (int i = 0; i < 5; i++)
				places.places.Add(Child(chip, "Place" + i).AddComponent<SpriteRenderer>().gameObject);
			profile.zone.Add(places);
		}
		profile.lockList = new List<GameObject> { Text(page, "Locked", "PROFILE_LOCKED").gameObject };
		profile.dragPanelResetScroll = page.AddComponent<DragPanelResetScroll>();
		Localize(Button(page, "Back", "RULES_CLOSE", profile, "Hide"), "RULES_CLOSE");
		if (Get<UserProfileBuyInfo>(root) == null)
		{
			UserProfileBuyInfo buy = Child(page, "BuyInfo").AddComponent<UserProfileBuyInfo>();
			buy.userProfileController = profile;
			Localize(Button(buy.gameObject, "BuyStatistics", "PROFILE_BUY_STATISTICS", buy, "buyPlayerStatistic"), "PROFILE_BUY_STATISTICS");
		}
	}

	// The normal or versus switch of the game-type screen: it writes the type names (with the
	// versus prefix) and tells the type buttons which statistics to ask for.
	static GameObject OnlineStatisticKind(GameObject types, string name, int kind, string[] names, TextMesh[] labels, UserProfileGameType[] buttons)
	{
		string mask = "PROFILE_" + name.ToUpperInvariant();
		GameObject go = Localize(Button(types, name, mask, null, "ChangeTypePlayerStatistic"), mask).gameObject;
		UserProfileGameType switcher = go.AddComponent<UserProfileGameType>();
		switcher.gameType = kind;
		switcher.prefix = "PROFILE_VERSUS";
		switcher.stringsList = names;
		switcher.textMeshList = labels;
		switcher.userProfileList = buttons;
		go.GetComponent<UIButtonEvent>().onClick[0] = new EventDelegate(switcher, "ChangeTypePlayerStatistic");
		return go;
	}
}

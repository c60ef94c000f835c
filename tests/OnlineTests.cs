using System;
using System.Collections.Generic;
using System.Linq;
using Engine.Wrapper;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests.Buddylist;
using UnityEngine;
using Xunit;

// Issues 7 and 8: the online lobby, creating and joining games, invitations, table chat, buddies,
// profiles and settle score, each job driven through the start with the console device's commands.
// Paths are read off the scene's own references, as several parts build the screens. A second
// player at the same time is an OnlinePeer.
public class OnlineTests
{
	static void Do(params string[] commands)
	{
		foreach (string command in commands)
			Assert.Equal(string.Empty, Harness.Do(command));
	}

	// The path the console device knows an object by: #n for the n-th of objects sharing a path.
	static string PathOf(GameObject go)
	{
		string path = EngineHost.GetPath(go);
		int n = 0;
		foreach (GameObject other in EngineHost.AllObjects())
			if (other.activeInHierarchy && EngineHost.GetPath(other) == path && ++n > 0 && other == go)
				break;
		return n > 1 ? path + "#" + n : path;
	}

	static void Click(Component c)
	{
		Harness.OpenMenuOf(c.gameObject);
		Do("click " + PathOf(c.gameObject));
	}

	static void Type(Component input, string text)
	{
		Harness.OpenMenuOf(input.gameObject);
		Do("type " + PathOf(input.gameObject) + " " + text);
	}

	// The text the screen shows for the object, or null when it shows none.
	static string Shown(Component c)
	{
		Harness.OpenMenuOf(c.gameObject);
		string path = EngineHost.GetPath(c.gameObject) + ": ";
		string line = ConsoleDevice.Texts().FirstOrDefault(t => t.StartsWith(path));
		return line == null ? null : line.Substring(path.Length);
	}

	static Transform Part(Component c, string name)
	{
		return c.transform.Find(name);
	}

	static Transform Part(GameObject go, string name)
	{
		return go.transform.Find(name);
	}

	static string L(string key)
	{
		return Localization.instance.Get(key);
	}

	static void RunUntil(Func<bool> done)
	{
		for (int i = 0; i < 300 && !done(); i++)
			EngineHost.Step();
		Assert.True(done());
	}

	static NGUI_PopupWindow Popup()
	{
		return NGUI_CreatePopup.instance.popupWindows.Find(w => w.gameObject.activeInHierarchy);
	}

	// Clicks the open popup's button (0 the first) and lets it close.
	static void Answer(int button)
	{
		Click(Popup().buttons[button]);
		Do("wait 1");
	}

	static GameViewManager Lobby { get { return GameViewManager.Instance; } }

	static GameViewElement Tile(GridChangeSize page, int place)
	{
		return page.Items[place].GetComponentInChildren<GameViewElement>();
	}

	static string TileText(GridChangeSize page, int place, string part)
	{
		return Tile(page, place) == null ? null : Shown(Part(Tile(page, place), part));
	}

	// Online, the login form; the lobby shows with the player's display name.
	static void LogIn(string name)
	{
		Click(Part(AISelectGameMode.Instance, "Online"));
		Type(LoginScreen.Instance.userLogin, name);
		Type(LoginScreen.Instance.userPass, name + "pw");
		Click(Part(LoginScreen.Instance, "Login"));
		RunUntil(() => Shown(Lobby.MyName) == char.ToUpper(name[0]) + name.Substring(1));
	}

	static void LogOut()
	{
		Click(Part(UnityEngine.Object.FindObjectOfType<LeftMenuButtons>(), "Logout"));
		Do("wait 1");
	}

	// Starts the program with these accounts (passwords: the name and "pw").
	static void Start(params string[] accounts)
	{
		Harness.Start();
		OnlinePeer.SignUp(accounts);
	}

	static void Buddies(string owner, params string[] buddies)
	{
		OnlinePeer peer = new OnlinePeer().Login(owner);
		foreach (string buddy in buddies)
			peer.AddBuddy(buddy);
		peer.Logout();
	}

	static void NewGame()
	{
		Click(Lobby.btnNewGame.GetComponentInChildren<BoxCollider>());
	}

	// The buddy picker from the first invite slot: the buddies at these places, then Done.
	static void Invite(params int[] picks)
	{
		Click(CreateGame.Instance.BuddyFirst);
		Do("wait 1");
		foreach (int pick in picks)
			Click(FindFriends.Instance.ItemsList.transform.Find(pick.ToString("000000")));
		Click(Part(FindFriends.Instance, "Done"));
		Do("wait 1");
	}

	// A setting row's list, and its choice at this place.
	static void Choose(CreateGameItem_non_ngui_c row, Component list, int choice)
	{
		Click(row.arrowButton);
		Click(list.GetComponentsInChildren<CreateGameItem_non_ngui_c>()[choice].selfButton);
	}

	static void CreateClick()
	{
		Click(CreateGame.Instance.Create);
		Do("wait 1");
	}

	static RightMenuTabController Tabs { get { return RightMenuTabController.instance; } }

	static InRoomInviteItem Invitation(int number, string from)
	{
		return RoomInvitesInMenu.Instance.Grid.transform.Find(number + "_" + from).GetComponent<InRoomInviteItem>();
	}

	static BuddyItem BuddyRow(int place)
	{
		Transform row = BuddiesMenuSetup.Instance.buddiesGrid.transform.Find(place.ToString("00000") + " temp 0");
		return row == null ? null : row.GetComponent<BuddyItem>();
	}

	// After login the lobby lists the games (game.list) with the slots header, the
	// history (game.hsry) in its own view, and pages of six tiles.
	[Fact]
	public void LobbyShowsGamesHistorySlotsAndPages()
	{
		Start("alice", "bob");
		OnlinePeer bob = new OnlinePeer().Login("bob");
		List<Room> rooms = Enumerable.Range(0, 3).Select(i => bob.CreateGame("bob", "alice")).ToList();
		bob.Logout();
		OnlinePeer alice = new OnlinePeer().Login("alice");
		for (int i = 0; i < 3; i++)
			alice.AnswerInvitation(true);
		alice.Logout();
		bob.Login("bob").Surrender(rooms[2].Name);
		for (int i = 0; i < 6; i++)
		{
			Room room = bob.CreateGame("bob", "alice");
			bob.Logout();
			alice.Login("alice").AnswerInvitation(true);
			alice.Logout();
			bob.Login("bob").Surrender(room.Name);
		}
		bob.Logout();

		LogIn("alice");
		Assert.Equal("Games (2/3)", Shown(Lobby.MainText));
		Assert.Equal("Bob", TileText(Lobby.Page1, 0, "PlName1"));
		Assert.Equal("Open Face", TileText(Lobby.Page1, 1, "GameName"));
		Assert.Null(TileText(Lobby.Page1, 2, "GameName"));

		Click(Part(Lobby, "History"));
		Do("wait 1");
		Assert.Equal("History (7)", Shown(Lobby.MainText));
		Assert.Equal("Opponent left", TileText(Lobby.Page1, 5, "Turn"));
		Assert.Equal(2, Lobby.elements.CurrentSize);
		Click(Lobby.elements.Elements[1]);
		Do("wait 1");
		Assert.Equal("Opponent left", TileText(Lobby.Page2, 0, "Turn"));
		Assert.Null(TileText(Lobby.Page2, 1, "Turn"));
	}

	// Settings and an invited buddy; two tables at once (game.create,
	// SetGameSetting, game.inv.send for each); too few free slots (game.slots) offers a slot for
	// diamonds, which answers unpaid; inviting two buddies offers the 3-4 player upgrade, unpaid too.
	[Fact]
	public void CreatesTablesChecksSlotsAndOffersUpgrades()
	{
		Start("alice", "bob", "carol");
		Buddies("alice", "bob", "carol");
		OnlinePeer bob = new OnlinePeer().Login("bob");
		LogIn("alice");

		NewGame();
		CreateGame_MainWindow_c window = CreateGame.Instance.settingGame;
		Choose(window.setting1, window.numberTable, 1);
		Choose(window.setting4, window.gameMode, 2);
		Invite(0);
		Assert.Equal("2", Shown(window.setting1.rightLabel));
		Assert.Equal("Pineapple", Shown(window.setting4.rightLabel));
		Assert.StartsWith("Bob", Shown(CreateGame.Instance.BuddyFirst.nameLabel));
		CreateClick();
		Do("wait 1");
		Assert.Equal("Games (2/3)", Shown(Lobby.MainText));
		Assert.Equal("Pineapple", TileText(Lobby.Page1, 1, "GameName"));
		Assert.Equal(2, bob.Ask("game.invs", new SFSObject()).GetSFSArray("invs").Size());

		NewGame();
		Invite(0);
		CreateClick();
		Assert.Equal("No free game slot.\nA slot costs one diamond.", Popup().label.text);
		Answer(1);
		Assert.Equal(L("POP_UP_TITLE_PURCHASE_FAIL"), Popup().title.text);
		Answer(0);

		Choose(window.setting1, window.numberTable, 0);
		Invite(0, 1);
		CreateClick();
		Assert.Equal("Tables for 3-4 players are an upgrade. Buy it?", Popup().label.text);
		Answer(0);
		Answer(1);
		Assert.Equal(L("POP_UP_TITLE_PURCHASE_ERR"), Popup().title.text);
		Assert.Equal("Games (2/3)", Shown(Lobby.MainText));
	}

	// The invited player sees the invitations in the right menu (game.invs),
	// accepts one (game.inv.resp, game.info: the game joins the lobby) and declines the other,
	// which the inviter is told of (game.inv.decl).
	[Fact]
	public void InvitedPlayerAcceptsOneInvitationAndDeclinesTheOther()
	{
		Start("alice", "bob");
		OnlinePeer alice = new OnlinePeer().Login("alice");
		Room first = alice.CreateGame("alice", "bob");
		alice.CreateGame("alice", "bob");
		LogIn("bob");

		Assert.Equal("2", Shown(RoomInvitesInMenu.Instance.notificationText));
		Click(Tabs.buttons[1].transform);
		Assert.Equal("Open Face", Shown(Invitation(1, "alice").type));
		Assert.Equal("x1", Shown(Invitation(2, "alice").mul));
		Click(Invitation(1, "alice").acceptBtn.transform);
		Do("wait 1");
		Assert.Equal("Games (1/3)", Shown(Lobby.MainText));
		Assert.Equal("Alice", TileText(Lobby.Page1, 0, "PlName1"));
		Assert.Equal(HelpFunc.IdFormat(first.Name.Substring(5)), TileText(Lobby.Page1, 0, "TableId"));

		Click(Invitation(2, "alice").declineBtn.transform);
		Do("wait 1");
		Assert.Equal("bob", alice.Pushed("game.inv.decl").GetUtfString("invitee"));
		Assert.Null(Shown(RoomInvitesInMenu.Instance.notificationText));
		Assert.True(RoomInvitesInMenu.Instance.noInvitesGO.activeInHierarchy);
	}

	// An accept the server refuses (the inviter left the game first) shows the row's buttons
	// again, so the invitation can still be answered.
	[Fact]
	public void ARefusedAcceptLeavesTheInvitationToAnswer()
	{
		Start("alice", "bob");
		OnlinePeer alice = new OnlinePeer().Login("alice");
		Room room = alice.CreateGame("alice", "bob");
		LogIn("bob");
		alice.Surrender(room.Name);

		Click(Tabs.buttons[1].transform);
		Click(Invitation(1, "alice").acceptBtn.transform);
		Do("wait 1");
		Assert.True(Invitation(1, "alice").acceptBtn.activeInHierarchy);
		Click(Invitation(1, "alice").declineBtn.transform);
		Do("wait 1");
		Assert.True(RoomInvitesInMenu.Instance.noInvitesGO.activeInHierarchy);
	}

	// The inviter's side of a decline: a notice row in the right menu, whose OK drops the game.
	[Fact]
	public void InviterSeesTheDeclineAndDropsTheGame()
	{
		Start("alice", "bob");
		Buddies("alice", "bob");
		OnlinePeer bob = new OnlinePeer().Login("bob");
		LogIn("alice");
		NewGame();
		Invite(0);
		CreateClick();
		Assert.Equal("Games (1/3)", Shown(Lobby.MainText));

		bob.AnswerInvitation(false);
		Do("wait 1");
		Click(Tabs.buttons[1].transform);
		Assert.Equal("1", Shown(RoomInvitesInMenu.Instance.notificationText));
		Assert.StartsWith("Bob", Shown(Invitation(1, "bob").title));
		Assert.Equal(L("OK"), Shown(Invitation(1, "bob").btnText));
		Click(Invitation(1, "bob").declineBtn.transform);
		Do("wait 1");
		Assert.Equal("Games (0/3)", Shown(Lobby.MainText));
	}

	// A tile opens its game: the room is joined (game.join) and the state from
	// game.info is installed and shown on the table; its Leave button surrenders it (game.srnd) and the game
	// leaves the lobby for the history.
	[Fact]
	public void TileJoinsItsGameAndLeavingSurrendersIt()
	{
		Start("alice", "bob");
		OnlinePeer alice = new OnlinePeer().Login("alice");
		Room room = alice.CreateGame("alice", "bob");
		OnlinePeer bob = new OnlinePeer().Login("bob");
		bob.AnswerInvitation(true);
		bob.Logout();
		LogIn("bob");

		Click(Tile(Lobby.Page1, 0));
		Do("wait 1");
		Assert.Equal("bob", ((User)alice.Wait(SFSEvent.USER_ENTER_ROOM).Params["user"]).Name);
		Assert.False(HandlerGames.GetGame().NeedLoad);
		Assert.Equal(room.Name, HandlerGames.Instance.SelectedGameS);
		Assert.Equal(2, HandlerGames.GetGame().Participants.Count(p => p.PlayerReady));

		Assert.True(Table2D.Instance.gameObject.activeInHierarchy);
		Assert.Equal("Alice", Shown(T2D.Data.VPlayers[0].LabelUserName));
		Assert.Equal("Round 0/10", Shown(T2D.Data.RoundsLabel));
		Click(Part(Table2D.Instance, "Leave"));
		Do("wait 1");
		Answer(0);
		Assert.False(Table2D.Instance.gameObject.activeInHierarchy);
		Assert.Equal("bob", alice.Pushed("OnPlayerSurrender").GetUtfString("userName"));
		Assert.Equal("Games (0/3)", Shown(Lobby.MainText));
		Click(Part(Lobby, "History"));
		Do("wait 1");
		Assert.Equal("History (1)", Shown(Lobby.MainText));
		Assert.Empty(EngineHost.errors);
	}

	// A table loaded from the lobby takes its state from the server's gameFinished: a game that
	// everyone accepted is not over; the same entry, finished, is.
	[Fact]
	public void LoadedTableIsOverOnlyWhenTheGameFinished()
	{
		Start("alice", "bob");
		new OnlinePeer().Login("alice").CreateGame("alice", "bob");
		OnlinePeer bob = new OnlinePeer().Login("bob");
		bob.AnswerInvitation(true);
		bob.Logout();
		LogIn("alice");
		Click(Tile(Lobby.Page1, 0));
		Do("wait 1");
		Assert.Equal("Round 0/10", Shown(T2D.Data.RoundsLabel));
		Assert.Null(Shown(Part(Table2D.Instance, "GameOver")));
		Assert.NotEqual(PokerGame.EState.GameOver, HandlerGames.GetGame().CurrentGameState);

		ISFSObject listed = new OnlinePeer().Login("bob").Ask("game.list", new SFSObject()).GetSFSArray("games").GetSFSObject(0);
		listed.GetSFSObject("info").PutBool("gameFinished", true);
		Assert.Equal(PokerGame.EState.GameOver, new PokerGame(new GameList.GameNode(listed)).CurrentGameState);
	}

	// The table chat, from the table's Chat button, loads its history (chh), shows the other player's messages,
	// sends one (chm) that the other reads, and marks what was read (cmr).
	[Fact]
	public void TableChatLoadsSendsReceivesAndMarksRead()
	{
		Start("alice", "bob");
		OnlinePeer alice = new OnlinePeer().Login("alice");
		Room room = alice.CreateGame("alice", "bob");
		OnlinePeer bob = new OnlinePeer().Login("bob");
		bob.AnswerInvitation(true);
		bob.Logout();
		ISFSObject hello = new SFSObject();
		hello.PutUtfString("msg", "Hello Bob");
		alice.Tell("chm", hello, room);
		LogIn("bob");
		Assert.True(HandlerGames.Instance.Games[0].NewMessagesContain);

		ChatScreen chat = HandlerChat.Instance.ChatScreenObj;
		Click(Tile(Lobby.Page1, 0));
		Do("wait 1");
		Click(T2D.Data.BtnChat.transform);
		Assert.Equal("Hello Bob", Shown(chat.GetComponentsInChildren<ChatMessageElement>()[0].transform.Find("Text")));
		Type(chat.GetComponentInChildren<UIInput>(), "Hi Alice");
		Click(Part(chat, "Send"));
		Assert.Equal("Hi Alice", alice.Pushed("chh", p => p.GetSFSArray("msgs").GetSFSArray(0).GetUtfString(0) == "bob").GetSFSArray("msgs").GetSFSArray(0).GetUtfString(2));
		Click(Part(chat, "Close"));
		LogOut();
		LogIn("bob");
		Assert.False(HandlerGames.Instance.Games[0].NewMessagesContain);

		Click(Tile(Lobby.Page1, 0));
		Do("wait 1");
		Click(T2D.Data.BtnChat.transform);
		Assert.Equal("Hi Alice", Shown(chat.GetComponentsInChildren<ChatMessageElement>()[1].transform.Find("Text")));
		ISFSObject more = new SFSObject();
		more.PutUtfString("msg", "Good game");
		alice.Tell("chm", more, room);
		Do("wait 1");
		Assert.Equal("Good game", Shown(chat.GetComponentsInChildren<ChatMessageElement>()[2].transform.Find("Text")));
		Assert.Empty(EngineHost.errors);
	}

	// The buddy list in the right menu: display names (user.profile.short), online
	// state, score and last game (user.buddy.info); online buddies first, then by name, Z to A.
	[Fact]
	public void BuddyListShowsNamesOnlineStateScoreInTheCodesOrder()
	{
		Start("alice", "bob", "carol", "dave");
		Buddies("alice", "bob", "carol", "dave");
		OnlinePeer carol = new OnlinePeer().Login("carol");
		LogIn("alice");

		Assert.Equal("Carol", Shown(BuddyRow(0).nameLabel2));
		Assert.True(BuddyRow(0).isOnlineObject.activeInHierarchy);
		Assert.Equal("Dave", Shown(BuddyRow(1).nameLabel2));
		Assert.False(BuddyRow(1).isOnlineObject.activeInHierarchy);
		Assert.Equal("Bob", Shown(BuddyRow(2).nameLabel2));
		Assert.Equal("<color=green>0</color> <color=green>(0)</color>", Shown(BuddyRow(2).scoreLabel2));
		Assert.Equal(L("TIME_LONG_AGO"), Shown(BuddyRow(2).lastPlayedLabel2));

		carol.Logout();
		Do("wait 1");
		Assert.Equal("Dave", Shown(BuddyRow(0).nameLabel2));
		Assert.Equal("Carol", Shown(BuddyRow(1).nameLabel2));
		Assert.False(BuddyRow(1).isOnlineObject.activeInHierarchy);
	}

	// Search (user.find) and add a buddy, who gets the friend request; a friend
	// request from another player is accepted; a buddy is blocked, then removed.
	[Fact]
	public void SearchAddAcceptRequestBlockAndRemoveBuddies()
	{
		Start("alice", "bob", "carol");
		OnlinePeer bob = new OnlinePeer().Login("bob");
		LogIn("alice");

		FriendsSearch search = FriendsSearch.Instance;
		Click(Tabs.buttons[2].transform);
		Type(search.input, "bo");
		Click(Part(search, "Find"));
		MenuItemForSearch found = search.ItemsList.GetComponentInChildren<MenuItemForSearch>();
		Assert.Equal("Bob<i><size=40> (bob)</size></i>", Shown(found));
		Click(found);
		Click(search.addButton);
		Do("wait 1");
		Assert.Equal(L("POP_UP_TITLE_BUDDY_ADD"), Popup().title.text);
		Assert.Equal("Bob is added to your buddies.", Popup().label.text);
		Assert.Equal((short)0, ((ISFSObject)bob.Wait(SFSBuddyEvent.BUDDY_MESSAGE).Params["data"]).GetShort("cmd"));
		Answer(0);
		Click(Tabs.buttons[0].transform);
		Assert.Equal("Bob", Shown(BuddyRow(0).nameLabel2));

		OnlinePeer carol = new OnlinePeer().Login("carol");
		carol.AddBuddy("alice");
		ISFSObject request = new SFSObject();
		request.PutShort("cmd", 0);
		carol.Sfs.Send(new BuddyMessageRequest("#_", carol.Sfs.BuddyManager.GetBuddyByName("alice"), request));
		Do("wait 1");
		Assert.Equal("Carol added you as a buddy. Add Carol to your buddies?", Popup().label.text);
		Answer(0);
		Answer(0);
		Assert.Equal("Carol", Shown(BuddyRow(0).nameLabel2));
		Assert.Equal("Bob", Shown(BuddyRow(1).nameLabel2));

		// Blocking and removing have no screen of their own: the buddy manager's calls.
		ErrorWrapper blocked = null, removed = null;
		WrapperManager.Instance.BUDDY_MANAGER.BuddyBlock("bob", true, e => blocked = e);
		RunUntil(() => blocked != null);
		bob.AddBuddy("alice");
		bob.Sfs.Send(new BuddyMessageRequest("#_", bob.Sfs.BuddyManager.GetBuddyByName("alice"), request));
		Do("wait 1");
		Assert.Null(Popup());
		WrapperManager.Instance.BUDDY_MANAGER.BuddyRemove("bob", e => removed = e);
		RunUntil(() => removed != null);
		LogOut();
		LogIn("alice");
		Assert.Equal("Carol", Shown(BuddyRow(0).nameLabel2));
		Assert.Null(BuddyRow(1));
	}

	// Profiles by game type: your own (user.stat, every figure), a buddy's (the
	// details locked), the versus view (uvst); buying the details answers unpaid.
	[Fact]
	public void ProfilesOwnBuddyAndVersusWithLockedDetails()
	{
		Start("alice", "bob");
		Buddies("alice", "bob");
		LogIn("alice");
		UserProfileController profile = UserProfileController.Instance;

		Click(Part(Lobby, "MyProfile"));
		Assert.Equal("Alice", Shown(profile.PlayerNameLabel).Trim(' ', '|'));
		Assert.False(profile.versusStatistic.activeInHierarchy);
		Click(profile.threeButton[2]);
		Do("wait 1");
		Assert.Equal("0", Shown(profile.TotalPoints));
		Assert.Equal("0.0%", Shown(profile.FouledHandsPercent));
		Assert.False(profile.lockList[0].activeInHierarchy);
		Click(Part(profile, "Back"));
		Click(Part(profile.gameTypeScreen, "Back"));

		Click(BuddyRow(0));
		Do("wait 1");
		Assert.Equal("Bob", Shown(profile.PlayerNameLabel).Trim(' ', '|'));
		Click(profile.versusStatistic.transform);
		Assert.Equal("Versus Open Face", Shown(profile.threeButton[1]));
		Click(profile.threeButton[1]);
		Do("wait 1");
		Assert.Equal("0", Shown(profile.HandsPlayed));
		Assert.Null(Shown(profile.TotalPoints));
		Assert.True(profile.lockList[0].activeInHierarchy);

		Click(UnityEngine.Object.FindObjectOfType<UserProfileBuyInfo>().GetComponentInChildren<UIButtonEvent>());
		Do("wait 1");
		Assert.Equal("Buy statistics for 100 diamonds?", Popup().label.text);
		Answer(0);
		Assert.Equal(L("POP_UP_TITLE_PURCHASE_ERR"), Popup().title.text);
		Assert.Equal(L("NOT_ENOUGHT_FOUNDS"), Popup().label.text);
		Assert.Null(Shown(profile.TotalPoints));

		// With the diamonds the purchase unlocks the figures, though Bob has no best hand yet.
		Answer(0);
		Startup.Server.SetBalance("alice", 500);
		Click(UnityEngine.Object.FindObjectOfType<UserProfileBuyInfo>().GetComponentInChildren<UIButtonEvent>());
		Do("wait 1");
		Answer(0);
		Do("wait 1");
		Assert.False(profile.lockList[0].activeInHierarchy);
	}

	// Settle score: the offer goes out (user.ss.send), the other accepts it and the
	// sender gets the notice (user.ss.acpt); an offer that comes in (user.ss) is listed and
	// declined (user.ss.cfm), which its sender is told (user.ss.decl).
	[Fact]
	public void SettleScoreOfferAcceptedAndDeclined()
	{
		Start("alice", "bob");
		Buddies("alice", "bob");
		OnlinePeer bob = new OnlinePeer().Login("bob");
		LogIn("alice");

		Click(BuddyRow(0));
		Do("wait 1");
		Click(Part(UserProfileController.Instance.bottomElements, "SettleScore"));
		Do("wait 1");
		Assert.Equal("Settle the score with Bob?", Popup().label.text);
		Answer(0);
		ISFSObject offer = bob.Pushed("user.ss").GetSFSArray("offers").GetSFSObject(0);
		Assert.Equal("alice", offer.GetUtfString("name"));
		ISFSObject confirm = new SFSObject();
		confirm.PutLong("dbid", offer.GetLong("dbid"));
		confirm.PutBool("accepted", true);
		bob.Tell("user.ss.cfm", confirm);
		Do("wait 1");
		Click(Tabs.buttons[1].transform);
		SoftUIGrid grid = SettleScoreController.instance.grid;
		Assert.Equal("Score with Bob | has been settled.", Shown(grid.GetComponentInChildren<SSNotification>().label));
		Assert.Equal("1", Shown(RoomInvitesInMenu.Instance.notificationText));
		Assert.Null(Shown(RoomInvitesInMenu.Instance.noInvitesGO.transform));

		ISFSObject send = new SFSObject();
		send.PutUtfString("opp", "alice");
		bob.Tell("user.ss.send", send);
		Do("wait 1");
		RMSettleScoreItem incoming = grid.GetComponentInChildren<RMSettleScoreItem>();
		Assert.Equal("<b>Bob</b> | <size=40><i>" + L("INVITES_SETTLE_SCORE") + "</i></size>", Shown(incoming.title));
		Assert.Equal("2", Shown(RoomInvitesInMenu.Instance.notificationText));
		Click(incoming.declineBtn.transform);
		Do("wait 1");
		Assert.Equal("Alice", bob.Pushed("user.ss.decl").GetUtfString("dname"));
		Assert.Null(grid.GetComponentInChildren<RMSettleScoreItem>());
	}

	// A buddy's refresh (after a round is scored, after a settled score) redraws that buddy's row,
	// not another one. The stand-in scores no game, so the buddy's score is set as a scored game
	// would leave it.
	[Fact]
	public void UpdatingABuddyRedrawsItsOwnRow()
	{
		Start("alice", "bob", "carol");
		Buddies("alice", "bob", "carol");
		LogIn("alice");
		Assert.Equal("Bob", Shown(BuddyRow(1).nameLabel2));

		UserBuddyInfo info = null;
		Wrapper.Instance.PROFILES["bob"].GetUserInfo((e, i) => info = i, false);
		RunUntil(() => info != null);
		info.score = 7;
		BuddiesMenuSetup.Instance.UpdateBuddy("bob");
		Do("wait 1");
		Assert.Equal("<color=green>0</color> <color=green>(7)</color>", Shown(BuddyRow(1).scoreLabel2));
		Assert.Equal("<color=green>0</color> <color=green>(0)</color>", Shown(BuddyRow(0).scoreLabel2));
	}
}

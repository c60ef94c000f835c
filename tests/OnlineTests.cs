using System;
using System.Collections.Generic;
using System.Linq;
using Engine.Wrapper;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

// Issues 7 and 8: the online lobby, creating and joining games, invitations, table chat, buddies,
// profiles and settle score, each job driven through the start with the console device's commands.
// A second player, when one is needed at the same time, is an OnlinePeer.
public class OnlineTests
{
	const string Lobby = "Main/GameViewManager/";
	const string Set = "Main/CreateGame_set_controller/CreateGame/";
	const string Menu = "Main/RightMenu/";
	const string Popup1 = "Main/NGUI_CreatePopup/Popup1/";
	const string Popup2 = "Main/NGUI_CreatePopup/Popup2/";

	static string Do(params string[] commands)
	{
		foreach (string command in commands)
			Assert.Equal(string.Empty, Harness.Do(command));
		return Harness.Screen();
	}

	// The text shown at path, or null.
	static string Shown(string path)
	{
		string line = ConsoleDevice.Texts().FirstOrDefault(t => t.StartsWith(path + ": "));
		return line == null ? null : line.Substring(path.Length + 2);
	}

	static void RunUntil(Func<bool> done)
	{
		for (int i = 0; i < 300 && !done(); i++)
			EngineHost.Step();
		Assert.True(done());
	}

	// Online, the login form; the lobby shows with the player's display name.
	static void LogIn(string name)
	{
		Do("click Main/AISelectGameMode/Online", "type Main/LoginScreen/userLogin " + name,
			"type Main/LoginScreen/userPass " + name + "pw", "click Main/LoginScreen/Login", "wait 1");
		RunUntil(() => Shown(Lobby + "MyName") == char.ToUpper(name[0]) + name.Substring(1));
	}

	static void LogOut()
	{
		Do("click Main/LeftMenuButtons/Logout", "wait 1");
	}

	// Starts the program with these accounts; the first ones' buddy lists hold the others named.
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

	// The New game set: the buddies picked in the picker, then Create.
	static void CreateGame(params string[] picks)
	{
		Do("click " + Lobby + "btnNewGame/ItemCollider", "click " + Set + "Invite1", "wait 1");
		foreach (string pick in picks)
			Do("click Main/FindFriends/Buddies/" + pick);
		Do("click Main/FindFriends/Done", "wait 1", "click " + Set + "Create", "wait 1");
	}

	// Issue 7, job 1: after login the lobby lists the games (game.list) with the slots header, the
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
		bob.Login("bob");
		bob.Surrender(rooms[2].Name);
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
		Assert.Equal("Games (2/3)", Shown(Lobby + "MainText"));
		Assert.Equal("Bob", Shown(Lobby + "Page1/Place0/Tile(Clone)/PlName1"));
		Assert.Equal("Open Face", Shown(Lobby + "Page1/Place1/Tile(Clone)/GameName"));
		Assert.Null(Shown(Lobby + "Page1/Place2/Tile(Clone)/GameName"));

		Do("click " + Lobby + "History", "wait 1");
		Assert.Equal("History (7)", Shown(Lobby + "MainText"));
		Assert.Equal("Opponent left", Shown(Lobby + "Page1/Place5/Tile(Clone)/Turn"));
		Assert.Contains(Lobby + "PageDots/Grid/2", Harness.Screen());
		Do("click " + Lobby + "PageDots/Grid/2", "wait 1");
		Assert.Equal("Opponent left", Shown(Lobby + "Page2/Place0/Tile(Clone)/Turn"));
		Assert.Null(Shown(Lobby + "Page2/Place1/Tile(Clone)/Turn"));
	}

	// Issue 7, job 2: settings and an invited buddy; two tables at once (game.create,
	// SetGameSetting, game.inv.send for each); too few free slots (game.slots) offers a slot for
	// diamonds, which answers unpaid; inviting two buddies offers the 3-4 player upgrade, unpaid too.
	[Fact]
	public void CreatesTablesChecksSlotsAndOffersUpgrades()
	{
		Start("alice", "bob", "carol");
		Buddies("alice", "bob", "carol");
		OnlinePeer bob = new OnlinePeer().Login("bob");
		LogIn("alice");

		Do("click " + Lobby + "btnNewGame/ItemCollider", "click " + Set + "CreateGame_MainWindow_c/Tables/Open",
			"click " + Set + "CreateGame_MainWindow_c/TablesList/grid/Item(Clone)#2", "click " + Set + "CreateGame_MainWindow_c/Mode/Open",
			"click " + Set + "CreateGame_MainWindow_c/ModeList/grid/Item(Clone)#3", "click " + Set + "Invite1", "wait 1",
			"click Main/FindFriends/Buddies/000000", "click Main/FindFriends/Done", "wait 1");
		Assert.Equal("2", Shown(Set + "CreateGame_MainWindow_c/Tables/Value"));
		Assert.Equal("Pineapple", Shown(Set + "CreateGame_MainWindow_c/Mode/Value"));
		Assert.StartsWith("Bob", Shown(Set + "Invite1/Name"));
		Do("click " + Set + "Create", "wait 2");
		Assert.Equal("Games (2/3)", Shown(Lobby + "MainText"));
		Assert.Equal("Pineapple", Shown(Lobby + "Page1/Place1/Tile(Clone)/GameName"));
		Assert.Equal(2, bob.Ask("game.invs", new SFSObject()).GetSFSArray("invs").Size());

		CreateGame("000000");
		Assert.Equal("No free game slot. | A slot costs one diamond.", Shown(Popup2 + "Text"));
		Do("click " + Popup2 + "Button2", "wait 1");
		Assert.Equal("POP_UP_TITLE_PURCHASE_FAIL", Shown(Popup1 + "Title"));
		Do("click " + Popup1 + "Button1", "click " + Set + "CreateGame_MainWindow_c/Tables/Open",
			"click " + Set + "CreateGame_MainWindow_c/TablesList/grid/Item(Clone)", "click " + Set + "Invite1", "wait 1",
			"click Main/FindFriends/Buddies/000000", "click Main/FindFriends/Buddies/000001", "click Main/FindFriends/Done", "wait 1",
			"click " + Set + "Create", "wait 1");
		Assert.Equal("Tables for 3-4 players are an upgrade. Buy it?", Shown(Popup2 + "Text"));
		Do("click " + Popup2 + "Button1", "wait 1", "click " + Popup2 + "Button2", "wait 1");
		Assert.Equal("POP_UP_TITLE_PURCHASE_ERR", Shown(Popup1 + "Title"));
		Assert.Equal("Games (2/3)", Shown(Lobby + "MainText"));
	}

	// Issue 7, job 3: the invited player sees the invitations in the right menu (game.invs),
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

		Assert.Equal("2", Shown(Menu + "InvitesTab/Badge"));
		Do("click " + Menu + "InvitesTab");
		Assert.Equal("Open Face", Shown(Menu + "RoomInvitesInMenu/Invites/Grid/1_alice/Type"));
		Assert.Equal("x1", Shown(Menu + "RoomInvitesInMenu/Invites/Grid/2_alice/Multiplier"));
		Do("click " + Menu + "RoomInvitesInMenu/Invites/Grid/1_alice/Accept", "wait 1");
		Assert.Equal("Games (1/3)", Shown(Lobby + "MainText"));
		Assert.Equal("Alice", Shown(Lobby + "Page1/Place0/Tile(Clone)/PlName1"));
		Assert.Equal("#" + first.Name.Substring(5).PadLeft(7, '0'), Shown(Lobby + "Page1/Place0/Tile(Clone)/TableId"));

		Do("click " + Menu + "RoomInvitesInMenu/Invites/Grid/2_alice/Decline", "wait 1");
		Assert.Equal("bob", alice.Pushed("game.inv.decl").GetUtfString("invitee"));
		Assert.Null(Shown(Menu + "InvitesTab/Badge"));
		Assert.Equal("No invitations", Shown(Menu + "RoomInvitesInMenu/Invites/NoInvites"));
	}

	// The inviter's side of a decline: a notice row in the right menu, whose OK drops the game.
	[Fact]
	public void InviterSeesTheDeclineAndDropsTheGame()
	{
		Start("alice", "bob");
		Buddies("alice", "bob");
		OnlinePeer bob = new OnlinePeer().Login("bob");
		LogIn("alice");
		CreateGame("000000");
		Assert.Equal("Games (1/3)", Shown(Lobby + "MainText"));

		bob.AnswerInvitation(false);
		Do("wait 1", "click " + Menu + "InvitesTab");
		Assert.Equal("1", Shown(Menu + "InvitesTab/Badge"));
		Assert.StartsWith("Bob", Shown(Menu + "RoomInvitesInMenu/Invites/Grid/1_bob/Title"));
		Assert.Equal("OK", Shown(Menu + "RoomInvitesInMenu/Invites/Grid/1_bob/Decline"));
		Do("click " + Menu + "RoomInvitesInMenu/Invites/Grid/1_bob/Decline", "wait 1");
		Assert.Equal("Games (0/3)", Shown(Lobby + "MainText"));
	}

	// Issue 7, job 4: a tile opens its game: the room is joined (game.join) and the state from
	// game.info is installed; leaving it from the table surrenders it (game.srnd) and the game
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
		PokerGame game = HandlerGames.Instance.Games[0];

		Do("click " + Lobby + "Page1/Place0/Tile(Clone)", "wait 1");
		Assert.Equal("bob", ((User)alice.Wait(SFSEvent.USER_ENTER_ROOM).Params["user"]).Name);
		Assert.False(game.NeedLoad);
		Assert.Equal(room.Name, HandlerGames.Instance.SelectedGameS);

		// The table's Leave button.
		Table2D.Instance.LeaveFromTheGame();
		Do("wait 1", "click " + Popup2 + "Button1", "wait 1");
		Assert.Equal("bob", alice.Pushed("OnPlayerSurrender").GetUtfString("userName"));
		Assert.Equal("Games (0/3)", Shown(Lobby + "MainText"));
		Do("click " + Lobby + "History", "wait 1");
		Assert.Equal("History (1)", Shown(Lobby + "MainText"));
	}

	// Issue 7, job 5: the table chat loads its history (chh), shows the other player's messages,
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

		// The table's chat button.
		Do("click " + Lobby + "Page1/Place0/Tile(Clone)", "wait 1");
		HandlerChat.Instance.ChatScreenObj.Show();
		Assert.Equal("Hello Bob", Shown("Main/Chat/Messages/Grid/#0000000/Text"));
		Assert.Equal("alice", Shown("Main/Chat/Messages/Grid/#0000000/From"));

		Do("type Main/Chat/Message Hi Alice", "click Main/Chat/Send");
		Assert.Equal("Hi Alice", alice.Pushed("chh", p => p.GetSFSArray("msgs").GetSFSArray(0).GetUtfString(0) == "bob").GetSFSArray("msgs").GetSFSArray(0).GetUtfString(2));
		Do("click Main/Chat/Close");
		LogOut();
		LogIn("bob");
		Assert.False(HandlerGames.Instance.Games[0].NewMessagesContain);

		Do("click " + Lobby + "Page1/Place0/Tile(Clone)", "wait 1");
		HandlerChat.Instance.ChatScreenObj.Show();
		Assert.Equal("Hi Alice", Shown("Main/Chat/Messages/Grid/#0000001/Text"));
		ISFSObject more = new SFSObject();
		more.PutUtfString("msg", "Good game");
		alice.Tell("chm", more, room);
		Do("wait 1");
		Assert.Equal("Good game", Shown("Main/Chat/Messages/Grid/#0000002/Text"));
	}
}

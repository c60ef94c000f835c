/*
 * A second SmartFox client on the same server as the program, logging in and sending extension
 * requests as the game's client does. Every event of the listed types lands in Events, and Wait
 * takes the first match out, so each event is consumed once. Wait also steps the program one frame
 * per try, so both sides move forward together. Ask tags a request with a fresh guid and waits for
 * the answer carrying it; Tell sends without waiting.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Requests.Buddylist;
using UnityEngine;
using Xunit;

// A second player at the same time: a plain SmartFox client on the server stand-in, sending what
// the game's client sends. While it waits, the program runs its frames too.
public class OnlinePeer
{
	public readonly SmartFox Sfs = new SmartFox();
	public readonly List<BaseEvent> Events = new List<BaseEvent>();
	/// <summary>
	/// Counter behind Ask's ids, so this peer's ids run peer1, peer2 and so on.
	/// </summary>
	int guid;

	public OnlinePeer()
	{
		// Listeners go on before Connect, so the CONNECTION event is already collected when Wait
		// looks for it.
		foreach (string type in new[] { SFSEvent.CONNECTION, SFSEvent.LOGIN, SFSEvent.LOGIN_ERROR, SFSEvent.LOGOUT,
			SFSEvent.EXTENSION_RESPONSE, SFSEvent.ROOM_JOIN, SFSEvent.USER_ENTER_ROOM, SFSBuddyEvent.BUDDY_ADD, SFSBuddyEvent.BUDDY_MESSAGE, SFSBuddyEvent.BUDDY_LIST_INIT })
			Sfs.AddEventListener(type, e => Events.Add(e));
		Sfs.Connect(Startup.ServerAddress, Startup.ServerPort);
		Wait(SFSEvent.CONNECTION);
	}

	// The password as the client sends it: SHA-256, upper-case hex.
	public static string Hash(string password)
	{
		// BitConverter.ToString gives dash-separated byte pairs; removing the dashes leaves 64 hex
		// characters.
		return BitConverter.ToString(SHA256.HashData(Encoding.Default.GetBytes(password))).Replace("-", string.Empty);
	}

	public static void SignUp(params string[] names)
	{
		OnlinePeer peer = new OnlinePeer();
		foreach (string name in names)
		{
			// Each signup needs a session, so the peer logs in with an empty name and password,
			// signs up, then logs out before the next name. For "player", the display name is
			// "Player" and the password is the hash of "playerpw".
			peer.Login(string.Empty, string.Empty);
			ISFSObject data = new SFSObject();
			data.PutUtfString("username", name);
			data.PutUtfString("dname", char.ToUpper(name[0]) + name.Substring(1));
			data.PutUtfString("password", Hash(name + "pw"));
			data.PutUtfString("email", name + "@mail.test");
			Assert.False(peer.Ask("user.signup", data).ContainsKey("error"));
			peer.Logout();
		}
		peer.Sfs.Disconnect();
	}

	public OnlinePeer Login(string name, string password = null)
	{
		// Clears leftover events so an earlier login's LOGIN event cannot satisfy this Wait.
		Events.Clear();
		// An empty name sends an empty password; otherwise the default password is name + "pw",
		// the same one SignUp registers.
		Sfs.Send(new LoginRequest(name, name == string.Empty ? string.Empty : Hash(password ?? name + "pw"), "OFC"));
		Wait(SFSEvent.LOGIN);
		return this;
	}

	public void Logout()
	{
		Sfs.Send(new LogoutRequest());
		Wait(SFSEvent.LOGOUT);
	}

	public void AddBuddy(string name)
	{
		Sfs.Send(new AddBuddyRequest(name));
		Wait(SFSBuddyEvent.BUDDY_ADD);
	}

	// A request the client sends with a guid, and its answer.
	public ISFSObject Ask(string cmd, ISFSObject data, Room room = null)
	{
		string id = "peer" + ++guid;
		data.PutUtfString("guid", id);
		Sfs.Send(new ExtensionRequest(cmd, data, room));
		// Matching on the guid skips other answers with the same cmd and leaves them in Events.
		return Pushed(cmd, p => p.ContainsKey("guid") && p.GetUtfString("guid") == id);
	}

	public void Tell(string cmd, ISFSObject data, Room room = null)
	{
		Sfs.Send(new ExtensionRequest(cmd, data, room));
	}

	// The first message cmd from the server that matches, waiting for it while the program runs.
	public ISFSObject Pushed(string cmd, Predicate<ISFSObject> match = null)
	{
		BaseEvent evt = Wait(SFSEvent.EXTENSION_RESPONSE, e => (string)e.Params["cmd"] == cmd && (match == null || match((ISFSObject)e.Params["params"])));
		return (ISFSObject)evt.Params["params"];
	}

	public BaseEvent Wait(string type, Predicate<BaseEvent> match = null)
	{
		// At most 300 tries, each processing SmartFox's queue before stepping the program; when
		// nothing matches, it throws.
		for (int frame = 0; frame < 300; frame++)
		{
			Sfs.ProcessEvents();
			BaseEvent found = Events.Find(e => e.Type == type && (match == null || match(e)));
			if (found != null)
			{
				Events.Remove(found);
				return found;
			}
			EngineHost.Step();
		}
		throw new Exception("no " + type + " came");
	}

	// Creates a table of the game's Open Face profile, seats the players and invites the others.
	public Room CreateGame(params string[] players)
	{
		ISFSObject create = new SFSObject();
		create.PutUtfString("name", string.Empty);
		create.PutInt("count", 1);
		Room room = Sfs.GetRoomByName(SFSRoom.FromSFSArray(Ask("game.create", create).GetSFSArray("room")).Name);
		// Uses the profile at index 1, set to 10 rounds; players[i] takes seat i.
		GameSettings settings = Logic.Instance.GamePlayerSettings.gameProfiles[1];
		settings.ROUNDS = 10;
		PosPlayerTable table = new PosPlayerTable(new SFSArray());
		for (int i = 0; i < players.Length; i++)
			table.playerTable.Add(new PosPlayerTable.PosPlayerTableNode(players[i], i));
		ISFSObject set = new SFSObject();
		set.PutSFSObject("RULE_CONFIGURATION_ENTITY", settings.GetSFSObject());
		set.PutSFSArray("POS_PLAYER_TABLE", table.GetSFSArray());
		Ask("SetGameSetting", set, room);
		SFSArray invitees = new SFSArray();
		// players[0] is seated but not invited; only the later players get invitations.
		for (int i = 1; i < players.Length; i++)
			invitees.AddUtfString(players[i]);
		ISFSObject invite = new SFSObject();
		invite.PutInt("roomid", room.Id);
		invite.PutSFSArray("invs", invitees);
		Tell("game.inv.send", invite);
		Tell("OnOpponentReady", new SFSObject(), room);
		return room;
	}

	// Answers the first invitation waiting for this player.
	public void AnswerInvitation(bool accepted)
	{
		// Only the invitation at index 0 is answered.
		ISFSArray invitations = Ask("game.invs", new SFSObject()).GetSFSArray("invs");
		ISFSObject answer = new SFSObject();
		answer.PutBool("accepted", accepted);
		answer.PutLong("dbid", invitations.GetSFSObject(0).GetLong("dbid"));
		Ask("game.inv.resp", answer);
		if (accepted)
			Tell("OnOpponentReady", new SFSObject(), Sfs.GetRoomByName(invitations.GetSFSObject(0).GetUtfString("game")));
	}

	public void Surrender(string room)
	{
		ISFSObject data = new SFSObject();
		data.PutUtfString("name", room);
		Ask("game.srnd", data);
	}
}

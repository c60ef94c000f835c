// Stand-in for the game's server extension: table rooms, game lists and history, invitations, table chat, settle-score offers.
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public partial class Server
    {
        private GameRoom FindRoom(string name)
        {
            return rooms.Find(r => r.Name == name);
        }

        private int OccupiedSlots(Account acc)
        {
            return rooms.FindAll(r => !r.Finished && r.Members.Contains(acc.Name)).Count;
        }

        private int FreeSlots(Account acc)
        {
            return BaseSlots + acc.ExtraSlots - OccupiedSlots(acc);
        }

        private static int SeatId(GameRoom room, string name)
        {
            Seat seat = room.Seats.Find(s => s.Name == name);
            return seat == null ? -1 : seat.Id;
        }

        // The room joins on the client too (ROOM_JOIN), before any reply; the others in it get USER_ENTER_ROOM.
        private void Join(Player p, GameRoom room)
        {
            if (!room.Joined.Contains(p))
            {
                foreach (Player q in room.Joined)
                {
                    Send(q, SFSEvent.USER_ENTER_ROOM, new Hashtable { { "room", MakeRoom(room, q) }, { "user", MakeUser(p.Account, q) } });
                }
                room.Joined.Add(p);
                p.Joined.Add(room);
            }
            room.LastAction[p.Name] = Now();
            Send(p, SFSEvent.ROOM_JOIN, new Hashtable { { "room", MakeRoom(room, p) } });
        }

        private void Leave(Player p, GameRoom room, bool tellSelf)
        {
            room.Joined.Remove(p);
            p.Joined.Remove(room);
            if (tellSelf)
            {
                Send(p, SFSEvent.USER_EXIT_ROOM, new Hashtable { { "room", MakeRoom(room, p) }, { "user", MakeUser(p.Account, p) } });
            }
            foreach (Player q in room.Joined)
            {
                Send(q, SFSEvent.USER_EXIT_ROOM, new Hashtable { { "room", MakeRoom(room, q) }, { "user", MakeUser(p.Account, q) } });
            }
        }

        // Pushes an extension message to everyone joined in the room.
        private static void PushRoom(GameRoom room, string cmd, SFSObject data)
        {
            foreach (Player q in room.Joined)
            {
                Push(q, cmd, data);
            }
        }

        // ---------------------------------------------------------------- rooms

        // game.create {name, count}: a new table (a generated name when name is empty), joined by its creator.
        private void CreateGame(Player p, ISFSObject q)
        {
            string name = q.GetUtfString("name");
            if (!string.IsNullOrEmpty(name) && FindRoom(name) != null)
            {
                Fail(p, "game.create", q, Err.ROOM_NAME_ALREADY_EXIST);
                return;
            }
            if (FreeSlots(p.Account) < 1)
            {
                Fail(p, "game.create", q, Err.NO_GAME_SLOT_AVAILABLE);
                return;
            }
            long number = nextRoomNumber++;
            GameRoom room = new GameRoom
            {
                Id = nextRoomId++,
                Name = string.IsNullOrEmpty(name) ? "game_" + number : name,
                Number = number,
                Creator = p.Name,
                Created = Now(),
            };
            room.LastChange = room.Created;
            room.Settings.PutLong("ROOMNUMBER", number);
            room.Seats.Add(new Seat { Name = p.Name, Id = 0 });
            room.Members.Add(p.Name);
            rooms.Add(room);
            Join(p, room);
            SFSObject data = new SFSObject();
            data.PutSFSArray("room", RoomArray(room));
            Reply(p, "game.create", q, data);
        }

        // game.join {name}
        private void JoinGame(Player p, ISFSObject q)
        {
            GameRoom room = FindRoom(q.GetUtfString("name"));
            if (room == null || room.Finished)
            {
                Fail(p, "game.join", q, Err.ROOM_NOT_EXIST);
                return;
            }
            if (!room.Members.Contains(p.Name))
            {
                if (FreeSlots(p.Account) < 1)
                {
                    Fail(p, "game.join", q, Err.NO_GAME_SLOT_AVAILABLE);
                    return;
                }
                room.Members.Add(p.Name);
            }
            Join(p, room);
            SFSObject data = new SFSObject();
            data.PutSFSArray("room", RoomArray(room));
            Reply(p, "game.join", q, data);
        }

        // game.room {name} (the client ignores the answer)
        private void RoomByName(Player p, ISFSObject q)
        {
            GameRoom room = FindRoom(q.GetUtfString("name"));
            if (room == null)
            {
                Fail(p, "game.room", q, Err.ROOM_NOT_EXIST);
                return;
            }
            SFSObject data = new SFSObject();
            data.PutSFSArray("room", RoomArray(room));
            Reply(p, "game.room", q, data);
        }

        // Roomed SetGameSetting {RULE_CONFIGURATION_ENTITY, POS_PLAYER_TABLE} -> {roomName}; the
        // first time the game is created: OnGameCreate goes to the room.
        private void SetGameSetting(Player p, GameRoom room, ISFSObject q)
        {
            const string cmd = "SetGameSetting";
            SFSObject data = new SFSObject();
            if (room == null)
            {
                Fail(p, cmd, q, Err.ROOM_NOT_EXIST, data);
                return;
            }
            data.PutUtfString("roomName", room.Name);
            ISFSObject settings = q.GetSFSObject("RULE_CONFIGURATION_ENTITY");
            ISFSArray table = q.GetSFSArray("POS_PLAYER_TABLE");
            if (!room.Joined.Contains(p))
            {
                Fail(p, cmd, q, Err.GAME_ACCESS_DENIDED, data);
                return;
            }
            if (settings == null || table == null || table.Size() == 0)
            {
                Fail(p, cmd, q, Err.SETTINGS_NOT_VALID, data);
                return;
            }
            settings.PutLong("ROOMNUMBER", room.Number);
            if (!settings.ContainsKey("CURRENT_ROUND"))
            {
                settings.PutInt("CURRENT_ROUND", 0);
            }
            room.Settings = settings;
            room.Seats.Clear();
            for (int i = 0; i < table.Size(); i++)
            {
                ISFSObject node = table.GetSFSObject(i);
                room.Seats.Add(new Seat { Name = node.GetUtfString("playerName"), Id = node.GetInt("playerId") });
            }
            room.LastChange = Now();
            Reply(p, cmd, q, data);
            if (!room.Started)
            {
                room.Started = true;
                SFSObject created = new SFSObject();
                created.PutUtfString("roomName", room.Name);
                created.PutSFSArray("playerList", SeatArray(room));
                created.PutLong("roomnumber", room.Number);
                PushRoom(room, "OnGameCreate", created);
            }
        }

        private static SFSArray SeatArray(GameRoom room)
        {
            SFSArray a = new SFSArray();
            foreach (Seat s in room.Seats)
            {
                SFSObject o = new SFSObject();
                o.PutUtfString("playerName", s.Name);
                o.PutInt("playerId", s.Id);
                a.AddSFSObject(o);
            }
            return a;
        }

        // Roomed GetUserList -> {roomName, userList[[id, name]]}
        private void UserList(Player p, GameRoom room, ISFSObject q)
        {
            if (room == null)
            {
                Fail(p, "GetUserList", q, Err.ROOM_NOT_EXIST);
                return;
            }
            SFSArray users = new SFSArray();
            foreach (Player u in room.Joined)
            {
                SFSArray a = new SFSArray();
                a.AddInt(u.Account.Id);
                a.AddUtfString(u.Name);
                users.AddSFSArray(a);
            }
            SFSObject data = WithArray("userList", users);
            data.PutUtfString("roomName", room.Name);
            Reply(p, "GetUserList", q, data);
        }

        private void OpponentReady(Player p, GameRoom room)
        {
            if (room == null || !room.Members.Contains(p.Name))
            {
                return;
            }
            room.Ready.Add(p.Name);
            room.LastAction[p.Name] = room.LastChange = Now();
            SFSObject data = new SFSObject();
            data.PutUtfString("roomName", room.Name);
            data.PutUtfString("playerName", p.Name);
            data.PutInt("playerId", SeatId(room, p.Name));
            PushRoom(room, "OnOpponentReady", data);
        }

        // Roomed OnPlayerReadyGame {isReadyGame}: the wish to play on is kept and told to the room.
        private void PlayerReadyGame(Player p, GameRoom room, ISFSObject q)
        {
            if (room == null || !room.Members.Contains(p.Name))
            {
                return;
            }
            room.LastAction[p.Name] = room.LastChange = Now();
            if (!q.GetBool("isReadyGame"))
            {
                room.ReadyContinue.Remove(p.Name);
                return;
            }
            room.ReadyContinue.Add(p.Name);
            SFSObject data = new SFSObject();
            data.PutUtfString("roomName", room.Name);
            data.PutUtfString("playerName", p.Name);
            PushRoom(room, "OnPlayerReadyGame", data);
        }

        // game.info {roomid} -> info{...}
        private void GameInfo(Player p, ISFSObject q)
        {
            int id = q.GetInt("roomid");
            GameRoom room = rooms.Find(r => r.Id == id);
            if (room == null)
            {
                Fail(p, "game.info", q, Err.NO_SUCH_ROOM_ID);
                return;
            }
            SFSObject data = new SFSObject();
            data.PutSFSObject("info", Snapshot(room));
            Reply(p, "game.info", q, data);
        }

        // The table as GameStateCollector reads it. No cards are dealt here, so hands are empty.
        private static SFSObject Snapshot(GameRoom room)
        {
            SFSArray state = new SFSArray();
            bool allReady = room.Seats.Count > 0;
            foreach (Seat s in room.Seats)
            {
                long last;
                if (!room.LastAction.TryGetValue(s.Name, out last))
                {
                    last = room.Created;
                }
                bool surrendered = room.Surrendered.Contains(s.Name);
                allReady &= surrendered || room.Ready.Contains(s.Name);
                SFSObject o = new SFSObject();
                o.PutInt("stateCard", 0);
                o.PutBool("playerReady", room.Ready.Contains(s.Name));
                o.PutBool("playerReadyContinue", room.ReadyContinue.Contains(s.Name));
                o.PutBool("playerSurrenders", surrendered);
                o.PutInt("totalRound", 0);
                o.PutInt("playerId", s.Id);
                o.PutInt("total", 0);
                o.PutUtfString("playerName", s.Name);
                o.PutLong("playerLastTime", last);
                o.PutSFSObject("handStr", new SFSObject());
                o.PutSFSObject("discardCardsStr", new SFSObject());
                o.PutInt("discardCardState", 0);
                state.AddSFSObject(o);
            }
            SFSObject info = new SFSObject();
            info.PutUtfString("roomName", room.Name);
            info.PutSFSArray("GAME_STATE", state);
            info.PutSFSObject("RULE_CONFIGURATION_ENTITY", room.Settings);
            info.PutSFSArray("POS_PLAYER_TABLE", SeatArray(room));
            info.PutUtfString("movePlayer", string.Empty);
            info.PutUtfString("dealerName", room.Creator);
            info.PutBool("isAllReady", allReady);
            info.PutBool("roundStarted", false);
            info.PutLong("lastChangerGame", room.LastChange);
            info.PutBool("gameStarted", room.Started);
            info.PutBool("gameFinished", room.Finished);
            return info;
        }

        // game.list -> games[]: the unfinished tables of the user; one not joined now is "suspended" and carries its snapshot.
        private void GameListFor(Player p, ISFSObject q)
        {
            SFSArray games = new SFSArray();
            foreach (GameRoom room in rooms)
            {
                if (room.Finished || !room.Members.Contains(p.Name))
                {
                    continue;
                }
                bool suspended = !room.Joined.Contains(p);
                SFSObject o = new SFSObject();
                o.PutUtfString("name", room.Name);
                o.PutLong("created", room.Created);
                o.PutBool("issuspended", suspended);
                o.PutBool("hasnewchat", room.Chat.Exists(m => !m.ReadBy.Contains(p.Name)));
                if (suspended)
                {
                    o.PutSFSObject("info", Snapshot(room));
                }
                else
                {
                    o.PutBool("isnextmove", false);
                }
                games.AddSFSObject(o);
            }
            Reply(p, "game.list", q, WithArray("games", games));
        }

        // game.hsry -> games[]{name, finished, info{SCORING_PLAYERS, RULE_CONFIGURATION_ENTITY}}; nothing is scored, so points are 0.
        private void GameHistoryFor(Player p, ISFSObject q)
        {
            string[] ints =
            {
                "BOTTOM_LINE", "BOTTOM_ROYALTIES", "MIDDLE_LINE", "MIDDLE_ROYALTIES", "NATURAL_POINTS", "SCOOP_POINTS",
                "SURRENDER_POINTS", "TOP_LINE", "TOP_ROYALTIES", "TOTAL", "ROUND_TOTAL",
            };
            SFSArray games = new SFSArray();
            foreach (GameRoom room in rooms)
            {
                if (!room.Finished || SeatId(room, p.Name) < 0 || room.Surrendered.Contains(p.Name))
                {
                    continue;
                }
                SFSArray scoring = new SFSArray();
                foreach (Seat s in room.Seats)
                {
                    SFSObject points = new SFSObject();
                    foreach (string key in ints)
                    {
                        points.PutInt(key, 0);
                    }
                    points.PutBool("IS_MISSET", false);
                    SFSObject o = new SFSObject();
                    o.PutInt("playerId", s.Id);
                    o.PutUtfString("playerName", s.Name);
                    o.PutBool("isFantasyLand", false);
                    o.PutBool("playerSurrender", room.Surrendered.Contains(s.Name));
                    o.PutSFSObject("pointValues", points);
                    scoring.AddSFSObject(o);
                }
                SFSObject info = WithArray("SCORING_PLAYERS", scoring);
                info.PutSFSObject("RULE_CONFIGURATION_ENTITY", room.Settings);
                SFSObject game = new SFSObject();
                game.PutUtfString("name", room.Name);
                game.PutLong("finished", room.FinishedAt);
                game.PutSFSObject("info", info);
                games.AddSFSObject(game);
            }
            Reply(p, "game.hsry", q, WithArray("games", games));
        }

        // game.slots -> info{total, free}
        private void Slots(Player p, ISFSObject q)
        {
            SFSObject info = new SFSObject();
            info.PutInt("total", BaseSlots + p.Account.ExtraSlots);
            info.PutInt("free", FreeSlots(p.Account));
            SFSObject data = new SFSObject();
            data.PutSFSObject("info", info);
            Reply(p, "game.slots", q, data);
        }

        // game.srnd {name}: the user leaves the table for good; with fewer than two players left it is finished.
        private void Surrender(Player p, ISFSObject q)
        {
            GameRoom room = FindRoom(q.GetUtfString("name"));
            if (room == null)
            {
                Fail(p, "game.srnd", q, Err.ROOM_NOT_EXIST);
                return;
            }
            if (!room.Members.Contains(p.Name))
            {
                Fail(p, "game.srnd", q, Err.GAME_ACCESS_DENIDED);
                return;
            }
            room.Members.Remove(p.Name);
            room.Surrendered.Add(p.Name);
            room.LastAction[p.Name] = room.LastChange = Now();
            if (room.Joined.Contains(p))
            {
                Leave(p, room, true);
            }
            SFSObject data = new SFSObject();
            data.PutUtfString("roomName", room.Name);
            data.PutUtfString("userName", p.Name);
            PushRoom(room, "OnPlayerSurrender", data);
            int playing = room.Seats.FindAll(s => !room.Surrendered.Contains(s.Name)).Count;
            if (room.Members.Count == 0 || (room.Started && playing < 2))
            {
                room.Finished = true;
                room.FinishedAt = room.LastChange;
                invitations.RemoveAll(i => i.Room == room);
            }
            Reply(p, "game.srnd", q, new SFSObject());
        }

        // ---------------------------------------------------------------- invitations

        // The Invite keys: inviter (or invitee, for a declined one), game, dbid, data{opps, rounds, crisscross, gametype, multiplier}.
        private static SFSObject InviteObject(Invitation inv, bool declined)
        {
            ISFSObject s = inv.Room.Settings;
            List<string> opps = new List<string>();
            foreach (Seat seat in inv.Room.Seats)
            {
                if (seat.Name != inv.Invitee)
                {
                    opps.Add(seat.Name);
                }
            }
            int gametype = Flag(s, "CRISS_CROSS") ? 3 : Flag(s, "PINEAPPLE") ? 2 : Flag(s, "FANTASYLAND") ? 1 : 0;
            SFSObject data = new SFSObject();
            data.PutUtfStringArray("opps", opps.ToArray());
            data.PutInt("rounds", s.ContainsKey("ROUNDS") ? s.GetInt("ROUNDS") : 0);
            data.PutBool("crisscross", Flag(s, "CRISS_CROSS"));
            data.PutInt("gametype", gametype);
            data.PutFloat("multiplier", s.ContainsKey("SCORE_MULTIPLIER") ? s.GetFloat("SCORE_MULTIPLIER") : 1f);
            SFSObject o = new SFSObject();
            if (declined)
            {
                o.PutUtfString("invitee", inv.Invitee);
            }
            else
            {
                o.PutUtfString("inviter", inv.Inviter);
            }
            o.PutUtfString("game", inv.Room.Name);
            o.PutLong("dbid", inv.Dbid);
            o.PutSFSObject("data", data);
            return o;
        }

        private static bool Flag(ISFSObject settings, string key)
        {
            return settings.ContainsKey(key) && settings.GetInt(key) == 1;
        }

        // game.inv.send {roomid, invs[]}: no answer; each online invitee gets game.invs without guid.
        private void SendInvitations(Player p, ISFSObject q)
        {
            int id = q.GetInt("roomid");
            GameRoom room = rooms.Find(r => r.Id == id);
            ISFSArray names = q.GetSFSArray("invs");
            if (room == null || room.Finished || names == null || !room.Members.Contains(p.Name))
            {
                return;
            }
            for (int i = 0; i < names.Size(); i++)
            {
                Account invitee = FindAccount(names.GetUtfString(i));
                if (invitee == null || invitee == p.Account || room.Members.Contains(invitee.Name)
                    || invitations.Exists(x => x.Room == room && x.Invitee == invitee.Name))
                {
                    continue;
                }
                Invitation inv = new Invitation { Dbid = nextDbid++, Inviter = p.Name, Invitee = invitee.Name, Room = room };
                invitations.Add(inv);
                Player target = FindOnline(invitee.Name);
                if (target != null)
                {
                    SFSArray list = new SFSArray();
                    list.AddSFSObject(InviteObject(inv, false));
                    Push(target, "game.invs", WithArray("invs", list));
                }
            }
        }

        // game.invs -> invs[]: the invitations the user has received.
        private void ListInvitations(Player p, ISFSObject q)
        {
            SFSArray list = new SFSArray();
            foreach (Invitation inv in invitations)
            {
                if (inv.Invitee == p.Name)
                {
                    list.AddSFSObject(InviteObject(inv, false));
                }
            }
            Reply(p, "game.invs", q, WithArray("invs", list));
        }

        // game.inv.resp {accepted, dbid}: accepting takes a game slot and joins the table; declining tells the inviter.
        private void AnswerInvitation(Player p, ISFSObject q)
        {
            const string cmd = "game.inv.resp";
            long dbid = q.GetLong("dbid");
            Invitation inv = invitations.Find(i => i.Dbid == dbid);
            if (inv == null)
            {
                Fail(p, cmd, q, Err.NO_SUCH_INVITATION);
                return;
            }
            if (inv.Invitee != p.Name)
            {
                Fail(p, cmd, q, Err.INVITATION_WRONG_INVITEE);
                return;
            }
            if (!q.GetBool("accepted"))
            {
                invitations.Remove(inv);
                Player inviter = FindOnline(inv.Inviter);
                if (inviter != null)
                {
                    Push(inviter, "game.inv.decl", InviteObject(inv, true));
                }
                Reply(p, cmd, q, new SFSObject());
                return;
            }
            if (inv.Room.Finished)
            {
                invitations.Remove(inv);
                Fail(p, cmd, q, Err.ROOM_NOT_EXIST);
                return;
            }
            if (FreeSlots(p.Account) < 1)
            {
                Fail(p, cmd, q, Err.NO_GAME_SLOT_AVAILABLE);
                return;
            }
            invitations.Remove(inv);
            inv.Room.Members.Add(p.Name);
            Join(p, inv.Room);
            Reply(p, cmd, q, new SFSObject());
        }

        // ---------------------------------------------------------------- table chat

        // The slots ChatMessageClass reads: sender, time, text, new, sender's display name, own, id.
        private static SFSArray MessageArray(ChatMessage m, Player viewer)
        {
            SFSArray a = new SFSArray();
            a.AddUtfString(m.Sender);
            a.AddLong(m.Time);
            a.AddUtfString(m.Text);
            a.AddBool(!m.ReadBy.Contains(viewer.Name));
            a.AddUtfString(m.SenderDisplay);
            a.AddBool(m.Sender == viewer.Name);
            a.AddUtfString(m.Id);
            return a;
        }

        private static SFSObject ChatObject(GameRoom room, List<ChatMessage> messages, Player viewer)
        {
            SFSArray msgs = new SFSArray();
            foreach (ChatMessage m in messages)
            {
                msgs.AddSFSArray(MessageArray(m, viewer));
            }
            SFSObject data = WithArray("msgs", msgs);
            data.PutUtfString("roomname", room.Name);
            return data;
        }

        // Roomed chm {msg}: kept and pushed as chh to everyone at the table.
        private void ChatMessageIn(Player p, GameRoom room, ISFSObject q)
        {
            if (room == null || !room.Joined.Contains(p))
            {
                return;
            }
            ChatMessage m = new ChatMessage
            {
                Id = (nextMessageId++).ToString(),
                Sender = p.Name,
                SenderDisplay = p.Account.DisplayName,
                Time = Now(),
                Text = q.GetUtfString("msg") ?? string.Empty,
            };
            m.ReadBy.Add(p.Name);
            room.Chat.Add(m);
            foreach (Player v in room.Joined)
            {
                Push(v, "chh", ChatObject(room, new List<ChatMessage> { m }, v));
            }
        }

        // Roomed cmr {msgid}: that message and the ones before it are read.
        private void ChatRead(Player p, GameRoom room, ISFSObject q)
        {
            if (room == null)
            {
                return;
            }
            int last = room.Chat.FindIndex(m => m.Id == q.GetUtfString("msgid"));
            for (int i = 0; i <= last; i++)
            {
                room.Chat[i].ReadBy.Add(p.Name);
            }
        }

        // Roomed chh {} -> {roomname, msgs[]}
        private void ChatHistory(Player p, GameRoom room, ISFSObject q)
        {
            if (room == null)
            {
                Fail(p, "chh", q, Err.ROOM_NOT_EXIST, WithArray("msgs", new SFSArray()));
                return;
            }
            Reply(p, "chh", q, ChatObject(room, room.Chat, p));
        }

        // ---------------------------------------------------------------- settle score

        // user.ss.send {opp}: no answer; the opponent, when online, gets its pending offers.
        private void SettleSend(Player p, ISFSObject q)
        {
            Account opp = FindAccount(q.GetUtfString("opp"));
            if (opp == null || opp == p.Account || offers.Exists(o => o.From == p.Name && o.To == opp.Name))
            {
                return;
            }
            offers.Add(new SettleOffer { Dbid = nextDbid++, From = p.Name, To = opp.Name });
            Player target = FindOnline(opp.Name);
            if (target != null)
            {
                Push(target, "user.ss", SettleList(target));
            }
        }

        // user.ss {offers[]{dbid, name, username, dname}}: the offers made to the user.
        private SFSObject SettleList(Player p)
        {
            SFSArray list = new SFSArray();
            foreach (SettleOffer o in offers)
            {
                Account from = FindAccount(o.From);
                if (o.To != p.Name || from == null)
                {
                    continue;
                }
                SFSObject item = ShortProfile(from);
                item.PutLong("dbid", o.Dbid);
                list.AddSFSObject(item);
            }
            return WithArray("offers", list);
        }

        // user.ss.cfm {dbid, accepted}: no answer; the offer's sender is told (user.ss.acpt / user.ss.decl).
        private void SettleConfirm(Player p, ISFSObject q)
        {
            long dbid = q.GetLong("dbid");
            SettleOffer offer = offers.Find(o => o.Dbid == dbid && o.To == p.Name);
            if (offer == null)
            {
                return;
            }
            offers.Remove(offer);
            Player sender = FindOnline(offer.From);
            if (sender != null)
            {
                SFSObject data = new SFSObject();
                data.PutUtfString("name", p.Name);
                data.PutUtfString("dname", p.Account.DisplayName);
                Push(sender, q.GetBool("accepted") ? "user.ss.acpt" : "user.ss.decl", data);
            }
        }
    }
}

// Stand-in for the game's server (SmartFoxServer 2X zone "OFC" with its extension): sessions, login and logout, replies.
using System;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using Sfs2X.Requests.Buddylist;

namespace GameServer
{
    // An in-process server reached through Sfs2X.Core.LocalNetwork. It keeps accounts, buddies,
    // rooms, invitations, chat, settle-score offers and the store in GameServer.json beside the
    // PlayerPrefs file, read when it opens and written when they change. It answers requests
    // but does not deal or score online tables. Billing is a stand-in: nothing is owned, the
    // balance is 0 and real-money credits are refused; only SetBalance / GrantFeature change that.
    public partial class Server : IServerEndpoint
    {
        public const string Zone = "OFC";
        public const string FacebookUserName = "$$_facebook_";
        private const int BaseSlots = 3;

        private readonly object gate = new object();
        private readonly string host;
        private readonly int port;
        private readonly string file;
        private readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
        private readonly List<Player> online = new List<Player>();
        private readonly List<GameRoom> rooms = new List<GameRoom>();
        private readonly List<Invitation> invitations = new List<Invitation>();
        private readonly List<SettleOffer> offers = new List<SettleOffer>();
        private int nextAccountId = 1;
        private int nextGuest = 1;
        private int nextFacebook = 1;
        private int nextRoomId = 1;
        private long nextRoomNumber = 1;
        private long nextDbid = 1;
        private long nextMessageId = 1;

        private Server(string host, int port)
        {
            this.host = host;
            this.port = port;
            file = System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "GameServer.json");
            Load();
        }

        // Starts listening on this machine's address; the client reaches it with SmartFox.Connect(host, port).
        public static Server Open(string host = "127.0.0.1", int port = 9933)
        {
            Server server = new Server(host, port);
            LocalNetwork.Listen(host, port, server);
            return server;
        }

        // Stops listening; every connected client gets CONNECTION_LOST. The stored data is kept.
        public void Close()
        {
            LocalNetwork.Close(host, port);
            lock (gate)
            {
                foreach (Player p in online)
                {
                    p.Session.Tag = null;
                }
                online.Clear();
                foreach (GameRoom room in rooms)
                {
                    room.Joined.Clear();
                }
            }
        }

        // For tests only: the diamond balance of an account.
        public void SetBalance(string userName, long diamonds)
        {
            lock (gate)
            {
                RequireAccount(userName).Diamonds = diamonds;
                Save();
            }
        }

        // For tests only: marks a feature as owned, by its user.ftrs key ("premium", "oppstat", ...)
        // or its store item name ("INAPP_UPGRADE_OPPONENTSTAT", ...).
        public void GrantFeature(string userName, string feature)
        {
            lock (gate)
            {
                Account acc = RequireAccount(userName);
                StoreEntry entry = Catalogue.Find(feature);
                string key = entry != null ? entry.Feature : feature;
                if (Array.IndexOf(Catalogue.FeatureKeys, key) < 0)
                {
                    throw new ArgumentException("No such feature: " + feature);
                }
                acc.Features.Add(key);
                Save();
            }
        }

        private Account RequireAccount(string userName)
        {
            Account acc;
            if (userName == null || !accounts.TryGetValue(userName, out acc))
            {
                throw new ArgumentException("No such account: " + userName);
            }
            return acc;
        }

        // ---------------------------------------------------------------- IServerEndpoint

        public void OnConnect(ServerSession session)
        {
        }

        public void OnDisconnect(ServerSession session)
        {
            lock (gate)
            {
                if (session.Tag is Player p)
                {
                    RemovePlayer(p);
                    session.Tag = null;
                }
            }
        }

        public void OnRequest(ServerSession session, IRequest request)
        {
            lock (gate)
            {
                if (request is LoginRequest login)
                {
                    Login(session, login);
                    Save();
                    return;
                }
                Player p = session.Tag as Player;
                if (p == null)
                {
                    return;
                }
                switch (request)
                {
                    case LogoutRequest _:
                        RemovePlayer(p);
                        session.Tag = null;
                        Send(p, SFSEvent.LOGOUT, new Hashtable { { "zoneName", Zone } });
                        break;
                    case LeaveRoomRequest r:
                        GameRoom room = r.Room == null ? null : FindRoom(r.Room.Name);
                        if (room != null && room.Joined.Contains(p))
                        {
                            Leave(p, room, true);
                        }
                        break;
                    case ExtensionRequest r:
                        OnExtension(p, r);
                        break;
                    case InitBuddyListRequest _:
                        SendBuddyListInit(p);
                        break;
                    case AddBuddyRequest r:
                        AddBuddy(p, r.BuddyName);
                        break;
                    case RemoveBuddyRequest r:
                        RemoveBuddy(p, r.BuddyName);
                        break;
                    case BlockBuddyRequest r:
                        BlockBuddy(p, r.BuddyName, r.Blocked);
                        break;
                    case BuddyMessageRequest r:
                        BuddyMessage(p, r);
                        break;
                    case SetBuddyVariablesRequest r:
                        SetBuddyVariables(p, r.BuddyVariables);
                        break;
                }
                Save();
            }
        }

        // ---------------------------------------------------------------- login / logout

        private void Login(ServerSession session, LoginRequest r)
        {
            if (session.Tag is Player)
            {
                LoginError(session, Err.USER_ALREDY_LOGGED);
                return;
            }
            if (r.ZoneName != Zone)
            {
                LoginError(session, Err.ZONE_NOT_EXIST);
                return;
            }
            string name = r.UserName ?? string.Empty;
            Account acc;
            if (name == string.Empty)
            {
                acc = NewAccount(FreeName("Guest#", ref nextGuest));
                acc.IsGuest = true;
            }
            else if (name == FacebookUserName)
            {
                string token = r.Params == null ? null : r.Params.GetUtfString("accesstoken");
                if (string.IsNullOrEmpty(token))
                {
                    LoginError(session, Err.WRONG_PASSWORD);
                    return;
                }
                acc = null;
                foreach (Account a in accounts.Values)
                {
                    if (a.FacebookToken == token)
                    {
                        acc = a;
                    }
                }
                if (acc == null)
                {
                    acc = NewAccount(FreeName("fb_", ref nextFacebook));
                    acc.FacebookToken = token;
                }
            }
            else
            {
                if (!accounts.TryGetValue(name, out acc) || acc.IsGuest)
                {
                    LoginError(session, Err.USER_NAME_NOT_RECOGNIZED);
                    return;
                }
                if (acc.PasswordHash == string.Empty
                    || !string.Equals(acc.PasswordHash, r.Password ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    LoginError(session, Err.WRONG_PASSWORD);
                    return;
                }
            }

            // One session per account: an earlier one is logged out.
            Player old = FindOnline(acc.Name);
            if (old != null)
            {
                RemovePlayer(old);
                old.Session.Tag = null;
                Send(old, SFSEvent.LOGOUT, new Hashtable { { "zoneName", Zone } });
            }

            Player p = new Player { Session = session, Account = acc };
            session.Tag = p;
            online.Add(p);

            SFSObject data = new SFSObject();
            data.PutLong("stm", Now());
            data.PutInt("tzo", 0);
            Send(p, SFSEvent.LOGIN, new Hashtable { { "user", MakeUser(acc, p) }, { "data", data }, { "zone", Zone } });
            SendBuddyListInit(p);
            NotifyOnlineState(acc);
        }

        private void LoginError(ServerSession session, Err code)
        {
            session.Dispatch(new SFSEvent(SFSEvent.LOGIN_ERROR, new Hashtable
            {
                { "errorCode", (short)code },
                { "errorMessage", code.ToString() },
            }));
        }

        private Account NewAccount(string name)
        {
            Account acc = new Account { Id = nextAccountId++, Name = name, DisplayName = name };
            accounts[name] = acc;
            return acc;
        }

        // prefix + the next number that no account has taken.
        private string FreeName(string prefix, ref int counter)
        {
            string name;
            do
            {
                name = prefix + counter++;
            }
            while (accounts.ContainsKey(name));
            return name;
        }

        // A session ends (logout, disconnect, a newer login): it leaves its rooms and buddies see it offline.
        private void RemovePlayer(Player p)
        {
            foreach (GameRoom room in p.Joined.ToArray())
            {
                Leave(p, room, false);
            }
            online.Remove(p);
            NotifyOnlineState(p.Account);
        }

        private Player FindOnline(string name)
        {
            return online.Find(q => string.Equals(q.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        private Account FindAccount(string name)
        {
            Account acc;
            return name != null && accounts.TryGetValue(name, out acc) ? acc : null;
        }

        private static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        // ---------------------------------------------------------------- entities and sending

        // Entities are built fresh for each client and each event.
        private static User MakeUser(Account acc, Player viewer)
        {
            return new SFSUser(acc.Id, acc.Name, viewer != null && viewer.Account == acc);
        }

        private static Room MakeRoom(GameRoom room, Player viewer)
        {
            SFSRoom r = new SFSRoom(room.Id, room.Name);
            foreach (Player q in room.Joined)
            {
                r.AddUser(MakeUser(q.Account, viewer));
            }
            return r;
        }

        // SFS2X room layout: id, name, group id, isGame, isHidden.
        private static SFSArray RoomArray(GameRoom room)
        {
            SFSArray a = new SFSArray();
            a.AddInt(room.Id);
            a.AddUtfString(room.Name);
            a.AddUtfString("games");
            a.AddBool(true);
            a.AddBool(false);
            return a;
        }

        private static void Send(Player p, string type, Hashtable args)
        {
            p.Session.Dispatch(new BaseEvent(type, args));
        }

        // An extension message without guid (a push, or a reply the client matches by cmd).
        private static void Push(Player p, string cmd, SFSObject data)
        {
            Send(p, SFSEvent.EXTENSION_RESPONSE, new Hashtable { { "cmd", cmd }, { "params", data } });
        }

        // An answer to a request: the request's guid is echoed.
        private static void Reply(Player p, string cmd, ISFSObject request, SFSObject data)
        {
            if (request != null && request.ContainsKey("guid"))
            {
                data.PutUtfString("guid", request.GetUtfString("guid"));
            }
            Push(p, cmd, data);
        }

        private static void Fail(Player p, string cmd, ISFSObject request, Err code, SFSObject data = null)
        {
            data = data ?? new SFSObject();
            data.PutUtfString("error", code.ToString());
            data.PutInt("errorCode", (int)code);
            Reply(p, cmd, request, data);
        }

        private void OnExtension(Player p, ExtensionRequest r)
        {
            ISFSObject q = r.Params;
            GameRoom room = r.Room == null ? null : FindRoom(r.Room.Name);
            switch (r.Command)
            {
                // accounts and profiles
                case "user.signup": SignUp(p, q); break;
                case "user.rpwd": ResetPassword(p, q); break;
                case "user.find": FindUsers(p, q); break;
                case "user.profile.short": ProfileShort(p, q); break;
                case "user.profile.get": ProfileFull(p, q); break;
                case "user.buddy.info": BuddyInfo(p, q); break;
                case "user.stat": Statistics(p, r.Command, q, q.GetUtfString("name")); break;
                case "uvst": Statistics(p, r.Command, q, q.GetUtfString("opp")); break;
                case "user.lnkfb": LinkFacebook(p, q); break;
                case "user.haslnkfb": HasFacebook(p, q); break;
                case "user.unlnkfb": p.Account.FacebookToken = null; break;
                case "user.bupd": Reply(p, r.Command, q, WithArray("added", new SFSArray())); break;
                case "totd": TipOfTheDay(p, q); break;
                // store
                case "bnk.ftrs": StoreItems(p, q); break;
                case "user.ftrs": OwnedFeatures(p, q); break;
                case "bnk.bal": Balance(p, q); break;
                case "bnk.buy": Buy(p, q); break;
                case "bnk.add": Credit(p, q); break;
                // tables
                case "game.create": CreateGame(p, q); break;
                case "game.join": JoinGame(p, q); break;
                case "game.room": RoomByName(p, q); break;
                case "game.info": GameInfo(p, q); break;
                case "game.list": GameListFor(p, q); break;
                case "game.hsry": GameHistoryFor(p, q); break;
                case "game.slots": Slots(p, q); break;
                case "game.srnd": Surrender(p, q); break;
                case "game.inv.send": SendInvitations(p, q); break;
                case "game.invs": ListInvitations(p, q); break;
                case "game.inv.resp": AnswerInvitation(p, q); break;
                case "SetGameSetting": SetGameSetting(p, room, q); break;
                case "GetUserList": UserList(p, room, q); break;
                case "OnOpponentReady": OpponentReady(p, room); break;
                case "OnPlayerReadyGame": PlayerReadyGame(p, room, q); break;
                case "chm": ChatMessageIn(p, room, q); break;
                case "cmr": ChatRead(p, room, q); break;
                case "chh": ChatHistory(p, room, q); break;
                // settle score
                case "user.ss.send": SettleSend(p, q); break;
                case "user.ss": Push(p, "user.ss", SettleList(p)); break;
                case "user.ss.cfm": SettleConfirm(p, q); break;
                // no answer: user.keepalive, el, OnPlayerReady, OnCardInstalled(Fantasy) (tables are not dealt here)
            }
        }

        private static SFSObject WithArray(string key, ISFSArray array)
        {
            SFSObject data = new SFSObject();
            data.PutSFSArray(key, array);
            return data;
        }
    }
}

// Stand-in for SmartFoxServer 2X client API (Sfs2X.Core): events, and the loopback transport to an in-process server.
using System;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

namespace Sfs2X.Core
{
    public delegate void EventListenerDelegate(BaseEvent evt);

    // Params is a Hashtable: a missing key reads as null.
    public class BaseEvent
    {
        public BaseEvent(string type, Hashtable args = null)
        {
            Type = type;
            Params = args ?? new Hashtable();
        }

        public string Type { get; set; }
        public IDictionary Params { get; set; }

        public override string ToString()
        {
            List<string> keys = new List<string>();
            foreach (object key in Params.Keys)
            {
                keys.Add(key.ToString());
            }
            return Type + " [" + string.Join(", ", keys) + "]";
        }
    }

    public class SFSEvent : BaseEvent
    {
        public const string HANDSHAKE = "handshake";
        public const string UDP_INIT = "udpInit";
        public const string CONNECTION = "connection";
        public const string PING_PONG = "pingPong";
        public const string SOCKET_ERROR = "socketError";
        public const string CONNECTION_LOST = "connectionLost";
        public const string CONNECTION_RETRY = "connectionRetry";
        public const string CONNECTION_RESUME = "connectionResume";
        public const string CONNECTION_ATTEMPT_HTTP = "connectionAttemptHttp";
        public const string CONFIG_LOAD_SUCCESS = "configLoadSuccess";
        public const string CONFIG_LOAD_FAILURE = "configLoadFailure";
        public const string LOGIN = "login";
        public const string LOGIN_ERROR = "loginError";
        public const string LOGOUT = "logout";
        public const string ROOM_ADD = "roomAdd";
        public const string ROOM_REMOVE = "roomRemove";
        public const string ROOM_CREATION_ERROR = "roomCreationError";
        public const string ROOM_JOIN = "roomJoin";
        public const string ROOM_JOIN_ERROR = "roomJoinError";
        public const string USER_ENTER_ROOM = "userEnterRoom";
        public const string USER_EXIT_ROOM = "userExitRoom";
        public const string USER_COUNT_CHANGE = "userCountChange";
        public const string PUBLIC_MESSAGE = "publicMessage";
        public const string PRIVATE_MESSAGE = "privateMessage";
        public const string MODERATOR_MESSAGE = "moderatorMessage";
        public const string ADMIN_MESSAGE = "adminMessage";
        public const string OBJECT_MESSAGE = "objectMessage";
        public const string EXTENSION_RESPONSE = "extensionResponse";
        public const string ROOM_VARIABLES_UPDATE = "roomVariablesUpdate";
        public const string USER_VARIABLES_UPDATE = "userVariablesUpdate";
        public const string ROOM_GROUP_SUBSCRIBE = "roomGroupSubscribe";
        public const string ROOM_GROUP_UNSUBSCRIBE = "roomGroupUnsubscribe";
        public const string ROOM_GROUP_SUBSCRIBE_ERROR = "roomGroupSubscribeError";
        public const string ROOM_GROUP_UNSUBSCRIBE_ERROR = "roomGroupUnsubscribeError";
        public const string SPECTATOR_TO_PLAYER = "spectatorToPlayer";
        public const string PLAYER_TO_SPECTATOR = "playerToSpectator";
        public const string SPECTATOR_TO_PLAYER_ERROR = "spectatorToPlayerError";
        public const string PLAYER_TO_SPECTATOR_ERROR = "playerToSpectatorError";
        public const string ROOM_NAME_CHANGE = "roomNameChange";
        public const string ROOM_NAME_CHANGE_ERROR = "roomNameChangeError";
        public const string ROOM_CAPACITY_CHANGE = "roomCapacityChange";
        public const string ROOM_CAPACITY_CHANGE_ERROR = "roomCapacityChangeError";
        public const string ROOM_FIND_RESULT = "roomFindResult";
        public const string USER_FIND_RESULT = "userFindResult";
        public const string INVITATION = "invitation";
        public const string INVITATION_REPLY = "invitationReply";
        public const string INVITATION_REPLY_ERROR = "invitationReplyError";

        public SFSEvent(string type, Hashtable args = null)
            : base(type, args)
        {
        }
    }

    public class SFSBuddyEvent : BaseEvent
    {
        public const string BUDDY_LIST_INIT = "buddyListInit";
        public const string BUDDY_ADD = "buddyAdd";
        public const string BUDDY_REMOVE = "buddyRemove";
        public const string BUDDY_BLOCK = "buddyBlock";
        public const string BUDDY_ERROR = "buddyError";
        public const string BUDDY_ONLINE_STATE_UPDATE = "buddyOnlineStateChange";
        public const string BUDDY_VARIABLES_UPDATE = "buddyVariablesUpdate";
        public const string BUDDY_MESSAGE = "buddyMessage";

        public SFSBuddyEvent(string type, Hashtable args = null)
            : base(type, args)
        {
        }
    }

    // A server that LocalNetwork.Listen registers. Calls into one endpoint never overlap: they
    // are made under one lock per listening address, on the thread of the client call
    // (SmartFox.Connect / Send / Disconnect / KillConnection; Send may come from a timer thread).
    public interface IServerEndpoint
    {
        // A client connects. Closing the session here refuses it (the client gets CONNECTION
        // success=false); else the client gets CONNECTION success=true after this returns.
        // Events dispatched here are dropped.
        void OnConnect(ServerSession session);

        // A request sent by the session's client (see Sfs2X.Requests for the classes).
        void OnRequest(ServerSession session, IRequest request);

        // The client ended the session (Disconnect or KillConnection). Not called when the server
        // itself ends it with ServerSession.Close or LocalNetwork.Close.
        void OnDisconnect(ServerSession session);
    }

    // Loopback registry standing in for the network. SmartFox.Connect(host, port) reaches only
    // an endpoint listening at that port on this machine: host "127.0.0.1" or "localhost" (the
    // same address). Any other host, or no listener, gives CONNECTION success=false.
    public static class LocalNetwork
    {
        private static readonly Dictionary<string, Listener> listeners = new Dictionary<string, Listener>();

        internal sealed class Listener
        {
            public IServerEndpoint Server;
            public readonly object Gate = new object();
            public readonly List<ServerSession> Sessions = new List<ServerSession>();
        }

        // Throws ArgumentException for an address not of this machine, InvalidOperationException
        // when the address is taken.
        public static void Listen(string host, int port, IServerEndpoint server)
        {
            string key = Key(host, port);
            if (key == null || server == null)
            {
                throw new ArgumentException("Cannot listen on " + host + ":" + port);
            }
            lock (listeners)
            {
                if (listeners.ContainsKey(key))
                {
                    throw new InvalidOperationException("Address already in use: " + key);
                }
                listeners[key] = new Listener { Server = server };
            }
        }

        // Stops listening and drops every open session: their clients get CONNECTION_LOST.
        public static void Close(string host, int port)
        {
            string key = Key(host, port);
            Listener listener;
            lock (listeners)
            {
                if (key == null || !listeners.TryGetValue(key, out listener))
                {
                    return;
                }
                listeners.Remove(key);
            }
            lock (listener.Gate)
            {
                foreach (ServerSession session in listener.Sessions.ToArray())
                {
                    session.Close();
                }
            }
        }

        private static string Key(string host, int port)
        {
            if (host == null || port < 0 || port > 65535)
            {
                return null;
            }
            host = host.Trim().ToLowerInvariant();
            if (host == "localhost")
            {
                host = "127.0.0.1";
            }
            return host == "127.0.0.1" ? host + ":" + port : null;
        }

        // A session the endpoint accepted (announced to the client by the caller), or null.
        internal static ServerSession Open(string host, int port, SmartFox client)
        {
            string key = Key(host, port);
            Listener listener = null;
            lock (listeners)
            {
                if (key == null || !listeners.TryGetValue(key, out listener))
                {
                    return null;
                }
            }
            ServerSession session = new ServerSession(client, listener);
            lock (listener.Gate)
            {
                listener.Sessions.Add(session);
                listener.Server.OnConnect(session);
            }
            return session.IsOpen ? session : null;
        }
    }

    // One client connection as the server sees it.
    public sealed class ServerSession
    {
        private readonly LocalNetwork.Listener listener;
        private volatile bool announced;
        private volatile bool open = true;

        internal ServerSession(SmartFox client, LocalNetwork.Listener listener)
        {
            Client = client;
            this.listener = listener;
        }

        public SmartFox Client { get; }

        // Free for the server's own use (e.g. its user record).
        public object Tag { get; set; }

        public bool IsOpen => open;

        // Sends an event to the client: queued there until ProcessEvents (thread-safe mode) or
        // handled at once. SFSObject/SFSArray values in Params are copied, as over a wire; other
        // values (User, Room, Buddy, lists ...) are handed over as they are, so build them for
        // this client. Ignored when the session is closed, or not yet announced (in OnConnect).
        public void Dispatch(BaseEvent evt)
        {
            if (!open || !announced)
            {
                return;
            }
            Hashtable args = new Hashtable();
            foreach (DictionaryEntry entry in evt.Params)
            {
                object value = entry.Value;
                if (value is SFSObject obj)
                {
                    value = obj.Clone();
                }
                else if (value is SFSArray arr)
                {
                    value = arr.Clone();
                }
                args[entry.Key] = value;
            }
            Client.Receive(new BaseEvent(evt.Type, args));
        }

        // The server drops the connection: the client gets CONNECTION_LOST with this reason
        // (SFS2X reasons: "unknown", "kick", "ban", "idle"). In OnConnect it refuses the client.
        public void Close(string reason = "unknown")
        {
            lock (listener.Gate)
            {
                if (!open)
                {
                    return;
                }
                open = false;
                listener.Sessions.Remove(this);
            }
            if (announced)
            {
                Client.Receive(new SFSEvent(SFSEvent.CONNECTION_LOST, new Hashtable { { "reason", reason } }));
            }
        }

        internal void Announce()
        {
            announced = true;
            Client.Receive(new SFSEvent(SFSEvent.CONNECTION, new Hashtable { { "success", true } }));
        }

        // The client sends a request.
        internal void Deliver(IRequest request)
        {
            lock (listener.Gate)
            {
                if (open)
                {
                    listener.Server.OnRequest(this, request);
                }
            }
        }

        // The client ends the session; true when it was open.
        internal bool EndByClient()
        {
            lock (listener.Gate)
            {
                if (!open)
                {
                    return false;
                }
                open = false;
                listener.Sessions.Remove(this);
                listener.Server.OnDisconnect(this);
                return true;
            }
        }
    }
}

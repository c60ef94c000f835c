// Stand-in for SmartFoxServer 2X client API (Sfs2X.SmartFox): the client, its event queue and the state events imply.
using System;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Managers;
using Sfs2X.Entities.Variables;
using Sfs2X.Logging;
using Sfs2X.Requests;
using Sfs2X.Requests.Buddylist;

namespace Sfs2X
{
    // Talks to an endpoint registered with Sfs2X.Core.LocalNetwork. Events from the server (and
    // log messages) are queued until ProcessEvents while ThreadSafeMode is on (the default), else
    // handled on arrival. Handling an event first updates the client state it implies, as SFS2X
    // does (LOGIN sets MySelf; ROOM_JOIN, USER_EXIT_ROOM of MySelf and ROOM_REMOVE keep RoomManager
    // and JoinedRooms; BUDDY_* keep BuddyManager; LOGOUT and CONNECTION_LOST clear it), then calls
    // the listeners.
    public class SmartFox
    {
        private readonly Dictionary<string, EventListenerDelegate> listeners = new Dictionary<string, EventListenerDelegate>();
        private readonly List<BaseEvent> queue = new List<BaseEvent>();
        private readonly Logger log;
        private readonly SFSRoomManager roomManager = new SFSRoomManager();
        private readonly SFSBuddyManager buddyManager = new SFSBuddyManager();
        private volatile ServerSession session;
        private volatile bool connecting;
        private User mySelf;

        public SmartFox()
            : this(false)
        {
        }

        public SmartFox(bool debug)
        {
            log = new Logger(this);
            log.LoggingLevel = debug ? LogLevel.DEBUG : LogLevel.INFO;
            ThreadSafeMode = true;
        }

        public bool ThreadSafeMode { get; set; }

        // HTTP tunnelling fallback; there is no HTTP here, so it changes nothing.
        public bool UseBlueBox { get; set; }

        public bool IsConnected
        {
            get
            {
                ServerSession s = session;
                return s != null && s.IsOpen;
            }
        }

        // From Connect until its CONNECTION event is handled.
        public bool IsConnecting => connecting;

        public User MySelf => mySelf;
        public SFSRoomManager RoomManager => roomManager;
        public SFSBuddyManager BuddyManager => buddyManager;
        public List<Room> JoinedRooms => roomManager.GetJoinedRooms();

        public Room GetRoomByName(string name)
        {
            return roomManager.GetRoomByName(name);
        }

        public void AddEventListener(string eventType, EventListenerDelegate listener)
        {
            lock (listeners)
            {
                EventListenerDelegate d;
                listeners.TryGetValue(eventType, out d);
                listeners[eventType] = d + listener;
            }
        }

        // Log listeners are kept by the logger and stay.
        public void RemoveAllEventListeners()
        {
            lock (listeners)
            {
                listeners.Clear();
            }
        }

        public void AddLogListener(LogLevel logLevel, EventListenerDelegate listener)
        {
            log.AddEventListener(logLevel, listener);
        }

        public void Connect(string host, int port)
        {
            if (IsConnected)
            {
                log.Warn("Already connected");
                return;
            }
            if (connecting)
            {
                log.Warn("A connection attempt is already in progress");
                return;
            }
            connecting = true;
            ServerSession s = null;
            try
            {
                s = LocalNetwork.Open(host, port, this);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Sfs2X stand-in: the server failed on connect: " + ex);
            }
            if (s == null)
            {
                log.Warn("Connection error: nothing accepted the connection at " + host + ":" + port);
                Receive(new SFSEvent(SFSEvent.CONNECTION, new Hashtable { { "success", false } }));
                return;
            }
            session = s;
            s.Announce();
        }

        // Ends the session; CONNECTION_LOST with reason "manual" follows.
        public void Disconnect()
        {
            EndSession("manual");
        }

        // Drops the connection abruptly; CONNECTION_LOST with reason "unknown" follows.
        public void KillConnection()
        {
            EndSession("unknown");
        }

        private void EndSession(string reason)
        {
            ServerSession s = session;
            if (s == null || !s.EndByClient())
            {
                log.Info("You are not connected");
                return;
            }
            Receive(new SFSEvent(SFSEvent.CONNECTION_LOST, new Hashtable { { "reason", reason } }));
        }

        // Hands the request to the server at once. Not connected, or a request SFS2X would refuse
        // on the client: nothing is sent and a warning is logged.
        public void Send(IRequest request)
        {
            ServerSession s = session;
            if (s == null || !s.IsOpen)
            {
                log.Warn("You are not connected. Request cannot be sent: " + request.GetType().Name);
                return;
            }
            string error = Validate(request);
            if (error != null)
            {
                log.Warn(request.GetType().Name + " refused: " + error);
                return;
            }
            try
            {
                s.Deliver(request);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Sfs2X stand-in: the server failed on " + request.GetType().Name + ": " + ex);
                log.Error("Server error on " + request.GetType().Name + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Only these cases are checked in this stub, while SFS2X validates every request on Send,
        /// for example refusing an ExtensionRequest that has no command name.
        /// </summary>
        private string Validate(IRequest request)
        {
            switch (request)
            {
                case LoginRequest _:
                    return mySelf != null ? "You are already logged in. Logout first" : null;
                case LogoutRequest _:
                    return mySelf == null ? "You are not logged in" : null;
                case BuddyMessageRequest r when r.TargetBuddy == null:
                    return "Missing target buddy";
                case AddBuddyRequest _:
                case RemoveBuddyRequest _:
                case BlockBuddyRequest _:
                case BuddyMessageRequest _:
                case SetBuddyVariablesRequest _:
                    return buddyManager.Inited ? null : "BuddyList is not inited. Please send an InitBuddyRequest first";
            }
            return null;
        }

        // Handles the events queued so far; those queued meanwhile wait for the next call. When a
        // listener throws, the exception goes on to the caller and the rest stay queued.
        public void ProcessEvents()
        {
            BaseEvent[] batch;
            lock (queue)
            {
                batch = queue.ToArray();
                queue.Clear();
            }
            for (int i = 0; i < batch.Length; i++)
            {
                try
                {
                    Handle(batch[i]);
                }
                catch
                {
                    lock (queue)
                    {
                        queue.InsertRange(0, new ArraySegment<BaseEvent>(batch, i + 1, batch.Length - i - 1));
                    }
                    throw;
                }
            }
        }

        // An event from the session or the logger.
        internal void Receive(BaseEvent evt)
        {
            if (ThreadSafeMode)
            {
                lock (queue)
                {
                    queue.Add(evt);
                }
                return;
            }
            Handle(evt);
        }

        private void Handle(BaseEvent evt)
        {
            if (evt is LoggerEvent logEvent)
            {
                log.Dispatch(logEvent);
                return;
            }
            Apply(evt);
            EventListenerDelegate d;
            lock (listeners)
            {
                listeners.TryGetValue(evt.Type, out d);
            }
            if (d != null)
            {
                d(evt);
            }
        }

        private void Apply(BaseEvent evt)
        {
            IDictionary p = evt.Params;
            Room room = p["room"] as Room;
            User user = p["user"] as User;
            Buddy buddy = p["buddy"] as Buddy;
            switch (evt.Type)
            {
                case SFSEvent.CONNECTION:
                    connecting = false;
                    break;
                case SFSEvent.CONNECTION_LOST:
                    connecting = false;
                    ClearState();
                    break;
                case SFSEvent.LOGIN:
                    mySelf = user;
                    break;
                case SFSEvent.LOGOUT:
                    ClearState();
                    break;
                // SFS2X also records the room as LastJoinedRoom on this event, while this stub
                // only sets the joined flag and the manager entry.
                case SFSEvent.ROOM_JOIN:
                    room.IsJoined = true;
                    roomManager.AddRoom(room);
                    break;
                case SFSEvent.ROOM_ADD:
                    roomManager.AddRoom(room);
                    break;
                case SFSEvent.ROOM_REMOVE:
                    roomManager.RemoveRoom(room);
                    break;
                case SFSEvent.USER_ENTER_ROOM:
                case SFSEvent.USER_EXIT_ROOM:
                    Room local = roomManager.GetRoomByName(room.Name);
                    if (local == null)
                    {
                        break;
                    }
                    p["room"] = local;
                    if (evt.Type == SFSEvent.USER_ENTER_ROOM)
                    {
                        local.AddUser(user);
                        break;
                    }
                    local.RemoveUser(user);
                    if (user.IsItMe || (mySelf != null && user.Name == mySelf.Name))
                    {
                        local.IsJoined = false;
                        roomManager.RemoveRoom(local);
                    }
                    break;
                case SFSBuddyEvent.BUDDY_LIST_INIT:
                    buddyManager.Init(p["buddyList"] as List<Buddy>, p["myVariables"] as List<BuddyVariable>);
                    break;
                case SFSBuddyEvent.BUDDY_ADD:
                    buddyManager.AddBuddy(buddy);
                    break;
                case SFSBuddyEvent.BUDDY_REMOVE:
                    buddyManager.RemoveBuddy(buddy.Name);
                    break;
                case SFSBuddyEvent.BUDDY_BLOCK:
                case SFSBuddyEvent.BUDDY_ONLINE_STATE_UPDATE:
                case SFSBuddyEvent.BUDDY_VARIABLES_UPDATE:
                    UpdateBuddy(evt, buddy);
                    break;
            }
        }

        // Carries the event's news into the list's buddy (or MySelf's variables when isItMe),
        // and makes the event name the list's buddy.
        private void UpdateBuddy(BaseEvent evt, Buddy buddy)
        {
            List<string> changed = evt.Params["changedVars"] as List<string> ?? new List<string>();
            if (evt.Params["isItMe"] is bool isItMe && isItMe)
            {
                if (evt.Type == SFSBuddyEvent.BUDDY_VARIABLES_UPDATE)
                {
                    foreach (string name in changed)
                    {
                        buddyManager.SetMyVariable(name, buddy == null ? null : buddy.GetVariable(name));
                    }
                }
                return;
            }
            Buddy listed = buddy == null ? null : buddyManager.GetBuddyByName(buddy.Name);
            if (listed == null || listed == buddy)
            {
                return;
            }
            switch (evt.Type)
            {
                case SFSBuddyEvent.BUDDY_BLOCK:
                    listed.IsBlocked = buddy.IsBlocked;
                    break;
                case SFSBuddyEvent.BUDDY_ONLINE_STATE_UPDATE:
                    listed.IsOnline = buddy.IsOnline;
                    break;
                default:
                    foreach (string name in changed)
                    {
                        listed.SetVariable(buddy.GetVariable(name) ?? new SFSBuddyVariable(name, null));
                    }
                    break;
            }
            evt.Params["buddy"] = listed;
        }

        private void ClearState()
        {
            mySelf = null;
            roomManager.Clear();
            buddyManager.Clear();
        }
    }
}

/*
 * Owns the single SmartFox client: it creates and configures the client, registers listeners that
 * send connection, login, room, extension and buddy events on to Wrapper.Instance, and offers send
 * methods for login, rooms, buddies and extension commands. Because the client runs in thread-safe
 * mode, listeners only run when FixedUpdate calls ProcessEvents, so that method has to be driven
 * every tick. Extension requests that cannot be sent yet are held in two queues, and
 * ProcessGUIDRequest drains them one request per call. A System.Threading timer, started when a
 * connection is made, sends a keep-alive command every 20 seconds.
 */
using Engine.Wrapper;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Logging;
using Sfs2X.Requests;
using Sfs2X.Requests.Buddylist;
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public class NetworkEngine
{
	/// <summary>
	/// Set to 0 by each keep-alive tick; the tick runs on a timer thread, not the thread that calls
	/// FixedUpdate.
	/// </summary>
	public float TimeAfterLastKeep;

	/// <summary>
	/// Backing field for Instance; created on first access.
	/// </summary>
	private static NetworkEngine m_networkEngine;

	/// <summary>
	/// True after a CONNECTION_RETRY event until the next CONNECTION, CONNECTION_LOST or
	/// CONNECTION_RESUME. While it is true, both extension send methods queue instead of sending.
	/// </summary>
	protected bool m_bIsHRC;

	protected SmartFox m_sfx;

	protected Timer m_timerKeepAlive;

	/// <summary>
	/// Requests from SendExtentionRequest that were held back while the link was not ready; their
	/// room field is null.
	/// </summary>
	protected Queue<GuidRequest> m_guidRequestQueue = new Queue<GuidRequest>();

	/// <summary>
	/// Requests from SendExtentionRequestRoomed that were held back. Every entry has a non-null
	/// room, because those enqueue calls come after the room == null return.
	/// </summary>
	protected Queue<GuidRequest> m_guidRequestRoomQueue = new Queue<GuidRequest>();

	/// <summary>
	/// Callbacks that SendExtentionRequestRoomed invokes with the room name when the target room is
	/// not in the RoomManager. Logout empties this list.
	/// </summary>
	protected List<CallbackWrapper.DelStr> m_callback_noroom = new List<CallbackWrapper.DelStr>();

	public static NetworkEngine Instance
	{
		get
		{
			// The constructor runs SmartFoxInit, so SFServer is non-null once Instance has been
			// read.
			if (m_networkEngine == null)
			{
				m_networkEngine = new NetworkEngine();
			}
			return m_networkEngine;
		}
	}

	public bool IsHRC => m_bIsHRC;

	public SmartFox SFServer => m_sfx;

	private NetworkEngine()
	{
		SmartFoxInit();
	}

	/// <summary>
	/// Replaces the client and registers every listener; calling it again discards the previous
	/// client and its listeners.
	/// </summary>
	public void SmartFoxInit()
	{
		Debug.Log((object)("SmartFoxInit()"));
		// The old client is stripped of listeners and disconnected before it is replaced, so its
		// handlers no longer react to events. Any exception is logged and swallowed, and the new
		// client is still built.
		if (SFServer != null)
		{
			try
			{
				SFServer.RemoveAllEventListeners();
				SFServer.Disconnect();
			}
			catch
			{
				Debug.LogError((object)("SFServer.Disconnect() error"));
			}
		}
		m_sfx = new SmartFox();
		m_bIsHRC = false;
		// In thread-safe mode SmartFox queues incoming events, and they are dispatched only from
		// ProcessEvents in FixedUpdate.
		m_sfx.ThreadSafeMode = true;
		m_sfx.UseBlueBox = false;
		m_sfx.AddEventListener(SFSEvent.CONNECTION, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.ADMIN_MESSAGE:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
			m_bIsHRC = false;
			OnConnection(b);
		});
		m_sfx.AddEventListener(SFSEvent.CONNECTION_LOST, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.ADMIN_MESSAGE:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
			m_bIsHRC = false;
			OnConnectionLost(b);
		});
		m_sfx.AddEventListener(SFSEvent.CONNECTION_RETRY, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=white>SmartFox.Connection.Retry:</color> " + (string)b.Params["message"]));
			}
			// A retry means the socket dropped and the client is reconnecting; setting the flag
			// makes new extension sends wait in the queues.
			m_bIsHRC = true;
		});
		m_sfx.AddEventListener(SFSEvent.CONNECTION_RESUME, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=white>SmartFox.Connection.Resume:</color> " + (string)b.Params["message"]));
			}
			m_bIsHRC = false;
		});
		m_sfx.AddLogListener(LogLevel.DEBUG, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=yellow>SmartFox.Debug:</color> " + (string)b.Params["message"]));
			}
		});
		m_sfx.AddLogListener(LogLevel.INFO, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=gray>SmartFox.Info:</color> " + (string)b.Params["message"]));
			}
		});
		m_sfx.AddLogListener(LogLevel.WARN, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=blue>SmartFox.Warning:</color> " + (string)b.Params["message"]));
			}
		});
		m_sfx.AddLogListener(LogLevel.ERROR, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=red>SmartFox.Error:</color> " + (string)b.Params["message"]));
			}
		});
		m_sfx.AddEventListener(SFSEvent.LOGIN, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.LOGIN:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
			OnLogin(b);
		});
		m_sfx.AddEventListener(SFSEvent.LOGIN_ERROR, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.LOGIN_ERROR:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
			OnLoginError(b);
		});
		m_sfx.AddEventListener(SFSEvent.LOGOUT, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.LOGOUT:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
			OnLogout(b);
		});
		m_sfx.AddEventListener(SFSEvent.EXTENSION_RESPONSE, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.EXTENSION_RESPONSE:</color>" + ((b != null) ? "b!=null" : "b==null")));
				// In debug mode this reads Params["cmd"] and casts it to string, on top of the
				// null-check log above.
				Debug.Log((object)("Param.: " + b.Params.Keys.Count + ", cmd = " + b.Params["cmd"].GetType() + "/" + (string)b.Params["cmd"]));
			}
			OnExtensionResponse(b);
		});
		m_sfx.AddEventListener(SFSEvent.ROOM_CREATION_ERROR, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.ROOM_CREATION_ERROR:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
			OnRoomCreationError(b);
		});
		m_sfx.AddEventListener(SFSEvent.ROOM_JOIN_ERROR, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.ROOM_JOIN_ERROR:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
			OnJoinError(b);
		});
		// These two handlers are registered directly, without the debug log wrapper used for most
		// events.
		m_sfx.AddEventListener(SFSEvent.USER_ENTER_ROOM, OnUserEnterRoom);
		m_sfx.AddEventListener(SFSEvent.USER_EXIT_ROOM, OnUserExitRoom);
		m_sfx.AddEventListener(SFSEvent.ROOM_VARIABLES_UPDATE, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=red>SmartFox.VariableUpdate:</color> " + (string)b.Params["message"]));
			}
		});
		m_sfx.AddEventListener(SFSEvent.ROOM_REMOVE, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=red>SmartFox.RoomRemove:</color> Event: " + ((b != null) ? "b!=null" : "b=null") + " - " + ((b != null) ? b.Params["room"] : null)));
			}
		});
		m_sfx.AddEventListener(SFSEvent.MODERATOR_MESSAGE, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=red>SmartFox.MODERATOR_MESSAGE:</color> " + (string)b.Params["message"]));
			}
			OnModerateMessage(b);
		});
		m_sfx.AddEventListener(SFSBuddyEvent.BUDDY_ERROR, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.BUDDY_ERROR:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
			OnBuddyError(b);
		});
		m_sfx.AddEventListener(SFSBuddyEvent.BUDDY_LIST_INIT, OnBuddyListInit);
		m_sfx.AddEventListener(SFSBuddyEvent.BUDDY_ADD, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.BUDDY_ADD:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
			OnBuddyAdd(b);
		});
		m_sfx.AddEventListener(SFSBuddyEvent.BUDDY_REMOVE, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.BUDDY_REMOVE:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
			OnBuddyRemove(b);
		});
		m_sfx.AddEventListener(SFSBuddyEvent.BUDDY_BLOCK, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.BUDDY_BLOCK:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
			OnBuddyBlock(b);
		});
		m_sfx.AddEventListener(SFSBuddyEvent.BUDDY_ONLINE_STATE_UPDATE, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.BUDDY_ONLINE_STATE_UPDATE:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
			OnBuddyOnlineUpdate(b);
		});
		m_sfx.AddEventListener(SFSBuddyEvent.BUDDY_VARIABLES_UPDATE, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.BUDDY_VARIABLES_UPDATE:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
			OnBuddyVarUpdate(b);
		});
		m_sfx.AddEventListener(SFSBuddyEvent.BUDDY_MESSAGE, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.BUDDY_MESSAGE:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
			OnBuddyMessage(b);
		});
		// A second listener for the same event type as the one above. SmartFox keeps both, so each
		// online-state update reaches both OnBuddyOnlineUpdate and OnBuddyOnlineStateUpdate.
		m_sfx.AddEventListener(SFSBuddyEvent.BUDDY_ONLINE_STATE_UPDATE, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.BUDDY_ONLINE_STATE_UPDATE:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
			OnBuddyOnlineStateUpdate(b);
		});
		// From here on, the listeners only log while SmartFoxDebug is on and do nothing else.
		m_sfx.AddEventListener(SFSEvent.ADMIN_MESSAGE, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.ADMIN_MESSAGE:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
		});
		m_sfx.AddEventListener(SFSEvent.CONFIG_LOAD_FAILURE, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.CONFIG_LOAD_FAILURE:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
		});
		m_sfx.AddEventListener(SFSEvent.CONFIG_LOAD_SUCCESS, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.CONFIG_LOAD_SUCCESS:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
		});
		m_sfx.AddEventListener(SFSEvent.CONNECTION_ATTEMPT_HTTP, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.CONNECTION_ATTEMPT_HTTP:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
		});
		m_sfx.AddEventListener(SFSEvent.HANDSHAKE, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.HANDSHAKE:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
		});
		m_sfx.AddEventListener(SFSEvent.INVITATION, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.INVITATION:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
		});
		m_sfx.AddEventListener(SFSEvent.INVITATION_REPLY, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.INVITATION_REPLY:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
		});
		m_sfx.AddEventListener(SFSEvent.INVITATION_REPLY_ERROR, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.INVITATION_REPLY_ERROR:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
		});
		// MODERATOR_MESSAGE already has a listener above, so both run for each moderator message.
		m_sfx.AddEventListener(SFSEvent.MODERATOR_MESSAGE, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.MODERATOR_MESSAGE:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
		});
		m_sfx.AddEventListener(SFSEvent.OBJECT_MESSAGE, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.OBJECT_MESSAGE:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
		});
		m_sfx.AddEventListener(SFSEvent.PING_PONG, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.PING_PONG:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
		});
		m_sfx.AddEventListener(SFSEvent.PLAYER_TO_SPECTATOR, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.PLAYER_TO_SPECTATOR:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
		});
		m_sfx.AddEventListener(SFSEvent.PLAYER_TO_SPECTATOR_ERROR, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.PLAYER_TO_SPECTATOR_ERROR:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
		});
		m_sfx.AddEventListener(SFSEvent.PRIVATE_MESSAGE, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.PRIVATE_MESSAGE:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
		});
		m_sfx.AddEventListener(SFSEvent.PUBLIC_MESSAGE, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.PUBLIC_MESSAGE:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
		});
		m_sfx.AddEventListener(SFSEvent.ROOM_CAPACITY_CHANGE, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.ROOM_CAPACITY_CHANGE:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
		});
		m_sfx.AddEventListener(SFSEvent.ROOM_CAPACITY_CHANGE_ERROR, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.ROOM_CAPACITY_CHANGE_ERROR:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
		});
		m_sfx.AddEventListener(SFSEvent.ROOM_FIND_RESULT, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.ROOM_FIND_RESULT:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
		});
		m_sfx.AddEventListener(SFSEvent.ROOM_GROUP_SUBSCRIBE, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.ROOM_GROUP_SUBSCRIBE:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
		});
		m_sfx.AddEventListener(SFSEvent.ROOM_GROUP_SUBSCRIBE_ERROR, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.ROOM_GROUP_SUBSCRIBE_ERROR:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
		});
		m_sfx.AddEventListener(SFSEvent.ROOM_GROUP_UNSUBSCRIBE, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.ROOM_GROUP_UNSUBSCRIBE:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
		});
		m_sfx.AddEventListener(SFSEvent.ROOM_GROUP_UNSUBSCRIBE_ERROR, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.ROOM_GROUP_UNSUBSCRIBE_ERROR:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
		});
		m_sfx.AddEventListener(SFSEvent.ROOM_NAME_CHANGE, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.ROOM_NAME_CHANGE:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
		});
		m_sfx.AddEventListener(SFSEvent.ROOM_NAME_CHANGE_ERROR, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.ROOM_NAME_CHANGE_ERROR:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
		});
		m_sfx.AddEventListener(SFSEvent.SOCKET_ERROR, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.SOCKET_ERROR:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
		});
		m_sfx.AddEventListener(SFSEvent.SPECTATOR_TO_PLAYER, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.SPECTATOR_TO_PLAYER:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
		});
		m_sfx.AddEventListener(SFSEvent.SPECTATOR_TO_PLAYER_ERROR, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.SPECTATOR_TO_PLAYER_ERROR:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
		});
		m_sfx.AddEventListener(SFSEvent.UDP_INIT, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.UDP_INIT:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
		});
		m_sfx.AddEventListener(SFSEvent.USER_COUNT_CHANGE, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.USER_COUNT_CHANGE:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
		});
		m_sfx.AddEventListener(SFSEvent.USER_FIND_RESULT, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.USER_FIND_RESULT:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
		});
		m_sfx.AddEventListener(SFSEvent.USER_VARIABLES_UPDATE, delegate(BaseEvent b)
		{
			if (StartGame.Instance.SmartFoxDebug)
			{
				Debug.LogWarning((object)("<color=green>SmartFox.USER_VARIABLES_UPDATE:</color>" + ((b != null) ? "b!=null" : "b==null")));
			}
		});
	}

	/// <summary>
	/// Dispatches the events the thread-safe client has queued, on the calling thread. If this is
	/// not called, no handler in this class runs.
	/// </summary>
	public void FixedUpdate()
	{
		if (SFServer != null)
		{
			SFServer.ProcessEvents();
		}
	}

	public void Connect(string serverAdress, int serverPort)
	{
		// The Windows web player must fetch the socket policy from the host and port before it may
		// open the socket.
		if (Application.platform == RuntimePlatform.WindowsWebPlayer)
		{
			Security.PrefetchSocketPolicy(serverAdress, serverPort);
		}
		Debug.Log((object)("connect physically sent"));
		SFServer.Connect(serverAdress, serverPort);
	}

	protected void OnConnection(BaseEvent evt)
	{
		Wrapper.Instance.OnConnection(evt);
		// Called on every CONNECTION event; StartKeepAlive does nothing while a timer already
		// exists, so a reconnect keeps the existing timer.
		StartKeepAlive();
	}

	protected void OnConnectionLost(BaseEvent evt)
	{
		Debug.LogError((object)("Connection to SmartFoxServer lost: " + (string)evt.Params["reason"]));
		NGUI_CreatePopup.CloseOpenedPopup();
		ManagerConnection.ClosePopup();
		// Popups are closed and the Wrapper's non-guid queue is cleared on every loss, whatever
		// the reason.
		if (Wrapper.Instance != null)
		{
			Wrapper.Instance.ClearNonGuidQueue();
		}
		string a = (string)evt.Params["reason"];
		// A "manual" reason ends here, after the cleanup, so a deliberate disconnect never reaches
		// Wrapper.OnLostConnection.
		if (a != null && a == "manual")
		{
			return;
		}
		Wrapper.Instance.OnLostConnection(evt);
	}

	public void Login(string userName, string password, string zone)
	{
		SFServer.Send(new LoginRequest(userName, password, zone));
	}

	public void Login(string userName, string password, string zone, SFSObject obj)
	{
		SFServer.Send(new LoginRequest(userName, password, zone, obj));
	}

	protected void OnLogin(BaseEvent evt)
	{
		Debug.Log((object)("ne.OnLogin"));
		Wrapper.Instance.OnLogin(evt);
	}

	protected void OnLoginError(BaseEvent evt)
	{
		Debug.LogError((object)("ne.OnLoginError"));
		Wrapper.Instance.OnLoginError(evt);
	}

	public void Logout()
	{
		// The no-room callbacks are dropped before logging out, so they do not carry over into a
		// later session.
		m_callback_noroom.Clear();
		SFServer.Send(new LogoutRequest());
	}

	protected void OnLogout(BaseEvent evt)
	{
		Wrapper.Instance.OnLogout(evt);
	}

	protected void OnRoomCreationError(BaseEvent evt)
	{
		Wrapper.Instance.OnRoomCreationError(evt);
	}

	protected void OnJoinError(BaseEvent evt)
	{
		Wrapper.Instance.OnJoinError(evt);
	}

	public void LeaveRoom(Room room)
	{
		Debug.Log((object)("NE.LeaveRoom.1." + room + " - " + room.Name));
		SFServer.Send(new LeaveRoomRequest(room));
		Debug.Log((object)("NE.LeaveRoom.2." + room + " - " + room.Name));
	}

	protected void OnUserEnterRoom(BaseEvent evt)
	{
		Debug.Log((object)("NE.OnUserEnterRoom.1." + evt));
		Wrapper.Instance.OnUserEnterRoom(evt);
		Debug.Log((object)("NE.OnUserEnterRoom.2." + evt));
	}

	protected void OnUserExitRoom(BaseEvent evt)
	{
		Debug.Log((object)("NE.OnUserExitRoom.1." + evt));
		Wrapper.Instance.OnUserExitRoom(evt);
		Debug.Log((object)("NE.OnUserExitRoom.2." + evt));
	}

	/// <summary>
	/// Sends at most one queued request per call, and takes from the room queue only when the plain
	/// queue is empty. The request goes back through the normal send method, so if the link is
	/// still not ready it is queued again at the back. Example: plain queue [A, B] while
	/// disconnected; A is dequeued and re-enqueued, giving [B, A].
	/// </summary>
	public void ProcessGUIDRequest()
	{
		if (m_guidRequestQueue.Count != 0)
		{
			GuidRequest guidRequest = m_guidRequestQueue.Dequeue();
			Debug.Log((object)("ProcessGUIDRequest.1: " + m_guidRequestQueue.Count + "/" + m_guidRequestRoomQueue.Count + ": " + guidRequest.cmd));
			SendExtentionRequest(guidRequest.cmd, guidRequest.sfsobj);
			return;
		}
		if (m_guidRequestRoomQueue.Count != 0)
		{
			GuidRequest guidRequest2 = m_guidRequestRoomQueue.Dequeue();
			Debug.Log((object)("ProcessGUIDRequest.2: " + m_guidRequestQueue.Count + "/" + m_guidRequestRoomQueue.Count + ": " + guidRequest2.cmd + ", " + guidRequest2.room));
			SendExtentionRequestRoomed(guidRequest2.cmd, guidRequest2.room, guidRequest2.sfsobj);
		}
	}

	/// <summary>
	/// Rebuilds the room queue in its original order, leaving out every request whose room name
	/// equals roomName. Example: [r1:x, r2:y, r1:z] with "r1" becomes [r2:y].
	/// </summary>
	public void RemoveRoomRequests(string roomName)
	{
		Queue<GuidRequest> queue = new Queue<GuidRequest>();
		while (m_guidRequestRoomQueue.Count != 0)
		{
			GuidRequest guidRequest = m_guidRequestRoomQueue.Dequeue();
			if (guidRequest.room.Name != roomName)
			{
				queue.Enqueue(guidRequest);
			}
		}
		m_guidRequestRoomQueue = queue;
	}

	/// <summary>
	/// Sends cmd as a zone-level extension request, or queues it when the client is disconnected,
	/// not logged in, or reconnecting.
	/// </summary>
	public void SendExtentionRequest(string cmd, SFSObject sfsObject)
	{
		Debug.Log((object)("SendExtentionRequest.Start - connected = " + SFServer.IsConnected + ", logged = " + Wrapper.Instance.LOGGED + ", IsHRC = " + IsHRC));
		Debug.Log((object)("SendExtentionRequest.Data: " + cmd + ", " + sfsObject.GetDump()));
		if (sfsObject.ContainsKey("guid"))
		{
			CallbackWrapper callbackWrapper = Wrapper.Instance.MAP_CALLBACKS[sfsObject.GetUtfString("guid")];
		}
		if (!SFServer.IsConnected || !Wrapper.Instance.LOGGED || IsHRC)
		{
			m_guidRequestQueue.Enqueue(new GuidRequest(cmd, sfsObject));
			return;
		}
		// The callback's time is stamped only at the moment of sending, so a request that was
		// queued gets its time when ProcessGUIDRequest finally sends it.
		if (sfsObject.ContainsKey("guid"))
		{
			Wrapper.Instance.MAP_CALLBACKS[sfsObject.GetUtfString("guid")].time = DateTime.Now;
		}
		SFServer.Send(new ExtensionRequest(cmd, sfsObject));
		Debug.Log((object)("SendExtentionRequest.End"));
	}

	/// <summary>
	/// Sends cmd to the extension of a specific room. All exceptions are caught and only their
	/// stack trace is logged, so callers never see a failure.
	/// </summary>
	public void SendExtentionRequestRoomed(string cmd, Room room, SFSObject sfsObject)
	{
		Debug.Log((object)("SendExtentionRequestRoomed.Start - connected = " + SFServer.IsConnected + ", logged = " + Wrapper.Instance.LOGGED + ", IsHRC = " + IsHRC));
		// Unlike SendExtentionRequest, a request made while not logged in is dropped here, not
		// queued.
		if (!Wrapper.Instance.LOGGED)
		{
			return;
		}
		try
		{
			if (room == null)
			{
				Debug.LogError((object)("tried to send to NULL room"));
			}
			else
			{
				Debug.Log((object)("SendExtentionRequestRoomed - room = " + room.Name));
			}
		}
		catch (Exception ex)
		{
			Debug.Log((object)ex.StackTrace);
		}
		try
		{
			Debug.Log((object)("SendExtentionRequestRoomed - try start"));
			if (sfsObject.ContainsKey("guid"))
			{
				CallbackWrapper callbackWrapper = Wrapper.Instance.MAP_CALLBACKS[sfsObject.GetUtfString("guid")];
			}
			if (room == null)
			{
				Debug.LogError((object)("SendExtentionRequestRoomed - room == null"));
				return;
			}
			// Only the existence check (flag2) affects what happens; the joined flag is just
			// logged.
			bool flag = SFServer.JoinedRooms.Contains(room);
			bool flag2 = SFServer.RoomManager.ContainsRoom(room.Name);
			Debug.Log((object)("isJoinded: " + flag));
			Debug.Log((object)("isRoomExist: " + flag2));
			if (!flag2)
			{
				Debug.LogError((object)("SendExtentionRequestRoomed - NO Room to Join"));
			}
			if (!SFServer.IsConnected || !Wrapper.Instance.LOGGED || IsHRC)
			{
				m_guidRequestRoomQueue.Enqueue(new GuidRequest(cmd, room, sfsObject));
				return;
			}
			// The room is not known to the RoomManager: every registered callback is told its name
			// and the request is queued. Each later ProcessGUIDRequest that picks it up repeats
			// this until the room appears or RemoveRoomRequests drops it.
			if (!flag2)
			{
				foreach (CallbackWrapper.DelStr item in m_callback_noroom)
				{
					item(new ErrorWrapper(), room.Name);
				}
				m_guidRequestRoomQueue.Enqueue(new GuidRequest(cmd, room, sfsObject));
				return;
			}
			if (sfsObject.ContainsKey("guid"))
			{
				Wrapper.Instance.MAP_CALLBACKS[sfsObject.GetUtfString("guid")].time = DateTime.Now;
			}
			// Writes the command name into the caller's SFSObject, so the payload carries it as
			// well as the request's cmd.
			sfsObject.PutUtfString("command", cmd);
			ExtensionRequest extensionRequest = new ExtensionRequest(cmd, sfsObject, room);
			SFServer.Send(extensionRequest);
			Debug.Log((object)cmd);
			Debug.Log((object)("SendExtentionRequestRoomed.End " + ((object)cmd).GetType() + "/" + cmd.Length + " - " + extensionRequest));
		}
		catch (Exception ex2)
		{
			Debug.Log((object)ex2.StackTrace);
		}
	}

	public void AddEventNoRoomToSend(CallbackWrapper.DelStr callback)
	{
		DelegateManager.AddDelegate(m_callback_noroom, callback);
	}

	private void OnExtensionResponse(BaseEvent evt)
	{
		Wrapper.Instance.OnExtensionResponse(evt);
	}

	protected void OnBuddyError(BaseEvent evt)
	{
		Wrapper.Instance.OnBuddyError(evt);
	}

	/// <summary>
	/// The server's reply arrives as BUDDY_LIST_INIT and is handled by OnBuddyListInit.
	/// </summary>
	public void BuddyListInit()
	{
		InitBuddyListRequest request = new InitBuddyListRequest();
		SFServer.Send(request);
	}

	/// <summary>
	/// Exceptions from the Wrapper are caught and logged, so they do not escape the event dispatch
	/// in ProcessEvents.
	/// </summary>
	protected void OnBuddyListInit(BaseEvent evt)
	{
		try
		{
			Debug.Log((object)("OnBuddyListInit.ne"));
			Wrapper.Instance.OnBuddyListInit(evt);
		}
		catch (Exception ex)
		{
			Debug.Log((object)ex.StackTrace);
		}
	}

	public void BuddyAdd(string buddyName)
	{
		SFServer.Send(new AddBuddyRequest(buddyName));
	}

	protected void OnBuddyAdd(BaseEvent evt)
	{
		Wrapper.Instance.OnBuddyAdd(evt);
	}

	public void BuddyRemove(string buddyName)
	{
		SFServer.Send(new RemoveBuddyRequest(buddyName));
	}

	protected void OnBuddyRemove(BaseEvent evt)
	{
		Wrapper.Instance.OnBuddyRemove(evt);
	}

	public void BuddyBlock(string buddyName, bool bBlock)
	{
		SFServer.Send(new BlockBuddyRequest(buddyName, bBlock));
	}

	protected void OnBuddyBlock(BaseEvent evt)
	{
		Wrapper.Instance.OnBuddyBlock(evt);
	}

	protected void OnBuddyOnlineUpdate(BaseEvent evt)
	{
		Wrapper.Instance.OnBuddyOnlineUpdate(evt);
	}

	protected void OnBuddyVarUpdate(BaseEvent evt)
	{
		Debug.Log((object)("OnBuddyVarUpdate.1"));
		Wrapper.Instance.OnBuddyVarUpdate(evt);
		Debug.Log((object)("OnBuddyVarUpdate.2"));
	}

	/// <summary>
	/// The message text is sent with a "#" in front of it.
	/// </summary>
	public void BuddyMessage(string message, Buddy targetBuddy, ISFSObject data)
	{
		SFServer.Send(new BuddyMessageRequest("#" + message, targetBuddy, data));
	}

	protected void OnBuddyMessage(BaseEvent evt)
	{
		Wrapper.Instance.OnBuddyMessage(evt);
	}

	protected void OnBuddyOnlineStateUpdate(BaseEvent evt)
	{
		Wrapper.Instance.OnBuddyOnlineStateUpdate(evt);
	}

	/// <summary>
	/// Only logs the moderator's message; nothing else is done.
	/// </summary>
	protected void OnModerateMessage(BaseEvent evt)
	{
		Debug.LogError((object)("IM KICKED " + (string)evt.Params["message"]));
	}

	/// <summary>
	/// Timer callback, run on a thread-pool thread every period; stateInfo is not read.
	/// </summary>
	protected void KeepAliveSignal(object stateInfo)
	{
		SendKeepAlive();
		TimeAfterLastKeep = 0f;
	}

	/// <summary>
	/// Does nothing beyond the log line when the client is missing or not connected, so ticks
	/// during an outage are skipped.
	/// </summary>
	public void SendKeepAlive()
	{
		Debug.LogDevice((object)("keepalive " + DateTime.Now));
		if (SFServer != null && SFServer.IsConnected)
		{
			SFServer.Send(new ExtensionRequest("user.keepalive", SFSObject.NewInstance()));
		}
	}

	/// <summary>
	/// Shutdown order: stop the timer, send a logout, remove listeners, then disconnect. Because
	/// listeners are gone first, the disconnect does not run OnConnectionLost. Any exception is
	/// logged and the remaining steps are skipped.
	/// </summary>
	public void OnDestroy()
	{
		try
		{
			Debug.Log((object)("NetworkEngine.cs : OnDestroy()"));
			StopKeepAlive();
			Logout();
			SFServer.RemoveAllEventListeners();
			SFServer.Disconnect();
			// Marks the "ofc.only.first.connect" preference with -1 and writes it to disk.
			PlayerPrefs.SetInt("ofc.only.first.connect", -1);
			PlayerPrefs.Save();
		}
		catch
		{
			Debug.LogError((object)("exception: seems can not disconnect due to unity-iOS wierd behaviour"));
		}
	}

	/// <summary>
	/// Creates the timer only if none exists. It first fires about 1000 ms after creation and then
	/// every 20000 ms.
	/// </summary>
	public void StartKeepAlive()
	{
		if (m_timerKeepAlive == null)
		{
			TimerCallback timerCallback = KeepAliveSignal;
			m_timerKeepAlive = new Timer(timerCallback, new AutoResetEvent(initialState: false), 1000, 20000);
		}
	}

	/// <summary>
	/// Disposes the timer and clears the field, so a later StartKeepAlive creates a fresh timer.
	/// </summary>
	public void StopKeepAlive()
	{
		if (m_timerKeepAlive != null)
		{
			m_timerKeepAlive.Dispose();
			m_timerKeepAlive = null;
		}
	}

	/// <summary>
	/// One held-back extension request: the command, its payload, and for room requests the target
	/// room (null for plain ones).
	/// </summary>
	protected class GuidRequest
	{
		public string cmd;

		public SFSObject sfsobj;

		public Room room;

		public GuidRequest(string _cmd, SFSObject _sfsobj)
		{
			cmd = _cmd;
			sfsobj = _sfsobj;
			room = null;
		}

		public GuidRequest(string _cmd, Room _room, SFSObject _sfsobj)
		{
			cmd = _cmd;
			room = _room;
			sfsobj = _sfsobj;
		}
	}
}

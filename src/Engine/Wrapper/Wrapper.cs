/*
 * Bridges game and UI code with the SmartFox server through one lazily created instance reached by
 * Instance. Request methods that expect an answer register a CallbackWrapper under its GUID and
 * send that GUID with the extension request. OnExtensionResponse later dispatches the reply by its
 * cmd string to a *_Resp handler, which removes the callback with GetGUIDCallback and invokes it
 * with an ErrorWrapper and the parsed data. Server pushes that carry no GUID go instead to single
 * listener fields set by SetListener_* methods, or to delegate lists filled through
 * DelegateManager. Connect, login, logout and buddy add/remove/block are queued as NonGUIDRequest
 * items; each ProcessNonGUIDRequests call sends at most the head item, and the matching SmartFox
 * event handler dequeues it and fires its callback, so one such request is in flight at a time. A
 * lost connection clears that queue and rebuilds connect and login from values saved in
 * PlayerPrefs.
 */
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Entities;
using Sfs2X.Requests;
using System;
using System.Collections.Generic;
using System.Linq;
using OFC;
using PlayerPrefs = UnityEngine.PlayerPrefs;

namespace Engine.Wrapper
{
    public class Wrapper : IWrapper
    {
        /// <summary>
        /// Sent as the "market" field of the appstore block that Call_AddBank attaches when a
        /// purchase is given; nothing else in this class reads it.
        /// </summary>
        private const int MARKET_ID = 2;

        // ----------------------------------------------------------
        // ----------------------------------------------------------
        // ---------------------- BUDDIES ---------------------------
        // ----------------------------------------------------------
        // ----------------------------------------------------------

        protected CallbackWrapper.DelNoParam m_onBuddyInitCallback;
        /// <summary>
        /// Names passed to BuddyAdd whose add event has not yet been handled. OnBuddyAdd ignores
        /// add events for names missing from this list and removes a name once its event arrives;
        /// BuddyAdd skips names already present, so each pending name appears at most once.
        /// </summary>
        protected List<string> m_list_buddies2add;

        /// <summary>
        /// Single listener, replaced by each SetBuddyErrorListener call, that hears about every
        /// buddy error event in addition to the queued request's own callback.
        /// </summary>
        protected CallbackWrapper.DelNoParam m_callbackBuddyError;
        /// <summary>
        /// Set through SetBuddyOnlineUpdateListener; OnBuddyOnlineUpdate passes it a null buddy
        /// whenever the event concerns the local user.
        /// </summary>
        protected CallbackWrapper.DelBuddyBool m_callbackBuddyOnlineUpdate;
        /// <summary>
        /// Set through SetBuddyVarUpdateListener and fed the isItMe flag, the buddy and the changed
        /// variable names straight from the event parameters.
        /// </summary>
        protected CallbackWrapper.DelBoolBuddyListStr m_callbackBuddyVarUpdate;
        /// <summary>
        /// Set through SetBuddyOnlineStateUpdate; OnBuddyOnlineStateUpdate calls it after the
        /// cached profile's online flag has been brought up to date.
        /// </summary>
        protected CallbackWrapper.DelBuddy m_callbackBuddyOnlineStateUpdate;

        /// <summary>
        /// Multi-listener list filled by AddBuddyMessageEvent; OnBuddyMessage walks it for every
        /// buddy message not sent by the local user.
        /// </summary>
        protected List<CallbackWrapper.DelStrBuddyISFSObject> m_event_buddy_message;

        // Buddies
        public void OnBuddyError(BaseEvent evt)
        {
            // A buddy error notifies the global buddy error listener and also completes the head
            // of the non-GUID queue, because the failing operation is taken to be the request
            // currently in flight; both receive the same server code and message.
            if (m_callbackBuddyError != null)
                m_callbackBuddyError(new ErrorWrapper((short)evt.Params["errorCode"], (string)evt.Params["errorMessage"]));
            // Dequeuing clears the in-flight flag and send time, which lets ProcessNonGUIDRequests
            // send the next queued request on its next call.
            NonGUIDRequest ngr = DequeueNonGuid();
            if (ngr != null && ngr.CALLBACK != null)
                ((CallbackWrapper.DelNoParam)ngr.CALLBACK)(new ErrorWrapper((short)evt.Params["errorCode"], (string)evt.Params["errorMessage"]));
        }

        /// <summary>
        /// Runs on the buddy list init event and is also called directly with a null event by
        /// ProcessNonGUIDRequests when the buddy manager is already inited; the event argument is
        /// never read, so null is accepted.
        /// </summary>
        public void OnBuddyListInit(BaseEvent evt)
        {
            Debug.Log("OnBuddyListInit.wb");
            // Starts loading the user's own profile and every buddy profile into the cache;
            // GetAllProfiles returns at once if the cache already holds entries.
            GetAllProfiles();

            // The init listener is reported only after the bought-features request answers,
            // through _Resp_GetBought, so m_onBuddyInitCallback fires after that request completes
            // and carries its error rather than one from the buddy list.
            WrapperManager.Instance.STORE_MANAGER.GetBoughtFeatures(_Resp_GetBought);
        }

        /// <summary>
        /// Relays the bought-features request's error to the buddy init listener; the
        /// BoughtFeatures value itself is not used here.
        /// </summary>
        protected void _Resp_GetBought(ErrorWrapper error, BoughtFeatures bf)
        {
            if (m_onBuddyInitCallback != null)
                m_onBuddyInitCallback(error);
        }

        /// <summary>
        /// Replaces any earlier listener; only one buddy init listener is kept at a time.
        /// </summary>
        public void SetListenerOnBuddyListInit(CallbackWrapper.DelNoParam callback)
        {
            m_onBuddyInitCallback = callback;
        }

        /// <summary>
        /// Completion of a queued BuddyRemove: the head request is dequeued and its callback, cast
        /// to DelNoParam, is told of success.
        /// </summary>
        public void OnBuddyRemove(BaseEvent evt)
        {
            NonGUIDRequest ngr = DequeueNonGuid();
            if (ngr != null && ngr.CALLBACK != null)
                ((CallbackWrapper.DelNoParam)ngr.CALLBACK)(new ErrorWrapper());
        }

        /// <summary>
        /// Completion of a queued BuddyBlock, handled the same way as a removal, with the head
        /// request's DelNoParam callback told of success.
        /// </summary>
        public void OnBuddyBlock(BaseEvent evt)
        {
            NonGUIDRequest ngr = DequeueNonGuid();
            if (ngr != null && ngr.CALLBACK != null)
                ((CallbackWrapper.DelNoParam)ngr.CALLBACK)(new ErrorWrapper());
        }

        public void OnBuddyOnlineUpdate(BaseEvent evt)
        {
            // Nothing is read from the event when no listener is set, so a missing parameter
            // causes no error in that case.
            if (m_callbackBuddyOnlineUpdate != null)
            {
                // When the update concerns the local user the buddy argument is null, so listeners
                // must rely on the isItMe flag rather than on the buddy in that case.
                bool isItMe = (bool)evt.Params["isItMe"];
                m_callbackBuddyOnlineUpdate(new ErrorWrapper(), isItMe ? null : (Buddy)evt.Params["buddy"], isItMe);
            }
        }

        public void OnBuddyVarUpdate(BaseEvent evt)
        {
            // The event parameters are cast directly; a missing key or a value of another type
            // throws out of this handler.
            if (m_callbackBuddyVarUpdate != null)
                m_callbackBuddyVarUpdate(new ErrorWrapper(), (bool)evt.Params["isItMe"], (SFSBuddy)evt.Params["buddy"], (List<string>)evt.Params["changedVars"]);
        }

        public void OnBuddyOnlineStateUpdate(BaseEvent evt)
        {
            // Keeps the cached GreatProfile's online flag in step with the server before
            // notifying, so SortProfile sees fresh online state; buddies without a cached profile
            // are skipped, but the listener is still told.
            Buddy buddy = (Buddy)evt.Params["buddy"];
            if (buddy != null && Instance.PROFILES.ContainsKey(buddy.Name))
            {
                Instance.PROFILES[buddy.Name].isOnline = buddy.IsOnline;
            }

            if (m_callbackBuddyOnlineStateUpdate != null)
                m_callbackBuddyOnlineStateUpdate(new ErrorWrapper(), buddy);
        }

        /// <summary>
        /// Only logs an error and never invokes the callback, so a caller of this method never
        /// hears back.
        /// </summary>
        public void BuddyListInit(CallbackWrapper.DelNoParam callback)
        {
            Debug.LogError("BuddyListInit OBSOLETE!");
        }

        public void BuddyAdd(string buddyName, CallbackWrapper.DelBuddy callback)
        {
            // The add is queued, not sent; it goes out when ProcessNonGUIDRequests reaches it
            // while connected, logged in and with the buddy manager inited.
            NonGUIDRequest req = new NonGUIDRequest(NonGUIDRequest.ENonGuid.eBuddyAdd, callback);
            req.AddValue("buddyName", buddyName);
            m_queNonGUID.Enqueue(req);
            // Remembering the name lets OnBuddyAdd tell adds requested through this method from
            // other add events.
            if (!m_list_buddies2add.Contains(buddyName))
                m_list_buddies2add.Add(buddyName);
        }

        public void OnBuddyAdd(BaseEvent evt)
        {
            // Add events for names not requested through BuddyAdd return here and leave the queue
            // untouched.
            Buddy buddy = (Buddy)evt.Params["buddy"];
            if (!m_list_buddies2add.Contains(buddy.Name))
                return;

            // The name is dropped before the temporary check, so a temporary buddy is forgotten
            // without dequeuing its request.
            m_list_buddies2add.Remove(buddy.Name);
            // Only a permanent buddy completes the queued request, and its callback runs only
            // after the new profile has been fetched, inside the nested reply below.
            if (!buddy.IsTemp)
            {
                // Dequeued now, before the asynchronous profile fetch, so the queue can move on
                // while the fetch is pending; the request is captured by the closure for the
                // callback.
                NonGUIDRequest ngr = DequeueNonGuid();
                // Sends the new buddy a message whose data holds a short cmd of 0 with empty text;
                // SendBuddyMessage appends an underscore, so the text on the wire is "_".
                SFSObject data = SFSObject.NewInstance();
                data.PutShort("cmd", 0);
                SendBuddyMessage(string.Empty, buddy, data);

                // When the buddy's profile is already cached, nothing further runs, including the
                // dequeued request's callback.
                if (!m_dict_userprofile.ContainsKey(buddy.Name))
                {
                    // Fetches the short profile by name; the closure caches it under the name
                    // returned by the server, which is then used for every lookup in the closure.
                    Instance.GetUserProfileShort(buddy.Name, delegate(ErrorWrapper error, UserProfileShort profile)
                    {
                        m_dict_userprofile.Add(profile.name, new GreatProfile(profile));

                        // Avatar and user info are requested with empty callbacks, so those loads
                        // start here but their results are not used in this method.
                        m_dict_userprofile[profile.name].GetAvatar(delegate(ErrorWrapper errorA, UnityEngine.Texture2D texture)
                        {
                        });

                        m_dict_userprofile[profile.name].GetUserInfo(delegate(ErrorWrapper errorA, UserBuddyInfo userBuddyInfo)
                        {
                        }, false);

                        // Refreshes the buddies menu when it exists, passing the SmartFox buddy
                        // list rather than the profile cache.
                        if (BuddiesMenuSetup.Instance != null)
                        {
                            BuddiesMenuSetup.Instance.ShowBuddies(NetworkEngine.Instance.SFServer.BuddyManager.BuddyList);
                        }
                        // The callback is cast to DelBuddy, the type BuddyAdd queued, and receives
                        // the buddy from the original add event.
                        if (ngr != null && ngr.CALLBACK != null)
                            ((CallbackWrapper.DelBuddy)ngr.CALLBACK)(new ErrorWrapper(), buddy);
                    });
                }
            }
        }

        public void BuddyRemove(string buddyName, CallbackWrapper.DelNoParam callback)
        {
            // The removal is queued and the cached profile dropped at once, before the server
            // confirms it.
            NonGUIDRequest req = new NonGUIDRequest(NonGUIDRequest.ENonGuid.eBuddyRemove, callback);
            req.AddValue("buddyName", buddyName);
            m_queNonGUID.Enqueue(req);
            m_dict_userprofile.Remove(buddyName);
        }

        public void BuddyBlock(string buddyName, bool bBlock, CallbackWrapper.DelNoParam callback)
        {
            // The block flag is stored as the string "True" or "False" and parsed back with
            // GetValueBool when ProcessNonGUIDRequests sends the request.
            NonGUIDRequest req = new NonGUIDRequest(NonGUIDRequest.ENonGuid.eBuddyBlock, callback);
            req.AddValue("buddyName", buddyName);
            req.AddValue("bBlock", bBlock);
            m_queNonGUID.Enqueue(req);
        }

        public void SetBuddyErrorListener(CallbackWrapper.DelNoParam callback)
        {
            m_callbackBuddyError = callback;
        }

        public void SetBuddyOnlineUpdateListener(CallbackWrapper.DelBuddyBool callback)
        {
            m_callbackBuddyOnlineUpdate = callback;
        }

        public void SetBuddyVarUpdateListener(CallbackWrapper.DelBoolBuddyListStr callback)
        {
            m_callbackBuddyVarUpdate = callback;
        }

        public void SetBuddyOnlineStateUpdate(CallbackWrapper.DelBuddy callback)
        {
            m_callbackBuddyOnlineStateUpdate = callback;
        }

        /// <summary>
        /// Adds to the shared list rather than replacing a single field, so several parts of the UI
        /// can listen to buddy messages at once.
        /// </summary>
        public void AddBuddyMessageEvent(CallbackWrapper.DelStrBuddyISFSObject callback)
        {
            DelegateManager.AddDelegate(m_event_buddy_message, callback);
        }

        public void OnBuddyMessage(BaseEvent evt)
        {
            if (m_event_buddy_message == null)
                return;

            // Messages flagged isItMe, sent by the local user, are not forwarded to any listener.
            if (!(bool)evt.Params["isItMe"])
            {
                // Every listener receives the same event data in list order; an exception thrown
                // by one listener stops the remaining ones, since there is no per-callback guard.
                foreach (CallbackWrapper.DelStrBuddyISFSObject callback in m_event_buddy_message)
                {
                    callback(new ErrorWrapper(),
                        (string)evt.Params["message"],
                        (SFSBuddy)evt.Params["buddy"],
                        (SFSObject)evt.Params["data"]
                    );
                }
            }
        }

        public void SendBuddyMessage(string message, Buddy targetBuddy, ISFSObject data)
        {
            // An underscore is always appended to the text, so an empty message is sent as "_" and
            // "hi" as "hi_".
            NetworkEngine.Instance.BuddyMessage(message + '_', targetBuddy, data);
        }

        /// <summary>
        /// Profile cache keyed by user name, filled by GetAllProfiles and OnBuddyAdd, trimmed by
        /// BuddyRemove and cleared by OnLogout; PROFILES returns this live dictionary, so callers
        /// see later changes.
        /// </summary>
        protected Dictionary<string, GreatProfile> m_dict_userprofile;
        public Dictionary<string, GreatProfile> PROFILES
        {
            get
            {
                return m_dict_userprofile;
            }
        }

        /// <summary>
        /// Single profile-loading listener: GetAllProfiles calls it with false when a load starts
        /// and with true once the counted buddy user-info replies have all succeeded.
        /// </summary>
        protected CallbackWrapper.DelBool m_callback_profileupdate;

        protected void GetAllProfiles()
        {
            // Loads run only into an empty cache, so a second call after a load does nothing until
            // OnLogout clears the cache.
            if (m_dict_userprofile.Count != 0)
                return;
            // Listeners are told loading has started before any checks, so a false can arrive with
            // no true following when the network objects are missing.
            if (m_callback_profileupdate != null)
                m_callback_profileupdate(new ErrorWrapper(), false);

            // s records whether any link in the NetworkEngine, SFServer, BuddyManager, BuddyList
            // chain is missing; the number passed to the action is only logged and marks which
            // step was hit.
            bool s = false;
            Action<int> action = new Action<int>(i =>
                    {
                        Debug.Log("a: " + i);
                        s = true;
                    }
                );
            // Each check dereferences the link tested before it, so a missing object throws on the
            // following check; the catch logs the trace, and since s was already set true the
            // method still returns below.
            try
            {
                if (NetworkEngine.Instance == null)
                    action(1);
                if (NetworkEngine.Instance.SFServer == null)
                    action(2);
                if (NetworkEngine.Instance.SFServer.BuddyManager == null)
                    action(3);
                if (NetworkEngine.Instance.SFServer.BuddyManager.BuddyList == null)
                    action(4);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.StackTrace);
            }
            // Stops when any link of the chain was missing, without sending a finished signal to
            // the listener.
            if (s)
            {
                Debug.Log("s = true");
                return;
            }
            
            // The own-profile request below also needs the local user and its name, so a missing
            // one ends the load quietly.
            if (NetworkEngine.Instance == null)
                return;
            if (NetworkEngine.Instance.SFServer == null)
                return;
            if (NetworkEngine.Instance.SFServer.MySelf == null)
                return;
            if (NetworkEngine.Instance.SFServer.MySelf.Name == null)
                return;

            // Number of buddy user-info replies to wait for. Example: with 3 buddies, the third
            // successful GetUserInfo reply raises count_completed from 2 to 3 and the listener
            // gets true.
            int count = NetworkEngine.Instance.SFServer.BuddyManager.BuddyList.Count;
            int count_completed = 0;
	
			// The user's own profile is fetched first and the buddy requests are sent only from
			// inside its reply, so the own entry is cached before any buddy entry.
			Instance.GetUserProfileShort(NetworkEngine.Instance.SFServer.MySelf.Name, delegate(ErrorWrapper _error, UserProfileShort _profile) 
			{
				if (_profile != null)
				{
					// The ContainsKey guard keeps a repeated name from throwing on Add; an
					// existing entry is reused for the avatar and info requests.
					if (!m_dict_userprofile.ContainsKey(_profile.name))
						m_dict_userprofile.Add(_profile.name, new GreatProfile(_profile));

					m_dict_userprofile[_profile.name].GetAvatar(delegate(ErrorWrapper errorAA, UnityEngine.Texture2D textureAA)
					{
					});

					m_dict_userprofile[_profile.name].GetUserInfo(delegate(ErrorWrapper errorAB, UserBuddyInfo userBuddyInfoAB)
					{
					}, false);
				}
				else
				{
					// A failed own-profile reply is only logged, and the buddy requests below are
					// still sent.
					Debug.LogError("(error,profile) 1 => " + _error.ErrorMessage);
				}

				// With an empty buddy list count and count_completed are both 0, so the finished
				// signal fires here, right after the own profile reply; otherwise it fires later
				// from the last buddy reply.
				if (count == count_completed && m_callback_profileupdate != null)
					m_callback_profileupdate(new ErrorWrapper(), true);


				// Sends one short-profile request per buddy; replies can arrive in any order and
				// all share the captured counter.
				foreach (Buddy buddy in NetworkEngine.Instance.SFServer.BuddyManager.BuddyList)
				{
					Instance.GetUserProfileShort(buddy.Name, delegate(ErrorWrapper error, UserProfileShort profile)
						{
							// A failed profile reply is only logged and never counts toward
							// completion, so the finished signal is not sent when any buddy's
							// profile fails.
							if (error.IsSuccess)
							{
								if (!m_dict_userprofile.ContainsKey(profile.name))
									m_dict_userprofile.Add(profile.name, new GreatProfile(profile));

								m_dict_userprofile[profile.name].GetAvatar(delegate(ErrorWrapper errorBA, UnityEngine.Texture2D textureBA)
								{

								});

								m_dict_userprofile[profile.name].GetUserInfo(delegate(ErrorWrapper errorBB, UserBuddyInfo userBuddyInfoBB)
								{
									// Only successful user-info replies advance the counter; a
									// failure is logged and likewise keeps the finished signal
									// from being sent.
									if (errorBB.IsSuccess)
									{
										count_completed++;
										if (count == count_completed && m_callback_profileupdate != null)
											m_callback_profileupdate(new ErrorWrapper(), true);
									}
									else
									{
										Debug.LogError (errorBB.ErrorMessage);
									}
								}, false);
							}
							else
							{
								Debug.LogError("(error,profile) 2 => " + error.ErrorMessage);
							}
						});
				}
			});
        }

        /// <summary>
        /// Replaces the single profile-loading listener used by GetAllProfiles.
        /// </summary>
        public void SetListener_ProfilesUpdate(CallbackWrapper.DelBool callback)
        {
            m_callback_profileupdate = callback;
        }

        public void Call_UserLinkFB(string token, CallbackWrapper callback)
        {
            // Registering before sending ensures the reply's guid can be found; registering the
            // same CallbackWrapper twice throws from Dictionary.Add, so each wrapper serves one
            // request.
            RegisterCallback(callback);

            SFSObject data = new SFSObject();
            // The server echoes this guid in its user.lnkfb reply, which OnExtensionResponse
            // routes to UserLinkFB_Resp.
            data.PutUtfString("guid", callback.GUID.ToString());
            data.PutUtfString("accesstoken", token);

            NetworkEngine.Instance.SendExtentionRequest("user.lnkfb", data);
        }

        protected void UserLinkFB_Resp(ISFSObject data)
        {
            // The reply is matched to its request by the echoed guid; a present error field marks
            // failure and errorCode then carries the code.
            string guid = data.GetUtfString_Debug("guid");
            string error = data.GetUtfString_Debug("error");

            try
            {
                // GetGUIDCallback removes the entry, so each registered callback runs at most
                // once; an unknown guid throws and is logged by the catch below.
                CallbackWrapper callback = GetGUIDCallback(guid);
                // On success the callback receives the server's res flag; on failure an
                // ErrorWrapper built from errorCode and false.
                if (error == null)
                {
                    ((CallbackWrapper.DelBool)callback.DelegateBoxed)(new ErrorWrapper(), data.GetBool_Debug("res"));
                }
                else
                {
                    ((CallbackWrapper.DelBool)callback.DelegateBoxed)(new ErrorWrapper(data.GetInt_Debug("errorCode")), false);
                }
            }
            catch (SystemException ex)
            {
                Debug.LogError(ex.Message);
                Debug.LogError(ex.StackTrace);
            }
        }

        public void Call_UserHasLinkFB(CallbackWrapper callback)
        {
            // Same GUID round trip as Call_UserLinkFB but with no payload beyond the guid; the
            // user.haslnkfb reply reaches UserHasLinkFB_Resp.
            RegisterCallback(callback);

            SFSObject data = new SFSObject();
            data.PutUtfString("guid", callback.GUID.ToString());

            NetworkEngine.Instance.SendExtentionRequest("user.haslnkfb", data);
        }

        protected void UserHasLinkFB_Resp(ISFSObject data)
        {
            // Parsed like UserLinkFB_Resp: res is passed on success, false with errorCode on
            // failure.
            string guid = data.GetUtfString_Debug("guid");
            string error = data.GetUtfString_Debug("error");

            try
            {
                CallbackWrapper callback = GetGUIDCallback(guid);
                if (error == null)
                {
                    ((CallbackWrapper.DelBool)callback.DelegateBoxed)(new ErrorWrapper(), data.GetBool_Debug("res"));
                }
                else
                {
                    ((CallbackWrapper.DelBool)callback.DelegateBoxed)(new ErrorWrapper(data.GetInt_Debug("errorCode")), false);
                }
            }
            catch (SystemException ex)
            {
                Debug.LogError(ex.Message);
                Debug.LogError(ex.StackTrace);
            }
        }

        public List<GreatProfile> SortProfile()
        {
            // Builds a display order from the cache: online profiles with a positive last value by
            // last descending, then online profiles with last 0 by dname descending, then the same
            // two groups for offline profiles.
            List<GreatProfile> list = new List<GreatProfile>();

            foreach (KeyValuePair<string, GreatProfile> pair in m_dict_userprofile)
            {
                list.Add(pair.Value);
            }

            // Example: online A (last 5), online B (last 0), offline C (last 9) and online D (last
            // 7) come out as D, A, B, C. A profile with a negative last fits none of the four
            // filters and is left out.
            List<GreatProfile> ll = list.Where(val => val.isOnline && val.last > 0).OrderByDescending(_val => _val.last).ToList();
            List<GreatProfile> lo = list.Where(val => val.isOnline && (val.last == 0)).OrderByDescending(_val => _val.dname).ToList();
            List<GreatProfile> fl = list.Where(val => !val.isOnline && (val.last > 0)).OrderByDescending(_val => _val.last).ToList();
            List<GreatProfile> fo = list.Where(val => !val.isOnline && (val.last == 0)).OrderByDescending(_val => _val.dname).ToList();
            
            // The first group's list becomes the result and the other groups are appended to it in
            // order.
            List<GreatProfile> res = ll;
            res.AddRange(lo);
            res.AddRange(fl);
            res.AddRange(fo);
            
            return res;
        }


        // ----------------------------------------------------------
        // ----------------------------------------------------------
        // ---------------------- ROOMS -----------------------------
        // ----------------------------------------------------------
        // ----------------------------------------------------------
        public void CreateRoom(string roomName, int room_number, CallbackWrapper callback)
        {
            // Asks the server to create a room with the given name and count; the game.create
            // reply reaches OnRoomAdded.
            RegisterCallback(callback);

            SFSObject data = new SFSObject();
            data.PutUtfString("guid", callback.GUID.ToString());
            data.PutUtfString("name", roomName);
            data.PutInt("count", room_number);

            NetworkEngine.Instance.SendExtentionRequest("game.create", data);
        }

        public void OnRoomAdded(ISFSObject data)
        {
            // Reply to CreateRoom: builds the created room and an optional list of other rooms
            // from SFS arrays, then hands both to a DelRoomListRoomStruct callback.
            string guid = data.GetUtfString_Debug("guid");
            string error = data.GetUtfString_Debug("error");

            try
            {
                CallbackWrapper callback = GetGUIDCallback(guid);
                if (error == null)
                {
                    List<RoomStruct> rl = new List<RoomStruct>();
                    // The rooms array is optional; without it the callback gets an empty list, not
                    // null.
                    if (data.ContainsKey("rooms"))
                    {
                        ISFSArray ar = data.GetSFSArray_Debug("rooms");
                        for (int i = 0; i < ar.Size(); ++i)
                        {
                            RoomStruct rs = new RoomStruct();
                            rs.name = ar.GetSFSObject(i).GetUtfString_Debug("name");
                            rs.id = ar.GetSFSObject(i).GetInt_Debug("id");
                            // Each entry's room is decoded from its serialized array with
                            // SFSRoom.FromSFSArray, alongside its name and id.
                            rs.room = SFSRoom.FromSFSArray(ar.GetSFSObject(i).GetSFSArray_Debug("room"));
                            rl.Add(rs);
                        }
                    }

                    // The created room is decoded from the top-level room array; on failure both
                    // room and list are passed as null with errorCode.
                    Room room = SFSRoom.FromSFSArray(data.GetSFSArray_Debug("room"));
                    ((CallbackWrapper.DelRoomListRoomStruct)callback.DelegateBoxed)(new ErrorWrapper(), room, rl);
                }
                else
                {
                    ((CallbackWrapper.DelRoomListRoomStruct)callback.DelegateBoxed)(new ErrorWrapper(data.GetInt_Debug("errorCode")), null, null);
                }
            }
            catch (SystemException ex)
            {
                Debug.LogError(ex.Message);
                Debug.LogError(ex.StackTrace);
            }
        }

        /// <summary>
        /// Only logs the event's message; no callback runs for a room creation error.
        /// </summary>
        public void OnRoomCreationError(BaseEvent evt)
        {
            Debug.Log("OnRoomCreationError: " + (string)evt.Params["message"]);
        }

        public void JoinRoom(string roomName, CallbackWrapper callback)
        {
            // Joining goes through the game.join extension request, and OnJoin handles the reply.
            RegisterCallback(callback);

            SFSObject data = new SFSObject();
            data.PutUtfString("guid", callback.GUID.ToString());
            data.PutUtfString("name", roomName);

            NetworkEngine.Instance.SendExtentionRequest("game.join", data);
        }

        protected void OnJoin(ISFSObject data)
        {
            string guid = data.GetUtfString_Debug("guid");
            string error = data.GetUtfString_Debug("error");
            try
            {
                CallbackWrapper callback = GetGUIDCallback(guid);
                if (error == null)
                {
                    // The joined room is decoded from the reply's room array; the log line records
                    // whether decoding produced null.
                    Room room = SFSRoom.FromSFSArray(data.GetSFSArray_Debug("room"));
                    Debug.Log("OnJoin room == null" + (null == room).ToString());

                    ((CallbackWrapper.DelRoom)callback.DelegateBoxed)(new ErrorWrapper(), room);
                }
                else
                {
                    ((CallbackWrapper.DelRoom)callback.DelegateBoxed)(new ErrorWrapper(data.GetInt_Debug("errorCode")), null);
                }
            }
            catch (SystemException ex)
            {
                if (ex != null)
                {
                    Debug.LogError(ex.Message);
                    Debug.LogError(ex.StackTrace);
                }
                else
                {
                    Debug.LogError("OnJoin error - but exception == null");
                }
            }
        }

        public void OnJoinError(BaseEvent evt)
        {
            Debug.Log("OnJoinError: " + (string)evt.Params["message"]);
        }

        /// <summary>
        /// Delegates to the network engine; there is no callback and no reply handling here.
        /// </summary>
        public void LeaveRoom(Room room)
        {
            NetworkEngine.Instance.LeaveRoom(room);
        }

        /// <summary>
        /// Single enter and exit listeners; each setter replaces the previous one.
        /// </summary>
        protected CallbackWrapper.DelRoomUser m_callbackOnUserEnterRoom;
        protected CallbackWrapper.DelRoomUser m_callbackOnUserExitRoom;

        public void SetEventUserJoinRoom(CallbackWrapper.DelRoomUser callback)
        {
            m_callbackOnUserEnterRoom = callback;
        }
        /// <summary>
        /// Display name of the current user, set by OnLogin once GetBuddyName succeeds; it keeps
        /// its earlier value if that lookup fails.
        /// </summary>
        public static string currentUserDname = string.Empty;

        public void SetEventUserExitRoom(CallbackWrapper.DelRoomUser callback)
        {
            m_callbackOnUserExitRoom = callback;
        }

        public void OnUserEnterRoom(BaseEvent evt)
        {
            Debug.Log("OnUserEnterRoom: " + (Room)evt.Params["room"]);
            // Forwards the room and user from the event; nothing is forwarded when no listener is
            // set.
            if (m_callbackOnUserEnterRoom != null)
                m_callbackOnUserEnterRoom(new ErrorWrapper(), (Room)evt.Params["room"], (User)evt.Params["user"]);
        }

        public void OnUserExitRoom(BaseEvent evt)
        {
            Debug.Log("OnUserExitRoom: " + (Room)evt.Params["room"]);
            // The parameter dump runs only when a listener is set, just before that listener is
            // called.
            if (m_callbackOnUserExitRoom != null)
            {
                int i = 0;
                Debug.Log("Params.Count: " + evt.Params.Count);
                Debug.Log("Params.user: " + evt.Params["user"]);
                Debug.Log("Params.room: " + evt.Params["room"]);
                foreach (object item in evt.Params)
                {
                    Debug.Log((i++) + ". " + item.ToString());
                }
                m_callbackOnUserExitRoom(new ErrorWrapper(), (Room)evt.Params["room"], (User)evt.Params["user"]);
            }
        }

        /// <summary>
        /// Single listener for the OnGameCreate push; Startgame_Resp calls it without a null check,
        /// so it has to be set before that push arrives.
        /// </summary>
        protected CallbackWrapper.DelRoomArrStrArrIntLong m_callback_room_startgame;

        public void SetListener_Startgame(CallbackWrapper.DelRoomArrStrArrIntLong callback)
        {
            m_callback_room_startgame = callback;
        }

        protected void Startgame_Resp(SFSObject data)
        {
            Debug.Log("Startgame_Resp");
            // Logs every key of the push before parsing it.
            string[] keys = data.GetKeys();
            for (int i = 0; i < keys.Length; i++)
                Debug.Log("Data.Keys: " + i + " - " + keys[i]);

            string roomName = data.GetUtfString_Debug("roomName");
            // Player ids and names are read pairwise from playerList, so index i of both arrays
            // describes the same player.
            List<int> playerIDList = new List<int>();
            List<string> playerNameList = new List<string>();
            ISFSArray playerList = data.GetSFSArray_Debug("playerList");
            for (int i = 0; i < playerList.Size(); i++)
            {
                playerIDList.Add(playerList.GetSFSObject(i).GetInt("playerId"));
                playerNameList.Add(playerList.GetSFSObject(i).GetUtfString_Debug("playerName"));
            }
            // roomnumber is read as a long and handed to the listener unchanged.
            long roomNumber = data.GetLong("roomnumber");

            // The room is looked up locally by name; it is null when the client holds no room of
            // that name.
            m_callback_room_startgame(new ErrorWrapper(),
                                       NetworkEngine.Instance.SFServer.RoomManager.GetRoomByName(roomName),
                                       playerNameList.ToArray(),
                                       playerIDList.ToArray(),
                                       roomNumber);
        }

        public void Call_CardInstalled(List<Card> cardList, Room room)
        {
            SFSObject data = SFSObject.NewInstance();

            // Each card becomes its own object in a cards array carrying rank as cardValue, suit,
            // hand, index, double-hand and pass values, sent to the room's OnCardInstalled
            // handler.
            SFSArray cards = SFSArray.NewInstance();
            foreach (Card card in cardList)
            {
                SFSObject sfsCard = SFSObject.NewInstance();
                sfsCard.PutInt("cardValue", card.Rank);
                sfsCard.PutInt("cardSuit", card.Suit);
                sfsCard.PutInt("cardHand", card.Hand);
                sfsCard.PutInt("cardIndex", card.Index);                //index for card
                sfsCard.PutInt("cardDoubleHand", card.CardDouble);      //doubble criss cross
                sfsCard.PutBool("cardPassed", card.CardPassed);         //pass for criss cross
                cards.AddSFSObject(sfsCard);
            }
			
            data.PutSFSArray("cards", cards);
			
            NetworkEngine.Instance.SendExtentionRequestRoomed("OnCardInstalled", room, data);
        }

        public void Call_CardInstalledFantasy(List<Card> cardList, Room room)
        {
            // Same card fields as Call_CardInstalled, without the double-hand value, laid out as
            // parallel arrays; index i of every array describes the same card, and the request
            // goes to OnCardInstalledFantasy.
            SFSObject data = new SFSObject();

            List<int> lstCardValue = new List<int>();
            List<int> lstCardSuit = new List<int>();
            List<int> lstCardHand = new List<int>();
            List<int> lstCardIndex = new List<int>();
            List<bool> lstPassed = new List<bool>();

            foreach (Card card in cardList)
            {
                lstCardSuit.Add(card.Suit);
                lstCardValue.Add(card.Rank);
                lstCardHand.Add(card.Hand);
                lstCardIndex.Add(card.Index);
                lstPassed.Add(card.CardPassed);
            }

            data.PutIntArray("cardSuit", lstCardSuit.ToArray());
            data.PutIntArray("cardValue", lstCardValue.ToArray());
            data.PutIntArray("cardHand", lstCardHand.ToArray());
            data.PutIntArray("cardIndex", lstCardIndex.ToArray());
            data.PutBoolArray("cardPassed", lstPassed.ToArray());

            NetworkEngine.Instance.SendExtentionRequestRoomed("OnCardInstalledFantasy", room, data);
        }

        public void Call_CardInstalled_CrissCross(List<Card> cardList, Room room)
        {
            // Parallel-array layout like the fantasy variant plus a cardDoubleHand array, sent
            // under the OnCardInstalled command that Call_CardInstalled also uses with its object
            // layout.
            SFSObject data = new SFSObject();

            List<int> lstCardValue = new List<int>();
            List<int> lstCardSuit = new List<int>();
            List<int> lstCardHand = new List<int>();
            List<int> lstCardIndex = new List<int>();
            List<bool> lstPassed = new List<bool>();
            List<int> lstCardDouble = new List<int>();

            foreach (Card card in cardList)
            {
                lstCardSuit.Add(card.Suit);
                lstCardValue.Add(card.Rank);
                lstCardHand.Add(card.Hand);
                lstCardIndex.Add(card.Index);
                lstPassed.Add(card.CardPassed);
                lstCardDouble.Add(card.CardDouble);
            }
		
            data.PutIntArray("cardSuit", lstCardSuit.ToArray());
            data.PutIntArray("cardValue", lstCardValue.ToArray());
            data.PutIntArray("cardHand", lstCardHand.ToArray());
            data.PutIntArray("cardIndex", lstCardIndex.ToArray());         //index for card
            data.PutBoolArray("cardPassed", lstPassed.ToArray()); //pass for criss cross
            data.PutIntArray("cardDoubleHand", lstCardDouble.ToArray());      //doubble criss cross

            NetworkEngine.Instance.SendExtentionRequestRoomed("OnCardInstalled", room, data);
        }

        /// <summary>
        /// Single listener for the OnCardReceive and OnCardReceiveFantasy pushes, both routed to
        /// GetCard_Resp, which calls it without a null check.
        /// </summary>
        protected CallbackWrapper.DelRoomIntStrSfsToCardsBool m_callback_room_getcard;

        public void SetListener_getCard(CallbackWrapper.DelRoomIntStrSfsToCardsBool callback)
        {
            m_callback_room_getcard = callback;
        }

        protected void GetCard_Resp(SFSObject data)
        {
            // The payload's fantasyObject flag is passed through to the listener as the last
            // argument.
            bool fantasyObject = data.GetBool_Debug("fantasyObject");

            // The hand object is wrapped in SfsToCards together with the stateCard value, after
            // the room, player state and player name.
            m_callback_room_getcard(new ErrorWrapper(),
			                         NetworkEngine.Instance.SFServer.RoomManager.GetRoomByName(data.GetUtfString_Debug("roomName")),
			                         data.GetInt_Debug("playerState"),
			                         data.GetUtfString_Debug("playerName"),
			                         new SfsToCards(data.GetSFSObject_Debug("handStr"), data.GetInt_Debug("stateCard")),
                                     fantasyObject);
        }

        /// <summary>
        /// Listener for the OnOpponentSetCard and OnFantasyPlayerSetCard pushes; both go through
        /// TakeMap_Resp, which calls it without a null check.
        /// </summary>
        protected CallbackWrapper.DelRoomStrSfsToCards m_callback_room_takemap;

        public void SetListener_takeMap(CallbackWrapper.DelRoomStrSfsToCards callback)
        {
            m_callback_room_takemap = callback;
        }

        protected void TakeMap_Resp(SFSObject data)
        {
            m_callback_room_takemap(new ErrorWrapper(),
                                     NetworkEngine.Instance.SFServer.RoomManager.GetRoomByName(data.GetUtfString_Debug("roomName")),
                                     data.GetUtfString_Debug("playerName"),
                                     new SfsToCards(data.GetSFSObject_Debug("handStr"), data.GetInt_Debug("stateCard")));
        }

        /// <summary>
        /// Listener for the OnGameEnd push; OnGameFinished has its own listener,
        /// m_callback_room_OnGameFinished.
        /// </summary>
        protected CallbackWrapper.DelRoom m_callback_room_endgame;

        public void SetListener_endgame(CallbackWrapper.DelRoom callback)
        {
            m_callback_room_endgame = callback;
        }

        protected void EndGame_Resp(SFSObject data)
        {
            m_callback_room_endgame(new ErrorWrapper(),
                                     NetworkEngine.Instance.SFServer.RoomManager.GetRoomByName(data.GetUtfString_Debug("roomName")));
        }

        protected CallbackWrapper.DelRoomIntBoolListStringInt m_callback_room_newround;

        public void SetListener_OnNewRound(CallbackWrapper.DelRoomIntBoolListStringInt callback)
        {
            m_callback_room_newround = callback;
        }

        protected void NewRound_Resp(SFSObject data)
        {
            // fantasyRound defaults to false when the key is absent.
            bool fantasyRound = false;
            if (data.ContainsKey("fantasyRound"))
            {
                fantasyRound = data.GetBool_Debug("fantasyRound");
            }

            // The listener always gets a list: empty when fantasyList is missing or has zero
            // entries, otherwise the names in server order.
            List<string> FantasyList = new List<string>();
            if (data.ContainsKey("fantasyList"))
            {
                string[] fantasyArr = data.GetUtfStringArray_Debug("fantasyList");
                if (fantasyArr.Length == 0)
                {
                    Debug.Log("fantasyList in zero length");
                    FantasyList = new List<string>();
                }
                else
                {
                    FantasyList = new List<string>();
                    Debug.Log("NewRound_Resp: " + fantasyArr.Length);
                    for (int i = 0; i < fantasyArr.Length; i++)

                    {
                        Debug.Log("NewRound_Resp." + i + " - " + fantasyArr[i]);
                        FantasyList.Add(fantasyArr[i]);
                    }
                }
            }
            // numberRound and rounds are read as ints and passed with the room, flag and list; the
            // listener is called without a null check.
            m_callback_room_newround(new ErrorWrapper(),
                                      NetworkEngine.Instance.SFServer.RoomManager.GetRoomByName(data.GetUtfString_Debug("roomName")),
                                      data.GetInt_Debug("numberRound"),
                                      fantasyRound,
                                      FantasyList,
                                      data.GetInt_Debug("rounds"));
        }

        protected CallbackWrapper.DelRoomListScoring m_callback_room_endround;

        public void SetListener_OnRoundEnd(CallbackWrapper.DelRoomListScoring callback)
        {
            m_callback_room_endround = callback;
        }

        protected void EndRound_Resp(SFSObject data)
        {
            // Each entry of SCORING_PLAYERS becomes a Scoring object in array order before the
            // listener is called.
            ISFSArray scoringPlayers = data.GetSFSArray_Debug("SCORING_PLAYERS");
            List<Scoring> scoringList = new List<Scoring>();
            for (int i = 0; i < scoringPlayers.Size(); i++)
            {
                Scoring scoring = new Scoring(scoringPlayers.GetSFSObject(i));
                scoringList.Add(scoring);
            }
            m_callback_room_endround(new ErrorWrapper(),
                                      NetworkEngine.Instance.SFServer.RoomManager.GetRoomByName(data.GetUtfString_Debug("roomName")),
                                      scoringList);
        }

        public void Call_OpponentReady(Room room)
        {
            // The payload is empty; the room is the only information the server receives.
            SFSObject data = SFSObject.NewInstance();

            Debug.Log("Call_OpponentReady: Room - " + room);

            NetworkEngine.Instance.SendExtentionRequestRoomed("OnOpponentReady", room, data);
        }

        protected CallbackWrapper.DelRoomStrInt m_callback_room_ready;

        public void SetListener_opponentReady(CallbackWrapper.DelRoomStrInt callback)
        {
            m_callback_room_ready = callback;
        }

        /// <summary>
        /// Called without a null check, so a listener has to be set before OnOpponentReady pushes
        /// arrive.
        /// </summary>
        protected void OpponentReady_Resp(SFSObject data)
        {
            m_callback_room_ready(new ErrorWrapper(),
                                   NetworkEngine.Instance.SFServer.RoomManager.GetRoomByName(data.GetUtfString_Debug("roomName")),
                                   data.GetUtfString_Debug("playerName"),
                                   data.GetInt_Debug("playerId")
                                  );
        }

        protected CallbackWrapper.DelRoomStrSfsToCards m_callback_room_onreceivedcardtable;

        public void SetListener_OnReceivedCardTable(CallbackWrapper.DelRoomStrSfsToCards callback)
        {
            m_callback_room_onreceivedcardtable = callback;
        }

        protected void OnReceivedCardTable_Resp(SFSObject data)
        {
            // This push is ignored when no listener is set, so it can arrive before the UI has
            // subscribed.
            if (m_callback_room_onreceivedcardtable != null)
            {
                m_callback_room_onreceivedcardtable(new ErrorWrapper(),
                                         NetworkEngine.Instance.SFServer.RoomManager.GetRoomByName(data.GetUtfString_Debug("roomName")),
                                         data.GetUtfString_Debug("playerName"),
                                         new SfsToCards(data.GetSFSObject_Debug("handStr"), data.GetInt_Debug("stateCard")));
            }
        }

        public void Call_OnSetGameSetting(Room room, GameSettings gameSettings, PosPlayerTable posPlayerTable, CallbackWrapper callback)
        {
            // Rules go as RULE_CONFIGURATION_ENTITY and seating as POS_PLAYER_TABLE; the
            // SetGameSetting reply goes to OnSetGameSettings_Resp.
            RegisterCallback(callback);

            SFSObject data = new SFSObject();
            data.PutUtfString("guid", callback.GUID.ToString());

            data.PutSFSObject("RULE_CONFIGURATION_ENTITY", gameSettings.GetSFSObject());

            // Builds a name-and-id line per seat for the log only; it is not sent.
            string pg = string.Empty;
            foreach (PosPlayerTable.PosPlayerTableNode node in posPlayerTable.playerTable)
            {
                pg += node.m_playerName + " " + node.m_playerID + "\n";
            }

            Debug.Log("--------------POS_PLAYER_TABLE--------------\n" + pg);
            data.PutSFSArray("POS_PLAYER_TABLE", posPlayerTable.GetSFSArray());

            NetworkEngine.Instance.SendExtentionRequestRoomed("SetGameSetting", room, data);
        }

        protected void OnSetGameSettings_Resp(SFSObject data)
        {
            Debug.Log("SetGameSettings.1");
            string guid = data.GetUtfString_Debug("guid");
            string error = data.GetUtfString_Debug("error");
            Debug.Log("SetGameSettings.2");
            try
            {
                Debug.Log("SetGameSettings.3");
                CallbackWrapper callback = GetGUIDCallback(guid);
                // On both paths the callback gets the room looked up by the reply's roomName; on
                // error it also gets errorCode.
                if (error == null)
                {
                    Debug.Log("SetGameSettings.4");
                    ((CallbackWrapper.DelRoom)callback.DelegateBoxed)(new ErrorWrapper(), NetworkEngine.Instance.SFServer.RoomManager.GetRoomByName(data.GetUtfString_Debug("roomName")));
                    Debug.Log("SetGameSettings.5");
                }
                else
                {
                    Debug.Log("SetGameSettings.6");
                    ((CallbackWrapper.DelRoom)callback.DelegateBoxed)(new ErrorWrapper(data.GetInt_Debug("errorCode")), NetworkEngine.Instance.SFServer.RoomManager.GetRoomByName(data.GetUtfString_Debug("roomName")));
                    Debug.Log("SetGameSettings.7");
                }
            }
            catch (SystemException ex)
            {
                Debug.LogError(ex.Message);
            }
        }

        /// <summary>
        /// Single listener for Debug pushes, called by OnDebug_Resp without a null check.
        /// </summary>
        protected CallbackWrapper.DelStr m_callback_room_debug;

        public void SetListener_Debug(CallbackWrapper.DelStr callback)
        {
            m_callback_room_debug = callback;
        }

        protected void OnDebug_Resp(SFSObject data)
        {
            m_callback_room_debug(new ErrorWrapper(), data.GetUtfString_Debug("debugMessage"));
        }

        protected CallbackWrapper.DelRoomStrInt m_callback_room_nextdealer;

        public void SetListener_OnNextDealer(CallbackWrapper.DelRoomStrInt callback)
        {
            m_callback_room_nextdealer = callback;
        }

        protected void OnNextDealer_Resp(SFSObject data)
        {
            // The dealer push is ignored when no listener is set.
            if (m_callback_room_nextdealer != null)
            {
                m_callback_room_nextdealer(
                                            new ErrorWrapper(),
                                            NetworkEngine.Instance.SFServer.RoomManager.GetRoomByName(data.GetUtfString_Debug("roomName")),
                                            data.GetUtfString_Debug("playerName"),
                                            data.GetInt_Debug("playerId")
                );
            }
        }

        public void Call_GetUserList(Room room, CallbackWrapper callback)
        {
            // Asks the room extension for its user list; the GetUserList reply goes to
            // GetUserList_Resp.
            RegisterCallback(callback);

            SFSObject data = new SFSObject();
            data.PutUtfString("guid", callback.GUID.ToString());

            NetworkEngine.Instance.SendExtentionRequestRoomed("GetUserList", room, data);
        }

        protected void GetUserList_Resp(SFSObject data)
        {
            string guid = data.GetUtfString_Debug("guid");
            string error = data.GetUtfString_Debug("error");
            // The room is resolved before the callback is taken, so a reply for a room unknown on
            // the client still consumes the callback and reports failure.
            Room room = NetworkEngine.Instance.SFServer.RoomManager.GetRoomByName(data.GetUtfString_Debug("roomName"));
            try
            {
                CallbackWrapper callback = GetGUIDCallback(guid);
                // A missing room counts as failure even when the server reported none; errorCode
                // is then read from the reply as for a server error.
                if (error == null && room != null)
                {
                    ISFSArray arr = data.GetSFSArray_Debug("userList");
                    List<User> ui = new List<User>();
                    // Every element is itself an array decoded into a User bound to the resolved
                    // room.
                    for (int i = 0; i < arr.Count; ++i)
                    {
                        ISFSArray ua = arr.GetSFSArray(i);
                        ui.Add(SFSUser.FromSFSArray(ua, room));
                    }
                    ((CallbackWrapper.DelRoomListUser)callback.DelegateBoxed)
						(new ErrorWrapper(), room, ui);
                }
                else
                {
                    ((CallbackWrapper.DelRoomListUser)callback.DelegateBoxed)(new ErrorWrapper(data.GetInt_Debug("errorCode")), room, null);
                }
            }
            catch (SystemException ex)
            {
                Debug.LogError(ex.Message);
            }
        }

        public void Call_RegisterEvent(string msg)
        {
            // Sends msg under the el command with no guid, no callback and no reply handling here.
            SFSObject data = new SFSObject();
            data.PutUtfString("msg", msg);
            NetworkEngine.Instance.SendExtentionRequest("el", data);
        }

        public void Call_OnUpdateInfo(Room room, CallbackWrapper callback)
        {
            Debug.Log("<color=white>Test_Call_OnUpdateInfo</color>");
            // A null room fails at once through the callback with ROOM_IS_NULL, without
            // registering the callback or sending anything.
            if (room == null)
            {
                Debug.Log("<color=red>Test_Call_OnUpdateInfo. room == null</color>");
                ((CallbackWrapper.DelRoomGamestatecollector)callback.DelegateBoxed)(new ErrorWrapper(ErrorWrapper.ErrCode.ROOM_IS_NULL), null, null);
                return;
            }
            RegisterCallback(callback);

            Debug.Log("<color=white>Test_Call_OnUpdateInfo: " + room.Name + "</color>");
            SFSObject data = new SFSObject();
            data.PutUtfString("guid", callback.GUID.ToString());
            // The request names the room by id, while the reply identifies it by roomName inside
            // its info object.
            data.PutInt("roomid", room.Id);
            NetworkEngine.Instance.SendExtentionRequest("game.info", data);
        }

        protected void OnUpdateInfo_Resp(SFSObject data)
        {
            Debug.Log("<color=white>OnUpdateInfo_Resp</color>");
            // Replies without a guid are ignored.
            if (data.ContainsKey("guid"))
            {
                string guid = data.GetUtfString_Debug("guid");
                string error = data.GetUtfString_Debug("error");
                // The game state sits inside the info object, and its roomName decides whether the
                // reply can be used.
                ISFSObject gameStateCollector = data.GetSFSObject_Debug("info");
                string roomName = gameStateCollector.GetUtfString_Debug("roomName");
                Debug.Log("<color=white>OnUpdateInfo_Resp: g: " + guid + " - e: " + error + " - room: " + roomName + "</color>");
                CallbackWrapper callback;
                // A missing roomName is reported with code 28, otherwise the server's errorCode;
                // this path runs outside the try, so an unknown guid here throws out to
                // OnExtensionResponse, which logs it.
                if (roomName == null || error != null)
                {
                    callback = GetGUIDCallback(guid);
                    ((CallbackWrapper.DelRoomGamestatecollector)callback.DelegateBoxed)(new ErrorWrapper(roomName == null ? 28 : data.GetInt_Debug("errorCode")), null, null);
                    return;
                }
                Room room = NetworkEngine.Instance.SFServer.RoomManager.GetRoomByName(roomName);
                Debug.Log("<color=white>OnUpdateInfo_Resp: " + room + "</color>");
                try
                {
                    callback = GetGUIDCallback(guid);
                    // Builds a GameStateCollector from the info object's GAME_STATE array, rules,
                    // seat table, move and dealer names and flags; a room unknown on the client
                    // yields code 28 instead.
                    if (error == null && room != null)
                    {
                        ((CallbackWrapper.DelRoomGamestatecollector)callback.DelegateBoxed)(new ErrorWrapper(), NetworkEngine.Instance.SFServer.RoomManager.GetRoomByName(roomName),
                                                                                             new GameStateCollector(
                                                                                                    new GameState(gameStateCollector.GetSFSArray_Debug("GAME_STATE")),
                                                                                                    new GameSettingsMini(gameStateCollector.GetSFSObject_Debug("RULE_CONFIGURATION_ENTITY")),
                                                                                                    new PosPlayerTable(gameStateCollector.GetSFSArray_Debug("POS_PLAYER_TABLE")),
                                                                                                    gameStateCollector.GetUtfString_Debug("movePlayer"),
                                                                                                    gameStateCollector.GetUtfString_Debug("dealerName"),
                                                                                                    gameStateCollector.GetBool_Debug("isAllReady"),
                                                                                                    gameStateCollector.GetBool_Debug("roundStarted"),
                                                                                                    gameStateCollector.GetLong_Debug("lastChangerGame"),
                                                                                                    gameStateCollector.GetBool_Debug("gameStarted"),
                                                                                                    gameStateCollector.GetBool_Debug("gameFinished")
                                                                                             ));
                    }
                    else
                    {
                        ((CallbackWrapper.DelRoomGamestatecollector)callback.DelegateBoxed)(new ErrorWrapper(room == null ? 28 : data.GetInt_Debug("errorCode")), null, null);
                    }
                }
                catch (SystemException ex)
                {
                    Debug.LogError(ex.Message);
                    Debug.LogError(ex.StackTrace.ToString());
                }
            }
        }

        protected CallbackWrapper.DelRoomBool m_callback_room_passround;

        public void SetListener_OnPassRound(CallbackWrapper.DelRoomBool callback)
        {
            m_callback_room_passround = callback;
        }

        protected void OnPassRound_Resp(SFSObject data)
        {
            // The pass-round push is ignored when no listener is set; otherwise the listener gets
            // the room and the status flag.
            if (m_callback_room_passround != null)
                m_callback_room_passround(new ErrorWrapper(),
                                           NetworkEngine.Instance.SFServer.RoomManager.GetRoomByName(data.GetUtfString_Debug("roomName")),
                                           data.GetBool_Debug("status")
                                          );
        }

        protected CallbackWrapper.DelRoomString m_callback_room_isnotvalidcard;

        public void SetListener_OnIsNotValidCard(CallbackWrapper.DelRoomString callback)
        {
            m_callback_room_isnotvalidcard = callback;
        }

        protected void OnIsNotValidCard_Resp(SFSObject data)
        {
            if (m_callback_room_isnotvalidcard != null)
                m_callback_room_isnotvalidcard(new ErrorWrapper(),
                                                NetworkEngine.Instance.SFServer.RoomManager.GetRoomByName(data.GetUtfString_Debug("roomName")),
                                                data.GetUtfString_Debug("playerName")
                );
        }

        protected CallbackWrapper.DelFloatInt m_callback_gamecreate;
        protected float m_prev_timer_game_create;

        public void Call_OnPlayerReady(Room room)
        {
            // Sends an empty payload to the room's OnPlayerReady handler.
            NetworkEngine.Instance.SendExtentionRequestRoomed("OnPlayerReady", room, SFSObject.NewInstance());
        }

        public void SetListener_GameCreateTimer(CallbackWrapper.DelFloatInt callback)
        {
            m_callback_gamecreate = callback;
        }

        public void Call_OnSurrenders(string roomName, CallbackWrapper callback)
        {
            // Surrender request naming the room; the game.srnd reply reaches OnSurrenders_Resp.
            RegisterCallback(callback);

            SFSObject data = SFSObject.NewInstance();
            data.PutUtfString("guid", callback.GUID.ToString());
            data.PutUtfString("name", roomName);

            NetworkEngine.Instance.SendExtentionRequest("game.srnd", data);
        }

        protected void OnSurrenders_Resp(ISFSObject data)
        {
            string guid = data.GetUtfString_Debug("guid");
            string error = data.GetUtfString_Debug("error");
            try
            {
                CallbackWrapper callback = GetGUIDCallback(guid);
                if (error == null)
                {
                    // A registered wrapper whose delegate is null is allowed here; the entry is
                    // still removed from the map.
                    if (callback.DelegateBoxed != null)
                        ((CallbackWrapper.DelNoParam)callback.DelegateBoxed)(new ErrorWrapper());
                }
                else
                {
                    if (callback.DelegateBoxed != null)
                        ((CallbackWrapper.DelNoParam)callback.DelegateBoxed)(new ErrorWrapper(data.GetInt_Debug("errorCode")));
                }
            }
            catch (SystemException ex)
            {
                Debug.LogError(ex.Message);
            }
        }

        /// <summary>
        /// Listeners for OnPlayerReadyGame and OnGameFinished pushes; both handlers skip the call
        /// when the field is null.
        /// </summary>
        protected CallbackWrapper.DelRoomString m_callback_room_onplayerreadygame;
        protected CallbackWrapper.DelRoom m_callback_room_OnGameFinished;

        public void SetListener_OnPlayerReadyGame(CallbackWrapper.DelRoomString callback)
        {
            m_callback_room_onplayerreadygame = callback;
        }

        public void Call_OnPlayerReadyGame(string roomName, bool bIsReady)
        {
            SFSObject data = SFSObject.NewInstance();
            data.PutBool("isReadyGame", bIsReady);
            // The room is resolved by name on the client and the readiness flag travels as
            // isReadyGame.
            NetworkEngine.Instance.SendExtentionRequestRoomed("OnPlayerReadyGame", NetworkEngine.Instance.SFServer.RoomManager.GetRoomByName(roomName), data);
        }

        protected void OnPlayerReadyGame_Resp(ISFSObject data)
        {
            if (m_callback_room_onplayerreadygame != null)
                m_callback_room_onplayerreadygame(new ErrorWrapper(),
                                                    NetworkEngine.Instance.SFServer.RoomManager.GetRoomByName(data.GetUtfString_Debug("roomName")),
                                                    data.GetUtfString_Debug("playerName"));
        }

        public void SetListener_OnGameFinished(CallbackWrapper.DelRoom callback)
        {
            m_callback_room_OnGameFinished = callback;
        }

        protected void OnGameFinished_Resp(SFSObject data)
        {
            if (m_callback_room_OnGameFinished != null)
                m_callback_room_OnGameFinished(new ErrorWrapper(),
                                                NetworkEngine.Instance.SFServer.RoomManager.GetRoomByName(data.GetUtfString_Debug("roomName")));
        }

        public void Send_TableMessage(Room room, string msg)
        {
            // Sends the chat text under chm to the room's extension.
            SFSObject data = new SFSObject();
            data.PutUtfString("msg", msg);

            NetworkEngine.Instance.SendExtentionRequestRoomed("chm", room, data);
        }

        public void Call_MessagesReaded(Room room, string msg)
        {
            SFSObject data = new SFSObject();
            // Marks messages read by sending the given string as msgid under cmr.
            data.PutUtfString("msgid", msg);

            NetworkEngine.Instance.SendExtentionRequestRoomed("cmr", room, data);
        }

        /// <summary>
        /// Single listener for chat history replies, set by Signup_New_Message.
        /// </summary>
        protected CallbackWrapper.DelRoomListChatMessage m_callback_table_messages;

        public void Signup_New_Message(CallbackWrapper.DelRoomListChatMessage callback)
        {
            m_callback_table_messages = callback;
        }

        public void Call_TableChatHistory(Room room)
        {
            // Requests chat history with an empty payload; the chh reply reaches
            // Call_TableChatHistory_Resp.
            SFSObject data = new SFSObject();

            NetworkEngine.Instance.SendExtentionRequestRoomed("chh", room, data);
        }

        protected void Call_TableChatHistory_Resp(SFSObject data)
        {
            // Messages are parsed before the room is checked, so the listener receives them on the
            // error paths too.
            string error = data.GetUtfString_Debug("error");
            // Read from the lowercase key roomname.
            string roomName = data.GetUtfString_Debug("roomname");
            List<ChatMessageClass> ci = ChatMessageClass.ParseToList(data.GetSFSArray_Debug("msgs"));

            // Without a room name the listener gets code 20, a null room and the parsed messages.
            if (roomName == null)
            {
                m_callback_table_messages(new ErrorWrapper(20), null, ci);
                return;
            }

            Room room = NetworkEngine.Instance.SFServer.RoomManager.GetRoomByName(roomName);

            try
            {
                if (m_callback_table_messages != null)
                {
                    // A room unknown on the client is reported with the reply's errorCode, a null
                    // room and the messages.
                    if (error == null && room != null)
                    {
                        m_callback_table_messages(new ErrorWrapper(), room, ci);
                    }
                    else
                    {
                        m_callback_table_messages(new ErrorWrapper(data.GetInt_Debug("errorCode")),
                                                   room,
                                                   ci);

                    }
                }
            }
            catch (SystemException ex)
            {
                Debug.LogError(ex.Message);
            }
        }

        public void Call_AddBank(long val, GooglePurchase purchase, RawItem ri, CallbackWrapper callback)
        {
            // Sends a diamond amount. When a purchase is given, an appstore block with product id,
            // order id, signature, purchase state and MARKET_ID, and a rawitem block with price
            // and currency code from ri, are added.
            RegisterCallback(callback);

            SFSObject data = new SFSObject();
            data.PutUtfString("guid", callback.GUID.ToString());
            data.PutLong("diamonds", val);
            if (purchase != null)
            {
                SFSObject appstore = SFSObject.NewInstance();
                // The product id is passed through StoreKeys.GetClearKey before it is sent.
                appstore.PutUtfString("pid", StoreKeys.GetClearKey(purchase.productId));
                appstore.PutUtfString("tid", purchase.orderId);
                appstore.PutUtfString("receipt", purchase.signature);
                // The purchase state enum is sent as its int value.
                appstore.PutInt("state", (int)purchase.purchaseState);
                appstore.PutInt("market", MARKET_ID);
                data.PutSFSObject("appstore", appstore);

                SFSObject rawitem = SFSObject.NewInstance();
                rawitem.PutFloat("price", ri.itemPrice);
                rawitem.PutUtfString("currencycode", ri.currencyCode);
                data.PutSFSObject("rawitem", rawitem);
            }
            // The whole request is dumped to the log before sending.
            Debug.Log("HandlePurchaseSuccesfull dump\n" + data.GetDump());
            NetworkEngine.Instance.SendExtentionRequest("bnk.add", data);
        }

        protected void AddBank_Resp(ISFSObject data)
        {
            string guid = data.GetUtfString_Debug("guid");
            string error = data.GetUtfString_Debug("error");
            try
            {
                CallbackWrapper callback = GetGUIDCallback(guid);
                // On success the callback gets the server's isfirst flag; on failure false with
                // errorCode.
                if (error == null)
                {
                    ((CallbackWrapper.DelBool)callback.DelegateBoxed)(new ErrorWrapper(),
						data.GetBool_Debug("isfirst"));
                }
                else
                {
					((CallbackWrapper.DelBool)callback.DelegateBoxed)(new ErrorWrapper(data.GetInt_Debug("errorCode")), false);
                }
            }
            catch (SystemException ex)
            {
                Debug.LogError(ex.Message);
            }
        }

        public void Call_BankBallance(CallbackWrapper callback)
        {
            RegisterCallback(callback);

            SFSObject data = new SFSObject();
            data.PutUtfString("guid", callback.GUID.ToString());

            NetworkEngine.Instance.SendExtentionRequest("bnk.bal", data);
        }

        protected void BankBallance_Resp(ISFSObject data)
        {
            // Here the guid and error are read inside the try, so an unreadable reply is only
            // logged.
            try
            {
                string guid = data.GetUtfString_Debug("guid");
                string error = data.GetUtfString_Debug("error");
                CallbackWrapper callback = GetGUIDCallback(guid);
                // The balance object is wrapped in StoreBalance on success; the callback gets null
                // on error.
                if (error == null)
                {
                    ((CallbackWrapper.DelStorebalance)callback.DelegateBoxed)(new ErrorWrapper(),
                        new StoreBalance(data.GetSFSObject_Debug("balance")));
                }
                else
                {
                    ((CallbackWrapper.DelStorebalance)callback.DelegateBoxed)(new ErrorWrapper(data.GetInt_Debug("errorCode")), null);
                }
            }
            catch (SystemException ex)
            {
                Debug.LogError(ex.Message);
                Debug.LogError(ex.StackTrace);
            }
        }

        public void Call_Buy(string itemName, CallbackWrapper callback, int quantity)
        {
            // Buys qty of the named item; the bnk.buy reply reaches Buy_Resp, which reports
            // success or errorCode.
            RegisterCallback(callback);

            SFSObject data = new SFSObject();
            data.PutUtfString("guid", callback.GUID.ToString());
            data.PutUtfString("name", itemName);
            data.PutInt("qty", quantity);

            NetworkEngine.Instance.SendExtentionRequest("bnk.buy", data);
        }

        protected void Buy_Resp(ISFSObject data)
        {
            string guid = data.GetUtfString_Debug("guid");
            string error = data.GetUtfString_Debug("error");
            try
            {
                CallbackWrapper callback = GetGUIDCallback(guid);
                if (error == null)
                {
                    ((CallbackWrapper.DelNoParam)callback.DelegateBoxed)(new ErrorWrapper());
                }
                else
                {
                    ((CallbackWrapper.DelNoParam)callback.DelegateBoxed)(new ErrorWrapper(data.GetInt_Debug("errorCode")));
                }
            }
            catch (SystemException ex)
            {
                Debug.LogError(ex.Message);
            }
        }

        /// <summary>
        /// Store item cache keyed by item name, refreshed by Features_Resp; ITEMS returns this live
        /// dictionary.
        /// </summary>
        protected Dictionary<string, StoreItem> m_items = new Dictionary<string, StoreItem>();

        public Dictionary<string, StoreItem> ITEMS
        {
            get
            {
                return m_items;
            }
        }

        public void Call_Features(CallbackWrapper callback)
        {
            RegisterCallback(callback);

            SFSObject data = new SFSObject();
            data.PutUtfString("guid", callback.GUID.ToString());

            NetworkEngine.Instance.SendExtentionRequest("bnk.ftrs", data);
        }

        protected void Features_Resp(ISFSObject data)
        {
            string guid = data.GetUtfString_Debug("guid");
            string error = data.GetUtfString_Debug("error");
            try
            {
                CallbackWrapper callback = GetGUIDCallback(guid);
                if (error == null)
                {
                    ISFSArray features = data.GetSFSArray_Debug("features");
                    for (int i = 0; i < features.Size(); i++)
                    {
                        ISFSObject item = features.GetSFSObject(i);
                        string name = item.GetUtfString_Debug("name");
                        // An existing name gets a fresh StoreItem only when its current entry is
                        // non-null, so a name stored with null keeps null; new names are added.
                        if (m_items.ContainsKey(name))
                        {
                            if (m_items[name] != null)
                                m_items[name] = new StoreItem(item);
                        }
                        else
                            m_items.Add(name, new StoreItem(item));
                    }
                    // The callback receives the shared cache itself, so later refreshes change
                    // what it holds.
                    if (callback.DelegateBoxed != null)
                        ((CallbackWrapper.DelStorageItems)callback.DelegateBoxed)(new ErrorWrapper(), m_items);
                }
                else
                {
                    if (callback.DelegateBoxed != null)
                        ((CallbackWrapper.DelStorageItems)callback.DelegateBoxed)(new ErrorWrapper(data.GetInt_Debug("errorCode")), null);
                }
            }
            catch (SystemException ex)
            {
                Debug.LogError(ex.Message);
                Debug.LogError(ex.StackTrace);
            }
        }

        /// <summary>
        /// Last bought features from GetBoughtFeatures_Resp; starts as an empty BoughtFeatures and
        /// BOUGHT returns the current object.
        /// </summary>
        protected BoughtFeatures m_boughtfeatures = new BoughtFeatures();

        public BoughtFeatures BOUGHT
        {
            get { return m_boughtfeatures; }
        }

        public void Call_GetBoughtFeatures(CallbackWrapper callback)
        {
            RegisterCallback(callback);

            SFSObject data = new SFSObject();
            data.PutUtfString("guid", callback.GUID.ToString());

            NetworkEngine.Instance.SendExtentionRequest("user.ftrs", data);
        }

        protected void GetBoughtFeatures_Resp(ISFSObject data)
        {
            string guid = data.GetUtfString_Debug("guid");
            string error = data.GetUtfString_Debug("error");
            try
            {
                CallbackWrapper callback = GetGUIDCallback(guid);
                if (error == null)
                {
                    // Replaced only on success; an error reply leaves the previous value in place.
                    m_boughtfeatures = new BoughtFeatures(data.GetSFSObject_Debug("ftrs"));

                    // On the error path the callback still gets a success ErrorWrapper, with a
                    // null features object as the only sign of failure.
                    if (callback.DelegateBoxed != null)
                        ((CallbackWrapper.DelBoughtFeatures)callback.DelegateBoxed)(new ErrorWrapper(), m_boughtfeatures);
                }
                else if (callback.DelegateBoxed != null)
                    ((CallbackWrapper.DelBoughtFeatures)callback.DelegateBoxed)(new ErrorWrapper(), null);
            }
            catch (Exception ex)
            {
                if (ex != null)
                {
                    if(ex.Message != null)
                    {
                        Debug.LogError("GetBoughtFeatures_Resp ERROR Message " + ex.Message);
                    }
                    if (ex.StackTrace != null)
                    {
                        Debug.LogError("GetBoughtFeatures_Resp ERROR StackTrace " + ex.StackTrace);
                    }
                }
                else {
                    Debug.LogError("GetBoughtFeatures_Resp ERROR Ex is null");
                }
            }
        }

        public static IWrapper Instance
        {
            get
            {
                // Creates the single instance on first access, with no locking.
                if (m_wrapperInstance == null)
                    m_wrapperInstance = new Wrapper();
                return m_wrapperInstance;
            }
        }

        private Wrapper()
        {
            // The constructor builds every collection the other members expect to be non-null;
            // several were already initialized at their declarations and are replaced here.
            m_prev_timer_game_create = -1f;
            m_items = new Dictionary<string, StoreItem>();
            m_boughtfeatures = new BoughtFeatures();
            m_mapCallbacks = new Dictionary<string, CallbackWrapper>();
            m_callbackOnLostConnectionAfter = new List<CallbackWrapper.DelNoParam>();
            m_mapGlobalErrorHandler = new Dictionary<ErrorWrapper.ErrCode, List<CallbackWrapper.DelNoParam>>();
            m_time_nonguid_last_sent = -1f;
            m_queNonGUID = new Queue<NonGUIDRequest>();
            m_event_User_SS = new List<CallbackWrapper.DelListSettleScore>();
            m_event_User_SS_Acpt = new List<CallbackWrapper.DelStrStr>();
            m_event_User_SS_Decl = new List<CallbackWrapper.DelStrStr>();
            m_list_listener_surr = new List<CallbackWrapper.DelStrStr>();
            m_list_buddies2add = new List<string>();
            m_event_buddy_message = new List<CallbackWrapper.DelStrBuddyISFSObject>();
            m_dict_userprofile = new Dictionary<string, GreatProfile>();
            // Registers each ErrorWrapper.ErrCode name as the SmartFox error message for its
            // numeric value, so library errors with those codes read as the enum names.
            string[] namesw = Enum.GetNames(typeof(ErrorWrapper.ErrCode));
            // The cast to int[] needs the enum's underlying type to be int.
            int[] valuesw = (int[])Enum.GetValues(typeof(ErrorWrapper.ErrCode));
            for (int i = 0; i < namesw.Length; ++i)
            {
                Sfs2X.Util.SFSErrorCodes.SetErrorMessage(valuesw[i], namesw[i]);
            }
        }

        /// <summary>
        /// Pending GUID callbacks, keyed by the GUID string that is also sent in each request.
        /// </summary>
        protected Dictionary<string, CallbackWrapper> m_mapCallbacks;

        public Dictionary<string, CallbackWrapper> MAP_CALLBACKS
        {
            get
            {
                return m_mapCallbacks;
            }
        }

        protected void RegisterCallback(CallbackWrapper callback)
        {
            // Dictionary.Add throws on an existing key, so a CallbackWrapper can be pending only
            // once.
            m_mapCallbacks.Add(callback.GUID.ToString(), callback);
        }

        protected CallbackWrapper GetGUIDCallback(string guid)
        {
            CallbackWrapper callback;
            // Looks up and removes in one step so a reply fires its callback once; a second reply
            // with the same guid throws.
            if (!m_mapCallbacks.TryGetValue(guid, out callback))
            {
                throw new SystemException("Unknown response GUID");
            }
            m_mapCallbacks.Remove(guid);
            return callback;
        }

        /// <summary>
        /// Set by OnLogin, cleared by OnLoginError, OnLogout, OnLostConnection and
        /// ReconnectQueueBuilding; ProcessNonGUIDRequests holds back requests other than connect
        /// and login until it is true.
        /// </summary>
        protected bool m_bIsLoggedIn;

		public bool LOGGED
		{
			get
			{
				return m_bIsLoggedIn;
			}
		}

        /// <summary>
        /// Credentials of the last login, saved to PlayerPrefs only after OnLogin succeeds with a
        /// non-empty name, and cleared on login error and logout.
        /// </summary>
        protected string m_last_user_name;
        protected string m_last_user_pass;
        /// <summary>
        /// True while ReconnectQueueBuilding rebuilds the session; OnLogin and
        /// ReconnectDirectDelegate reset it.
        /// </summary>
        protected bool m_bIsReconnect;
        /// <summary>
        /// True after LoginGuest queues a guest login; false after Login or LoginWithFB.
        /// </summary>
        protected bool isGuest_m;

        public bool ISRECONNECT
        {
            get
            {
                return m_bIsReconnect;
            }
        }

        public bool ISGUEST
        {
            get
            {
                return isGuest_m;
            }
        }

        public void OnConnection(BaseEvent evt)
        {
            // Completes the queued connect request in both cases, with success or GENERIC; the
            // failure path also clears the in-flight flag, which DequeueNonGuid has already done.
            if ((bool)evt.Params["success"])
            {
                NonGUIDRequest ngr = DequeueNonGuid();
                if (ngr != null && ngr.CALLBACK != null)
                {
                    CallbackWrapper.DelNoParam callback = (CallbackWrapper.DelNoParam)ngr.CALLBACK;
                    callback(new ErrorWrapper());
                }
            }
            else
            {
                NonGUIDRequest ngr = DequeueNonGuid();
                if (ngr != null && ngr.CALLBACK != null)
                {
                    CallbackWrapper.DelNoParam callback = (CallbackWrapper.DelNoParam)ngr.CALLBACK;
                    callback(new ErrorWrapper(ErrorWrapper.ErrCode.GENERIC));
                }
                m_bIsNonGuidInAction = false;
            }
        }

        private void ToLogQueue()
        {
            // Builds a text with the count and type of each queued request.
            List<Wrapper.NonGUIDRequest> lsr = m_wrapperInstance.GetQueue().ToList();
            string text = "count: " + lsr.Count + "\n";
            foreach (Wrapper.NonGUIDRequest x in lsr)
            {
                text += x.TYPE.ToString() + "\n";
            }
        }

        public void Connect(string serverAdress, int serverPort, CallbackWrapper.DelNoParam callback)
        {
            // A live connection is refused at once with GENERIC and an "Already connected"
            // message.
            if (NetworkEngine.Instance.SFServer.IsConnected)
            {
                if (callback != null)
                {
                    callback(new ErrorWrapper(ErrorWrapper.ErrCode.GENERIC, "Already connected"));
                }
                return;
            }
            // NonGUIDRequest equality compares only the type, so Contains finds any queued connect
            // regardless of address or port.
            NonGUIDRequest connectRequest = new NonGUIDRequest(NonGUIDRequest.ENonGuid.eConnect, callback);
            if (!m_queNonGUID.Contains(connectRequest))
            {
                // Address and port are saved so ReconnectQueueBuilding can reconnect later without
                // the caller.
                PlayerPrefs.SetString("serverAdress", serverAdress);
                PlayerPrefs.SetInt("serverPort", serverPort);
                PlayerPrefs.Save();
                connectRequest.AddValue("serverAdress", serverAdress);
                connectRequest.AddValue("serverPort", serverPort);
                m_queNonGUID.Enqueue(connectRequest);
                ToLogQueue();
            }
            else
            {
                // A connect already in the queue is reported as already connected, and the new
                // callback is not queued.
                if (callback != null)
                {
                    callback(new ErrorWrapper(ErrorWrapper.ErrCode.GENERIC, "Already connected"));
                }
            }
        }

        /// <summary>
        /// Backing field for currentUser, set by OnLogin.
        /// </summary>
        public static User _usser;
        /// <summary>
        /// Server time and zone offset from the login data, and below them the client-minus-server
        /// offset in milliseconds derived in OnLogin.
        /// </summary>
        public static int ServerTimeOffsetInMilliseconds;
        public static long ServerTime;
        public static long TimeOffsetForClient;

        public static User currentUser
        {
            get
            {
                // In the offline AI mode the user comes from AIParams instead of the logged-in
                // user.
                if ((AISelectGameMode.Instance != null) && AISelectGameMode.Instance.IsOffline)
                    return AIParams.GetSFSUser();

                return _usser;
            }
            set
            {
                _usser = value;
            }
        }

        public void OnLogin(BaseEvent evt)
        {
            User user = (User)evt.Params["user"];
            currentUser = user;
            ISFSObject data = (ISFSObject)evt.Params["data"];
            // stm and tzo are optional; a missing one keeps its earlier value, but the client
            // offset is recomputed whenever data is present.
            if (data != null && data.GetKeys() != null)
            {
                if (data.ContainsKey("stm"))
                    ServerTime = data.GetLong_Debug("stm");

                if (data.ContainsKey("tzo"))
                    ServerTimeOffsetInMilliseconds = data.GetInt_Debug("tzo");

                System.TimeSpan timeSpanOffsetClient = System.TimeZone.CurrentTimeZone.GetUtcOffset(System.DateTime.Now);

                // Example: a client at UTC+2 has an offset of 7200000 ms; with tzo 3600000 the
                // stored value is 3600000.
                TimeOffsetForClient = (long)timeSpanOffsetClient.TotalMilliseconds - ServerTimeOffsetInMilliseconds;
            }

            // Fetches the short display name asynchronously; currentUserDname keeps its old value
            // until the reply succeeds.
            WrapperManager.Instance.BUDDY_MANAGER.GetBuddyName(currentUser.Name, delegate(ErrorWrapper callback_error, string short_name)
			{
                if (callback_error.IsSuccess)
                {
                    currentUserDname = short_name;
                }
				else
				{
					Debug.LogError( "Short: "+ currentUser.Name + " - " + callback_error.ErrorMessage);
				}
            });

            if (user != null && IADemo.needToTrackRegister)
            {
                IADemo.instance.TrackRegister(user.Name);
            }

            // The logged-in flag is set before the queued login is dequeued, so its callback
            // already sees LOGGED as true.
            m_bIsLoggedIn = true;
            // Only a non-empty stored name is persisted, together with isLogged 1; a guest login
            // stores nothing.
            if (m_last_user_name != null && m_last_user_name != string.Empty)
            {
                PlayerPrefs.SetString("userName", m_last_user_name);
                PlayerPrefs.SetString("userPass", m_last_user_pass);
                PlayerPrefs.SetInt("isLogged", 1);
                PlayerPrefs.Save();
            }
            m_bIsReconnect = false;

            // Completes the queued login or FB login request with success.
            NonGUIDRequest ngr = DequeueNonGuid();
            if (ngr != null && ngr.CALLBACK != null)
            {
                CallbackWrapper.DelNoParam callback = (CallbackWrapper.DelNoParam)ngr.CALLBACK;
                callback(new ErrorWrapper());
            }

            if (BankPanelManager.instance != null)
                BankPanelManager.instance.UpdateDiamonds();

            if (OFC.View.SettingsViewer.Instance != null)
                OFC.View.SettingsViewer.Instance.updateSettings();

			// The login screen must exist here; its FB-press flag is reset after every successful
			// login.
			LoginScreen.Instance.LoginFBPress = false;
        }

        public void OnLoginError(BaseEvent evt)
        {
            // Persisted login state is cleared before the queued request is completed with the
            // server's code and message.
            PlayerPrefs.SetInt("isLogged", 0);
            PlayerPrefs.Save();
            m_bIsLoggedIn = false;
            m_last_user_name = m_last_user_pass = string.Empty;
            m_bIsNonGuidInAction = false;
            NonGUIDRequest ngr = DequeueNonGuid();
            if (ngr != null && ngr.CALLBACK != null)
            {
                CallbackWrapper.DelNoParam callback = (CallbackWrapper.DelNoParam)ngr.CALLBACK;
                callback(new ErrorWrapper((short)evt.Params["errorCode"], (string)evt.Params["errorMessage"]));
            }
        }

        public void LoginGuest(CallbackWrapper.DelNoParam callback)
        {
            // A login while logged in is refused unless a logout is already being sent.
            if (m_bIsLoggedIn && !m_logoutInAction)
            {
                if (callback != null)
                {
                    Debug.LogError("LoginGuest: Already logged ");
                    callback(new ErrorWrapper(ErrorWrapper.ErrCode.USER_ALREDY_LOGGED, "USER_ALREDY_LOGGED"));
                }
                return;
            }
            // Equality by type means any queued eLogin blocks a second one, whatever its
            // arguments.
            NonGUIDRequest r = new NonGUIDRequest(NonGUIDRequest.ENonGuid.eLogin, callback);
            if (!m_queNonGUID.Contains(r))
            {
                isGuest_m = true;
                PlayerPrefs.SetInt("loggedWithFB", 0);
                PlayerPrefs.SetString("zone", "OFC");
                PlayerPrefs.Save();
                // Guest logins use an empty name and password and the fixed zone OFC.
                m_last_user_name = string.Empty;
                m_last_user_pass = string.Empty;
                r.AddValue("userName", string.Empty);
                r.AddValue("userPass", string.Empty);
                r.AddValue("zone", "OFC");
                m_queNonGUID.Enqueue(r);
                ToLogQueue();
            }
            else
            {
                if (callback != null)
                {
                    Debug.LogError("LoginGuest: Already logged 1");
                    callback(new ErrorWrapper(ErrorWrapper.ErrCode.USER_ALREDY_LOGGED, "USER_ALREDY_LOGGED"));
                }
            }
        }

        public void Login(string userName, string userPass, string zone, CallbackWrapper.DelNoParam callback)
        {
            if (m_bIsLoggedIn && !m_logoutInAction)
            {
                if (callback != null)
                {
                    Debug.LogError("Login: already logged ");
                    callback(new ErrorWrapper(ErrorWrapper.ErrCode.USER_ALREDY_LOGGED, "USER_ALREDY_LOGGED"));
                }
                return;
            }
            NonGUIDRequest r = new NonGUIDRequest(NonGUIDRequest.ENonGuid.eLogin, callback);
            if (!m_queNonGUID.Contains(r))
            {
                // An empty user name does nothing: no request is queued and the callback is not
                // called.
                if (string.Empty != userName)
                {
                    // Reaching here while logged in means a logout is already in action; another
                    // logout is queued ahead of this login.
                    if (m_bIsLoggedIn)
                    {
                        Logout(null);
                    }
                    isGuest_m = false;
                    PlayerPrefs.SetInt("loggedWithFB", 0);
                    PlayerPrefs.SetString("zone", zone);
                    PlayerPrefs.Save();
                    m_last_user_name = userName;
                    m_last_user_pass = userPass;
                    r.AddValue("userName", userName);
                    r.AddValue("userPass", userPass);
                    r.AddValue("zone", zone);
                    m_queNonGUID.Enqueue(r);
                    ToLogQueue();
                }
            }
            else
            {
                if (callback != null)
                {
                    Debug.LogError("Login: already logged ");
                    callback(new ErrorWrapper(ErrorWrapper.ErrCode.USER_ALREDY_LOGGED, "USER_ALREDY_LOGGED"));
                }
            }
        }

        public void LoginWithFB(string zone, CallbackWrapper.DelNoParam callback)
        {
			if (m_bIsLoggedIn && !m_logoutInAction)
			{
				if (callback != null)
				{
					Debug.LogError("LoginWithFB: already logged ");
					callback(new ErrorWrapper(ErrorWrapper.ErrCode.USER_ALREDY_LOGGED, "USER_ALREDY_LOGGED"));
				}
				return;
			}
			// As in Login, a logout is queued first when a logout is already in action.
			if (m_bIsLoggedIn)
			{
				Logout(null);
			}
            // The FB flag is saved before the duplicate check, so it is set even when the request
            // is refused.
            isGuest_m = false;
            PlayerPrefs.SetInt("loggedWithFB", 1);
            PlayerPrefs.Save();
            NonGUIDRequest r = new NonGUIDRequest(NonGUIDRequest.ENonGuid.eLoginFB, callback);
            if (!m_queNonGUID.Contains(r))
            {
                PlayerPrefs.SetString("zone", zone);
                // A fixed marker string is sent as the user name and also kept as the last user
                // name.
                r.AddValue("userName", m_last_user_name = "$$_facebook_");
                r.AddValue("zone", zone);
                PlayerPrefs.Save();
                m_queNonGUID.Enqueue(r);
                ToLogQueue();
            }
            else
            {
                if (callback != null)
                {
                    Debug.LogError("LoginWithFB: already logged 1");
                    callback(new ErrorWrapper(ErrorWrapper.ErrCode.USER_ALREDY_LOGGED, "USER_ALREDY_LOGGED"));
                }
            }
        }

        public void Logout(CallbackWrapper.DelNoParam callback = null)
        {
            // Refuses when not logged in; m_logoutInAction is set only later, when
            // ProcessNonGUIDRequests sends the request.
            if (!m_bIsLoggedIn)
            {
                if (callback != null)
                {
                    Debug.LogError("Logout: Alread Logged_Out");
                    callback(new ErrorWrapper(ErrorWrapper.ErrCode.GENERIC, "USER_ALREADY_LOGGED_OUT"));
                }
                return;
            }
            // There is no duplicate check, so each call queues another logout.
            NonGUIDRequest r = new NonGUIDRequest(NonGUIDRequest.ENonGuid.eLogout, callback);
            m_queNonGUID.Enqueue(r);
            ToLogQueue();
        }

        public void OnLogout(BaseEvent evt)
        {
            // Clearing m_logoutInAction here closes the window in which the login methods accept a
            // new login despite being logged in.
            m_bIsLoggedIn = false;
            m_logoutInAction = false;
            m_dict_userprofile.Clear();
            // When the queue is empty, ngr is null and the branch below treats the logout as one
            // the client did not request.
            NonGUIDRequest ngr = DequeueNonGuid();

            // Saved credentials survive only when IsChangeMode is nonzero; the flag is reset to 0
            // afterwards either way.
            if (!PlayerPrefs.HasKey("IsChangeMode") || PlayerPrefs.GetInt("IsChangeMode") == 0)
            {
                PlayerPrefs.SetString("userName", string.Empty);
                PlayerPrefs.SetString("userPass", string.Empty);
                PlayerPrefs.SetInt("isLogged", 0);
                PlayerPrefs.SetInt("loggedWithFB", 0);
                PlayerPrefs.Save();
                // The FB session is closed unless the login screen flag shows an FB login was just
                // pressed, in which case only that flag is cleared.
                if (FB.IsLoggedIn && !LoginScreen.Instance.LoginFBPress)
                    FB.Logout();
                else
                    LoginScreen.Instance.LoginFBPress = false;
            }

            PlayerPrefs.SetInt("IsChangeMode", 0);
            PlayerPrefs.Save();

            m_last_user_name = m_last_user_pass = string.Empty;
            // With no queued request the user sees a popup built from localized keys, the FB
            // session is closed and StartGame is told; a queued request with a null callback takes
            // neither branch.
            if (ngr == null)
            {
                NGUI_CreatePopup.instance.CreatePopup(
                    getString("POP_UP_TITLE_LOGOUT"),
                    getString("POP_UP_TEXT_LOGGED_ANOTHE_DEVICE"),
                    getString("POP_UP_BUTTON_OK"));
                FB.Logout();
                StartGame.Instance.LogoutButtonWasPushed(false);
            }
            else if (ngr.CALLBACK != null)
            {
                Debug.LogError("Logout: call callback");
                CallbackWrapper.DelNoParam callback = (CallbackWrapper.DelNoParam)ngr.CALLBACK;
                callback(new ErrorWrapper());
            }
        }

        /// <summary>
        /// Looks up the localized text for a key through Localization.instance.
        /// </summary>
        private string getString(string mask)
        {
            return Localization.instance.Get(mask);
        }

        public void SignUp(string userName, string userDName, string userPass, string userMail, CallbackWrapper callback)
        {
            // Sign-up sends user name, display name, password and mail; the user.signup reply
            // reaches SignUp_Resp.
            RegisterCallback(callback);

            SFSObject data = new SFSObject();
            data.PutUtfString("guid", callback.GUID.ToString());
            data.PutUtfString("username", userName);
            data.PutUtfString("dname", userDName);
            data.PutUtfString("password", userPass);
            data.PutUtfString("email", userMail);

            NetworkEngine.Instance.SendExtentionRequest("user.signup", data);
        }

        protected void SignUp_Resp(ISFSObject data)
        {
            string guid = data.GetUtfString_Debug("guid");
            string error = data.GetUtfString_Debug("error");
            try
            {
                CallbackWrapper callback = GetGUIDCallback(guid);
                if (error == null)
                {
                    ((CallbackWrapper.DelNoParam)callback.DelegateBoxed)(new ErrorWrapper());
                }
                else
                {
                    ((CallbackWrapper.DelNoParam)callback.DelegateBoxed)(new ErrorWrapper(data.GetInt_Debug("errorCode")));
                }
            }
            catch (SystemException ex)
            {
                Debug.LogError(ex.Message);
                Debug.LogError(ex.StackTrace);
            }
        }

        public void GetUserFind(string name, CallbackWrapper callback)
        {
            RegisterCallback(callback);

            SFSObject data = new SFSObject();
            data.PutUtfString("guid", callback.GUID.ToString());
            data.PutUtfString("name", name);

            NetworkEngine.Instance.SendExtentionRequest("user.find", data);
        }

        protected void GetUserFind_Resp(ISFSObject data)
        {
            string guid = data.GetUtfString_Debug("guid");
            string error = data.GetUtfString_Debug("error");
            try
            {
                CallbackWrapper callback = GetGUIDCallback(guid);
                if (error == null)
                {
                    ((CallbackWrapper.DelLstNameMail)callback.DelegateBoxed)(
                        new ErrorWrapper(),
                        new LstNameMail(data.GetSFSArray_Debug("found")));
                }
                else
                {
                    ((CallbackWrapper.DelLstNameMail)callback.DelegateBoxed)
                    (
                        new ErrorWrapper(data.GetInt_Debug("errorCode")), null
                    );
                }
            }
            catch (SystemException ex)
            {
                Debug.LogError(ex.Message);
                Debug.LogError(ex.StackTrace);
            }
        }

        public void GetRoom(string roomName, CallbackWrapper callback)
        {
            RegisterCallback(callback);

            SFSObject data = new SFSObject();
            data.PutUtfString("guid", callback.GUID.ToString());
            data.PutUtfString("name", roomName);

            NetworkEngine.Instance.SendExtentionRequest("game.room", data);
        }

        protected void GetRoom_Resp(ISFSObject data)
        {
            Debug.LogError("GetRoom_Resp");
        }

        public void GetTipOfTheDay(CallbackWrapper callback)
        {
            RegisterCallback(callback);

            SFSObject data = new SFSObject();
            data.PutUtfString("guid", callback.GUID.ToString());

            NetworkEngine.Instance.SendExtentionRequest("totd", data);
        }

        protected void GetTipOfTheDay_Resp(ISFSObject data)
        {
            string guid = data.GetUtfString_Debug("guid");
            string error = data.GetUtfString_Debug("error");
            try
            {
                CallbackWrapper callback = GetGUIDCallback(guid);
                if (error == null)
                {
                    ((CallbackWrapper.DelStr)callback.DelegateBoxed)(new ErrorWrapper(), data.GetUtfString_Debug("text"));
                }
                else
                {
                    ((CallbackWrapper.DelStr)callback.DelegateBoxed)(new ErrorWrapper(data.GetInt_Debug("errorCode")), string.Empty);
                }
            }
            catch (SystemException ex)
            {
                Debug.LogError(ex.Message);
                Debug.LogError(ex.StackTrace);
            }
        }

        /// <summary>
        /// Looks a profile up by id; GetUserProfileOffline does the same by name, and both replies
        /// arrive as user.profile.get at GetUserProfile_Resp.
        /// </summary>
        public void GetUserProfile(int userID, CallbackWrapper callback)
        {
            RegisterCallback(callback);

            SFSObject data = new SFSObject();
            data.PutUtfString("guid", callback.GUID.ToString());
            data.PutInt("id", userID);

            NetworkEngine.Instance.SendExtentionRequest("user.profile.get", data);
        }

        public void GetUserProfileOffline(string userName, CallbackWrapper callback)
        {
            RegisterCallback(callback);

            SFSObject data = new SFSObject();
            data.PutUtfString("guid", callback.GUID.ToString());
            data.PutUtfString("name", userName);

            NetworkEngine.Instance.SendExtentionRequest("user.profile.get", data);
        }

        protected void GetUserProfile_Resp(ISFSObject data)
        {
            string guid = data.GetUtfString_Debug("guid");
            string error = data.GetUtfString_Debug("error");
            try
            {
                CallbackWrapper callback = GetGUIDCallback(guid);
                if (error == null)
                {
                    ((CallbackWrapper.DelUserProfile)callback.DelegateBoxed)(
                        new ErrorWrapper(),
                        new UserProfile(data.GetSFSObject_Debug("profile")));
                }
                else
                {
                    ((CallbackWrapper.DelUserProfile)callback.DelegateBoxed)
                    (
                        new ErrorWrapper(data.GetInt_Debug("errorCode")), null
                    );
                }
            }
            catch (SystemException ex)
            {
                Debug.LogError(ex.Message);
                Debug.LogError(ex.StackTrace);
            }
        }

        // ----------------------------------------------------------
        // ----------------------------------------------------------
        // ---------------------- PROFILES --------------------------
        // ----------------------------------------------------------
        // ----------------------------------------------------------
        public void GetUserProfileShort(string userName, CallbackWrapper.DelUserProfileshort callback)
        {
            // Wraps the plain delegate in a CallbackWrapper so it joins the GUID map like the
            // other requests.
            CallbackWrapper cbw = new CallbackWrapper(callback);
            RegisterCallback(cbw);

            SFSObject data = new SFSObject();
            data.PutUtfString("guid", cbw.GUID.ToString());
            data.PutUtfString("name", userName);

            NetworkEngine.Instance.SendExtentionRequest("user.profile.short", data);
        }

        protected void GetUserProfileShort_Resp(ISFSObject data)
        {
            string guid = data.GetUtfString_Debug("guid");
            string error = data.GetUtfString_Debug("error");
            try
            {
                CallbackWrapper callback = GetGUIDCallback(guid);
                if (error == null)
                {
                    ISFSObject profile = data.GetSFSObject_Debug("profile");
                    // A success reply without a profile object is still reported as failure, using
                    // errorCode from the reply.
                    if (profile != null)
                        ((CallbackWrapper.DelUserProfileshort)callback.DelegateBoxed)(new ErrorWrapper(),
                            new UserProfileShort(profile));
                    else
                        ((CallbackWrapper.DelUserProfileshort)callback.DelegateBoxed)(new ErrorWrapper(data.GetInt_Debug("errorCode")), null);
                }
                else
                {
                    // Code 111 is logged as a wrong user name and the name is removed from the
                    // buddy list through the buddy manager before the callback gets the error.
                    if (data.GetInt_Debug("errorCode") == 111)
                    {
                        Debug.LogError("user.profile.short WRONG_USER_NAME");
                        WrapperManager.Instance.BUDDY_MANAGER.BuddyRemove(data.GetUtfString_Debug("name"), null);
                    }
                    ((CallbackWrapper.DelUserProfileshort)callback.DelegateBoxed)(new ErrorWrapper(data.GetInt_Debug("errorCode")), null);
                }
            }
            catch (SystemException ex)
            {
                Debug.LogError("callback error at GetUserProfileShort_Resp:");
                Debug.LogError(ex.Message);
                Debug.LogError(ex.StackTrace);
            }
        }

        public void GetGameList(CallbackWrapper callback)
        {
            RegisterCallback(callback);

            SFSObject data = new SFSObject();
            data.PutUtfString("guid", callback.GUID.ToString());

            NetworkEngine.Instance.SendExtentionRequest("game.list", data);
        }

        protected void GetGameList_Resp(ISFSObject data)
        {
            string guid = data.GetUtfString_Debug("guid");
            string error = data.GetUtfString_Debug("error");
            try
            {
                CallbackWrapper callback = GetGUIDCallback(guid);
                if (error == null)
                {
                    ((CallbackWrapper.DelGamelist)callback.DelegateBoxed)
                    (
                        new ErrorWrapper(),
                        new GameList(data.GetSFSArray_Debug("games"))
                    );
                }
                else
                {
                    ((CallbackWrapper.DelGamelist)callback.DelegateBoxed)(
                        new ErrorWrapper(data.GetInt_Debug("errorCode")), null
                    );
                }
            }
            catch (SystemException ex)
            {
                Debug.LogError(ex.Message);
                Debug.LogError(ex.StackTrace);
            }
        }

        // ---------------------------------------------------------------------
        // ---------------------------------------------------------------------
        // ------------------------ Disconnect/Reconnect -------------------------
        // ---------------------------------------------------------------------
        // ---------------------------------------------------------------------
        protected CallbackWrapper.DelNoParam m_callbackOnLostConnectionBefore;
        /// <summary>
        /// Listeners run by ReconnectDirectDelegate after a successful automatic reconnect.
        /// </summary>
        protected List<CallbackWrapper.DelNoParam> m_callbackOnLostConnectionAfter;

        public void SetEventLostConnectionBefore(CallbackWrapper.DelNoParam callback)
        {
            m_callbackOnLostConnectionBefore = callback;
        }

        public void AddEvevtLostConnectionAfter(CallbackWrapper.DelNoParam callback)
        {
            DelegateManager.AddDelegate(m_callbackOnLostConnectionAfter, callback);
        }

        public void OnLostConnection(BaseEvent evt)
        {
            // A lost connection marks the user logged out and notifies the before listener, then
            // starts a reconnect with automatic login whose result goes to
            // ReconnectDirectDelegate.
            m_bIsLoggedIn = false;
            if ((evt != null) && (evt.Params != null) && (evt.Params.Contains("reason")))
            {
                Debug.Log(evt.Params["reason"]);
            }

            if (m_callbackOnLostConnectionBefore != null)
                m_callbackOnLostConnectionBefore(new ErrorWrapper());

            Reconnect(ReconnectDirectDelegate, true);
        }

        public void Reconnect(CallbackWrapper.DelNoParam callback, bool autoLogin = false)
        {
            // Without a saved userName key there is nothing to log back in with, so the callback
            // gets GENERIC at once; it is called without a null check here.
            if (!PlayerPrefs.HasKey("userName"))
            {
                Debug.LogError("Reconnect: this is guest");
                callback(new ErrorWrapper(ErrorWrapper.ErrCode.GENERIC));
                return;
            }
            ReconnectQueueBuilding(callback, autoLogin);
        }

        protected void ReconnectQueueBuilding(CallbackWrapper.DelNoParam callback, bool autologin)
        {
            // Drops every pending connect, login and buddy request without calling their
            // callbacks, then reinitializes the SmartFox client before queuing a fresh connect.
            ClearNonGuidQueue();
            m_bIsReconnect = true;
            NetworkEngine.Instance.SmartFoxInit();
            m_bIsLoggedIn = false;

            // Uses the saved address and port; the connect callback chains into login, so connect
            // and login are queued one after the other.
            Connect(PlayerPrefs.GetString("serverAdress"), PlayerPrefs.GetInt("serverPort"), delegate(ErrorWrapper error)
 			{
                if (error.IsSuccess)
                {
                    if (autologin)
                    {
                        // The saved loggedWithFB flag chooses FB login over name and password.
                        if (PlayerPrefs.GetInt("loggedWithFB") == 1)
                        {
                            LoginWithFB(PlayerPrefs.GetString("zone"), callback);
                        }
                        else
                        {
                            Login(PlayerPrefs.GetString("userName"), PlayerPrefs.GetString("userPass"), PlayerPrefs.GetString("zone"), callback);
                        }
                    }
                    else
                        callback(error);
                }
                else
                {
					Debug.LogError ("ReconnectQueueBuilding: " + error.ErrorMessage);
                    callback(error);
                }
            }	
			);
        }

        public void ReconnectDirectDelegate(ErrorWrapper error)
        {
			// On success the after-listeners run and invites, settle-score messages and felt color
			// are reloaded when their UI objects exist; a failure is only logged.
			m_bIsReconnect = false;

			if (error.IsSuccess)
            {
                DelegateManager.Call(m_callbackOnLostConnectionAfter, error);
                if (RoomInvitesInMenu.Instance != null)
                    WrapperManager.Instance.Invite_GetAllInvites(RoomInvitesInMenu.Instance.GotInviteAll);
                if (SettleScoreController.instance != null)
                    SettleScoreController.instance.getSSMessagesAfterLogin();
                if (HandlerFeltColor.Instance != null)
                    HandlerFeltColor.Instance.LoadColor();
            }
            else
            {
                Debug.LogError("ReconnectDirectDelegate: " + error.ErrorMessage);
            }
        }

        // ---------------------------------------------------------------------
        // ---------------------------------------------------------------------
        // --------------------- Global Error Handling -------------------------
        // ---------------------------------------------------------------------
        // ---------------------------------------------------------------------
        protected Dictionary<ErrorWrapper.ErrCode, List<CallbackWrapper.DelNoParam>> m_mapGlobalErrorHandler;

        public void AddGlobalErrorHandler(ErrorWrapper.ErrCode errorCode, CallbackWrapper.DelNoParam callback)
        {
            List<CallbackWrapper.DelNoParam> listNP;
            // Several handlers may be attached per code; they accumulate and nothing here removes
            // them.
            if (m_mapGlobalErrorHandler.TryGetValue(errorCode, out listNP))
            {
                listNP.Add(callback);
            }
            else
            {
                listNP = new List<CallbackWrapper.DelNoParam>();
                listNP.Add(callback);
                m_mapGlobalErrorHandler.Add(errorCode, listNP);
            }
        }

        /// <summary>
        /// Every handler for the code is called with a success ErrorWrapper; a code with no
        /// handlers does nothing.
        /// </summary>
        public void CallGlobalErrorHandling(ErrorWrapper.ErrCode errorCode)
        {
            List<CallbackWrapper.DelNoParam> listNP;
            if (m_mapGlobalErrorHandler.TryGetValue(errorCode, out listNP))
            {
                foreach (CallbackWrapper.DelNoParam d in listNP)
                {
                    d(new ErrorWrapper());
                }
            }
        }

        // ---------------------------------------------------------------------
        // ---------------------------------------------------------------------
        // ------------------------------ Invites ------------------------------
        // ---------------------------------------------------------------------
        // ---------------------------------------------------------------------
        public void Call_GroupGameInvite(string roomName, List<string> listUserName)
        {
            // Invites by room id; a room name unknown on the client is only logged and nothing is
            // sent.
            Room room = NetworkEngine.Instance.SFServer.RoomManager.GetRoomByName(roomName);
            if (room != null)
            {
                SFSObject data = new SFSObject();
                data.PutInt("roomid", room.Id);

                SFSArray invsA = SFSArray.NewInstance();
                foreach (string uN in listUserName)
                {
                    invsA.AddUtfString(uN);
                }
                data.PutSFSArray("invs", invsA);

                NetworkEngine.Instance.SendExtentionRequest("game.inv.send", data);
            }
            else
            {
                Debug.LogError("room is null");
            }
        }

        /// <summary>
        /// Receives invite lists the server pushes without a guid, through SendGetAllInvites_Resp.
        /// </summary>
        protected CallbackWrapper.DelListInvite m_callback_groupgameinvite;

        public void SetListener_GroupGameInvite(CallbackWrapper.DelListInvite callback)
        {
            m_callback_groupgameinvite = callback;
        }

        public void Call_SendInviteResp(bool bAccepted, long dbid, CallbackWrapper callback)
        {
            // Answers an invite by its database id; the game.inv.resp reply reaches
            // SendInviteResp_Resp.
            RegisterCallback(callback);

            SFSObject data = SFSObject.NewInstance();
            data.PutBool("accepted", bAccepted);
            data.PutLong("dbid", dbid);
            data.PutUtfString("guid", callback.GUID.ToString());

            NetworkEngine.Instance.SendExtentionRequest("game.inv.resp", data);
        }

        protected void SendInviteResp_Resp(ISFSObject data)
        {
            string guid = data.GetUtfString_Debug("guid");
            string error = data.GetUtfString_Debug("error");
            try
            {
                CallbackWrapper callback = GetGUIDCallback(guid);
                if (error == null)
                {
                    ((CallbackWrapper.DelNoParam)callback.DelegateBoxed)(new ErrorWrapper());
                }
                else
                {
                    ((CallbackWrapper.DelNoParam)callback.DelegateBoxed)(new ErrorWrapper(data.GetInt_Debug("errorCode")));
                }
            }
            catch (SystemException ex)
            {
                Debug.LogError(ex.Message);
                Debug.LogError(ex.StackTrace);
            }
        }

        public void Call_SendGetAllInvites(CallbackWrapper callback)
        {
            RegisterCallback(callback);

            SFSObject data = SFSObject.NewInstance();
            data.PutUtfString("guid", callback.GUID.ToString());

            NetworkEngine.Instance.SendExtentionRequest("game.invs", data);
        }

        protected void SendGetAllInvites_Resp(ISFSObject data)
        {
            string guid = data.GetUtfString_Debug("guid");
            string error = data.GetUtfString_Debug("error");

            // A reply with a guid answers Call_SendGetAllInvites; one without is a server push
            // handed to the group invite listener.
            if (guid != null)
            {
                try
                {
                    CallbackWrapper callback = GetGUIDCallback(guid);
                    if (error == null)
                    {
                        List<Invite> lst = new List<Invite>();
                        ISFSArray isfsInvites = data.GetSFSArray_Debug("invs");
                        for (int i = 0; i < isfsInvites.Size(); i++)
                        {
                            lst.Add(new Invite(isfsInvites.GetSFSObject(i)));
                        }
                        ((CallbackWrapper.DelListInvite)callback.DelegateBoxed)(new ErrorWrapper(), lst);
                    }
                    else
                    {
                        ((CallbackWrapper.DelListInvite)callback.DelegateBoxed)(new ErrorWrapper(data.GetInt_Debug("errorCode")), null);
                    }
                }
                catch (SystemException ex)
                {
                    Debug.LogError(ex.Message);
                    Debug.LogError(ex.StackTrace);
                }
            }
            else
            {
                List<Invite> lst = new List<Invite>();
                ISFSArray isfsInvites = data.GetSFSArray_Debug("invs");
                for (int i = 0; i < isfsInvites.Size(); i++)
                {
                    lst.Add(new Invite(isfsInvites.GetSFSObject(i)));
                }
                // The push path calls the listener without a null check, so
                // SetListener_GroupGameInvite has to be called first.
                m_callback_groupgameinvite(new ErrorWrapper(), lst);
            }
        }

        protected CallbackWrapper.DelInvite m_callback_invitedecline;

        public void SetListener_InviteDeclined(CallbackWrapper.DelInvite callback)
        {
            m_callback_invitedecline = callback;
        }

        protected void Resp_InviteDeclined(ISFSObject data)
        {
            // The whole payload is wrapped in one Invite; the push is ignored when no listener is
            // set.
            if (m_callback_invitedecline != null)
                m_callback_invitedecline(new ErrorWrapper(), new Invite(data));
        }

        // ---------------------------------------------------------------------
        // ---------------------------------------------------------------------
        // ---------------------- Event on listener ----------------------------
        // ---------------------------------------------------------------------
        // ---------------------------------------------------------------------

        protected CallbackWrapper.DelRoomStringInt m_callback_gameevt;

        public void SetListener_GameEvt(CallbackWrapper.DelRoomStringInt callback)
        {
            m_callback_gameevt = callback;
        }

        protected void Resp_GameEvt(ISFSObject data)
        {
            // Forwards the room, the player whose turn it is and the message number; ignored when
            // no listener is set.
            if (m_callback_gameevt != null)
                m_callback_gameevt(new ErrorWrapper(),
                                    NetworkEngine.Instance.SFServer.RoomManager.GetRoomByName(data.GetUtfString_Debug("roomName")),
                                    data.GetUtfString_Debug("playerTurn"),
                                    data.GetInt_Debug("numberMessage"));
        }

        // ---------------------------------------------------------------------
        // ---------------------------------------------------------------------
        // --------------------------- FB actions ------------------------------
        // ---------------------------------------------------------------------
        // ---------------------------------------------------------------------
        public void Call_UpdateFBFriends(List<string> listString, CallbackWrapper callback)
        {
            // Sends the friend ids as a string array; the user.bupd reply lists the names added.
            RegisterCallback(callback);

            SFSArray arr_m = SFSArray.NewInstance();
            foreach (string s in listString)
            {
                arr_m.AddUtfString(s);
            }
            SFSObject data = SFSObject.NewInstance();
            data.PutUtfString("guid", callback.GUID.ToString());
            data.PutSFSArray("ids", arr_m);

            NetworkEngine.Instance.SendExtentionRequest("user.bupd", data);
        }

        protected void UpdateFBFriends_Resp(ISFSObject data)
        {
            string guid = data.GetUtfString_Debug("guid");
            string error = data.GetUtfString_Debug("error");
            try
            {
                CallbackWrapper callback = GetGUIDCallback(guid);
                if (error == null)
                {
                    // The added names are copied into a list in server order.
                    List<string> ls = new List<string>();
                    ISFSArray arr_m = data.GetSFSArray_Debug("added");
                    for (int i = 0; i < arr_m.Size(); ++i)
                    {
                        ls.Add(arr_m.GetUtfString(i));
                    }
                    ((CallbackWrapper.DelListStr)callback.DelegateBoxed)(new ErrorWrapper(), ls);
                }
                else
                {
                    ((CallbackWrapper.DelListStr)callback.DelegateBoxed)(new ErrorWrapper(data.GetInt_Debug("errorCode")), null);
                }
            }
            catch (SystemException ex)
            {
                Debug.LogError(ex.Message);
                Debug.LogError(ex.StackTrace);
            }
        }

        // ---------------------------------------------------------------------
        // ---------------------------------------------------------------------
        // ------------------------------ Stats --------------------------------
        // ---------------------------------------------------------------------
        // ---------------------------------------------------------------------
        public void Call_UserStat(int type, CallbackWrapper callback)
        {
            RegisterCallback(callback);

            SFSObject data = SFSObject.NewInstance();
            // A type of -1 means no gametype field is sent.
            if (type != -1)
            {
                data.PutInt("gametype", type);
            }
            data.PutUtfString("guid", callback.GUID.ToString());

            NetworkEngine.Instance.SendExtentionRequest("user.stat", data);
        }

        /// <summary>
        /// Head-to-head stats against the named opponent, sent as uvst; its reply shares
        /// UserStat_Resp with user.stat.
        /// </summary>
        public void Call_UserStat_Named_Versus(string userName, int type, CallbackWrapper callback)
        {
            RegisterCallback(callback);

            SFSObject data = SFSObject.NewInstance();
            data.PutUtfString("guid", callback.GUID.ToString());
            data.PutUtfString("opp", userName);
            if (type != -1)
            {
                data.PutInt("gametype", type);
            }

            NetworkEngine.Instance.SendExtentionRequest("uvst", data);
        }

        public void Call_UserStat_Named(string userName, int type, CallbackWrapper callback)
        {
            RegisterCallback(callback);

            SFSObject data = SFSObject.NewInstance();
            data.PutUtfString("guid", callback.GUID.ToString());
            data.PutUtfString("name", userName);
            if (type != -1)
            {
                data.PutInt("gametype", type);
            }

            NetworkEngine.Instance.SendExtentionRequest("user.stat", data);
        }

        protected void UserStat_Resp(ISFSObject data)
        {
            string guid = data.GetUtfString_Debug("guid");
            string error = data.GetUtfString_Debug("error");
            try
            {
                // Shared by user.stat and uvst replies; the stat object becomes a
                // PlayerStatisticCollector.
                CallbackWrapper callback = GetGUIDCallback(guid);
                if (error == null)
                {
                    ((CallbackWrapper.DelPlayerstatisticcollector)callback.DelegateBoxed)(new ErrorWrapper(), new PlayerStatisticCollector(data.GetSFSObject_Debug("stat")));
                }
                else
                {
                    ((CallbackWrapper.DelPlayerstatisticcollector)callback.DelegateBoxed)(new ErrorWrapper(data.GetInt_Debug("errorCode")), null);
                }
            }
            catch (SystemException ex)
            {
                Debug.LogError(ex.Message);
                Debug.LogError(ex.StackTrace);
            }
        }

        //---------------------------------------------------------
        //---------------------------------------------------------
        //----------------------- NON_GUID ------------------------
        //---------------------------------------------------------
        //---------------------------------------------------------

        protected float m_time_nonguid_last_sent = -1;
        /// <summary>
        /// True from the moment a queued request is sent until its reply dequeues it, and
        /// ProcessNonGUIDRequests sends nothing while it is true; m_time_nonguid_last_sent holds
        /// that send time and is -1 when idle.
        /// </summary>
        protected bool m_bIsNonGuidInAction;
        /// <summary>
        /// Set when a queued logout is sent and cleared in OnLogout; while set, the login methods
        /// accept a new login even though LOGGED is still true.
        /// </summary>
        protected bool m_logoutInAction;

        /// <summary>
        /// A deferred request: its type, an untyped callback that the completing handler casts
        /// back, and string key-value arguments.
        /// </summary>
        public class NonGUIDRequest : IEquatable<NonGUIDRequest>
        {
            protected ENonGuid m_type;
            public enum ENonGuid
            {
                eConnect,
                eLogin,
                eLoginFB,
                eLogout,
                eBuddyInit,
                eBuddyAdd,
                eBuddyRemove,
                eBuddyBlock
            }
            /// <summary>
            /// Stored as object; each completing handler casts it to the delegate type it expects
            /// for this request type.
            /// </summary>
            protected object m_callback;

            /// <summary>
            /// Values are stored as strings and parsed back by GetValueInt and GetValueBool.
            /// </summary>
            protected Dictionary<string, string> m_keyval = new Dictionary<string, string>();

            public NonGUIDRequest(ENonGuid type, object callback)
            {
                m_type = type;
                m_callback = callback;
            }

            public ENonGuid TYPE
            {
                get { return m_type; }
            }

            public object CALLBACK
            {
                get { return m_callback; }
            }

            public void AddValue(string key, string val)
            {
                // Adding the same key twice throws, because Dictionary.Add is used.
                m_keyval.Add(key, val);
            }

            public void AddValue(string key, int val)
            {
                // int and bool are stored with ToString: 42 becomes "42" and true becomes "True",
                // which bool.TryParse reads back.
                AddValue(key, val.ToString());
            }

            public void AddValue(string key, bool val)
            {
                AddValue(key, val.ToString());
            }

            public string GetValue(string key)
            {
                string s;
                // A missing key is logged and thrown, so a request lacking an argument fails when
                // ProcessNonGUIDRequests sends it.
                if (m_keyval.TryGetValue(key, out s))
                    return s;
                Debug.LogError("No value for key " + key);
                throw new SystemException("No value for key " + key);
            }

            public int GetValueInt(string key)
            {
                int i;
                // Throws when the stored text does not parse as an int.
                if (int.TryParse(GetValue(key), out i))
                    return i;
                throw new SystemException("Can not cast to int for key " + key);
            }

            public bool GetValueBool(string key)
            {
                bool i;
                if (bool.TryParse(GetValue(key), out i))
                    return i;
                throw new SystemException("Can not cast to bool for key " + key);
            }

            public override bool Equals(object obj)
            {
                // Equality is by request type only, so the queue's Contains treats any two
                // requests of the same type as equal.
                return Equals(obj as NonGUIDRequest);
            }

            public bool Equals(NonGUIDRequest other)
            {
                return other.TYPE == TYPE;
            }
        }

        /// <summary>
        /// FIFO of deferred requests; only the head is sent, and the handler of its reply removes
        /// it.
        /// </summary>
        protected Queue<NonGUIDRequest> m_queNonGUID;

        private NonGUIDRequest DequeueNonGuid()
        {
            // An empty queue is logged and yields null, which every caller checks before using the
            // callback.
            if (m_queNonGUID.Count == 0)
            {
                Debug.LogError("!!!!!!!!!!!!!!!!!!!!!!!! EUQUE IS EMPTY !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            }
            // Clearing the in-flight state here lets the next queued request be sent.
            m_time_nonguid_last_sent = -1;
            m_bIsNonGuidInAction = false;
            return m_queNonGUID.Count == 0 ? null : m_queNonGUID.Dequeue();
        }

        /// <summary>
        /// Drops all queued requests without calling their callbacks.
        /// </summary>
        public void ClearNonGuidQueue()
        {
            m_time_nonguid_last_sent = -1;
            m_bIsNonGuidInAction = false;
            m_queNonGUID.Clear();
        }

        public Queue<NonGUIDRequest> GetQueue()
        {
            return m_queNonGUID;
        }

        public void ProcessNonGUIDRequests()
        {
            // Nothing is sent while a request is in flight, the queue is empty, or NetworkEngine
            // reports IsHRC.
            if (m_bIsNonGuidInAction || m_queNonGUID.Count == 0 || NetworkEngine.Instance.IsHRC)
            {
                return;
            }
            // Without a connection or login only connect and login requests may go; any other head
            // moves to the back and the call ends. Example: queue [BuddyAdd, Login] while logged
            // out becomes [Login, BuddyAdd], and the next call sends Login.
            if (!NetworkEngine.Instance.SFServer.IsConnected || !LOGGED)
            {
                switch (m_queNonGUID.Peek().TYPE)
                {
                    case NonGUIDRequest.ENonGuid.eConnect:
                    case NonGUIDRequest.ENonGuid.eLogin:
                    case NonGUIDRequest.ENonGuid.eLoginFB:
                        break;
                    default:
                        m_queNonGUID.Enqueue(m_queNonGUID.Dequeue());
                    return;
                }
            }

            // Buddy requests wait for the buddy manager by moving to the back, and the call goes
            // on with the new head. Example: [BuddyAdd, Logout] becomes [Logout, BuddyAdd] and
            // Logout is sent; a lone buddy request stays at the head and is sent.
            if (!NetworkEngine.Instance.SFServer.BuddyManager.Inited)
            {
                switch (m_queNonGUID.Peek().TYPE)
                {
                    case NonGUIDRequest.ENonGuid.eBuddyAdd:
                    case NonGUIDRequest.ENonGuid.eBuddyRemove:
                    case NonGUIDRequest.ENonGuid.eBuddyBlock:
                        m_queNonGUID.Enqueue(m_queNonGUID.Dequeue());
                        break;
                }
            }
            // The head is only peeked; it stays queued until the matching event handler dequeues
            // it.
            NonGUIDRequest r = m_queNonGUID.Peek();
            switch (r.TYPE)
            {
                case NonGUIDRequest.ENonGuid.eConnect:
                    NetworkEngine.Instance.Connect(r.GetValue("serverAdress"), r.GetValueInt("serverPort"));
                    break;
                case NonGUIDRequest.ENonGuid.eLogin:
                    SFSObject data = new SFSObject();
                    // Login extra data holds the locale, any push token longer than six characters
                    // and the client version.
                    data.PutUtfString("ios_locale", PlayerPrefs.GetString("ios_locale", "en_US"));
                        
                    if (OFC_PushNotifications.ios_device_pushnotifications_token != string.Empty
                        && OFC_PushNotifications.ios_device_pushnotifications_token.Length > 6)
                        data.PutUtfString("iosPushToken", OFC_PushNotifications.ios_device_pushnotifications_token);
						
                    if (OFC_PushNotifications.android_device_pushnotifications_token != string.Empty
                        && OFC_PushNotifications.android_device_pushnotifications_token.Length > 6)

                        data.PutUtfString("androidPushToken", OFC_PushNotifications.android_device_pushnotifications_token);
                    Debug.LogDevice("Login - " + data.GetDump());
                    // The version is added after the dump, so the log line does not show it.
                    data.PutInt("v", ManagerVersion.Instance.CurrentVersion);
					
					NetworkEngine.Instance.Login(r.GetValue("userName"), 
					                             r.GetValue("userPass"), 
					                             r.GetValue("zone"), data);
					
                    break;
					
                case NonGUIDRequest.ENonGuid.eLoginFB:
                    SFSObject data2 = new SFSObject();
                    // FB login sends the FB access token in the extra data and an empty password.
                    data2.PutUtfString("accesstoken", FB.AccessToken);
                    data2.PutUtfString("ios_locale", PlayerPrefs.GetString("ios_locale", "en_US"));
                    if (OFC_PushNotifications.ios_device_pushnotifications_token != string.Empty
                        && OFC_PushNotifications.ios_device_pushnotifications_token.Length > 6)
                        data2.PutUtfString("iosPushToken", OFC_PushNotifications.ios_device_pushnotifications_token);
						
                    if (OFC_PushNotifications.android_device_pushnotifications_token != string.Empty
                        && OFC_PushNotifications.android_device_pushnotifications_token.Length > 6)
                        data2.PutUtfString("androidPushToken", OFC_PushNotifications.android_device_pushnotifications_token);
                    data2.PutInt("v", ManagerVersion.Instance.CurrentVersion);
                    Debug.LogDevice("LoginFB - " + data2.GetDump());
					
					NetworkEngine.Instance.Login(r.GetValue("userName"), 
					                             string.Empty, 
					                             r.GetValue("zone"), data2);
					
					break;
                case NonGUIDRequest.ENonGuid.eLogout:
                    // Flagged before the call so the login methods allow a new login while the
                    // logout is pending.
                    m_logoutInAction = true;
                    NetworkEngine.Instance.Logout();
                    break;
                case NonGUIDRequest.ENonGuid.eBuddyInit:
                    // When the buddy manager is already inited, OnBuddyListInit runs directly
                    // instead of waiting for an init event.
                    if (!NetworkEngine.Instance.SFServer.BuddyManager.Inited)
                    {
                        NetworkEngine.Instance.BuddyListInit();
                    }
                    else
                    {
                        Instance.OnBuddyListInit(null);
                    }
                    break;
                case NonGUIDRequest.ENonGuid.eBuddyAdd:
                    NetworkEngine.Instance.BuddyAdd((r.GetValue("buddyName")));
                    break;
                case NonGUIDRequest.ENonGuid.eBuddyRemove:
                    NetworkEngine.Instance.BuddyRemove((r.GetValue("buddyName")));
                    break;
                case NonGUIDRequest.ENonGuid.eBuddyBlock:
                    NetworkEngine.Instance.BuddyBlock((r.GetValue("buddyName")), r.GetValueBool("bBlock"));
                    break;
                default:
                    break;
            }
            // Marks the head as in flight whatever its type, including the default branch.
            m_bIsNonGuidInAction = true;
            m_time_nonguid_last_sent = UnityEngine.Time.realtimeSinceStartup; // timer for sending

        }

        // ---------------------------------------------------------------------
        // ---------------------------------------------------------------------
        // ------------------------------ Buddies ------------------------------
        // ---------------------------------------------------------------------
        // ---------------------------------------------------------------------
        public void Call_UserBuddyInfo(List<string> listBuddyNames, CallbackWrapper callback)
        {
            RegisterCallback(callback);

            SFSObject data = SFSObject.NewInstance();
            data.PutUtfString("guid", callback.GUID.ToString());
            // The buddy names go as one string array; the user.buddy.info reply reaches
            // UserBuddyInfo_Resp.
            data.PutUtfStringArray("names", listBuddyNames.ToArray());

            NetworkEngine.Instance.SendExtentionRequest("user.buddy.info", data);
        }

        protected void UserBuddyInfo_Resp(ISFSObject data)
        {
            string guid = data.GetUtfString_Debug("guid");
            string error = data.GetUtfString_Debug("error");
            try
            {
                CallbackWrapper callback = GetGUIDCallback(guid);
                if (error == null)
                {
                    ISFSArray lBI = data.GetSFSArray_Debug("info");
                    List<UserBuddyInfo> listBuddyInfo = new List<UserBuddyInfo>();
                    for (int i = 0; i < lBI.Size(); ++i)
                    {
                        listBuddyInfo.Add(new UserBuddyInfo(lBI.GetSFSObject(i)));
                    }
                    ((CallbackWrapper.DelListUserBuddyInfo)callback.DelegateBoxed)(new ErrorWrapper(), listBuddyInfo);
                }
                else
                {
                    ((CallbackWrapper.DelListUserBuddyInfo)callback.DelegateBoxed)(new ErrorWrapper(data.GetInt_Debug("errorCode")), null);
                }
            }
            catch (SystemException ex)
            {
                Debug.LogError(ex.Message);
                Debug.LogError(ex.StackTrace);
            }
        }

        // ---------------------------------------------------------------------
        // ---------------------------------------------------------------------
        // ------------------------------ Settle score -------------------------
        // ---------------------------------------------------------------------
        // ---------------------------------------------------------------------
        public void Call_User_SS_Send(string userName)
        {
            // Settle-score offer to the named opponent, sent with no guid; results arrive as
            // pushes.
            SFSObject data = SFSObject.NewInstance();
            data.PutUtfString("opp", userName);
            NetworkEngine.Instance.SendExtentionRequest("user.ss.send", data);
        }

        public void Call_User_SS_Cfm(long dbid, bool bAccepted)
        {
            SFSObject data = SFSObject.NewInstance();
            data.PutLong("dbid", dbid);
            data.PutBool("accepted", bAccepted);
            NetworkEngine.Instance.SendExtentionRequest("user.ss.cfm", data);
        }

        /// <summary>
        /// Requests the offer list; the user.ss reply is broadcast to every listener added with
        /// AddEventUserSS.
        /// </summary>
        public void Call_User_SS()
        {
            NetworkEngine.Instance.SendExtentionRequest("user.ss", SFSObject.NewInstance());
        }

        protected void User_SS_Resp(ISFSObject data)
        {
            string error = data.GetUtfString_Debug("error");
            // No guid here: every listener gets the same list of SettleScore objects, or null with
            // the error code.
            if (error == null)
            {
                ISFSArray lBI = data.GetSFSArray_Debug("offers");
                List<SettleScore> listBuddyInfo = new List<SettleScore>();
                for (int i = 0; i < lBI.Size(); ++i)
                {
                    SettleScore ss = new SettleScore(lBI.GetSFSObject(i));
                    listBuddyInfo.Add(ss);
                }
                foreach (CallbackWrapper.DelListSettleScore callback in m_event_User_SS)
                {
                    callback(new ErrorWrapper(), listBuddyInfo);
                }
            }
            else
            {
                foreach (CallbackWrapper.DelListSettleScore callback in m_event_User_SS)
                {
                    callback(new ErrorWrapper(data.GetInt_Debug("errorCode")), null);
                }
            }
        }

        /// <summary>
        /// Listener lists for settle-score offers, acceptances and declines; each Add method
        /// appends through DelegateManager.
        /// </summary>
        protected List<CallbackWrapper.DelListSettleScore> m_event_User_SS = new List<CallbackWrapper.DelListSettleScore>();

        public void AddEventUserSS(CallbackWrapper.DelListSettleScore callback)
        {
            DelegateManager.AddDelegate(m_event_User_SS, callback);
        }

        protected List<CallbackWrapper.DelStrStr> m_event_User_SS_Acpt = new List<CallbackWrapper.DelStrStr>();

        public void AddEventUserSS_Accept(CallbackWrapper.DelStrStr callback)
        {
            DelegateManager.AddDelegate(m_event_User_SS_Acpt, callback);
        }

        protected void UserSS_Accept_Resp_Accept(ISFSObject data)
        {
            string name = data.GetUtfString_Debug("name");
            string dname = data.GetUtfString_Debug("dname");
            foreach (CallbackWrapper.DelStrStr callback in m_event_User_SS_Acpt)
            {
                callback(new ErrorWrapper(), name, dname);
            }
        }

        protected List<CallbackWrapper.DelStrStr> m_event_User_SS_Decl = new List<CallbackWrapper.DelStrStr>();

        public void AddEventUserSS_Decline(CallbackWrapper.DelStrStr callback)
        {
            DelegateManager.AddDelegate(m_event_User_SS_Decl, callback);
        }

        protected void UserSS_Accept_Resp_Decl(ISFSObject data)
        {
            string name = data.GetUtfString_Debug("name");
            string dname = data.GetUtfString_Debug("dname");
            foreach (CallbackWrapper.DelStrStr callback in m_event_User_SS_Decl)
            {
                callback(new ErrorWrapper(), name, dname);
            }
        }

        // ---------------------------------------------------------------------
        // ---------------------------------------------------------------------
        // -------------------------- History, Rooms ---------------------------
        // ---------------------------------------------------------------------
        // ---------------------------------------------------------------------
        public void Call_GetSlots(CallbackWrapper callback)
        {
            RegisterCallback(callback);

            SFSObject data = SFSObject.NewInstance();
            data.PutUtfString("guid", callback.GUID.ToString());

            NetworkEngine.Instance.SendExtentionRequest("game.slots", data);
        }

        protected void GetSlots_Resp(ISFSObject data)
        {
            string guid = data.GetUtfString_Debug("guid");
            string error = data.GetUtfString_Debug("error");
            try
            {
                CallbackWrapper callback = GetGUIDCallback(guid);
                if (error == null)
                {
                    ISFSObject d = data.GetSFSObject_Debug("info");
                    ((CallbackWrapper.DelIntInt)callback.DelegateBoxed)(new ErrorWrapper(), d.GetInt_Debug("total"), d.GetInt_Debug("free"));
                }
                else
                {
                    ((CallbackWrapper.DelIntInt)callback.DelegateBoxed)(new ErrorWrapper(data.GetInt_Debug("errorCode")), -1, -1);
                }
            }
            catch (SystemException ex)
            {
                Debug.LogError(ex.Message);
                Debug.LogError(ex.StackTrace);
            }
        }

        public void Call_GameHsry(CallbackWrapper callback)
        {
            RegisterCallback(callback);

            SFSObject data = SFSObject.NewInstance();
            data.PutUtfString("guid", callback.GUID.ToString());

            NetworkEngine.Instance.SendExtentionRequest("game.hsry", data);
        }

        protected void GameHsry_Resp(ISFSObject data)
        {
            string guid = data.GetUtfString_Debug("guid");
            string error = data.GetUtfString_Debug("error");
            try
            {
                CallbackWrapper callback = GetGUIDCallback(guid);
                if (error == null)
                {
                    ISFSArray games = data.GetSFSArray_Debug("games");
                    List<GameHistory> games_history = new List<GameHistory>();
                    for (int i = 0; i < games.Size(); i++)
                    {
                        games_history.Add(new GameHistory(games.GetSFSObject(i)));
                    }
                    ((CallbackWrapper.DelListGameHistory)callback.DelegateBoxed)(new ErrorWrapper(), games_history);
                }
                else
                {
                    ((CallbackWrapper.DelListGameHistory)callback.DelegateBoxed)(new ErrorWrapper(data.GetInt_Debug("errorCode")), null);
                }
            }
            catch (SystemException ex)
            {
                Debug.LogError(ex.Message);
                Debug.LogError(ex.StackTrace);
            }
        }

        // ---------------------------------------------------------------------
        // ---------------------------------------------------------------------
        // ------------------------  SURRENDER  --------------------------------
        // ---------------------------------------------------------------------
        // ---------------------------------------------------------------------
        protected List<CallbackWrapper.DelStrStr> m_list_listener_surr = new List<CallbackWrapper.DelStrStr>();

        public void AddEvent_Surrender(CallbackWrapper.DelStrStr callback)
        {
            // Adds to the surrender listener list rather than replacing a single field.
            DelegateManager.AddDelegate(m_list_listener_surr, callback);
        }

        protected void OnPlayerSurrender_Resp(ISFSObject data)
        {
            // Pushed when a player surrenders; every listener receives the room name and the user
            // name.
            string roomName_m = data.GetUtfString_Debug("roomName");
            string userName_m = data.GetUtfString_Debug("userName");
            foreach (CallbackWrapper.DelStrStr callback in m_list_listener_surr)
            {
                callback(new ErrorWrapper(), roomName_m, userName_m);
            }
        }

        // ---------------------------------------------------------------------
        // ---------------------------------------------------------------------
        // ------------------------  RESET PASSWORD   --------------------------
        // ---------------------------------------------------------------------
        // ---------------------------------------------------------------------
        public void Call_ResetPassword(string username, CallbackWrapper callback)
        {
            // Password reset by user name; the user.rpwd reply reaches ResetPassword_Resp.
            RegisterCallback(callback);

            SFSObject data = SFSObject.NewInstance();
            data.PutUtfString("guid", callback.GUID.ToString());
            data.PutUtfString("username", username);

            NetworkEngine.Instance.SendExtentionRequest("user.rpwd", data);
        }

        protected void ResetPassword_Resp(ISFSObject data)
        {
            string guid = data.GetUtfString_Debug("guid");
            string error = data.GetUtfString_Debug("error");
            try
            {
                CallbackWrapper callback = GetGUIDCallback(guid);
                if (error == null)
                {
                    ((CallbackWrapper.DelNoParam)callback.DelegateBoxed)(new ErrorWrapper());
                }
                else
                {
                    ((CallbackWrapper.DelNoParam)callback.DelegateBoxed)(new ErrorWrapper(data.GetInt_Debug("errorCode")));
                }
            }
            catch (SystemException ex)
            {
                Debug.LogError(ex.Message);
                Debug.LogError(ex.StackTrace);
            }
        }

        // ---------------------------------------------------------------------
        // ---------------------------------------------------------------------
        // ------------------------  OnExtensionResponse   ---------------------
        // ---------------------------------------------------------------------
        // ---------------------------------------------------------------------
        public void OnExtensionResponse(BaseEvent evt)
        {
            // Single entry point for extension replies and pushes: it dispatches on cmd, and any
            // exception from a handler is caught and logged here.
            try
            {
                string cmd = (string)evt.Params["cmd"];
                // params is cast to the concrete SFSObject, which several handlers take as their
                // parameter type.
                SFSObject data = (SFSObject)evt.Params["params"];
				Debug.Log ("<color=blue>OnExtensionResponse.cmd = </color>" + cmd);
                // Commands not listed fall through the switch and are ignored.
                switch (cmd)
                {

                    // Registration
                    case "user.signup":
                        SignUp_Resp(data);
                        break;

                    // Find
                    case "user.find":
                        GetUserFind_Resp(data);
                        break;

                    // TIP OF THE DAY
                    case "totd":
                        GetTipOfTheDay_Resp(data);
                        break;

                    // PROFILE
                    case "user.profile.get":
                        GetUserProfile_Resp(data);
                        break;
                    case "user.profile.short":
                        GetUserProfileShort_Resp(data);
                        break;
                    // GAMES
                    case "game.list":
                        GetGameList_Resp(data);
                        break;

                    case "game.invs":
                        SendGetAllInvites_Resp(data);
                        break;

                    case "game.inv.decl":
                        Resp_InviteDeclined(data);
                        break;

                    case "game.evt":
                        Resp_GameEvt(data);
                        break;

                    case "game.inv.resp":
                        SendInviteResp_Resp(data);
                        break;

                    case "OnGameCreate":
                        Startgame_Resp(data);
                        break;

                    // Both card pushes share one handler and one listener.
                    case "OnCardReceive":
                        GetCard_Resp(data);
                        break;

                    case "OnCardReceiveFantasy":
                        GetCard_Resp(data);
                        break;

                    // Opponent and fantasy-player card pushes share TakeMap_Resp.
                    case "OnOpponentSetCard":
                        TakeMap_Resp(data);
                        break;

                    case "OnFantasyPlayerSetCard":
                        TakeMap_Resp(data);
                        break;

                    case "OnOpponentReady":
                        OpponentReady_Resp(data);
                        break;

                    case "OnGameEnd":
                        EndGame_Resp(data);
                        break;
                    case "OnGameFinished":
                        OnGameFinished_Resp(data);
                        break;

                    case "OnNewRound":
                        NewRound_Resp(data);
                        break;

                    case "OnRoundEnd":						
                        EndRound_Resp(data);
                        break;

                    case "OnReceivedCardTable":
                        OnReceivedCardTable_Resp(data);
                        break;

                    case "SetGameSetting":
                        OnSetGameSettings_Resp(data);
                        break;

                    case "Debug":
                        OnDebug_Resp(data);
                        break;

                    case "OnNextDealer":
                        OnNextDealer_Resp(data);
                        break;

                    case "GetUserList":
                        GetUserList_Resp(data);
                        break;

                    // GetGameInfo is only logged; game state replies are handled under game.info.
                    case "GetGameInfo":
                        Debug.Log("<color=blue>this.OnUpdateInfo_Resp(data);</color>");
                        break;

                    case "game.info":
                        OnUpdateInfo_Resp(data);
                        break;
                    case "game.room":
                        GetRoom_Resp(data);
                        break;

                    case "OnPassRound":
                        OnPassRound_Resp(data);
                        break;

                    case "OnIsNotValidCard":
                        OnIsNotValidCard_Resp(data);
                        break;

                    case "OnPlayerReadyGame":
                        OnPlayerReadyGame_Resp(data);
                        break;

                    case "game.create":
                        OnRoomAdded(data);
                        break;

                    case "game.join":
                        OnJoin(data);
                        break;

                    // SURRENDERS
                    case "game.srnd":
                        OnSurrenders_Resp(data);

                        break;
                    case "user.buddy.info":
                        UserBuddyInfo_Resp(data);

                        break;
                    case "user.bupd":
                        UpdateFBFriends_Resp(data);
                        break;
                    // user.stat and uvst replies share UserStat_Resp, so both kinds of stat
                    // request expect a DelPlayerstatisticcollector callback.
                    case "user.stat":
                        UserStat_Resp(data);
                        break;
                    case "uvst":
                        UserStat_Resp(data);
                        break;
                    case "bnk.add":
                        AddBank_Resp(data);
                        break;

                    case "bnk.bal":
                        BankBallance_Resp(data);
                        break;

                    case "bnk.buy":
                        Buy_Resp(data);
                        break;

                    case "bnk.ftrs":
                        Features_Resp(data);
                        break;

                    case "user.ftrs":
                        GetBoughtFeatures_Resp(data);
                        break;

                    case "user.ss":
                        User_SS_Resp(data);
                        break;

                    case "user.ss.acpt":
                        UserSS_Accept_Resp_Accept(data);
                        break;

                    case "user.ss.decl":
                        UserSS_Accept_Resp_Decl(data);
                        break;

                    case "game.slots":
                        GetSlots_Resp(data);
                        break;

                    case "game.hsry":
                        GameHsry_Resp(data);
                        break;

                    case "user.lnkfb":
                        UserLinkFB_Resp(data);
                        break;

                    case "user.haslnkfb":
                        UserHasLinkFB_Resp(data);
                        break;

                    case "OnPlayerSurrender":
                        OnPlayerSurrender_Resp(data);
                        break;

                    case "user.rpwd":
                        ResetPassword_Resp(data);
                        break;

                    case "chh":
                        Call_TableChatHistory_Resp(data);
                        break;

                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
                Debug.LogError(ex.StackTrace);
            }
        }

        /// <summary>
        /// Public static field behind Instance; ToLogQueue reads it directly.
        /// </summary>
        public static Wrapper m_wrapperInstance = null;
    }
}

/*
 * Wraps the buddy-list services of the server connection behind the shared Wrapper singleton. Most
 * operations pass straight through to Wrapper.Instance; adds are first checked against the local
 * buddy list. The constructor hooks two handlers into Wrapper.Instance: one for buddy-variable
 * updates, which calls callbacks stored per variable name by SubscribeBuddyVarUpdate, and one for
 * buddy messages, which picks one of three event kinds from a "cmd" value. Incoming join-room
 * requests are kept as offline variables of the current user, each holding a buddy name and a room
 * name, so they can later be listed, matched for duplicates and removed. Each event kind has a
 * single callback slot filled by its Signup method.
 */
using Engine.Wrapper;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using Sfs2X.Requests.Buddylist;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Engine.Wrapper
{
    public class BuddyManager
    {
        #region JOIN ROOM REQUEST

        /// <summary>
        /// Handler for new join-room requests, set by Signup_JOIN_ROOM_REQUEST; it is called only
        /// when the request was not already stored.
        /// </summary>
        private CallbackWrapper.DelBuddyStr m_callback_Signup_JOIN_ROOM_REQUEST;

        #endregion JOIN ROOM REQUEST

        #region FRIEND ADD REQUEST

        /// <summary>
        /// Handler for friend-add messages; it stays null until Signup_FRIEND_ADD_REQUEST sets it,
        /// and a null handler makes the message a no-op.
        /// </summary>
        private CallbackWrapper.DelBuddy m_callback_Signup_FRIEND_ADD_REQUEST;

        #endregion FRIEND ADD REQUEST

        #region JOIN ROOM REJECTED

        /// <summary>
        /// Handler for join-room rejections; its string argument is the rejected room name read
        /// from the message data.
        /// </summary>
        private CallbackWrapper.DelBuddyStr m_callback_Signup_JOIN_ROOM_REJECTED;

        #endregion JOIN ROOM REJECTED

        /// <summary>
        /// Keys are variable names with the offline prefix already added, so they match the names
        /// SetVariable produces. Values are stored as object, and only DelStr values are ever
        /// invoked. Because Dictionary.Add is used, subscribing the same name twice throws.
        /// </summary>
        protected Dictionary<string, object> m_mapVarnameCallback = new Dictionary<string, object>();

        /// <summary>
        /// Wrapper.Instance must be usable when a manager is constructed, since both handlers are
        /// attached here.
        /// </summary>
        public BuddyManager()
        {
            // var update listener for at least one callback manager
            Wrapper.Instance.SetBuddyVarUpdateListener(OnBuddyVarUpdate);
            // message listener
            Wrapper.Instance.AddBuddyMessageEvent(OnBuddyMessage);
        }

        #region GET PROFILE SHORT

        /// <summary>
        /// A cache hit invokes the callback before this method returns, with a default no-error
        /// ErrorWrapper. A cache miss hands the same callback to Wrapper.GetUserProfileShort.
        /// </summary>
        public void GetProfileShort(string name, CallbackWrapper.DelUserProfileshort callback)
        {
            // get from cache
            if (Wrapper.Instance.PROFILES.ContainsKey(name))
            {
                callback.Invoke(new ErrorWrapper(), Wrapper.Instance.PROFILES[name].userProfileShort);
            }
            else//get from server API
            {
                Wrapper.Instance.GetUserProfileShort(name, callback);
            }
        }

        #endregion GET PROFILE SHORT

        public void GetBuddyName(string buddy_username, CallbackWrapper.DelStr callback)
        {
            // Goes through the shared manager instance, not this one; an error gives an empty name.
            WrapperManager.Instance.BUDDY_MANAGER.GetProfileShort(buddy_username, (ErrorWrapper error, UserProfileShort profile) =>
            {
                // The error is passed through unchanged, so callers should check it and not rely
                // only on an empty name.
                callback(error, profile != null ? profile.dname : string.Empty);
            });
        }

        #region BUDDYLIST SIMPLE METHODS

        public void BuddyListInit(CallbackWrapper.DelNoParam callback)
        {
            Wrapper.Instance.BuddyListInit(callback);
        }

        /// <summary>
        /// A name already on the list returns DUPLICATE_USER_NAME together with the existing Buddy,
        /// and no request is sent. Building that ErrorWrapper also runs Wrapper's global error
        /// handling through its constructor.
        /// </summary>
        public void BuddyAdd(string buddyName, CallbackWrapper.DelBuddy callback)
        {
            // check for duplicates
            Buddy buddy;
            if (BuddyListContainsBuddyName(buddyName, out buddy))
            {
                callback(new ErrorWrapper(ErrorWrapper.ErrCode.DUPLICATE_USER_NAME), buddy);
                return;
            }

            Wrapper.Instance.BuddyAdd(buddyName, callback);
        }

        /// <summary>
        /// Linear scan that stops at the first buddy with the exact name. out_buddy is set even for
        /// a temporary buddy, but the result is then false. For example, a temporary "bob" yields
        /// out_buddy = bob and false, so BuddyAdd still sends the add.
        /// </summary>
        public bool BuddyListContainsBuddyName(string buddyName, out Buddy out_buddy)
        {
            out_buddy = null;

            foreach (Buddy buddy in NetworkEngine.Instance.SFServer.BuddyManager.BuddyList)
            {
                if (buddy.Name == buddyName)
                {
                    out_buddy = buddy;
                    return !buddy.IsTemp;
                }
            }

            return false;
        }

        public void BuddyRemove(string buddyName, CallbackWrapper.DelNoParam callback)
        {
            Wrapper.Instance.BuddyRemove(buddyName, callback);
        }

        public void BuddyBlock(string buddyName, bool bBlock, CallbackWrapper.DelNoParam callback)
        {
            Wrapper.Instance.BuddyBlock(buddyName, bBlock, callback);
        }

        public void SetBuddyErrorListener(CallbackWrapper.DelNoParam callback)
        {
            Wrapper.Instance.SetBuddyErrorListener(callback);
        }

        public void SetBuddyOnlineUpdateListener(CallbackWrapper.DelBuddyBool callback)
        {
            Wrapper.Instance.SetBuddyOnlineUpdateListener(callback);
        }

        public void SetBuddyOnlineStateUpdate(CallbackWrapper.DelBuddy callback)
        {
            Wrapper.Instance.SetBuddyOnlineStateUpdate(callback);
        }

        #endregion BUDDYLIST SIMPLE METHODS

        #region BUDDY VARIABLES

        /// <summary>
        /// With isItMe true, buddyName is ignored and the current user's own variable is read. The
        /// stored value is cast to string, so the variable must hold a string. A missing variable
        /// gives an empty string.
        /// </summary>
        public string GetBuddyValue_String(bool isItMe, string buddyName, string varName)
        {
            if (isItMe)
            {
                BuddyVariable varMy = NetworkEngine.Instance.SFServer.BuddyManager.GetMyVariable(varName);

                if (varMy != null)
                    return (string)varMy.Value;

                return string.Empty;
            }

            BuddyVariable varBuddy = NetworkEngine.Instance.SFServer.BuddyManager.GetBuddyByName(buddyName).GetVariable(varName);

            if (varBuddy != null)
                return (string)varBuddy.Value;

            return string.Empty;
        }

        /// <summary>
        /// Same lookup as the string version, but it returns the value as an SFS object, and null
        /// when the variable is missing.
        /// </summary>
        public ISFSObject GetBuddyValue_SFSObject(bool isItMe, string buddyName, string varName)
        {
            if (isItMe)
            {
                BuddyVariable varMy = NetworkEngine.Instance.SFServer.BuddyManager.GetMyVariable(varName);

                if (varMy != null)
                    return varMy.GetSFSObjectValue();

                return null;
            }

            BuddyVariable varBuddy = NetworkEngine.Instance.SFServer.BuddyManager.GetBuddyByName(buddyName).GetVariable(varName);

            if (varBuddy != null)
                return varBuddy.GetSFSObjectValue();

            return null;
        }

        /// <summary>
        /// Sends a one-element variable list per call. A null value is what
        /// RemoveRecord_JOIN_ROOM_REQUEST passes to clear a record.
        /// </summary>
        public void SetVariable(string varName, object varValue, bool bIsOffline = false)
        {
            // add flag "OFFLINE_" to varname
            if (bIsOffline)
            {
                varName = SFSBuddyVariable.OFFLINE_PREFIX + varName;
            }

            BuddyVariable varIntro = new SFSBuddyVariable(varName, varValue);
            List<BuddyVariable> listVarBuddies = new List<BuddyVariable>();
            listVarBuddies.Add(varIntro);
            NetworkEngine.Instance.SFServer.Send(new SetBuddyVariablesRequest(listVarBuddies));
        }

        /// <summary>
        /// Collects the names, prefix included, of the current user's variables that start with
        /// mask. The result is a separate list, so callers may change MyVariables while walking it.
        /// </summary>
        protected List<string> GetMyBuddyVarsWithMask(string mask)
        {
            List<string> list_varNames = new List<string>();

            foreach (var myvar in NetworkEngine.Instance.SFServer.BuddyManager.MyVariables)
            {
                if (myvar.Name.StartsWith(mask))
                {
                    list_varNames.Add(myvar.Name);
                }
            }

            return list_varNames;
        }

        /// <summary>
        /// The prefix is added the same way SetVariable adds it, so a subscribe call and a
        /// SetVariable call with the same name and flag use the same key.
        /// </summary>
        public void SubscribeBuddyVarUpdate(string varName, bool bIsOffline
            , CallbackWrapper.DelStr callback)
        {
            if (bIsOffline)
            {
                varName = SFSBuddyVariable.OFFLINE_PREFIX + varName;
            }

            m_mapVarnameCallback.Add(varName, callback);
        }

        /// <summary>
        /// Changed names that have no subscription are skipped. For each subscribed name, the
        /// current string value is read and passed along with the incoming error.
        /// </summary>
        protected void OnBuddyVarUpdate(ErrorWrapper error, bool isItMe,
            SFSBuddy buddy, List<string> changedParams)
        {
            foreach (var name in changedParams)
            {
                object callback;
                if (!m_mapVarnameCallback.TryGetValue(name, out callback))
                    continue;

                // An exact type comparison; any other stored callback type logs an error, and only
                // that name is skipped.
                if (callback.GetType() == typeof(CallbackWrapper.DelStr))
                {
                    ((CallbackWrapper.DelStr)callback)(error, GetBuddyValue_String(isItMe, buddy.Name, name));
                }
                else Debug.LogError("Unsupported callback type at variable update");
            }
        }

        #endregion BUDDY VARIABLES

        #region BUDDY MESSAGE

        /// <summary>
        /// Values follow declaration order, 0, 1 and 2, and must match the numbers senders put in
        /// "cmd".
        /// </summary>
        public enum EBuddyMessage
        {
            FRIEND_ADD_REQUEST,//(Server)
            JOIN_ROOM_REQUEST,//(User) 
            JOIN_ROOM_REJECTED//(User) 
        }

        protected void OnBuddyMessage(ErrorWrapper error, string message,
            Buddy buddy, ISFSObject data)
        {
            // For example, a "cmd" of 1 becomes JOIN_ROOM_REQUEST. A value outside 0 to 2 matches
            // no case and is silently ignored.
            EBuddyMessage evnt = (EBuddyMessage)data.GetShort("cmd");

            switch (evnt)
            {
                case EBuddyMessage.FRIEND_ADD_REQUEST:
                    {
                        if (m_callback_Signup_FRIEND_ADD_REQUEST != null)
                            m_callback_Signup_FRIEND_ADD_REQUEST(new ErrorWrapper(), buddy);
                    }
                    break;
                case EBuddyMessage.JOIN_ROOM_REQUEST:
                    {
                        OnBuddyMessage_JOIN_ROOM_REQUEST(buddy, data);
                    }
                    break;
                case EBuddyMessage.JOIN_ROOM_REJECTED:
                    {
                        if (m_callback_Signup_JOIN_ROOM_REJECTED != null)
                            m_callback_Signup_JOIN_ROOM_REJECTED(new ErrorWrapper(), buddy, data.GetUtfString("roomName"));
                    }
                    break;
            }
        }

        #endregion BUDDY MESSAGE

        /// <summary>
        /// Equals the full name SetVariable builds for a "JOIN_ROOM_..." name with bIsOffline true,
        /// so it selects exactly the stored join-room records.
        /// </summary>
        protected static string STR_MASK_JOIN_ROOM = SFSBuddyVariable.OFFLINE_PREFIX + "JOIN_ROOM_";

        #region JOIN ROOM REQUEST

        /// <summary>
        /// Stored requests with the same buddy and room count as duplicates. A duplicate stores
        /// nothing and raises no callback, so repeated invitations notify only once.
        /// </summary>
        protected void OnBuddyMessage_JOIN_ROOM_REQUEST(Buddy buddy, ISFSObject data)
        {
            var list = GetMyBuddyVarsWithMask(STR_MASK_JOIN_ROOM);
            bool bHasSimilar = false;

            foreach (var varName in list)
            {
                // isItMe is true, so the null buddy name is never used.
                var obj = GetBuddyValue_SFSObject(true, null, varName);

                if (IsRecordSimilar_JOIN_ROOM_REQUEST(obj, buddy.Name, data.GetUtfString("roomName")))
                {
                    bHasSimilar = true;
                    break;
                }
            }

            if (!bHasSimilar)
            {
                ISFSObject obj = SFSObject.NewInstance();
                obj.PutUtfString("buddyName", buddy.Name);
                obj.PutUtfString("roomName", data.GetUtfString("roomName"));

                // The fresh GUID gives every record its own variable name, so requests from
                // different buddies or for different rooms live side by side.
                SetVariable("JOIN_ROOM_" + Guid.NewGuid().ToString(), obj, true);

                if (m_callback_Signup_JOIN_ROOM_REQUEST != null)
                    m_callback_Signup_JOIN_ROOM_REQUEST(new ErrorWrapper(), buddy, data.GetUtfString("roomName"));
            }
        }

        /// <summary>
        /// Value in pair = room name
        /// </summary>
        /// <returns></returns>
        public List<KeyValuePair<string, string>> GetList_JOIN_ROOM_REQUEST()
        {
            // Each pair has the buddy name as key and the room name as value; order follows the
            // current user's variable list.
            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();

            var list_varNames = GetMyBuddyVarsWithMask(STR_MASK_JOIN_ROOM);

            foreach (var varName in list_varNames)
            {
                var obj = GetBuddyValue_SFSObject(true, null, varName);

                KeyValuePair<string, string> pair =
                    new KeyValuePair<string, string>(obj.GetUtfString("buddyName"), obj.GetUtfString("roomName"));

                list.Add(pair);
            }

            return list;
        }

        /// <summary>
        /// Removes only the first matching record, from the local list and from the server by
        /// setting its variable to null.
        /// </summary>
        public void RemoveRecord_JOIN_ROOM_REQUEST(string buddyName, string roomName)
        {
            var list_varNames = GetMyBuddyVarsWithMask(STR_MASK_JOIN_ROOM);

            foreach (var varName in list_varNames)
            {
                var obj = GetBuddyValue_SFSObject(true, null, varName);

                if (IsRecordSimilar_JOIN_ROOM_REQUEST(obj, buddyName, roomName))
                {
                    BuddyVariable bv = NetworkEngine.Instance.SFServer.BuddyManager.GetMyVariable(varName);
                    // Dropping the local copy at once keeps later list and duplicate checks from
                    // seeing the record before the server's update comes back.
                    NetworkEngine.Instance.SFServer.BuddyManager.MyVariables.Remove(bv);
                    SetVariable(varName, null);
                    break;
                }
            }
        }

        /// <summary>
        /// Both fields must match exactly; string == is an ordinal, case-sensitive comparison.
        /// </summary>
        protected bool IsRecordSimilar_JOIN_ROOM_REQUEST(ISFSObject obj, string buddyName, string roomName)
        {
            return (obj.GetUtfString("buddyName") == buddyName && obj.GetUtfString("roomName") == roomName);
        }

        /// <summary>
        /// Replaces any earlier handler; passing null turns the notification off, because the
        /// dispatch code checks for null.
        /// </summary>
        public void Signup_JOIN_ROOM_REQUEST(CallbackWrapper.DelBuddyStr callback)
        {
            m_callback_Signup_JOIN_ROOM_REQUEST = callback;
        }

        #endregion JOIN ROOM REQUEST

        #region FRIEND ADD REQUEST

        public void Signup_FRIEND_ADD_REQUEST(CallbackWrapper.DelBuddy callback)
        {
            m_callback_Signup_FRIEND_ADD_REQUEST = callback;
        }

        #endregion FRIEND ADD REQUEST

        #region JOIN ROOM REJECTED

        public void Signup_JOIN_ROOM_REJECTED(CallbackWrapper.DelBuddyStr callback)
        {
            m_callback_Signup_JOIN_ROOM_REJECTED = callback;
        }

        #endregion JOIN ROOM REJECTED

        #region FACEBOOK

        /// <summary>
        /// Passes the callback straight to Wrapper.Instance.
        /// </summary>
        public void SetListener_ProfilesUpdate(CallbackWrapper.DelBool callback)
        {
            Wrapper.Instance.SetListener_ProfilesUpdate(callback);
        }

        #region USER LINK FB

        /// <summary>
        /// The typed callback is boxed in a new CallbackWrapper, which gives it a fresh GUID on
        /// each call.
        /// </summary>
        public void UserLinkFB(string token, CallbackWrapper.DelBool callback)
        {
            Wrapper.Instance.Call_UserLinkFB(token, new CallbackWrapper(callback));
        }

        public void UserHasLinkFB(CallbackWrapper.DelBool callback)
        {
            Wrapper.Instance.Call_UserHasLinkFB(new CallbackWrapper(callback));
        }

        #endregion USER LINK FB

        #endregion FACEBOOK
    }
}

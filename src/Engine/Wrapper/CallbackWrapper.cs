/*
 * Declares the callback delegate types used across the wrapper layer, plus a small holder that
 * boxes any one delegate as object. Every delegate takes an ErrorWrapper first, so receivers check
 * it before trusting the other arguments; a plain new ErrorWrapper() carries NO_ERROR. Callers
 * pass a typed delegate to the constructor, and later code reads DelegateBoxed back and casts it
 * to the type it expects; this class never checks that type. BuddyManager's Facebook calls wrap a
 * DelBool this way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Engine.Wrapper
{
    public class CallbackWrapper
    {
        /// <summary>
        /// Kept as object so one class can carry any delegate type. A cast to the wrong type fails
        /// only where the value is read back.
        /// </summary>
        protected object m_delBoxed;
        /// <summary>
        /// Set once in the constructor and never changed, so it identifies this wrapper instance.
        /// </summary>
        protected Guid m_guid;

        /// <summary>
        /// Public, mutable and starting at zero ticks (DateTime.MinValue). This class never updates
        /// it or time_attempt.
        /// </summary>
        public DateTime time = new DateTime(0);
        public DateTime time_attempt = new DateTime(0);

        public delegate void DelNoParam(ErrorWrapper error);

        public delegate void DelBool(ErrorWrapper error, bool val);

        /// <summary>
        /// Used by BuddyManager for display names and for buddy-variable updates, where an absent
        /// value arrives as an empty string.
        /// </summary>
        public delegate void DelStr(ErrorWrapper error, string str);

        public delegate void DelRoom(ErrorWrapper error, Sfs2X.Entities.Room room);

        public delegate void DelUser(ErrorWrapper error, Sfs2X.Entities.User user);

        public delegate void DelBuddy(ErrorWrapper error, Sfs2X.Entities.Buddy user);

        public delegate void DelInt(ErrorWrapper error, int val);

        /// <summary>
        /// The two ints are named total and free, in that order.
        /// </summary>
        public delegate void DelIntInt(ErrorWrapper error, int total, int free);

        public delegate void DelStrStr(ErrorWrapper error, string str, string _str);

        public delegate void DelFloat(ErrorWrapper error, float str);

        public delegate void DelFloatInt(ErrorWrapper error, float str, int val);

        public delegate void DelGamelist(ErrorWrapper error, GameList gameList);

        public delegate void DelListInvite(ErrorWrapper error, List<Invite> listInvite);

        public delegate void DelTexture(ErrorWrapper error, Texture2D texture);

        public delegate void DelUserProfile(ErrorWrapper error, UserProfile profile);

        /// <summary>
        /// The profile may be null; BuddyManager.GetBuddyName checks for that before reading it.
        /// </summary>
        public delegate void DelUserProfileshort(ErrorWrapper error, UserProfileShort profile);

        public delegate void DelRoomString(ErrorWrapper error, Sfs2X.Entities.Room room, string str);

        public delegate void DelRoomListUser(ErrorWrapper error, Sfs2X.Entities.Room room, List<Sfs2X.Entities.User> listUser);

        public delegate void DelRoomGamesettings(ErrorWrapper error, Sfs2X.Entities.Room room, GameSettings gameSettings);

        public delegate void DelRoomGamesettingsMiniPosplayertable(
            ErrorWrapper error, Sfs2X.Entities.Room room, GameSettingsMini gameSettings, PosPlayerTable ppt);

        public delegate void DelRoomGamestatecollector(ErrorWrapper error, Sfs2X.Entities.Room room,
            GameStateCollector gsc);

        public delegate void DelRoomListScoringHand(ErrorWrapper error, Sfs2X.Entities.Room room,
            List<ScoringHand> listScroingHand);

        public delegate void DelRoomListChatMessage(ErrorWrapper error, Sfs2X.Entities.Room room,
            List<ChatMessageClass> messages);

        public delegate void DelRoomListRoomStruct(ErrorWrapper error, Sfs2X.Entities.Room room,
            List<RoomStruct> listRoomStruct);

        public delegate void DelRoomBool(ErrorWrapper error, Sfs2X.Entities.Room room, bool val);

        public delegate void DelRoomCard(ErrorWrapper error, Sfs2X.Entities.Room room, Card card);

        public delegate void DelRoomInt(ErrorWrapper error, Sfs2X.Entities.Room room, int val);

        public delegate void DelRoomListScoring(ErrorWrapper error, Sfs2X.Entities.Room room, List<Scoring> scoring);

        public delegate void
            DelRoomBoolStrInt(ErrorWrapper error, Sfs2X.Entities.Room room, bool status, string str, int integer);

        public delegate void DelRoomArrStrArrInt(ErrorWrapper error, Sfs2X.Entities.Room room,
            string[] strArr, int[] intArr);

        public delegate void DelRoomArrStrArrIntLong(ErrorWrapper error, Sfs2X.Entities.Room room,
            string[] strArr, int[] intArr, long roomId);

        public delegate void DelRoomStrInt(ErrorWrapper error, Sfs2X.Entities.Room room,
            string str, int integer);

        public delegate void DelRoomListCard(ErrorWrapper error, Sfs2X.Entities.Room room, List<Card> cardList);

        public delegate void DelRoomListCardInt(ErrorWrapper error, Sfs2X.Entities.Room room, List<Card> cardList,
            int val);

        public delegate void DelRoomStrSfsToCards(ErrorWrapper error, Sfs2X.Entities.Room room, string str,
            SfsToCards cards);

        public delegate void DelRoomIntStrSfsToCardsBool(ErrorWrapper error, Sfs2X.Entities.Room room, int _int,
            string str, SfsToCards cards, bool _bool);

        public delegate void DelRoomIntInt(ErrorWrapper error, Sfs2X.Entities.Room room,
            int val0, int val1);

        public delegate void DelRoomListCardStr(ErrorWrapper error, Sfs2X.Entities.Room room,
            List<Card> cardList, string str);

        public delegate void DelRoomIntBoolListString(ErrorWrapper error, Sfs2X.Entities.Room room,
            int iVal, bool bVal, List<string> sVal);

        public delegate void DelRoomStringInt(ErrorWrapper error, Sfs2X.Entities.Room room,
            string sVal, int val);

        public delegate void DelRoomIntBoolListStringInt(ErrorWrapper error, Sfs2X.Entities.Room room,
            int iVal, bool bVal, List<string> sVal, int iVal2);

        /// <summary>
        /// The list holds names of changed parameters, not their values.
        /// </summary>
        public delegate void DelListStr(ErrorWrapper error, List<string> changedParams);

        /// <summary>
        /// BuddyManager passes the room name as the string argument for join-room requests and
        /// rejections, despite the parameter name.
        /// </summary>
        public delegate void DelBuddyStr(ErrorWrapper error, Sfs2X.Entities.Buddy buddy, string message);

        public delegate void DelBuddyBool(ErrorWrapper error, Sfs2X.Entities.Buddy buddy, bool _bool);

        public delegate void DelListSettleScore(ErrorWrapper error, List<SettleScore> listSettleScore);

        public delegate void DelInvite(ErrorWrapper error, Invite invite);

        /// <summary>
        /// Its parameters line up with BuddyManager.OnBuddyVarUpdate: an isItMe flag, the buddy,
        /// then the changed variable names.
        /// </summary>
        public delegate void DelBoolBuddyListStr(ErrorWrapper error,
            bool bBool, Sfs2X.Entities.SFSBuddy buddy, List<string> changedParams);

        public delegate void DelStrBuddyISFSObject(ErrorWrapper error,
            string message, Sfs2X.Entities.SFSBuddy buddy, Sfs2X.Entities.Data.ISFSObject data);

        public delegate void DelUserString(ErrorWrapper error,
            Sfs2X.Entities.User user, string message);

        public delegate void DelUserBuddyInfo(ErrorWrapper error, UserBuddyInfo userBuddyInfo);

        public delegate void DelListUserBuddyInfo(ErrorWrapper error, List<UserBuddyInfo> listUserBuddyInfo);

        public delegate void DelListGameHistory(ErrorWrapper error, List<GameHistory> gameHistory);

        public delegate void DelStorageItems(ErrorWrapper error, Dictionary<string, StoreItem> map);

        public delegate void DelPlayerstatisticcollector(ErrorWrapper error, PlayerStatisticCollector psc);

        public delegate void DelLstNameMail(ErrorWrapper error, LstNameMail lstNameMail);

        public delegate void DelCard(ErrorWrapper error, Card card);

        public delegate void DelCardString(ErrorWrapper error,Card card, string player);

        public delegate void DelBoughtFeatures(ErrorWrapper error, BoughtFeatures bf);

        public delegate void DelRoomUser(ErrorWrapper error, Sfs2X.Entities.Room room, Sfs2X.Entities.User user);

        public delegate void DelStorebalance(ErrorWrapper error, StoreBalance storeBalance);

        /// <summary>
        /// Each construction draws a new GUID, so wrapping the same delegate twice gives two
        /// distinct identities. A null argument is stored as given.
        /// </summary>
        public CallbackWrapper(object delBoxed)
        {
            m_guid = Guid.NewGuid();
            m_delBoxed = delBoxed;
        }

        /// <summary>
        /// Returns the exact object given to the constructor; the caller must cast it to the
        /// delegate type it boxed.
        /// </summary>
        public object DelegateBoxed
        {
            get { return m_delBoxed; }
        }

        public Guid GUID
        {
            get { return m_guid; }
        }
    }
}

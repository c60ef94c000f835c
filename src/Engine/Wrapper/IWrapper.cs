/*
 * Declares the client's network surface over the Sfs2X (SmartFoxServer 2X) client types:
 * connection and login, rooms and table play, buddies, invites, statistics, store and bank, plus
 * string-keyed tables of profiles and store items. Requests are mostly Call_ or Get methods that
 * take a CallbackWrapper, or one of the delegate types nested in it, to receive the reply. Events
 * the server pushes come in through the On* members, each taking an Sfs2X BaseEvent. Callers
 * register for pushed game, buddy and connection events through the Add and Set members, and error
 * handling is keyed by ErrorWrapper.ErrCode.
 */
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Entities;
using System.Collections.Generic;

namespace Engine.Wrapper
{
    /// <summary>
    /// What callers reach through Wrapper.Instance.
    /// </summary>
    public interface IWrapper
    {
        /// <summary>
        /// The three tables are keyed by string; SortProfile below returns a List of the same
        /// GreatProfile type.
        /// </summary>
        Dictionary<string, GreatProfile> PROFILES { get; }
        Dictionary<string, StoreItem> ITEMS { get; }
        Dictionary<string, CallbackWrapper> MAP_CALLBACKS { get; }
        void AddBuddyMessageEvent(CallbackWrapper.DelStrBuddyISFSObject callback);
        void AddEventUserSS(CallbackWrapper.DelListSettleScore callback);
        void AddEventUserSS_Accept(CallbackWrapper.DelStrStr callback);
        void AddEventUserSS_Decline(CallbackWrapper.DelStrStr callback);
        void AddEvent_Surrender(CallbackWrapper.DelStrStr callback);
        void AddEvevtLostConnectionAfter(CallbackWrapper.DelNoParam callback);
        /// <summary>
        /// Handlers are keyed by ErrorWrapper.ErrCode and take no arguments, so a handler learns
        /// only which code it was registered under; CallGlobalErrorHandling takes the same code
        /// type.
        /// </summary>
        void AddGlobalErrorHandler(ErrorWrapper.ErrCode errorCode, CallbackWrapper.DelNoParam callback);
        BoughtFeatures BOUGHT { get; }
        void BuddyAdd(string buddyName, CallbackWrapper.DelBuddy callback);
        void BuddyBlock(string buddyName, bool bBlock, CallbackWrapper.DelNoParam callback);
        void BuddyListInit(CallbackWrapper.DelNoParam callback);
        void BuddyRemove(string buddyName, CallbackWrapper.DelNoParam callback);
        void CallGlobalErrorHandling(ErrorWrapper.ErrCode errorCode);
        /// <summary>
        /// The amount is a long, and the purchase and item records are passed in beside it, with
        /// the callback last.
        /// </summary>
        void Call_AddBank(long val, GooglePurchase purchase, RawItem ri, CallbackWrapper callback);
        void Call_BankBallance(CallbackWrapper callback);
        /// <summary>
        /// Here quantity comes after the callback, while the other Call_ members that take a
        /// callback put it last.
        /// </summary>
        void Call_Buy(string itemName, CallbackWrapper callback, int quantity);
        /// <summary>
        /// These two and the other void members with no callback parameter give the caller no
        /// direct result; any reply can reach it only through a registered listener.
        /// </summary>
        void Call_CardInstalled(List<Card> cardList, Room room);
        void Call_CardInstalled_CrissCross(List<Card> cardList, Room room);
        void Call_Features(CallbackWrapper callback);
        void Call_GameHsry(CallbackWrapper callback);
        void Call_GetBoughtFeatures(CallbackWrapper callback);
        void Call_GetSlots(CallbackWrapper callback);
        void Call_GetUserList(Room room, CallbackWrapper callback);
        /// <summary>
        /// Some table calls name the room by a string roomName (this one, Call_OnPlayerReadyGame,
        /// Call_OnSurrenders, CreateRoom, JoinRoom, GetRoom), others take an Sfs2X Room object.
        /// </summary>
        void Call_GroupGameInvite(string roomName, List<string> listUserName);
        void Call_MessagesReaded(Room room, string msg);
        void Call_OnPlayerReady(Room room);
        void Call_OnPlayerReadyGame(string roomName, bool bIsReady);
        void Call_OnSetGameSetting(Room room, GameSettings gameSettings, PosPlayerTable posPlayerTable, CallbackWrapper callback);
        void Call_OnSurrenders(string roomName, CallbackWrapper callback);
        void Call_OnUpdateInfo(Room room, CallbackWrapper callback);
        void Call_OpponentReady(Room room);
        void Call_ResetPassword(string username, CallbackWrapper callback);
        void Call_SendGetAllInvites(CallbackWrapper callback);
        /// <summary>
        /// Invites are identified by a long dbid, the same key type Call_User_SS_Cfm uses.
        /// </summary>
        void Call_SendInviteResp(bool bAccepted, long dbid, CallbackWrapper callback);
        void Call_TableChatHistory(Room room);
        void Call_UpdateFBFriends(List<string> listString, CallbackWrapper callback);
        void Call_UserBuddyInfo(List<string> listBuddyNames, CallbackWrapper callback);
        void Call_UserHasLinkFB(CallbackWrapper callback);
        void Call_UserLinkFB(string token, CallbackWrapper callback);
        /// <summary>
        /// The int type is passed through as given; the Named and Named_Versus forms add a userName
        /// to query a player other than the caller.
        /// </summary>
        void Call_UserStat(int type, CallbackWrapper callback);
        void Call_UserStat_Named(string userName, int type, CallbackWrapper callback);
        void Call_UserStat_Named_Versus(string userName, int type, CallbackWrapper callback);
        void Call_User_SS();
        void Call_User_SS_Cfm(long dbid, bool bAccepted);
        void Call_User_SS_Send(string userName);
        /// <summary>
        /// ClearNonGuidQueue and ProcessNonGUIDRequests both act on the same queue named in their
        /// titles and take no arguments.
        /// </summary>
        void ClearNonGuidQueue();
        void Connect(string serverAdress, int serverPort, CallbackWrapper.DelNoParam callback);
        void CreateRoom(string roomName, int room_number, CallbackWrapper callback);
        void GetGameList(CallbackWrapper callback);
        void GetRoom(string roomName, CallbackWrapper callback);
        void GetTipOfTheDay(CallbackWrapper callback);
        void GetUserFind(string name, CallbackWrapper callback);
        /// <summary>
        /// Profiles can be fetched by int userID, or by userName for the offline and short forms;
        /// the short form takes a typed delegate rather than a CallbackWrapper.
        /// </summary>
        void GetUserProfile(int userID, CallbackWrapper callback);
        void GetUserProfileOffline(string userName, CallbackWrapper callback);
        void GetUserProfileShort(string userName, CallbackWrapper.DelUserProfileshort callback);
        /// <summary>
        /// ISGUEST and LOGGED are read-only here; callers change them only through the login and
        /// logout members.
        /// </summary>
        bool ISGUEST { get; }
        void JoinRoom(string roomName, CallbackWrapper callback);
        bool LOGGED { get; }
        void Login(string userName, string userPass, string zone, CallbackWrapper.DelNoParam callback);
        void LoginGuest(CallbackWrapper.DelNoParam callback);
        void LoginWithFB(string zone, CallbackWrapper.DelNoParam callback);
        /// <summary>
        /// The Logout callback defaults to null, so a caller may log out without asking to be told
        /// when it completes.
        /// </summary>
        void Logout(CallbackWrapper.DelNoParam callback = null);
        /// <summary>
        /// Each handler takes an Sfs2X BaseEvent, so they are public to be attachable to the
        /// client's event dispatch.
        /// </summary>
        void OnBuddyAdd(BaseEvent evt);
        void OnBuddyBlock(BaseEvent evt);
        void OnBuddyError(BaseEvent evt);
        void OnBuddyListInit(BaseEvent evt);
        void OnBuddyMessage(BaseEvent evt);
        void OnBuddyOnlineStateUpdate(BaseEvent evt);
        void OnBuddyOnlineUpdate(BaseEvent evt);
        void OnBuddyRemove(BaseEvent evt);
        void OnBuddyVarUpdate(BaseEvent evt);
        void OnConnection(BaseEvent evt);
        void OnExtensionResponse(BaseEvent evt);
        void OnJoinError(BaseEvent evt);
        void OnLogin(BaseEvent evt);
        void OnLoginError(BaseEvent evt);
        void OnLogout(BaseEvent evt);
        void OnLostConnection(BaseEvent evt);
        void OnRoomCreationError(BaseEvent evt);
        void OnUserEnterRoom(BaseEvent evt);
        void OnUserExitRoom(BaseEvent evt);
        void ProcessNonGUIDRequests();
        /// <summary>
        /// autoLogin defaults to false, so an unqualified Reconnect call restores only the
        /// connection request, with login left to the caller.
        /// </summary>
        void Reconnect(CallbackWrapper.DelNoParam callback, bool autoLogin = false);
        /// <summary>
        /// This overload takes an ErrorWrapper rather than a callback, so it can be handed to code
        /// that reports failures with that type.
        /// </summary>
        void ReconnectDirectDelegate(ErrorWrapper error);
        /// <summary>
        /// The Buddy target and the ISFSObject data are Sfs2X types, so the payload must already be
        /// built as an ISFSObject.
        /// </summary>
        void SendBuddyMessage(string message, Buddy targetBuddy, ISFSObject data);
        void Send_TableMessage(Room room, string msg);
        void SetBuddyErrorListener(CallbackWrapper.DelNoParam callback);
        void SetBuddyOnlineStateUpdate(CallbackWrapper.DelBuddy callback);
        void SetBuddyOnlineUpdateListener(CallbackWrapper.DelBuddyBool callback);
        void SetBuddyVarUpdateListener(CallbackWrapper.DelBoolBuddyListStr callback);
        void SetEventLostConnectionBefore(CallbackWrapper.DelNoParam callback);
        void SetEventUserExitRoom(CallbackWrapper.DelRoomUser callback);
        void SetEventUserJoinRoom(CallbackWrapper.DelRoomUser callback);
        void SetListener_Debug(CallbackWrapper.DelStr callback);
        void SetListener_GameCreateTimer(CallbackWrapper.DelFloatInt callback);
        void SetListener_GameEvt(CallbackWrapper.DelRoomStringInt callback);
        void SetListener_GroupGameInvite(CallbackWrapper.DelListInvite callback);
        void SetListener_InviteDeclined(CallbackWrapper.DelInvite callback);
        void SetListener_OnGameFinished(CallbackWrapper.DelRoom callback);
        void SetListener_OnIsNotValidCard(CallbackWrapper.DelRoomString callback);
        void SetListener_OnNewRound(CallbackWrapper.DelRoomIntBoolListStringInt callback);
        void SetListener_OnNextDealer(CallbackWrapper.DelRoomStrInt callback);
        void SetListener_OnPassRound(CallbackWrapper.DelRoomBool callback);
        void SetListener_OnPlayerReadyGame(CallbackWrapper.DelRoomString callback);
        void SetListener_OnReceivedCardTable(CallbackWrapper.DelRoomStrSfsToCards callback);
        void SetListener_OnRoundEnd(CallbackWrapper.DelRoomListScoring callback);
        void SetListener_ProfilesUpdate(CallbackWrapper.DelBool callback);
        void SetListener_Startgame(CallbackWrapper.DelRoomArrStrArrIntLong callback);
        void SetListener_endgame(CallbackWrapper.DelRoom callback);
        void SetListener_getCard(CallbackWrapper.DelRoomIntStrSfsToCardsBool callback);
        void SetListener_opponentReady(CallbackWrapper.DelRoomStrInt callback);
        void SetListener_takeMap(CallbackWrapper.DelRoomStrSfsToCards callback);
        /// <summary>
        /// Here SignUp reports through a CallbackWrapper; IWrapperManager's SignUp takes a
        /// DelNoParam delegate instead.
        /// </summary>
        void SignUp(string userName, string userDName, string userPass, string userMail, CallbackWrapper callback);
        void Signup_New_Message(CallbackWrapper.DelRoomListChatMessage callback);
        List<GreatProfile> SortProfile();
    }
}

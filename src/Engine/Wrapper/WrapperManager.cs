/*
 * Serves as the game's single entry point for network services: a lazily created singleton that
 * forwards connection, login, profile, invite, statistics and history requests to
 * Wrapper.Instance. Login and SignUp turn the password into an uppercase SHA-256 hex string before
 * sending it, while LoginSafe passes the password unchanged. Room, buddy, store and Facebook work
 * goes to sub-managers, which the properties create on first use and then reuse. Counters record
 * how many connect, reconnect, login and logout calls have gone through this object.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Sfs2X;
using Sfs2X.Requests;

namespace Engine.Wrapper
{	
	
	public class WrapperManager : IWrapperManager
	{
		//----------------PROTOTYPED---------------
		
		private static WrapperManager m_wrapperManagerInstance;
		
		/// <summary>
		/// Backing fields for the sub-manager properties; each stays null until its property is
		/// first read.
		/// </summary>
		protected FacebookManager m_facebook_manager;
		protected RoomManager m_room_manager;
		protected BuddyManager m_buddy_manager;
		protected StoreManager m_store_manager;
		
		/// <summary>
		/// Each counter goes up by one per call, after the forwarded call returns, so a call that
		/// throws is not counted.
		/// </summary>
		protected int loginCount = 0;
		protected int logoutCount = 0;
		
		protected int connectCount = 0;
		protected int reconnectCount = 0;
		
		/// <summary>
		/// Private, so the Instance property is the only way to obtain the object.
		/// </summary>
		private WrapperManager()
		{
		}
		
		//------------------------------------------
		//---------SINGLETON INSTANCE---------------
						
		/// <summary>
		/// First call from Instance getter. Insctance does not exist at that moment.
		/// </summary>
		public static IWrapperManager Instance
		{
			get 
			{
				// The instance is built on the first read, and the same object is returned
				// afterwards, typed as IWrapperManager.
				if (m_wrapperManagerInstance == null) {
					m_wrapperManagerInstance = new WrapperManager();
				}
				
				return m_wrapperManagerInstance;
			}
		}
		
		public void Connect(string serverAdress, int serverPort, CallbackWrapper.DelNoParam callback) {
			// Connect, Reconnect, Login and Logout hand the raw delegate to Wrapper, while most
			// other requests here first wrap it in a new CallbackWrapper.
			Wrapper.Instance.Connect(serverAdress, serverPort, callback);
			connectCount++;
		}
		
		/// <summary>
		/// Reconnect the NetEngine.
		/// </summary>
		public void Reconnect(CallbackWrapper.DelNoParam callback, bool bIsAutoLogin = false) {
			// bIsAutoLogin defaults to false and is passed through unchanged.
			Wrapper.Instance.Reconnect(callback, bIsAutoLogin);
			reconnectCount++;
		}
		
		private string CodePassword(string password) {
			// The input bytes come from the platform default encoding. Worked size: SHA-256 gives
			// 32 bytes, BitConverter.ToString writes them as 32 dash-separated hex pairs (95
			// characters), and removing the dashes leaves 64 uppercase hex characters.
			byte[] data = System.Text.Encoding.Default.GetBytes(password);
			byte[] result = new SHA256Managed().ComputeHash(data);
			return System.BitConverter.ToString(result).Replace("-", String.Empty).ToUpper();
		}
		
		public void Login(string userName, string userPass, string zone, CallbackWrapper.DelNoParam callback) {
			// Hashes first, then goes through LoginSafe, so loginCount rises once per Login call.
			LoginSafe(userName, CodePassword(userPass), zone, callback);
		}
		
		public void LoginSafe(string userName, string userPass, string zone, CallbackWrapper.DelNoParam callback) {
			// userPass is sent exactly as given, so a caller passing a plain password sends a
			// different string than Login would send for that password.
			Wrapper.Instance.Login(userName, userPass, zone, callback);
			loginCount++;
		}
		
		public void Logout(CallbackWrapper.DelNoParam callback) {
			Wrapper.Instance.Logout(callback);
			logoutCount++;
		}
		
		public void SignUp(string userName, string userDName, string userPass, string userMail, CallbackWrapper.DelNoParam callback) {
			// Uses the same CodePassword as Login, so the string sent at sign-up matches what
			// Login sends later for the same password.
			Wrapper.Instance.SignUp(userName, userDName, CodePassword(userPass), userMail, new CallbackWrapper(callback));
		}
		
		public void UserFind(string name, CallbackWrapper.DelLstNameMail callback) {
			Wrapper.Instance.GetUserFind(name, new CallbackWrapper(callback));
		}
		
		public void GetTipOfTheDay(CallbackWrapper.DelStr callback) {
			Wrapper.Instance.GetTipOfTheDay(new CallbackWrapper(callback));			
		}
		
		public void GetUserProfile(int userID, CallbackWrapper.DelUserProfile callback) {
			Wrapper.Instance.GetUserProfile(userID, new CallbackWrapper(callback));	
		}
		
		public void GetUserProfileOffline(string userName, CallbackWrapper.DelUserProfile callback) {
			Wrapper.Instance.GetUserProfileOffline(userName, new CallbackWrapper(callback));
		}
		
		public void GetGameList(CallbackWrapper.DelGamelist callback) {
			Wrapper.Instance.GetGameList(new CallbackWrapper(callback));	
		}
		
		public void GetRoom(string roomName, CallbackWrapper.DelRoom callback) {
			Wrapper.Instance.GetRoom(roomName, new CallbackWrapper(callback));	
		}
		
		public void SetEventLostConnectionBefore(CallbackWrapper.DelNoParam callback) {
			Wrapper.Instance.SetEventLostConnectionBefore(callback);	
		}
		
		public void AddGlobalErrorHandler(ErrorWrapper.ErrCode errorCode, CallbackWrapper.DelNoParam callback) {
			Wrapper.Instance.AddGlobalErrorHandler(errorCode, callback);
		}
		
		public FacebookManager FACEBOOK_MANAGER {
			// Each sub-manager is created on first read and then reused. FacebookManager keeps its
			// avatar queue and friends callback per instance, so sharing that state depends on
			// callers going through this property.
			get { return (m_facebook_manager == null) ? m_facebook_manager = new FacebookManager() : m_facebook_manager; }
		}
		
		public RoomManager ROOM_MANAGER	{
			get { return (m_room_manager == null) ? m_room_manager = new RoomManager() : m_room_manager; }
		}
		
		public BuddyManager BUDDY_MANAGER {
			get { return (m_buddy_manager == null) ? m_buddy_manager = new BuddyManager() : m_buddy_manager; }
		}
		
		public StoreManager STORE_MANAGER {
			get { return (m_store_manager == null) ? m_store_manager = new StoreManager() : m_store_manager; }
		}
		
		public void Invite_SendGroupInvite(string roomName, List<string> listUserName) {
			// No callback is taken; the request is only sent.
			Wrapper.Instance.Call_GroupGameInvite(roomName, listUserName);
		}
		
		public void SetListener_I_Got_Invite(CallbackWrapper.DelListInvite callback) {
			Wrapper.Instance.SetListener_GroupGameInvite(callback);
		}
		
		public void Invite_SendDecision(bool bAccepted, long dbid, CallbackWrapper.DelNoParam callback) {
			Wrapper.Instance.Call_SendInviteResp(bAccepted, dbid, new CallbackWrapper(callback));
		}
		
		public void Invite_GetAllInvites(CallbackWrapper.DelListInvite callback) {
			Wrapper.Instance.Call_SendGetAllInvites(new CallbackWrapper(callback));
		}
		
		public void SetListener_InviteDeclined(CallbackWrapper.DelInvite callback) {
			Wrapper.Instance.SetListener_InviteDeclined(callback);
		}
		
		public void UpdateFBFriends(List<string> listString, CallbackWrapper.DelListStr callback) {
			Wrapper.Instance.Call_UpdateFBFriends(listString, new CallbackWrapper(callback));
		}
		
		public void GetPlayerStatistic(int type, CallbackWrapper.DelPlayerstatisticcollector callback) {
			Wrapper.Instance.Call_UserStat(type, new CallbackWrapper(callback));
		}
		
		public void GetPlayerStatistic_Exactly_Versus(string userName, int type, CallbackWrapper.DelPlayerstatisticcollector callback) {
			Wrapper.Instance.Call_UserStat_Named_Versus(userName, type, new CallbackWrapper(callback));
		}
		
		/// <summary>
		/// Gets the player statistic_ exactly.
		/// </summary>
		/// <param name='userName'>
		/// User name.
		/// </param>
		/// <param name='type'>
		/// -1 - default
		/// </param>
		public void GetPlayerStatistic_Exactly(string userName, int type, CallbackWrapper.DelPlayerstatisticcollector callback) {
			Wrapper.Instance.Call_UserStat_Named(userName, type, new CallbackWrapper(callback));	
		}
		
		public void SetListener_GameEvt(CallbackWrapper.DelRoomStringInt callback) {
			Wrapper.Instance.SetListener_GameEvt(callback);	
		}
		
		public void Call_UserBuddyInfo(List<string> listBuddyNames, CallbackWrapper.DelListUserBuddyInfo callback) {
			Wrapper.Instance.Call_UserBuddyInfo(listBuddyNames, new CallbackWrapper(callback));
		}
		
		/// <summary>
		/// This call and the two SS calls below take no callback here.
		/// </summary>
		public void Call_User_SS_Send(string userName) {
			Wrapper.Instance.Call_User_SS_Send(userName);
		}
		
		public void Call_User_SS_Cfm(long dbid, bool bAccepted) {
			Wrapper.Instance.Call_User_SS_Cfm(dbid, bAccepted);
		}
		
		public void Call_User_SS() {
			Wrapper.Instance.Call_User_SS();
		}
		
		public void GetSlots(CallbackWrapper.DelIntInt callback) {
			Wrapper.Instance.Call_GetSlots(new CallbackWrapper(callback));
		}
		
		public void GetGameHistory(CallbackWrapper.DelListGameHistory callback) {
			Wrapper.Instance.Call_GameHsry(new CallbackWrapper(callback));	
		}
		
		public void ResetPassword(string username, CallbackWrapper.DelNoParam callback) {
			// The username goes out as given; unlike Login and SignUp, nothing is hashed here.
			Wrapper.Instance.Call_ResetPassword(username, new CallbackWrapper(callback));
		}
	}
}

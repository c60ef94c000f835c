/*
 * Declares a second, narrower client surface beside IWrapper: it exposes buddy, Facebook, room and
 * store manager objects and a set of requests whose replies come through typed delegates nested in
 * CallbackWrapper rather than CallbackWrapper objects. Several members share names and parameters
 * with IWrapper, such as Connect, Login, Logout, Reconnect, SignUp and the Call_User_SS trio.
 */
using System.Collections.Generic;

namespace Engine.Wrapper
{
	/// <summary>
	/// What callers reach through WrapperManager.Instance.
	/// </summary>
	public interface IWrapperManager
	{
		BuddyManager BUDDY_MANAGER { get; }
		void Call_UserBuddyInfo(List<string> listBuddyNames, CallbackWrapper.DelListUserBuddyInfo callback);
		void Call_User_SS();
		void Call_User_SS_Cfm(long dbid, bool bAccepted);
		void Call_User_SS_Send(string userName);
		void Connect(string serverAdress, int serverPort, CallbackWrapper.DelNoParam callback);
		FacebookManager FACEBOOK_MANAGER { get; }
		void GetGameHistory(CallbackWrapper.DelListGameHistory callback);
		void GetGameList(CallbackWrapper.DelGamelist callback);
		void GetPlayerStatistic_Exactly(string userName, int type, CallbackWrapper.DelPlayerstatisticcollector callback);
		void GetPlayerStatistic_Exactly_Versus(string userName, int type, CallbackWrapper.DelPlayerstatisticcollector callback);
		void GetSlots(CallbackWrapper.DelIntInt callback);
		void Invite_GetAllInvites(CallbackWrapper.DelListInvite callback);
		/// <summary>
		/// The invite is named by a long dbid, as in IWrapper's Call_SendInviteResp.
		/// </summary>
		void Invite_SendDecision(bool bAccepted, long dbid, CallbackWrapper.DelNoParam callback);
		void Invite_SendGroupInvite(string roomName, List<string> listUserName);
		void Login(string userName, string userPass, string zone, CallbackWrapper.DelNoParam callback);
		/// <summary>
		/// LoginSafe takes exactly the same parameters as Login, so callers choose between them by
		/// name alone.
		/// </summary>
		void LoginSafe(string userName, string userPass, string zone, CallbackWrapper.DelNoParam callback);
		void Logout(CallbackWrapper.DelNoParam callback);
		RoomManager ROOM_MANAGER { get; }
		/// <summary>
		/// bIsAutoLogin defaults to false, matching IWrapper's Reconnect.
		/// </summary>
		void Reconnect(CallbackWrapper.DelNoParam callback, bool bIsAutoLogin = false);
		void ResetPassword(string username, CallbackWrapper.DelNoParam callback);
		StoreManager STORE_MANAGER { get; }
		void SetEventLostConnectionBefore(CallbackWrapper.DelNoParam callback);
		void SetListener_GameEvt(CallbackWrapper.DelRoomStringInt callback);
		void SetListener_I_Got_Invite(CallbackWrapper.DelListInvite callback);
		void SetListener_InviteDeclined(CallbackWrapper.DelInvite callback);
		void SignUp(string userName, string userDName, string userPass, string userMail, CallbackWrapper.DelNoParam callback);
		void UserFind(string name, CallbackWrapper.DelLstNameMail callback);
	}
}

using System;
using System.Collections.Generic;
using Eng = Engine.Wrapper;
using Sfs2X;
using Sfs2X.Entities;

namespace Engine.Wrapper
{
	public enum buddy_cmd { INVITE = 1, REJECT = 2 }

	/// <summary>
	/// A thin layer over Wrapper that turns room names into room objects through the SmartFox
	/// client before each call.
	/// </summary>
	public class RoomManager
	{
		public RoomManager ()
		{
		}
		
		/// <summary>
		/// Creates the room.
		/// </summary>
		/// <param name="roomName">Room name.</param>
		/// <param name="callback">Callback.</param>
		public void CreateRoom (string roomName, int room_number, CallbackWrapper.DelRoomListRoomStruct callback)	{
			Wrapper.Instance.CreateRoom(roomName, room_number, new CallbackWrapper(callback));
		}
		
		/// <summary>
		/// Joins the room.
		/// </summary>
		/// <param name="roomName">Room name.</param>
		/// <param name="callback">Callback.</param>
		public void JoinRoom (string roomName, CallbackWrapper.DelRoom callback)	{
			Wrapper.Instance.JoinRoom(roomName, new CallbackWrapper(callback));
		}
		
		/// <summary>
		/// Gets the room members.
		/// </summary>
		/// <returns>The room members.</returns>
		/// <param name="roomName">Room name.</param>
		public List<User> GetRoomMembers (string roomName) {
			
			Debug.Log("GetRoomMembers.begin. NetEngine: " + NetworkEngine.Instance);
			Debug.Log("GetRoomMembers.begin. RoomManeger: " + NetworkEngine.Instance.SFServer.RoomManager);
			Room room = NetworkEngine.Instance.SFServer.GetRoomByName(roomName);
			
			if (room == null) {
				Debug.Log("GetRoomMembers.end. Romm = null");
				return new List<User>();
			}
			
			Debug.Log("GetRoomMembers.end. Room: " + room);
			Debug.Log("GetRoomMembers.end. Users in the room: " + room.UserList);
			Debug.Log("GetRoomMembers.end. User count in the room: " + room.UserList.Count);
			
			// Returns the room's own user list, not a copy.
			return (room.UserList);
		}
		
		/// <summary>
		/// Leaves the room.
		/// </summary>
		/// <param name="roomName">Room name.</param>
		public void LeaveRoom (string roomName)	{
			Debug.Log("RM.LeaveRoom.1." +  roomName);
			Room room = NetworkEngine.Instance.SFServer.GetRoomByName(roomName);
			
			if (room != null) {
				Debug.Log("Room.1: " + room.GetType());
				Debug.Log("Room.2: " + room);
				
				NetworkEngine.Instance.LeaveRoom(room);
			}
			else {
				Debug.Log("Room.3: null");
			}
			Debug.Log("RM.LeaveRoom.2."  + roomName);
		}
		
		public void SetEventUserJoinRoom (CallbackWrapper.DelRoomUser callback) {
			Wrapper.Instance.SetEventUserJoinRoom(callback);
		}
		
		public void SetEventUserExitRoom (CallbackWrapper.DelRoomUser callback) {
			Wrapper.Instance.SetEventUserExitRoom(callback);
		}
		
		/// <summary>
		/// Sets the listener_startgame.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public void SetListener_Startgame (CallbackWrapper.DelRoomArrStrArrIntLong callback) {
			Wrapper.Instance.SetListener_Startgame(callback);
		}
		
		/// <summary>
		/// Cards the installed.
		/// </summary>
		/// <param name="roomName">Room name.</param>
		/// <param name="cardList">Card list.</param>
		public void CardInstalled (string roomName, List<Card> cardList) {
			// The room is looked up by name and passed on without a null check; an unknown name
			// passes null to Wrapper. The same holds for the other methods here that call
			// GetRoomByName.
			Wrapper.Instance.Call_CardInstalled(cardList, NetworkEngine.Instance.SFServer.GetRoomByName(roomName));
		}
		
		/// <summary>
		/// Cards the installed criss cross.
		/// </summary>
		/// <param name="roomName">Room name.</param>
		/// <param name="cardList">Card list.</param>
		public void CardInstalledCrissCross (string roomName, List<Card> cardList) {
			Wrapper.Instance.Call_CardInstalled_CrissCross(cardList, NetworkEngine.Instance.SFServer.GetRoomByName(roomName));
		}
		
		/// <summary>
		/// Sets the listener_get card.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public void SetListener_getCard (CallbackWrapper.DelRoomIntStrSfsToCardsBool callback) {
			Wrapper.Instance.SetListener_getCard(callback);
		}
		
		/// <summary>
		/// Sets the listener_take map.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public void SetListener_takeMap (CallbackWrapper.DelRoomStrSfsToCards callback) {
			Wrapper.Instance.SetListener_takeMap(callback);
		}
		
		/// <summary>
		/// Sets the listener_endgame.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public void SetListener_endgame (CallbackWrapper.DelRoom callback) {
			Wrapper.Instance.SetListener_endgame(callback);
		}
		
		/// <summary>
		/// Sets the listener_ on new round.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public void SetListener_OnNewRound (CallbackWrapper.DelRoomIntBoolListStringInt callback) {
			Wrapper.Instance.SetListener_OnNewRound(callback);
		}
		
		/// <summary>
		/// Sets the listener_ on round end.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public void SetListener_OnRoundEnd (CallbackWrapper.DelRoomListScoring callback) {
			Wrapper.Instance.SetListener_OnRoundEnd(callback);
		}
		
		/// <summary>
		/// Opponents the ready.
		/// </summary>
		/// <param name="roomName">Room name.</param>
		public void OpponentReady (string roomName) {
			Debug.Log("OpponentReady: " + roomName);
			Room room = NetworkEngine.Instance.SFServer.GetRoomByName(roomName);
			Debug.Log("OpponentReady.room: " + room);
			Wrapper.Instance.Call_OpponentReady(room);
		}
		
		/// <summary>
		/// Sets the listener_opponent ready.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public void SetListener_opponentReady (CallbackWrapper.DelRoomStrInt callback) {
			Wrapper.Instance.SetListener_opponentReady(callback);
		}
		
		/// <summary>
		/// Sets the listener_ on received card table.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public void SetListener_OnReceivedCardTable (CallbackWrapper.DelRoomStrSfsToCards callback) {
			Wrapper.Instance.SetListener_OnReceivedCardTable(callback);
		}
		
		/// <summary>
		/// Sets the listener_ on is not valid card.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public void SetListener_OnIsNotValidCard (CallbackWrapper.DelRoomString callback) {
			Wrapper.Instance.SetListener_OnIsNotValidCard(callback);
		}
		
		/// <summary>
		/// Sends the room join invite.
		/// </summary>
		/// <param name="buddy">Buddy.</param>
		/// <param name="roomName">Room name.</param>
		public void SendRoomJoinInvite (Buddy buddy, string roomName) {
			Sfs2X.Entities.Data.SFSObject sfso = new Sfs2X.Entities.Data.SFSObject();
			sfso.PutShort("cmd", (short) buddy_cmd.INVITE);
			sfso.PutUtfString("roomName", roomName);
			
			Wrapper.Instance.SendBuddyMessage(string.Empty, buddy, sfso);
		}
		
		/// <summary>
		/// Sends the room join rejected.
		/// </summary>
		/// <param name="buddy">Buddy.</param>
		/// <param name="roomName">Room name.</param>
		public void SendRoomJoinRejected (Buddy buddy, string roomName) {
			Sfs2X.Entities.Data.SFSObject sfso = new Sfs2X.Entities.Data.SFSObject();
			sfso.PutShort("cmd", (short) buddy_cmd.REJECT);
			sfso.PutUtfString("roomName", roomName);
			
			Wrapper.Instance.SendBuddyMessage(string.Empty, buddy, sfso);
			
			NetworkEngine.Instance.RemoveRoomRequests(roomName);
			WrapperManager.Instance.BUDDY_MANAGER.RemoveRecord_JOIN_ROOM_REQUEST(buddy.Name, roomName);
		}
		
		/// <summary>
		/// Sets the game settings.
		/// </summary>
		/// <param name="roomName">Room name.</param>
		/// <param name="gameSetting">Game setting.</param>
		/// <param name="posPlayerTable">Position player table. Can be null, if there is no sitting places in the room.</param>
		/// <param name="callback">Callback.</param>
		public void SetGameSettings (string roomName, GameSettings gameSetting, PosPlayerTable posPlayerTable, CallbackWrapper.DelRoom callback) {
			Wrapper.Instance.Call_OnSetGameSetting(NetworkEngine.Instance.SFServer.GetRoomByName(roomName), gameSetting, posPlayerTable, new CallbackWrapper(callback));
		}
		
		/// <summary>
		/// Sets the listener_ debug.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public void SetListener_Debug (CallbackWrapper.DelStr callback) {
			Wrapper.Instance.SetListener_Debug(callback);
		}
		
		/// <summary>
		/// Sets the listener_ on next dealer.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public void SetListener_OnNextDealer (CallbackWrapper.DelRoomStrInt callback) {
			Wrapper.Instance.SetListener_OnNextDealer(callback);
		}
		
		/// <summary>
		/// Updates the info.
		/// </summary>
		/// <param name="room">Room.</param>
		public void OnUpdateInfo (Room room, CallbackWrapper.DelRoomGamestatecollector callback) {
			Wrapper.Instance.Call_OnUpdateInfo(room, new CallbackWrapper(callback));
		}
		
		/// <summary>
		/// Gets all users in the room.
		/// </summary>
		/// <param name="roomName">Room name.</param>
		public void GetRoomUsers (string roomName, CallbackWrapper.DelRoomListUser callback) {
			Wrapper.Instance.Call_GetUserList(NetworkEngine.Instance.SFServer.GetRoomByName(roomName), new CallbackWrapper(callback));
		}
		
		/// <summary>
		/// Gets the chat history.
		/// </summary>
		/// <param name="roomName">Room name.</param>
		public void GetChatHistory (string roomName) {
			Wrapper.Instance.Call_TableChatHistory(NetworkEngine.Instance.SFServer.GetRoomByName(roomName));
		}
		
		/// <summary>
		/// Sends the chat message.
		/// </summary>
		/// <param name="roomName">Room name.</param>
		/// <param name="msg">Message.</param>
		public void SendChatMessage (string roomName, string msg) {
			Wrapper.Instance.Send_TableMessage(NetworkEngine.Instance.SFServer.GetRoomByName(roomName), msg);
		}
		
		/// <summary>
		/// Chats the messages readed.
		/// </summary>
		/// <param name="roomName">Room name.</param>
		/// <param name="msgId">Message identifier.</param>
		public void ChatMessagesReaded (string roomName, string msgId) {
			Wrapper.Instance.Call_MessagesReaded(NetworkEngine.Instance.SFServer.GetRoomByName(roomName), msgId);
		}
		
		/// <summary>
		/// Raises the new message event.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public void OnNewMessage (CallbackWrapper.DelRoomListChatMessage callback) {
			Wrapper.Instance.Signup_New_Message(callback);
		}
		
		/// <summary>
		/// Sets the listener_ on pass round.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public void SetListener_OnPassRound (CallbackWrapper.DelRoomBool callback) {
			Wrapper.Instance.SetListener_OnPassRound(callback);
		}
		
		/// <summary>
		/// Players the is ready.
		/// </summary>
		/// <param name="roomName">Room name.</param>
		public void PlayerIsReady (string roomName) {
			Wrapper.Instance.Call_OnPlayerReady(NetworkEngine.Instance.SFServer.GetRoomByName(roomName));
		}
		
		/// <summary>
		/// Ons the surrenders.
		/// </summary>
		/// <param name="roomName">Room name.</param>
		/// <param name="callback">Callback.</param>
		public void OnSurrenders (string roomName, CallbackWrapper.DelNoParam callback) {
			Wrapper.Instance.Call_OnSurrenders(roomName, new CallbackWrapper(callback));
		}
		
		/// <summary>
		/// Sets the listener_ game create timer.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public void SetListener_GameCreateTimer (CallbackWrapper.DelFloatInt callback) {
			Wrapper.Instance.SetListener_GameCreateTimer(callback);
		}
		
		/// <summary>
		/// Sets the listener_ on player ready game.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public void SetListener_OnPlayerReadyGame (CallbackWrapper.DelRoomString callback) {
			Wrapper.Instance.SetListener_OnPlayerReadyGame(callback);
		}
		
		/// <summary>
		/// Ons the player ready game.
		/// </summary>
		/// <param name="roomName">Room name.</param>
		/// <param name="bIsReady">If set to <c>true</c> b is ready.</param>
		public void Call_OnPlayerReadyGame (string roomName, bool bIsReady) {
			Wrapper.Instance.Call_OnPlayerReadyGame(roomName, bIsReady);
		}
		
		/// <summary>
		/// Sets the listener_ on game finished.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public void SetListener_OnGameFinished (CallbackWrapper.DelRoom callback) {
			Wrapper.Instance.SetListener_OnGameFinished(callback);
		}
	}
}

/*
 * Holds a scene singleton with debug log colors, table settings and a CreateGame helper for the
 * first game of a new-game request. CreateGame registers itself as the start-game listener when
 * Awake constructs it. TryCreateGame requests a room and records its name. SetSettings seats
 * _players in order and sends the settings both to HandlerCreateGames and to the server. A
 * start-game event for the tracked room sends invites, marks the room ready, adds the game to the
 * view and starts the batch for the remaining games. Events for other rooms are passed to
 * HandlerCreateGames.GameCreated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Engine.Wrapper;
using Dt = Constants.DTConsts;

public partial class Logic : MonoBehaviour
{
	public static Logic Instance;

	public static string GetColor(int sc)
	{
		// sc indexes the inspector-set DebugColors list; an index past its end throws
		// ArgumentOutOfRangeException.
		return ("#" + HelpFunc.RGBToHex(Instance.DbColor.DebugColors[sc].Color));
	}

	public CreateGame GameCreate;
	public PlayerSettings GamePlayerSettings;
	public DebugColor DbColor;

	void Awake()
	{
		Logic.Instance = this;

		// The CreateGame constructor registers a listener with WrapperManager, so
		// WrapperManager.Instance must already exist when this Awake runs.
		this.GameCreate = new CreateGame();
	}
}
// SCRIPTS

#region Logic.Scripts

public partial class Logic
{
	// Настройки и параметры стола
	[Serializable]
	public class PlayerSettings
	{
		public GameSettings[] gameProfiles;
	}
}
#endregion

#region Logic.CreateGame

public partial class Logic
{
	//Режим создание игры
	public class CreateGame
	{
		private Action RoomCreated;
		public Action<GameSettings, PosPlayerTable> GameCreatedDone;

		/// <summary>
		/// This static count is shared by all instances and counts the games per request, including
		/// the first. HandlerCreateGames subtracts one, so a value of 3 means this game plus 2
		/// batched ones.
		/// </summary>
		public static int CreateGameCount = 1;

		public PosPlayerTable _ppt;
		public GameSettings _gs;
		public List<string> _players;

		public string RoomName = string.Empty;

		public CreateGame()
		{
			Engine.Wrapper.WrapperManager.Instance.ROOM_MANAGER.SetListener_Startgame(this.GameCreated);
		}

		private void GameCreated(ErrorWrapper error, Sfs2X.Entities.Room room, string[] strArr, int[] intArr, long id)
		{
			Debug.Log("created");

			if(error.IsSuccess)
			{

				if(room == null)
				{
					Debug.LogError("GameCreated. NAME - ROOM IS NULL");
					return;
				}

				// Only the room recorded by CallBackOnCreateRoom takes this path. Start-game
				// events for any other room count as batch games.
				if(this.RoomName == room.Name)
				{
					if(this.GameCreatedDone != null)
					{
						this.GameCreatedDone(this._gs, this._ppt);
					}

					// The entry seated at position 0 by SetSettings is removed before invites go
					// to the rest. This changes _players in place.
					this._players.RemoveAt(0);

					Engine.Wrapper.WrapperManager.Instance.Invite_SendGroupInvite(this.RoomName, this._players);

					Engine.Wrapper.WrapperManager.Instance.ROOM_MANAGER.OpponentReady(this.RoomName);

					GameViewManager.Instance.NewGameAdded(true, this.RoomName, id);

					Debug.Log("created " + CreateGameCount);

					// The batch starts only after the first game is set up, so later rooms reuse
					// the settings stored by SetSettings.
					HandlerCreateGames.Instance.CreateGames(Logic.CreateGame.CreateGameCount);
				}
				else
				{
					HandlerCreateGames.Instance.GameCreated(id);
				}
			}
			else
			{
				NGUI_CreatePopup.instance.CreatePopup(
					this.getString("POP_UP_TITLE_GAME_CRT_ERR"),
					error.ErrorMessage,
					this.getString("POP_UP_BUTTON_OK"));
			}
		}

		public string getString(string mask)
		{
			return Localization.instance.Get(mask);
		}

		#region SetSettings
		
		public void TryCreateGame(Action act)
		{
			this.RoomCreated = act;
			
			WrapperManager.Instance.ROOM_MANAGER.CreateRoom(string.Empty, 1, this.CallBackOnCreateRoom);
		}

		public void SetSettings()
		{
			// The table is built from an empty SFSArray, and its node list is then replaced by one
			// filled from _players.
			this._ppt = new PosPlayerTable(new SFSArray());

			this._ppt.playerTable = new List<PosPlayerTable.PosPlayerTableNode>();

			for(int i=0;i<this._players.Count;i++)
			{
				// Seat positions follow list order; for example, players [a, b] give a seat 0 and
				// b seat 1.
				this._ppt.playerTable.Add(new PosPlayerTable.PosPlayerTableNode(this._players[i], i));
			}

			// RoomName must already be set by the room callback, and _gs and _players must be
			// assigned by the caller, before this is called.
			HandlerCreateGames.Instance.SetGameSettings(_gs, _ppt);

			WrapperManager.Instance.ROOM_MANAGER.SetGameSettings(this.RoomName, _gs, _ppt, CallBackOnSettingInstalled);
		}

		private void CallBackOnSettingInstalled(ErrorWrapper error, Sfs2X.Entities.Room room)
		{
			if(error.IsSuccess)
			{
				Debug.Log("Settings seted");
			}
			else
			{
				Debug.LogError("Settings not seted");

				NGUI_CreatePopup.instance.CreatePopup(
					this.getString("POP_UP_TITLE_CALLBACK_SETTING_ERR"),
					error.ErrorMessage,
					this.getString("POP_UP_BUTTON_OK"));
			}
		}

		private void CallBackOnCreateRoom(ErrorWrapper error, Sfs2X.Entities.Room room, List<RoomStruct> rooms)
		{
			if(error.IsSuccess)
			{
				// The stored name is what GameCreated compares incoming rooms against. It is set
				// before the action passed to TryCreateGame runs.
				this.RoomName = room.Name;

				if(this.RoomCreated != null)
				{
					this.RoomCreated();
				}
			}
			else
			{
				NGUI_CreatePopup.instance.CreatePopup(
					this.getString("POP_UP_TITLE_CALLBACK_CRT_ROOM_ERR"),
					error.ErrorMessage,
					this.getString("POP_UP_BUTTON_OK"));

				Debug.LogError(error.ErrorMessage);
			}
		}

		#endregion
	}
}
#endregion

#region Logic.DebugColor
public partial class Logic
{
	[System.Serializable]
	public class DebugColor
	{
		[System.Serializable]
		public class ColorElement
		{
			public string Name;
			public Color Color;
		}
		
		public List<ColorElement> DebugColors;
	}
}
#endregion

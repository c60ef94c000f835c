/*
 * Creates a batch of extra game rooms one at a time, using settings stored earlier by
 * SetGameSettings. CreateGames(n) schedules n-1 rooms, locks the new-game button and requests the
 * first room. The room callback sends the stored settings to the server. GameCreated runs when a
 * started game belongs to a room other than the one Logic.CreateGame tracks. It sends invites,
 * marks the room ready, registers the game, and then either requests the next room or resets the
 * state and unlocks the button.
 */
using Engine.Wrapper;
using System.Collections.Generic;
using UnityEngine;
using Sfs2X.Entities;

public class HandlerCreateGames : BaseObject
{
	public static HandlerCreateGames Instance;

	[HideInInspector]
	public bool InProgress;

	//-----------------------------
	//Настройки игры
	private List<string> _plaersInvite = new List<string>();
	private GameSettings _gs;
	private PosPlayerTable _ppt;
	private string _roomName;
	//-----------------------------

	private int _count;

	void Awake()
	{
		Instance = this;
	}

	private void Refresh()
	{
		this._count = 0;

		this._plaersInvite = new List<string>();
		this._ppt = null;
		this._gs = null;
	}

	/// <summary>
	/// Used on failures to abandon the batch. It clears the stored settings and unlocks the
	/// new-game button.
	/// </summary>
	private void EndBatch()
	{
		this.Refresh();

		this.InProgress = false;

		StartGame.Instance.SetActive_btnNewGame(true, true);
	}

	private void CreateRoom()
	{
		Debug.Log("call CreateRoom");

		WrapperManager.Instance.ROOM_MANAGER.CreateRoom(string.Empty, 1, this.CallBackOnCreateRoom);
	}

	public void CreateGames(int n)
	{
		Debug.Log("CreateGames " + n);

		// The first game is made elsewhere, so only n-1 rooms are created here. For example, n=3
		// gives 2 rooms, while n=1 gives 0 and returns without touching the button or InProgress.
		this._count = (n - 1);

		if(this._count <= 0)
		{
			return;
		}

		StartGame.Instance.SetActive_btnNewGame(false, true);

		this.InProgress = true;

		this.CreateRoom();
	}

	//-----------------------------

	private void CallBackOnCreateRoom(ErrorWrapper error, Sfs2X.Entities.Room room, List<RoomStruct> rooms)
	{
		if(error.IsSuccess)
		{
			if(room == null)
			{
				Debug.LogError("room is null");

				this.EndBatch();

				return;
			}
			_roomName = room.Name;
			// The settings stored by SetGameSettings are applied to every room in the batch. If
			// that method was never called, _gs and _ppt are null here.
			WrapperManager.Instance.ROOM_MANAGER.SetGameSettings(room.Name, _gs, _ppt, CallBackOnSettingInstalled);
		}
		else
		{
			Debug.LogError(error.ErrorMessage);

			this.EndBatch();
		}
	}

	private void CallBackOnSettingInstalled(ErrorWrapper error, Sfs2X.Entities.Room room)
	{
		if(error.IsSuccess)
		{
			Debug.LogWarning("Settings seted");
		}
		else
		{
			Debug.LogWarning("Settings not seted");
		}
	}

	public void SetGameSettings(GameSettings gs, PosPlayerTable ppt) 
	{
		_gs = gs;
		_ppt = ppt;

		List<string> pls = _ppt.ToList();
		// The current user is taken out so invites go only to the other seated players. Remove
		// drops just the first occurrence of the name.
		pls.Remove(Wrapper.currentUser.Name);
		_plaersInvite = pls;
	}

	public void CreateGame()
	{
		GameSettingsMini _gsm = new GameSettingsMini(_gs);
		// Unlike the invite list, the full seat list, including the current user, is passed to the
		// game.
		HandlerGames.GameCreateNew(_roomName, _ppt.ToList(), _gsm);
	}

	public void GameCreated(long id)
	{
		Debug.Log("GameCreated " + id);

		WrapperManager.Instance.Invite_SendGroupInvite(_roomName, _plaersInvite);

		WrapperManager.Instance.ROOM_MANAGER.OpponentReady(_roomName);

		this.CreateGame();

		if(GameViewManager.Instance != null)
		{
			GameViewManager.Instance.NewGameAdded(true, _roomName, id);
		}

		// Trace for CreateGames(3): _count starts at 2, drops to 1 after the first created game
		// and a new room is requested, then drops to 0 after the second and the batch ends.
		this._count --;
		Debug.Log("count: " + _count);
		if(this._count > 0)
		{
			this.CreateRoom();
		}
		else
		{
			this.Refresh();

			this.InProgress = false;

			StartGame.Instance.SetActive_btnNewGame(true, true);
		}
	}
}

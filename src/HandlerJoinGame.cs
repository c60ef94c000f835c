/*
 * Queues rooms to join or rejoin and processes one room per timer tick. Games holds rooms whose
 * game reached an end or set-cards state and needs loading. ReGames holds rooms to leave and
 * rejoin. Each time the CTimer fires, NextJoin takes the head of Games, and uses ReGames only when
 * Games is empty. Update advances the timer only while it is enabled, and Logout stops it and
 * empties both queues.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Engine.Wrapper;
using Sfs2X.Entities;
using UnityEngine;
using Sfs2X.Requests;
using Sfs2X;
using Sfs2X.Util;
using Sfs2X.Entities.Data;
using Dt = Constants.DTConsts;

public class HandlerJoinGame : BaseObject
{
	public static HandlerJoinGame Instance;

	public List<string> Games = new List<string>();
	public List<string> ReGames = new List<string>();

	/// <summary>
	/// Created in Awake; Update and Logout both assume it exists.
	/// </summary>
	CTimer _timer;

	public int CountJoin = 0;
	public int CountReJoin = 0;

	public float TimePerJoin = 0.25f;

	void Awake()
	{
		Instance = this;

		this._timer = new CTimer(()=>{

			this.NextJoin();

		});
	}

	void Update()
	{
		if(this._timer.enabled)
		{
			this._timer.Update(Time.deltaTime);
		}
	}

	public static void Logout()
	{
		if(Instance != null)
		{
			if(Instance._timer != null)
			{
				Instance._timer.Stop();
			}
			Instance.Games.Clear();
			Instance.ReGames.Clear();
		}
	}

	public void ReJoinInRoom(string roomName)
	{
		Debug.Log("ReJoinInRoom ");

		// Removing the room from both queues first keeps it from appearing twice.
		this.RemoveFromList(roomName);

		this.ReGames.Add(roomName);

		// ReGames is non-empty after the Add, so this starts the timer unless it is already
		// running. In that case the room simply waits in the queue.
		if(this.Games.Count >= 1 || this.ReGames.Count >= 1)
		{
			if(!this._timer.enabled)
			{
				this._timer.Start(this.TimePerJoin);
			}
		}
	}

	public static int GetQueueLength()
	{
		// Throws NullReferenceException if no instance has been created yet.
		return (Instance.Games.Count + Instance.ReGames.Count);
	}

	public void RemoveFromList(string roomName)
	{
		this.Games.RemoveAll(ss=>{
			return (ss == roomName);
		});

		this.ReGames.RemoveAll(ss=>{
			return (ss == roomName);
		});
	}

	public bool OnChangeGameState(PokerGame pg)
	{
		// In offline mode nothing is ever queued, and false is returned.
		if(AISelectGameMode.Instance.IsOffline) return false;

		if(pg.CurrentGameState == PokerGame.EState.EndRound ||
		   pg.CurrentGameState == PokerGame.EState.SetCards ||
		   pg.CurrentGameState == PokerGame.EState.GameOver ||
		   pg.CurrentGameState == PokerGame.EState.EndRounds)
		{
			// Only games flagged NeedLoad and not already queued are added. Queuing a join also
			// removes the room from ReGames, so a pending rejoin is replaced by the join. True is
			// returned whenever the room is queued, whether or not the timer was started.
			if(pg.NeedLoad && !this.Games.Contains(pg.RoomName))
			{
				this.Games.Add(pg.RoomName);

				this.ReGames.RemoveAll(s=>{
					return (s == pg.RoomName);
				});

				if(this.Games.Count >= 1 && !this._timer.enabled)
				{
					this._timer.Start(this.TimePerJoin);

					return true;
				}
				else
				{
					return true;
				}
			}
		}

		return false;
	}

	public bool InJoin(string roomName)
	{
		return (this.Games.Contains(roomName) || this.ReGames.Contains(roomName));
	}

	void NextJoin()
	{
		Debug.Log("NextJoin");

		// run stays true only when Games was empty, so rejoins wait until every queued join is
		// taken.
		bool run = true;

		if(this.Games.Count != 0)
		{
			this.CountJoin ++;

			PokerGame pg = HandlerGames.GetGame(this.Games[0]);

			// The entry is removed before the null check, so a game that cannot be found is
			// dropped rather than retried.
			this.Games.RemoveAt(0);

			if(pg != null)
			{
				pg.NeedLoad = true;

				pg.JoinAuto();

				run = false;
			}
			else
			{
				// A missing game is skipped; the timer is restarted so the remaining queue still drains.
				Debug.LogError("GAMES JOIN ERROR");

				this._timer.Start(this.TimePerJoin);

				return;
			}

			this._timer.Start(this.TimePerJoin);
		}

		if(run)
		{
			Debug.Log("Just a game Rejoin");

			this.CountReJoin ++;

			// When both queues are empty, no timer restart is requested here, so ticking resumes
			// only when ReJoinInRoom or OnChangeGameState starts the timer.
			if(this.ReGames.Count != 0)
			{
				PokerGame pg = HandlerGames.GetGame(this.ReGames[0]);

				this.ReGames.RemoveAt(0);

				if(pg != null)
				{
					Debug.Log("Leave game before rejoin: " + pg.RoomName);

					// The room is left before ReJoin is called on the game.
					WrapperManager.Instance.ROOM_MANAGER.LeaveRoom(pg.RoomName);

					pg.NeedLoad = true;

					pg.ReJoin(false);
				}
				else
				{
					Debug.LogError("GAMES REJOIN ERROR");

					this._timer.Start(this.TimePerJoin);

					return;
				}

				this._timer.Start(this.TimePerJoin);
			}
		}
	}
}

/*
 * Tracks rooms waiting on the player in three lists keyed by game state, and picks which one to
 * open next. OnChangeGameState first removes the room from every list, then adds it to the list
 * for its current state. Each room therefore sits in at most one list, and other states just drop
 * it. GetNextGame prefers SetCards, then EndRounds, then EndRound.
 */
using System;
using Engine.Wrapper;
using Sfs2X.Entities;
using System.Collections.Generic;
using Sfs2X.Requests;
using Sfs2X;
using Sfs2X.Util;
using System.Linq;
using Sfs2X.Entities.Data;
using Dt = Constants.DTConsts;

public class HandlerNextGame : BaseObject
{
	public static HandlerNextGame Instance;

	public List<string> SetCards = new List<string>();
	public List<string> EndRounds = new List<string>();
	public List<string> EndRound = new List<string>();

	void Awake()
	{
		Instance = this;
	}

	public static bool CanOpenNextGame()
	{
		return (Instance.SetCards.Count != 0 ||
				Instance.EndRounds.Count != 0 ||
				Instance.EndRound.Count != 0);
	}

	public static void Logout()
	{
		if(Instance != null)
		{
			Instance.SetCards.Clear();
			Instance.EndRound.Clear();
			Instance.EndRounds.Clear();
		}
	}

	public static int GetCount()
	{
		if(Instance == null)
		{
			// -1 means there is no instance, which keeps it apart from 0, meaning all lists are
			// empty.
			return -1;
		}

		return (Instance.SetCards.Count + Instance.EndRounds.Count + Instance.EndRound.Count);
	}

	public void UpdateNextGames()
	{
		// Logout is reused here to clear all three lists before they are rebuilt from every game
		// in HandlerGames.
		HandlerNextGame.Logout();
		for(int i=0;i<HandlerGames.Instance.Games.Count;i++)
		{
			this.OnChangeGameState(HandlerGames.Instance.Games[i]);
		}
	}

	public void OnChangeGameState(PokerGame pg)
	{
		this.RemoveAllList(pg.RoomName);

		switch(pg.CurrentGameState)
		{
			case PokerGame.EState.EndRound:

				this.EndRound.Add(pg.RoomName);

				break;

			case PokerGame.EState.EndRounds:

				this.EndRounds.Add(pg.RoomName);

				break;

			case PokerGame.EState.SetCards:

				this.SetCards.Add(pg.RoomName);

				break;
		}
	}

	void RemoveAllList(string str)
	{
		this.SetCards.RemoveAll(s=>{
			return (s == str);
		});

		this.EndRound.RemoveAll(s=>{
			return (s == str);
		});

		this.EndRounds.RemoveAll(s=>{
			return (s == str);
		});
	}

	public string GetNextGame()
	{
		if(this.SetCards.Count != 0)
		{
			return this.SetCards[0];
		}
		if(this.EndRounds.Count != 0)
		{
			return this.EndRounds[0];
		}
		if(this.EndRound.Count != 0)
		{
			return this.EndRound[0];
		}

		// This fixed string is returned only when all lists are empty, which is exactly when
		// CanOpenNextGame returns false.
		return "game don`t finde";
	}
}

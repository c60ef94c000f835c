/*
 * Holds the client-side state of one multiplayer card-table room and keeps it in step with server
 * signals. Constructors build the seating from a new name list, a server GameStateCollector, a
 * game-list node or a finished-game history; StateLoad and the InstallLive family turn a collector
 * into Participants and a CurrentGameState. Join and rejoin methods chain asynchronous
 * ROOM_MANAGER callbacks: join, then fetch room info, then install the snapshot, then report
 * ready. The On* handlers apply server events to players and TableAce, and several queue work in
 * FrameAction so that UpdateGame applies it later, one action per call. Each CurrentGameState
 * assignment records the previous state and, for unfinished games, notifies the join and next-game
 * handlers.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Logging;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using Engine.Wrapper;

[Serializable]
public class PokerGame
{
	/// <summary>
	/// Explicit values make the numbering non-sequential: None 0, NewRound 1, OtherPlayerGetCards
	/// 2, EndRound 3, EndRounds 4, SetCards 5, MustBeSetCards 6, DontShow 7, CardNotValid 8,
	/// GameOver 9, DontStarted 10, TableReset 11, Length 12. Every member still keeps a distinct
	/// value.
	/// </summary>
	public enum EState
	{
		None,
		NewRound,
		OtherPlayerGetCards,
		EndRound,
		GameOver = 9,
		EndRounds = 4,
		SetCards,
		MustBeSetCards,
		DontShow,
		CardNotValid,
		DontStarted = 10,
		TableReset,
		Length,
	}

	/// <summary>
	/// OnGetCardsToSet casts the server's integer gameState straight to this type, so the numbers
	/// matter: 0 None, 1 ThisIsPassStep, 2 RoundAfterPass, 3 IsSetState, 5 IsLand. A value of 5
	/// also sets the local player's Fantasy flag, and an integer with no member, such as 4, still
	/// casts without error.
	/// </summary>
	public enum EGame
	{
		None,
		IsSetState = 3,
		ThisIsPassStep = 1,
		RoundAfterPass = 2,
		IsLand = 5,
	}

	public string RoomName = string.Empty;

	public GameSettingsMini GameSett;

	public bool CrissCross;

	/// <summary>
	/// Set from the settings and then overwritten by each OnNewRound with the server's round
	/// number.
	/// </summary>
	public int Round;

	/// <summary>
	/// Filled by SettDataFromSettingsMini and replaced by the server's value in OnNewRound.
	/// </summary>
	public int RoundsMustBe;

	public int Game;

	public int GamesMustBe;

	/// <summary>
	/// Seating order: every loader rebuilds this list with the local player inserted at the zone
	/// index from Table3D.ZonePosition, then sorts by IdPlayer; other methods find players by Name
	/// or ItIsMe.
	/// </summary>
	public List<PokerPlayer> Participants = new List<PokerPlayer>();

	public long Id;

	/// <summary>
	/// Set only inside actions queued by OnGetCardsToSet, so it changes on the UpdateGame call that
	/// runs them, not when the cards arrive.
	/// </summary>
	public EGame CurrentCardsState;

	/// <summary>
	/// Cards the server last handed to the local player to place; OnGetCardsToSet replaces it on a
	/// fresh deal and keeps it when an interrupted placement is resumed.
	/// </summary>
	public List<Card> CardsToSet = new List<Card>();

	public string DealerName = string.Empty;

	/// <summary>
	/// True once a seating has been built; InstallLive then refreshes existing players by name
	/// instead of rebuilding the list.
	/// </summary>
	public bool PlayersLoad;

	/// <summary>
	/// True while invitations are still open (set from !IsAllReady by StateLoad, or by the new-game
	/// constructors). While set, ShowWhoMustTurn does nothing outside EndRound, OnPlayerReady shows
	/// the accept-invite text and the queued game-over action is skipped. NotifyOnCreateGame and
	/// OnNewRound clear it.
	/// </summary>
	public bool DontAllAceptInvites;

	public bool JoinnigShowLabel;

	public bool JoinnigAuto;

	/// <summary>
	/// Marks a finished game; while true, state changes skip the join and next-game handlers and
	/// NeedLoad=false skips the chat history load.
	/// </summary>
	public bool COMPLETED;

	public bool ToHistoryNow;

	/// <summary>
	/// Starts true so that the first NeedLoad=false in a constructor counts as a change and can
	/// start the chat history load.
	/// </summary>
	private bool _needload = true;

	public GameTableState TableAce = new GameTableState();

	public GameSortingCards TableAceSorting = new GameSortingCards();

	/// <summary>
	/// Text trail of received server events and card dumps; each On* handler appends its own name
	/// before acting.
	/// </summary>
	public PGFunc TableSignalList = new PGFunc();

	/// <summary>
	/// Raised by every CurrentGameState assignment; this class never clears it.
	/// </summary>
	public bool GameChanges = true;

	public bool NewMessagesContain;

	public List<ChatMessageClass> Chat = new List<ChatMessageClass>();

	public DateTime InitGameTime = DateTime.Now;

	/// <summary>
	/// Previous value of CurrentGameState, copied by the setter on every assignment, including
	/// assignments of the same value. Rejoin handlers read it before reinstalling, because
	/// StateLoad overwrites it.
	/// </summary>
	public EState LastGameState = EState.None;

	/// <summary>
	/// Room name taken from HandlerGames.Instance.Games[number] when JoinClick runs with no
	/// SelectedGameS; OnJoinClickGameInfo makes that game current again if another one is.
	/// </summary>
	private string tempoPosition = string.Empty;

	private EState _eState;

	private User user;

	/// <summary>
	/// First-in, first-out queue of deferred work; UpdateGame runs and removes only the head, so
	/// three queued actions need three UpdateGame calls.
	/// </summary>
	private List<Action> FrameAction = new List<Action>();

	/// <summary>
	/// Builds a game from an invite's state collector: settings first, then NeedLoad=false, which
	/// starts the chat history load because COMPLETED is still false, then InstallInvite derives
	/// the state and the seating.
	/// </summary>
	public PokerGame(string romName, GameStateCollector gsc)
	{
		Debug.Log("<color=" + Logic.GetColor(3) + ">PokerGame.PokerGame START</color>");

		this.RoomName = romName;
		SettDataFromSettingsMini(gsc.PGameSettingsMini);
		NeedLoad = false;

		TableAce.PreviewMessage = string.Empty;

		InstallInvite(gsc);

		Debug.Log("<color=" + Logic.GetColor(3) + ">PokerGame.PokerGame DONE</color>");
	}

	/// <summary>
	/// Creates a game that has not started for the given names; InstallNewGame removes the local
	/// name from the caller's list. DontStarted is assigned last so the handlers notified by the
	/// setter see the finished seating.
	/// </summary>
	public PokerGame(string romName, List<string> players, GameSettingsMini gsm)
	{
		Debug.Log("<color=" + Logic.GetColor(3) + ">PokerGame.PokerGame START</color>");

		this.RoomName = romName;
		SettDataFromSettingsMini(gsm);
		NeedLoad = false;

		TableAce.PreviewMask = Messages.Instance.pr_GameDontStartedMask;
		TableAce.PreviewMessage = Messages.Instance.pr_GameDontStarted;
		DontAllAceptInvites = true;

		InstallNewGame(players);

		CurrentGameState = EState.DontStarted;
		
		Debug.Log("<color=" + Logic.GetColor(3) + ">PokerGame.PokerGame DONE</color>");
	}

	/// <summary>
	/// Seats two players: the name from AIParams.GetAIName, replaced by Messages.Instance.nm_PAP2
	/// when AISelectGameMode reports no bot, and AIParams.Instance.AIMe. The local player is then
	/// found in that list by the current user's name.
	/// </summary>
	public PokerGame(string romName, AISelectGameMode.AItype ai, GameSettingsMini gsm)
	{
		Debug.Log("<color=" + Logic.GetColor(3) + ">PokerGame.PokerGame START</color>");

		this.RoomName = romName;
		SettDataFromSettingsMini(gsm);
		NeedLoad = false;

		TableAce.PreviewMask = Messages.Instance.pr_GameDontStartedMask;
		TableAce.PreviewMessage = Messages.Instance.pr_GameDontStarted;
		DontAllAceptInvites = true;

		string ai_name = AIParams.GetAIName();
		if (!AISelectGameMode.Instance.IsBot)
		{
			ai_name = Messages.Instance.nm_PAP2;
		}
		List<string> players = new List<string>();
		players.Add(ai_name);
		players.Add(AIParams.Instance.AIMe);

		InstallNewGame(players);

		CurrentGameState = EState.DontStarted;
		
		Debug.Log("<color=" + Logic.GetColor(3) + ">PokerGame.PokerGame DONE</color>");
	}

	/// <summary>
	/// Same steps as the previous overload but seats the caller's list pl, which loses the local
	/// player's name.
	/// </summary>
	public PokerGame(string romName, AISelectGameMode.AItype ai, List<string> pl, GameSettingsMini gsm)
	{
		Debug.Log("<color=" + Logic.GetColor(3) + ">PokerGame.PokerGame START</color>");

		this.RoomName = romName;
		SettDataFromSettingsMini(gsm);
		NeedLoad = false;

		TableAce.PreviewMask = Messages.Instance.pr_GameDontStartedMask;
		TableAce.PreviewMessage = Messages.Instance.pr_GameDontStarted;
		DontAllAceptInvites = true;

		InstallNewGame(pl);

		CurrentGameState = EState.DontStarted;
		
		Debug.Log("<color=" + Logic.GetColor(3) + ">PokerGame.PokerGame DONE</color>");
	}

	/// <summary>
	/// Builds from a game-list entry. A suspended entry already carries a collector, so it is
	/// installed at once and HandlerGames.GameLoaded is called; otherwise room info is requested
	/// and GameInfoWithoutJoin installs it when the reply arrives, leaving Participants empty until
	/// then.
	/// </summary>
	public PokerGame(GameList.GameNode node)
	{
		Debug.Log("<color=" + Logic.GetColor(3) + ">PokerGame.PokerGame 2 START</color>");

		RoomName = node.RoomName;
		NewMessagesContain = node.HasNewMessages;

		if (node.IsSuspended)
		{
			Debug.Log("~ ~ GAME LIST - SUSPENDED GAME OPPENED");
			InstallLive(node.PGameCollector);
			HandlerGames.GameLoaded();
		}
		else
		{
			Debug.Log("~ ~ GAME LIST - CALL GAME INFO");
			GameListLiveGameInfo();
		}

		Debug.Log("<color=" + Logic.GetColor(3) + ">PokerGame.PokerGame 2 DONE</color>");
	}

	/// <summary>
	/// Rebuilds a finished game from history. On a failed seating it sends an error event, sets
	/// result to false and returns with only RoomName, the last-action time and the settings
	/// filled. COMPLETED is set before NeedLoad=false, so no chat history is loaded and the state
	/// change does not reach the join handlers.
	/// </summary>
	public PokerGame(GameHistory gh, ref bool result)
	{
		RoomName = gh.name;
		TableAce.TimeLastAction = HelpFunc.GetGameDateTime(gh.finished);

		SettDataFromSettingsMini(gh.gameSettingMini);
		if (!InstallHistory(gh.listScoring))
		{
			KontagentBinding.customEvent(RoomName, "0", "HISTORY", "LOAD", "ERROR");
			result = false;
			return;
		}

		COMPLETED = true;
		NeedLoad = false;
		CurrentGameState = EState.NewRound;

		TableAce.FirstEndRound = false;
		TableAce.PreviewMask = Messages.Instance.pr_CompletedMask;
		TableAce.PreviewMessage = Messages.Instance.pr_Completed;

		result = true;
	}

	/// <summary>
	/// Setting it from true to false on an unfinished game asks HandlerChat to load the room's chat
	/// history when that handler exists; assigning the same value again does nothing extra.
	/// </summary>
	public bool NeedLoad
	{
		get
		{
			return _needload;
		}
		set
		{
			if (_needload != value)
			{
				if (!value && !COMPLETED && HandlerChat.Instance != null)
					HandlerChat.Instance.LoadHistory(RoomName);
			}
			_needload = value;
		}
	}

	/// <summary>
	/// Every assignment shifts the old value into LastGameState and sets GameChanges. For
	/// unfinished games, HandlerNextGame is told only when HandlerJoinGame.OnChangeGameState
	/// returns false. The game view is reshown whenever the SCGameManager screen flag is set, so
	/// each state change can redraw it.
	/// </summary>
	public EState CurrentGameState
	{
		get
		{
			return _eState;
		}
		set
		{
			LastGameState = _eState;
			_eState = value;
			GameChanges = true;

			if (!COMPLETED)
			{
				if (!HandlerJoinGame.Instance.OnChangeGameState(this))
					HandlerNextGame.Instance.OnChangeGameState(this);
			}
			if (WindowMaster.Instance.Screens.SCGameManager)
				GameViewManager.Instance.GameViewReShow(GameViewManager.Instance.ThisIsFirstPage());
		}
	}

	public void OnDestroy()
	{
	}

	public void NotifyOnCreateGame()
	{
		DontAllAceptInvites = false;
	}

	/// <summary>
	/// Neither argument is read; any such event makes HandlerJoinGame rejoin this room.
	/// </summary>
	public void EventCome(string str, int i)
	{
		HandlerJoinGame.Instance.ReJoinInRoom(RoomName);
	}

	/// <summary>
	/// Runs at most one deferred action per call, oldest first; the action runs before removal, so
	/// work it enqueues lands behind the remaining actions.
	/// </summary>
	public void UpdateGame()
	{
		if (FrameAction.Count != 0)
		{
			FrameAction[0].Invoke();
			FrameAction.RemoveAt(0);
		}
	}

	/// <summary>
	/// Appends messages whose MgsID is not already in Chat and returns just those, so a null or
	/// fully duplicate batch gives an empty list. NewMessagesContain is raised only when the added
	/// messages include one marked IsNew and not IsMe while the chat screen is closed.
	/// </summary>
	public List<ChatMessageClass> LoadToChat(List<ChatMessageClass> msgs)
	{
		List<ChatMessageClass> list = new List<ChatMessageClass>();
		if (msgs == null)
			return list;

		foreach (ChatMessageClass l in msgs)
		{
			bool isIn = ChekMessage(l);
			if (!isIn)
			{
				Chat.Add(l);
				list.Add(l);
			}
		}

		if (list.Count > 0)
		{
			if (list.FirstOrDefault(mm => mm.IsNew && !mm.IsMe) != null)
			{
				if (!HandlerChat.Instance.ChatScreenObj.Opened)
					NewMessagesContain = true;
			}
		}

		return list;
	}

	/// <summary>
	/// Reports a duplicate when an existing message has the same MgsID, except that a null or empty
	/// MgsID never counts, so messages without an ID are always added. Example: with IDs "a" and ""
	/// in Chat, "a" returns true and "" returns false.
	/// </summary>
	private bool ChekMessage(ChatMessageClass m)
	{
		foreach(ChatMessageClass cm in Chat)
		{
			if (cm.MgsID == m.MgsID)
			{
				if (string.IsNullOrEmpty(m.MgsID))
					return false;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Turns a live game into a completed one; COMPLETED is set first so the following NeedLoad and
	/// state assignments skip chat loading and the join handlers.
	/// </summary>
	public void ToHistory()
	{
		COMPLETED = true;
		NeedLoad = false;
		CurrentGameState = EState.NewRound;

		TableAce.FirstEndRound = false;
		TableAce.PreviewMask = Messages.Instance.pr_CompletedMask;
		TableAce.PreviewMessage = Messages.Instance.pr_Completed;
	}

	/// <summary>
	/// Matches the local player by the current user's name and flags them as having left; no server
	/// call is made here.
	/// </summary>
	public void IHaveLeft()
	{
		PokerPlayer pp = Participants.FirstOrDefault(pl => pl.Name == Engine.Wrapper.Wrapper.currentUser.Name);
		if (pp != null)
		{
			pp.history_left = true;
		}
	}

	/// <summary>
	/// Returns the preview text and sets the preview mask as a side effect. When HandlerGames
	/// reports the local player's turn and they are not ready, the answer is the your-turn text;
	/// otherwise it names the first other player who is not ready with an empty mask, and falls
	/// back to the your-turn text when everyone else is ready.
	/// </summary>
	public string GetNotReadyUser()
	{
		if (HandlerGames.Instance.MyTurn(CurrentGameState))
		{
			PokerPlayer curpp = Participants.FirstOrDefault(pl => pl.ItIsMe);
			if (curpp != null && !curpp.PlayerReady)
			{
				TableAce.PreviewMask = Messages.Instance.pr_YouTurnMask;
				return Messages.Instance.pr_YouTurn;
			}
		}

		PokerPlayer pp = Participants.FirstOrDefault(pl => !pl.PlayerReady && !pl.ItIsMe);
		if (pp == null)
		{
			TableAce.PreviewMask = Messages.Instance.pr_YouTurnMask;
			return Messages.Instance.pr_YouTurn;
		}

		TableAce.PreviewMask = string.Empty;
		return pp.Dname;
	}

	/// <summary>
	/// Shows a player's name in the preview. Offline the raw name is used at once; online the buddy
	/// lookup is asynchronous, so the preview changes only when the callback succeeds and otherwise
	/// keeps its previous text.
	/// </summary>
	private void GetShortName(string name)
	{
		if (AISelectGameMode.Instance.IsOffline)
		{
			TableAce.PreviewMask = string.Empty;
			TableAce.PreviewMessage = name;
			return;
		}


		WrapperManager.Instance.BUDDY_MANAGER.GetBuddyName(name, delegate (ErrorWrapper callback_error, string short_name)
		{
			if (callback_error.IsSuccess)
			{
				TableAce.PreviewMask = string.Empty;
				TableAce.PreviewMessage = short_name;
			}
			else
			{
				Debug.LogError("Short: " + name + " - " + callback_error.ErrorMessage + " " + RoomName);
			}
		});
	}

	/// <summary>
	/// Copies round, game and id counters from the settings. Against an offline bot the round
	/// target is scaled by the AI's RoundsCount: ROUNDS 2 with RoundsCount 3 gives RoundsMustBe 6.
	/// </summary>
	private void SettDataFromSettingsMini(GameSettingsMini gsm)
	{
		GameSett = gsm;

		Round = gsm.CURRENT_ROUND;
		Game = gsm.CURRENT_GAME;
		Id = gsm.ID;
		if (AISelectGameMode.Instance.IsOffline && AISelectGameMode.Instance.IsBot)
		{
			RoundsMustBe = gsm.ROUNDS * HandlerAI.Instance.AI.RoundInfo.RoundsCount;
		}
		else
		{
			RoundsMustBe = gsm.ROUNDS;
		}
		GamesMustBe = gsm.GAMES;
	}

	private void SetDealer(string str)
	{
		DealerName = str;
	}

	/// <summary>
	/// Requests room info without joining; the reply goes to GameInfoWithoutJoin.
	/// </summary>
	private void GameListLiveGameInfo()
	{
		WrapperManager.Instance.ROOM_MANAGER.OnUpdateInfo(NetworkEngine.Instance.SFServer.RoomManager.GetRoomByName(RoomName), GameInfoWithoutJoin);
	}

	/// <summary>
	/// Recomputes every player's status line from the current state.
	/// </summary>
	public void testUpdateLabels()
	{
		foreach (PokerPlayer pl in Participants)
			LoadPlayerMessage(pl);
	}

	/// <summary>
	/// Clears the player's status line and rebuilds it from CurrentGameState, so the state must be
	/// set before players are loaded. Only DontStarted, EndRounds, EndRound and NewRound produce
	/// text; in other states the line stays empty, as does the local player's line before the game
	/// starts. A player who left shows the left text in the round-end states.
	/// </summary>
	private void LoadPlayerMessage(PokerPlayer p)
	{
		if (p != null)
		{
			p.Message = string.Empty;

			//state DONTSTARTED
			if (CurrentGameState == EState.DontStarted)
			{
				if (p.ItIsMe)
					return;

				if (p.PlayerReady)
					p.Message = Messages.Instance.pm_AcceptInvite;
				else
					p.Message = Messages.Instance.pm_WaitAnswer;
			}

			//state ENDROUNDS
			else if (CurrentGameState == EState.EndRounds)
			{
				if (p.Leave)
				{
					p.Message = Messages.Instance.pm_PlayerLeft;
					return;
				}

				if (p.PlayerReadyContinue)
					p.Message = Messages.Instance.pm_WantPlay;
				else
					p.Message = Messages.Instance.pm_WaitAnswer;
			}
			else if (CurrentGameState == EState.EndRound || CurrentGameState == EState.NewRound)
			{
				if (p.Leave)
				{
					p.Message = Messages.Instance.pm_PlayerLeft;
					return;
				}

				if (p.ItIsMe)
				{
					if (p.PlayerReady)
						p.Message = Messages.Instance.pm_ImReady;
				}
				else
				{
					if (p.PlayerReady)
						p.Message = Messages.Instance.pm_PlayerReady;
					else
						p.Message = Messages.Instance.pm_WaitAnswer;
				}
			}
		}
	}

	/// <summary>
	/// Applies the server's mover name. Blank names are ignored and an unseated name is logged. In
	/// EndRound a ready mover advances the game to NewRound, otherwise the end-round preview stays.
	/// Outside EndRound nothing happens while invites are open; after that another mover gets the
	/// installing-cards message and the preview, and the local player switches the game to
	/// SetCards.
	/// </summary>
	private void ShowWhoMustTurn(string str)
	{
		if (str.Trim() != string.Empty)
		{
			PokerPlayer pp = Participants.FirstOrDefault(pa => pa.Name == str);
			if (pp == null)
			{
				Debug.LogError("DONT FIND PLAYER IN GAME !!! " + RoomName + " :" + str);
				return;
			}

			bool isme = Engine.Wrapper.Wrapper.currentUser.Name == str;

			if (CurrentGameState == PokerGame.EState.EndRound)
			{
				if (pp.PlayerReady)
				{
					CurrentGameState = PokerGame.EState.NewRound;
					TableAce.PreviewMessage = GetNotReadyUser();
				}

				else
				{
					TableAce.PreviewMask = Messages.Instance.pr_EndRoundMask;
					TableAce.PreviewMessage = Messages.Instance.pr_EndRound;
				}
				return;
			}

			if (!DontAllAceptInvites)
			{
				if (!isme)
				{
					pp.Message = Messages.Instance.pm_InstallingCards;
					TableAce.PreviewMask = string.Empty;
					TableAce.PreviewMessage = pp.Dname;
				}
				else
				{
					CurrentGameState = PokerGame.EState.SetCards;
					TableAce.PreviewMask = Messages.Instance.pr_YouTurnMask;
					TableAce.PreviewMessage = Messages.Instance.pr_YouTurn;
				}
			}
		}
	}

	/// <summary>
	/// Maps server flags to a state, checked in this order: not all ready and no round started
	/// gives DontStarted; game over gives GameOver; no round started with all ready gives NewRound
	/// if the local player is ready, else EndRound; all ready but game not started gives EndRounds;
	/// anything else gives None. Example: Ready true, RoundStarted false, IAMReady false yields
	/// EndRound.
	/// </summary>
	private void StateLoad(bool RoundStarted, bool gameStarted, bool Ready, bool gameOver, bool IAMReady)
	{
		DontAllAceptInvites = !Ready;

		if (!Ready && !RoundStarted)
		{
			TableAce.PreviewMask = Messages.Instance.pr_GameDontStartedMask;
			TableAce.PreviewMessage = Messages.Instance.pr_GameDontStarted;
			CurrentGameState = PokerGame.EState.DontStarted;
			return;
		}

		if (gameOver)
		{
			Debug.LogError("LOADED GAME OVER");
			CurrentGameState = PokerGame.EState.GameOver;
			return;
		}

		if (!RoundStarted && Ready && IAMReady)
		{
			CurrentGameState = PokerGame.EState.NewRound;
			return;
		}

		if (!RoundStarted && Ready)
		{
			CurrentGameState = PokerGame.EState.EndRound;
			return;
		}

		if (Ready && !gameStarted)
		{
			CurrentGameState = PokerGame.EState.EndRounds;
			return;
		}

		CurrentGameState = PokerGame.EState.None;
	}

	/// <summary>
	/// Seats the local player at Table3D.ZonePosition(count) among the other names, which keep
	/// their order, and IdPlayer follows the seat. Example: names [A, Me, B] with zone 1 give A 0,
	/// Me 1, B 2; zone 0 gives Me 0, A 1, B 2. A zone above the number of other names leaves the
	/// local player unseated. The local name is removed from the caller's list.
	/// </summary>
	private void InstallNewGame(List<string> players)
	{
		Debug.Log("<color=" + Logic.GetColor(3) + ">PokerGame.InstallPlayersNewGame SATRT</color>");

		Participants = new List<PokerPlayer>();
		PlayersLoad = true;
		// The local user starts as dealer of a new game until OnNextDealer names another.
		DealerName = Engine.Wrapper.Wrapper.currentUser.Name;

		int zoneID = Table3D.ZonePosition(players.Count);
		string me = players.FirstOrDefault(pl => pl == Engine.Wrapper.Wrapper.currentUser.Name);
		players.Remove(me);

		PokerPlayer pp;
		int count = 0;
		int j = 0;
		// count walks the other names; the loop makes one extra pass with count equal to their
		// number so the local player can take the last seat before the break.
		while (count <= players.Count)
		{
			if (count == zoneID)
			{
				pp = new PokerPlayer(me, this);
				
				pp.IdPlayer = j;
				pp.Cards.SetCards(new List<Card>());
				pp.Message = Messages.Instance.pm_IAcceptInvite;
				Participants.Add(pp);
				j++;
			}
			if (count == players.Count)
				break;

			pp = new PokerPlayer(players[count], this);
			pp.IdPlayer = j;
			pp.Message = Messages.Instance.pm_WaitAnswer;
			Participants.Add(pp);
			count++;
			j++;
		}
		Participants = Participants.OrderBy(ob => ob.IdPlayer).ToList();

		Debug.Log("<color=" + Logic.GetColor(3) + ">PokerGame.InstallPlayersNewGame DONE</color>");
	}

	/// <summary>
	/// Same order as InstallLive but always rebuilds the seating and does not refresh settings: the
	/// local record's ready flag feeds StateLoad, then dealer, last-action time, seating and
	/// finally the mover.
	/// </summary>
	private void InstallInvite(GameStateCollector gsc)
	{
		Debug.Log("<color=" + Logic.GetColor(3) + ">PokerGame.InstallPlayersInvite START</color>");

		bool Ready = false;
		GameState.PlayerRecord me = gsc.PGameState.lstPlayerRecord.FirstOrDefault(pl => pl.playerName == Engine.Wrapper.Wrapper.currentUser.Name);
		if (me != null)
		{
			Ready = me.playerReady;
		}

		StateLoad(gsc.RoundStarted, gsc.GameStarted, gsc.IsAllReady, gsc.GameOver, Ready);
		SetDealer(gsc.DealerName);

		TableAce.TimeLastAction = HelpFunc.GetGameDateTime(gsc.LastChangesInGame);

		LoadPlayersGSC(gsc);
		if (gsc.MovePlayer != null)
		{
			ShowWhoMustTurn(gsc.MovePlayer);
		}

		Debug.Log("<color=" + Logic.GetColor(3) + ">PokerGame.InstallPlayersInvite DONE</color>");
	}

	/// <summary>
	/// Applies a server snapshot. State is derived first so LoadPlayerMessage sees it. Without a
	/// seating it builds one and returns false when the local player is missing from the records;
	/// with a seating it updates each seated player by name, logs unknown ones and continues. The
	/// mover is applied last because ShowWhoMustTurn reads ready flags and may change the state.
	/// </summary>
	public bool InstallLive(GameStateCollector gsc)
	{
		Debug.Log("<color=" + Logic.GetColor(3) + ">PokerGame.InstallPlayersLive START</color>");

		SettDataFromSettingsMini(gsc.PGameSettingsMini);

		bool Ready = false;
		GameState.PlayerRecord me = gsc.PGameState.lstPlayerRecord.FirstOrDefault(pl => pl.playerName == Engine.Wrapper.Wrapper.currentUser.Name);
		if (me != null)
		{
			Ready = me.playerReady;
		}

		StateLoad(gsc.RoundStarted, gsc.GameStarted, gsc.IsAllReady, gsc.GameOver, Ready);
		SetDealer(gsc.DealerName);

		TableAce.TimeLastAction = HelpFunc.GetGameDateTime(gsc.LastChangesInGame);

		if (!PlayersLoad)
		{
			if (!LoadPlayersGSC(gsc))
			{
				Debug.LogError("LoadPlayersGSC(gsc) failed " + gsc.PGameSettingsMini.NAME + " " + RoomName);
				return false;
			}
		}
		else
		{
			PokerPlayer pp;
			for (int i = 0; i < gsc.PGameState.lstPlayerRecord.Count; i++)
			{
				// Lookup by name, so a record whose player is not seated is skipped rather than
				// added.
				pp = Participants.FirstOrDefault(pl => gsc.PGameState.lstPlayerRecord[i].playerName == pl.Name);
				if (pp != null)
				{
					pp.PlayerReady = gsc.PGameState.lstPlayerRecord[i].playerReady;
					pp.PlayerReadyContinue = gsc.PGameState.lstPlayerRecord[i].playerReadyContinue;
					pp.LastAction = HelpFunc.GetGameDateTime(gsc.PGameState.lstPlayerRecord[i].playerLastTime);
					pp.Cards.SetCards(gsc.PGameState.lstPlayerRecord[i].Cards.Cards);
					pp.Passes = gsc.PGameState.lstPlayerRecord[i].Discards.Cards;
					pp.Score = gsc.PGameState.lstPlayerRecord[i].total;
					pp.Leave = gsc.PGameState.lstPlayerRecord[i].playerSurrenders;
					pp.history_left = pp.Leave;

					LoadPlayerMessage(pp);
				}
				else
				{
					Debug.LogError("PLAYER IN GET GAME INFO FROM LIVE ROMM DON`T FIND !!! " + RoomName);
				}
			}
		}

		if (gsc.MovePlayer != null)
		{
			ShowWhoMustTurn(gsc.MovePlayer);
		}

		Debug.Log("<color=" + Logic.GetColor(3) + ">PokerGame.InstallPlayersLive DONE</color>");

		return true;
	}

	/// <summary>
	/// Variant for an active rejoin: it assumes the seating exists and never rebuilds it, returns
	/// false at the first record with no seated player, leaving earlier players already updated,
	/// and also fails when the snapshot names no mover. Settings are not refreshed here.
	/// </summary>
	public bool InstallLiveActive(GameStateCollector gsc)
	{
		bool Ready = false;
		GameState.PlayerRecord me = gsc.PGameState.lstPlayerRecord.FirstOrDefault(pl => pl.playerName == Engine.Wrapper.Wrapper.currentUser.Name);
		if (me != null)
		{
			Ready = me.playerReady;
		}

		StateLoad(gsc.RoundStarted, gsc.GameStarted, gsc.IsAllReady, gsc.GameOver, Ready);
		SetDealer(gsc.DealerName);

		TableAce.TimeLastAction = HelpFunc.GetGameDateTime(gsc.LastChangesInGame);

		{
			PokerPlayer pp;
			for (int i = 0; i < gsc.PGameState.lstPlayerRecord.Count; i++)
			{
				pp = Participants.FirstOrDefault(pl => gsc.PGameState.lstPlayerRecord[i].playerName == pl.Name);
				if (pp != null)
				{
					pp.PlayerReady = gsc.PGameState.lstPlayerRecord[i].playerReady;
					pp.PlayerReadyContinue = gsc.PGameState.lstPlayerRecord[i].playerReadyContinue;
					pp.LastAction = HelpFunc.GetGameDateTime(gsc.PGameState.lstPlayerRecord[i].playerLastTime);
					pp.Cards.SetCards(gsc.PGameState.lstPlayerRecord[i].Cards.Cards);
					pp.Passes = gsc.PGameState.lstPlayerRecord[i].Discards.Cards;
					pp.Score = gsc.PGameState.lstPlayerRecord[i].total;
					pp.Leave = gsc.PGameState.lstPlayerRecord[i].playerSurrenders;
					pp.history_left = pp.Leave;

					LoadPlayerMessage(pp);
				}
				else
				{
					Debug.LogError("PLAYER IN GET GAME INFO FROM LIVE ROMM DON`T FIND !!! " + RoomName);
					return false;
				}
			}
		}

		if (gsc.MovePlayer != null)
		{
			ShowWhoMustTurn(gsc.MovePlayer);
		}
		else
		{
			Debug.LogError("DINT HAVE INFO ABOUT PLAYER MOVE !!! " + RoomName);
			return false;
		}

		Debug.Log("<color=" + Logic.GetColor(3) + ">PokerGame.InstallPlayersLive DONE</color>");

		return true;
	}

	/// <summary>
	/// Builds the seating from player records with the zone insertion of InstallNewGame, copying
	/// ready flags, cards, discards, total and surrender into each player. The local record is
	/// removed from the collector's own list, so gsc no longer lists the local player afterwards.
	/// When no record matches the current user it returns false with Participants already emptied
	/// and PlayersLoad already true.
	/// </summary>
	private bool LoadPlayersGSC(GameStateCollector gsc)
	{
		Participants = new List<PokerPlayer>();
		PlayersLoad = true;

		GameState.PlayerRecord me = gsc.PGameState.lstPlayerRecord.FirstOrDefault(pl => pl.playerName == Engine.Wrapper.Wrapper.currentUser.Name);
		if (me == null)
		{
			Debug.LogError("me == null " + RoomName);
			return false;
		}

		int zoneID = Table3D.ZonePosition(gsc.PGameState.lstPlayerRecord.Count);
		gsc.PGameState.lstPlayerRecord.Remove(me);

		PokerPlayer pp;
		int count = 0;
		int j = 0;
		while (count <= gsc.PGameState.lstPlayerRecord.Count)
		{
			if (count == zoneID)
			{
				pp = new PokerPlayer(me.playerName, this);

				pp.IdPlayer = j;
				pp.PlayerReadyContinue = me.playerReadyContinue;
				pp.PlayerReady = me.playerReady;
				pp.Cards.SetCards(me.Cards.Cards);
				pp.Passes = me.Discards.Cards;
				pp.Score = me.total;
				pp.Leave = me.playerSurrenders;
				pp.history_left = pp.Leave;

				LoadPlayerMessage(pp);
				Participants.Add(pp);
				j++;
			}
			if (count == gsc.PGameState.lstPlayerRecord.Count)
				break;

			pp = new PokerPlayer(gsc.PGameState.lstPlayerRecord[count].playerName, this);
			pp.IdPlayer = j;
			pp.PlayerReadyContinue = gsc.PGameState.lstPlayerRecord[count].playerReadyContinue;
			pp.PlayerReady = gsc.PGameState.lstPlayerRecord[count].playerReady;
			pp.Cards.SetCards(gsc.PGameState.lstPlayerRecord[count].Cards.Cards);
			pp.Passes = gsc.PGameState.lstPlayerRecord[count].Discards.Cards;
			pp.Score = gsc.PGameState.lstPlayerRecord[count].total;
			pp.Leave = gsc.PGameState.lstPlayerRecord[count].playerSurrenders;
			pp.history_left = pp.Leave;

			LoadPlayerMessage(pp);
			Participants.Add(pp);
			count++;
			j++;
		}
		Participants = Participants.OrderBy(ob => ob.IdPlayer).ToList();

		return true;
	}

	/// <summary>
	/// Seats players from final scoring with the same zone rule, taking cards, passes, total and
	/// the scoring itself; ready flags are not set. It removes the local entry from the caller's
	/// list and returns false when the current user has no entry.
	/// </summary>
	private bool InstallHistory(List<Scoring> list)
	{
		Participants = new List<PokerPlayer>();

		Scoring me = list.FirstOrDefault(pl => pl.userName == Engine.Wrapper.Wrapper.currentUser.Name);
		if (me == null)
		{
			Debug.LogWarning(TableAce.TimeLastAction + " me == null in HISTORY  " + RoomName);
			return false;
		}

		int zoneID = Table3D.ZonePosition(list.Count);
		list.Remove(me);

		PokerPlayer pp;
		int count = 0;
		int j = 0;
		while (count <= list.Count)
		{
			if (count == zoneID)
			{
				pp = new PokerPlayer(me.userName, this);

				pp.IdPlayer = j;
				pp.Cards.SetCards(me.Cards.Cards);
				pp.Passes = me.Passes.Cards;
				pp.Score = me.points.TOTAL;
				pp.LastScoring = me.points;
				pp.history_left = me.playerSurrender;

				Participants.Add(pp);
				j++;
			}
			if (count == list.Count)
				break;

			pp = new PokerPlayer(list[count].userName, this);
			pp.IdPlayer = j;
			pp.Cards.SetCards(list[count].Cards.Cards);
			pp.Passes = list[count].Passes.Cards;
			pp.Score = list[count].points.TOTAL;
			pp.LastScoring = list[count].points;
			pp.history_left = list[count].playerSurrender;

			Participants.Add(pp);
			count++;
			j++;
		}
		Participants = Participants.OrderBy(ob => ob.IdPlayer).ToList();

		return true;
	}
	
	/// <summary>
	/// Handles three codes by the text they log: 100 (internal server error) rejoins the room, 22
	/// (room not exist) removes the game from HandlerGames, and 19 (already joined) clears the
	/// loading and joining flags; these return false. Any other code is only logged and returns
	/// true. Each path sends an error event first.
	/// </summary>
	private bool ErrorsWithoutJoin(int err, string message)
	{
		if (err == 100)
		{
			Debug.LogError("internal server error ");

			ErrorToKontagent("internal server error " + message);

			HandlerJoinGame.Instance.ReJoinInRoom(RoomName);
			return false;
		}
		if (err == 22)
		{
			Debug.LogError("room not exist");

			ErrorToKontagent("room not exist " + message);

			HandlerGames.RemoveGame(RoomName);
			return false;
		}
		if (err == 19)
		{
			Debug.LogError("already joined");

			ErrorToKontagent("already joined " + message);

			NeedLoad = false;
			JoinnigShowLabel = false;
			JoinnigAuto = false;
			return false;
		}

		Debug.LogError("other " + message);
		ErrorToKontagent("other " + message);
		return true;
	}

	/// <summary>
	/// Reply to GameListLiveGameInfo. On success HandlerGames.GameLoaded runs even when InstallLive
	/// rejects the snapshot; either failure is logged and sent as an event, without the error-code
	/// handling the join paths use.
	/// </summary>
	public void GameInfoWithoutJoin(ErrorWrapper err, Room room, GameStateCollector gsc)
	{
		Debug.Log("GameInfoWithoutJoin");

		bool er = false;
		string s = string.Empty;
		if (err.IsSuccess)
		{
			if (!InstallLive(gsc))
			{
				s = "Defected table found.";
				er = true;
			}
			HandlerGames.GameLoaded();
		}
		else
		{
			er = true;
			s = err.ErrorMessage;
		}

		if (er)
		{
			Debug.LogError("GameInfoWithoutJoin " + s + " " + RoomName);

			ErrorToKontagent("GameInfoWithoutJoin " + s);
		}
	}

	/// <summary>
	/// User-driven join chain: join, then fetch info in OnJoinClickDone, then install and report
	/// ready in OnJoinClickGameInfo. When HandlerGames refuses the join, the loading flags are
	/// cleared and, if a game is selected, the tables are redrawn.
	/// </summary>
	public void JoinClick(int number)
	{
		if (HandlerGames.CanIJoinInRoom(RoomName))
		{
			Debug.Log("CALL JOIN IN ROOM CLICK - " + RoomName + " DONE");

			// Remember which listed game to show after the asynchronous join when no game is
			// selected yet.
			if (HandlerGames.Instance.SelectedGameS == string.Empty)
				tempoPosition = HandlerGames.Instance.Games[number].RoomName;

			WrapperManager.Instance.ROOM_MANAGER.JoinRoom(RoomName, OnJoinClickDone);
		}
		else
		{
			JoinnigShowLabel = false;
			NeedLoad = false;
			if (HandlerGames.Instance.SelectedGameS != string.Empty)
			{
				if (HandlerGames.GetGame().RoomName != tempoPosition)
				{
					tempoPosition = string.Empty;
					HandlerGames.SetGame(tempoPosition);
				}
				Table3D.Instance.ShowFirstTable();
				Table2D.Instance.UpdateDisplayData();
			}

			Debug.LogError("CALL JOIN IN ROOM CLICK - " + RoomName + " FAIL");
		}
	}

	/// <summary>
	/// NeedLoad is cleared as soon as the join succeeds, starting the chat history load before the
	/// room info arrives.
	/// </summary>
	private void OnJoinClickDone(ErrorWrapper err, Room room)
	{
		if (err.IsSuccess)
		{
			Debug.Log("OnJoinClickDone " + RoomName);
			NeedLoad = false;

			WrapperManager.Instance.ROOM_MANAGER.OnUpdateInfo(room, OnJoinClickGameInfo);
		}
		else
		{
			JoinnigShowLabel = false;
			Debug.LogError("OnJoinClickDone " + err.ErrorMessage + " " + RoomName);
			ErrorsWithoutJoin((int)err.ERROR_CODE, "OnJoinClickDone " + err.ErrorMessage);
		}
	}

	/// <summary>
	/// After installing, makes the game at tempoPosition current again if another is, redraws the
	/// tables when a game is selected, and reports this player ready. PlayerIsReady is sent only
	/// when the install succeeded.
	/// </summary>
	private void OnJoinClickGameInfo(ErrorWrapper err, Room room, GameStateCollector gsc)
	{
		bool er = false;
		string s = string.Empty;
		if (err.IsSuccess)
		{
			JoinnigShowLabel = false;

			Debug.Log("OnJoinClickGameInfo " + RoomName);
			if (!InstallLive(gsc))
			{
				s = "Defected table found.";
				er = true;
			}
			else
			{
				if (HandlerGames.GetGame() != null)
					if (HandlerGames.GetGame().RoomName != tempoPosition)
						HandlerGames.SetGame(tempoPosition);
				if (HandlerGames.Instance.SelectedGameS != string.Empty)
				{
					Table3D.Instance.ShowFirstTable();
					Table2D.Instance.UpdateDisplayData();
				}

				WrapperManager.Instance.ROOM_MANAGER.PlayerIsReady(room.Name);
			}

		}
		else
		{
			er = true;
			s = err.ErrorMessage;
		}

		if (er)
		{
			JoinnigShowLabel = false;
			Debug.LogError("OnJoinClickGameInfo " + s + " " + RoomName);
			ErrorsWithoutJoin((int)err.ERROR_CODE, "OnJoinClickGameInfo " + err.ErrorMessage);
		}
	}

	/// <summary>
	/// Join without user action; JoinnigAuto stays true until OnJoinAutoGameInfo gets the info. A
	/// failed join goes to ErrorsWithoutJoin, which clears the flag only for code 19.
	/// </summary>
	public void JoinAuto()
	{
		if (HandlerGames.CanIJoinInRoom(RoomName))
		{
			JoinnigAuto = true;

			Debug.Log("CALL JOIN IN ROOM 2 - " + RoomName + " DONE");

			WrapperManager.Instance.ROOM_MANAGER.JoinRoom(RoomName, OnJoinAuto);
		}
		else
		{
			Debug.LogError("CALL JOIN IN ROOM 2 - " + RoomName + " FAIL");
		}
	}

	private void OnJoinAuto(ErrorWrapper err, Room room)
	{
		Debug.Log("OnJoinAuto " + RoomName);
		if (err.IsSuccess)
		{
			NeedLoad = false;

			WrapperManager.Instance.ROOM_MANAGER.OnUpdateInfo(room, OnJoinAutoGameInfo);
		}
		else
		{
			Debug.LogError("OnJoinAuto " + err.ErrorMessage + " " + RoomName);
			ErrorsWithoutJoin((int)err.ERROR_CODE, "OnJoinAuto " + err.ErrorMessage);
		}
	}

	/// <summary>
	/// Unlike the click path, PlayerIsReady is sent even when InstallLive fails; GameLoaded is
	/// signalled only on success.
	/// </summary>
	public void OnJoinAutoGameInfo(ErrorWrapper err, Room room, GameStateCollector gsc)
	{
		Debug.Log("OnJoinAutoGameInfo " + RoomName);
		bool er = false;
		string s = string.Empty;
		if (err.IsSuccess)
		{
			Debug.Log("OnJoinAutoGameInfo InstallLive");
			if (InstallLive(gsc))
			{
				HandlerGames.GameLoaded();
			}
			else
			{
				s = "Defected table found.";
				er = true;
			}

			JoinnigAuto = false;
			Debug.Log("OnJoinAutoGameInfo PlayerIsReady");

			WrapperManager.Instance.ROOM_MANAGER.PlayerIsReady(room.Name);
		}
		else
		{
			er = true;
			s = err.ErrorMessage;
		}

		if (er)
		{
			Debug.LogError("OnJoinAutoGameInfo " + s + " " + RoomName);
			ErrorsWithoutJoin((int)err.ERROR_CODE, "OnJoinAutoGameInfo " + err.ErrorMessage);
		}
	}

	/// <summary>
	/// Refreshes the snapshot without joining; GameInfo installs it but does not report ready and
	/// only logs errors.
	/// </summary>
	public void ReJoinInfoUpdateWithoutJoin()
	{
		Debug.Log("ReJoinInfoUpdateWithoutJoin " + RoomName);
		WrapperManager.Instance.ROOM_MANAGER.OnUpdateInfo(NetworkEngine.Instance.SFServer.RoomManager.GetRoomByName(RoomName), GameInfo);
	}

	/// <summary>
	/// active picks the path that restores the 3D table from the old and new states
	/// (OnReJoinActive) instead of a plain reinstall (OnReJoin).
	/// </summary>
	public void ReJoin(bool active = false)
	{
		if (HandlerGames.CanIJoinInRoom(RoomName))
		{
			JoinnigAuto = true;

			if (active)
			{
				Debug.Log("CALL JOIN IN ROOM (ReJoin) AS ACTIVE - " + RoomName + " DONE");
				WrapperManager.Instance.ROOM_MANAGER.JoinRoom(RoomName, OnReJoinActive);
			}

			else
			{
				Debug.Log("CALL JOIN IN ROOM (ReJoin) - " + RoomName + " DONE");
				WrapperManager.Instance.ROOM_MANAGER.JoinRoom(RoomName, OnReJoin);
			}
		}
		else
		{
			Debug.LogError("CALL JOIN IN ROOM (ReJoin) - " + RoomName + " FAIL");
		}
	}

	private void OnReJoin(ErrorWrapper err, Room room)
	{
		Debug.Log("OnReJoin " + RoomName);
		if (err.IsSuccess)
		{
			NeedLoad = false;

			WrapperManager.Instance.ROOM_MANAGER.OnUpdateInfo(room, OnReJoinGameInfo);
		}
		else
		{
			Debug.LogError("OnReJoin " + err.ErrorMessage + " " + RoomName);
			ErrorsWithoutJoin((int)err.ERROR_CODE, "OnReJoin " + err.ErrorMessage);
		}
	}

	/// <summary>
	/// TableSetCards is taken from LastGameState before InstallLive, because the state assignments
	/// inside InstallLive overwrite LastGameState. Example: if the state before the latest change
	/// was SetCards, the table is flagged to resume card placement.
	/// </summary>
	private void OnReJoinGameInfo(ErrorWrapper err, Room room, GameStateCollector gsc)
	{
		Debug.Log("OnReJoinGameInfo " + RoomName);
		bool er = false;
		string s = string.Empty;
		if (err.IsSuccess)
		{
			Debug.Log("1 TABLE REJOIN AND HAVE LAST STATE " + LastGameState + " AND CURRENT CATE " + CurrentGameState);
			TableAce.TableSetCards = LastGameState == EState.SetCards;
			if (!InstallLive(gsc))
			{
				s = "Defected table found.";
				er = true;
			}
			JoinnigAuto = false;
			Debug.Log("2 TABLE REJOIN AND HAVE LAST STATE " + LastGameState + " AND CURRENT CATE " + CurrentGameState);

			WrapperManager.Instance.ROOM_MANAGER.PlayerIsReady(room.Name);
		}
		else
		{
			er = true;
			s = err.ErrorMessage;
		}

		if (er)
		{
			Debug.LogError("OnReJoinGameInfo " + s + " " + RoomName);
			ErrorsWithoutJoin((int)err.ERROR_CODE, "OnReJoinGameInfo " + err.ErrorMessage);
		}
	}

	private void GameInfo(ErrorWrapper err, Room room, GameStateCollector gsc)
	{
		Debug.Log("GameInfo " + RoomName);
		bool er = false;
		string s = string.Empty;

		if (err.IsSuccess)
		{
			if (!InstallLive(gsc))
			{
				s = "Defected table found.";
				er = true;
			}
			JoinnigAuto = false;
		}
		else
		{
			er = true;
			s = err.ErrorMessage;
		}

		if (er)
		{
			Debug.LogError("GameInfo " + s + " " + RoomName);

			ErrorToKontagent("GameInfo error " + s);
		}
	}

	/// <summary>
	/// Errors go straight to ErrorsWithoutJoin without a log line here.
	/// </summary>
	private void OnReJoinActive(ErrorWrapper err, Room room)
	{
		Debug.Log("OnReJoinActive " + RoomName);
		if (err.IsSuccess)
		{
			NeedLoad = false;

			WrapperManager.Instance.ROOM_MANAGER.OnUpdateInfo(room, OnReJoinGameInfoActive);
		}
		else
		{
			ErrorsWithoutJoin((int)err.ERROR_CODE, "OnReJoinActive " + err.ErrorMessage);
		}
	}

	/// <summary>
	/// The prior state is copied first, because InstallLiveActive may assign the state several
	/// times (StateLoad, then ShowWhoMustTurn) and LastGameState would then hold an intermediate
	/// value. CallTableUpdate runs only when the install succeeded.
	/// </summary>
	private void OnReJoinGameInfoActive(ErrorWrapper err, Room room, GameStateCollector gsc)
	{
		Debug.Log("OnReJoinGameInfoActive " + RoomName);
		bool er = false;

		if (err.IsSuccess)
		{
			EState _tempolast = LastGameState;
			if (!InstallLiveActive(gsc))
			{
				er = true;
			}
			else
			{
				CallTableUpdate(_tempolast, CurrentGameState);
			}
			JoinnigAuto = false;
		}
		else
		{
			er = true;
		}

		if (er)
		{
			ErrorsWithoutJoin((int)err.ERROR_CODE, "OnReJoinGameInfoActive " + err.ErrorMessage);
		}
	}

	/// <summary>
	/// Clears the local card-placement staging (inset, inzone, SendToServer) and marks the next
	/// placement and end of round as first ones; server state and players are untouched.
	/// </summary>
	public void ResetGame()
	{
		TableAce.CommingCardsToSet = false;
		TableAce.inset.Clear();
		TableAce.inzone.Clear();
		TableAce.FirstSet = true;
		TableAce.FirstEndRound = true;
		TableAce.SendToServer.Clear();
	}

	/// <summary>
	/// Picks a table recovery step from the transition: SetCards to SetCards calls
	/// StateAfterSleep1, None to SetCards or None to None calls StateAfterSleep2, and EndRound,
	/// EndRounds or NewRound to SetCards calls StateAfterSleep3. Leaving EndRound or EndRounds also
	/// empties LatSendToServer. When the current-table test fails it returns early and
	/// PlayerIsReady is not sent.
	/// </summary>
	private void CallTableUpdate(EState lastS, EState newS)
	{
			Debug.Log(" --- CallTableUpdate --- ");
			Debug.Log(" --- LAST - " + lastS);
			Debug.Log(" --- NEW - " + newS);

		AldeMexTable table = Table3D.GetCUrrentTable();
		if (!table._currentTable)
			return;

		if (lastS == EState.SetCards && newS == EState.SetCards)
		{
			TableAce.TableSetCards = true;
			table.StateAfterSleep1();
		}

		if (lastS == EState.None && newS == EState.SetCards ||
			lastS == EState.None && newS == EState.None)
		{
			TableAce.TableSetCards = true;
			table.StateAfterSleep2();
		}

		if (lastS == EState.EndRound ||
				lastS == EState.EndRounds ||
				lastS == EState.NewRound)
		{
			if (newS == EState.SetCards)
				table.StateAfterSleep3();
		}

		if (lastS == EState.EndRound || lastS == EState.EndRounds)
		{
			if (lastS == EState.EndRound || lastS == EState.EndRounds ||
				lastS == EState.NewRound)
			{
				TableAce.LatSendToServer = new List<Card>();
			}
		}
		WrapperManager.Instance.ROOM_MANAGER.PlayerIsReady(RoomName);
		return;
	}

	public void OnPlayerTurn(string str)
	{
		TableAce.PreviewMask = string.Empty;
		TableAce.PreviewMessage = str;
	}

	/// <summary>
	/// Unseated names are ignored; the player is flagged as left both for play and for history.
	/// </summary>
	public void PlayerSurrender(string _str)
	{
		Debug.LogError("PlayerSurrender " + _str);

		PokerPlayer pp = Participants.FirstOrDefault(pl => pl.Name == _str);
		if (pp != null)
		{
			pp.Message = Messages.Instance.pm_PlayerLeft;
			pp.Leave = true;
			pp.history_left = true;
		}
	}

	public void OnUserOnJoinRoom(User user)
	{
		TableSignalList.Add("OnUserOnJoinRoom " + user.Name);
	}

	public void OnUserOnExitRoom(User user)
	{
		TableSignalList.Add("OnUserOnExitRoom " + user.Name);
	}

	/// <summary>
	/// Sends a GAME_OVER event with the player count, 0 when Participants is null, and stops there
	/// for a game that has not started. The state change is queued; when it runs it is skipped
	/// while invites are open, otherwise it sets GameOver, stamps the time and raises ToHistoryNow.
	/// </summary>
	public void OnGameOver()
	{
		int rq = 0;
		if (Participants != null)
		{
			rq = Participants.Count;
		}
		KontagentBinding.customEvent("GAME_OVER", rq.ToString(), "PLAY_GAME", GameSett.NAME);

		TableSignalList.Add("OnGameOver");

		if (CurrentGameState == EState.DontStarted)
			return;

		FrameAction.Add(() =>
		{
			if (!DontAllAceptInvites)
			{
				Debug.Log("LOADED GAME OVER");
				CurrentGameState = PokerGame.EState.GameOver;
				TableAce.TimeLastAction = DateTime.Now;
				ToHistoryNow = true;
				TableAce.PreviewMask = Messages.Instance.pr_YouTurnMask;
				TableAce.PreviewMessage = Messages.Instance.pr_YouTurn;
			}
		});
	}

	/// <summary>
	/// Only the message changes; PlayerReadyContinue itself comes from server snapshots.
	/// </summary>
	public void OnPlayerReadyContinue(string str)
	{
		TableSignalList.Add("OnPlayerReadyContinue " + str);

		PokerPlayer pp = Participants.FirstOrDefault(pl => pl.Name == str);
		if(pp != null)
			pp.Message = Messages.Instance.pm_WantPlay;
	}

	/// <summary>
	/// Clears cards staged for the server and the set button; moves to EndRounds only when the
	/// local player is seated and has not already chosen to continue.
	/// </summary>
	public void OnEndRounds()
	{
		TableSignalList.Add("OnEndRounds");
		TableAce.SendToServer.Clear();
		TableAce.ButtonSet = false;

		PokerPlayer me = Participants.FirstOrDefault(pl => pl.ItIsMe);
		if (me != null && !me.PlayerReadyContinue)
			CurrentGameState = EState.EndRounds;
	}

	/// <summary>
	/// Copies each scored player's points, Fantasy flag, cards and total onto the seated player
	/// with the same name; entries with no seated player are skipped. Cards are replaced by the
	/// scored hand whether or not it is empty. Messages are then refreshed and the preview and
	/// state change are queued.
	/// </summary>
	public void OnEndRound(List<Scoring> scoring)
	{
		int rq = 0;
		if (Participants != null)
		{
			rq = Participants.Count;
		}
		KontagentBinding.customEvent("ROUND_END", rq.ToString(), "PLAY_GAME", GameSett.NAME);

		TableSignalList.Add("OnEndRound");
		for (int i = 0; i < scoring.Count; i++)
		{
			for (int j = 0; j < Participants.Count; j++)
			{
				if (Participants[j].Name == scoring[i].userName)
				{
					Participants[j].LastScoring = scoring[i].points;
					Participants[j].Fantasy = scoring[i].isFantasyLand;
					if (scoring[i].Cards.Cards != null && scoring[i].Cards.Cards.Count != 0)
					{
						if(Participants[j].Cards.ACards().Count != 0)
						{
							Participants[j].Cards.ClearACrads();
						}
						Participants[j].Cards.SetCards(scoring[i].Cards.Cards);
					}
					else
					{
						if (Participants[j].Cards.ACards().Count != 0)
						{
							Participants[j].Cards.ClearACrads();
						}
						Participants[j].Cards.SetCards(scoring[i].Cards.Cards);
					}

					Participants[j].Score = scoring[i].points.TOTAL;
					
				}
			}
		}
		// All serves as a loop over every player: the predicate always returns true, so none is
		// skipped.
		Participants.All(p => 
		{
			if (p.Message == Messages.Instance.pm_InstallingCards)
			{
				p.Message = string.Empty;
			}

			if (p.PlayerReady)
			{
				if (p.Name == Engine.Wrapper.Wrapper.currentUser.Name)
					p.Message = Messages.Instance.pm_ImReady;
				else
					p.Message = Messages.Instance.pm_PlayerReady;
			}
			return true;
		});
		TableAce.LatSendToServer = new List<Card>();
		// Queued: when it runs and the state is not EndRounds, a ready local player moves straight
		// to NewRound with the next not-ready player in the preview, otherwise the game waits in
		// EndRound. GetNotReadyUser runs before the state changes, so its turn check sees the old
		// state.
		FrameAction.Add(() =>
		{
			TableAce.PreviewMask = Messages.Instance.pr_EndRoundMask;
			TableAce.PreviewMessage = Messages.Instance.pr_EndRound;

			if (HandlerGames.Instance.SelectedGameS != string.Empty)
			{
				Table2D.Instance.UpdateDisplayData();
			}

			if (CurrentGameState != EState.EndRounds)
			{
				PokerPlayer am_ready = Participants.FirstOrDefault(p => p.ItIsMe);
				if (am_ready != null && am_ready.PlayerReady)
				{
					TableAce.PreviewMessage = GetNotReadyUser();
					CurrentGameState = EState.NewRound;
				}
				else
				{
					CurrentGameState = EState.EndRound;
					TableAce.TimeLastAction = DateTime.Now;
				}
				
			}
		});
	}

	/// <summary>
	/// Only other players are tracked: their hand is kept in ToSet, they get the installing-cards
	/// message and the preview shows their short name. Cards for the local player or a blank name
	/// are only logged.
	/// </summary>
	public void OnPlayerReceivesCards(string str, List<Card> hand)
	{
		TableSignalList.Add("OnPlayerReceivesCards " + str);
		TableSignalList.AddRange(CardsDebug(hand));
		if (str.Trim() == string.Empty)
			return;
		if (Engine.Wrapper.Wrapper.currentUser.Name != str)
		{
			PokerPlayer pp = Participants.FirstOrDefault(pa => pa.Name == str);
			if (pp != null)
			{
				pp.Message = Messages.Instance.pm_InstallingCards;
				pp.ToSet = hand;
			}
			TableAce.AnyRecieveCards = true;
			TableAce.SetRecieveCardsName = str;
			GetShortName(str);
		}
	}

	/// <summary>
	/// Starts round val: the server's mac becomes the round target, invites count as accepted, and
	/// every player is reset, with cards, passes and ready flags cleared and Fantasy true only for
	/// names listed in sVal. The state stays None until cards arrive.
	/// </summary>
	public void OnNewRound(int val, bool isFantasyLand, List<string> sVal, int mac)
	{
		int rq = 0;
		if (Participants != null)
		{
			rq = Participants.Count;
		}
		KontagentBinding.customEvent("ROUND_START", rq.ToString(), "PLAY_GAME", GameSett.NAME);

		TableSignalList.Add("OnNewRound " + val);
		Round = val;
		
		RoundsMustBe = mac;

		DontAllAceptInvites = false;
		Participants.All(p =>
			{
				p.Fantasy = sVal.Contains(p.Name);

				p.Cards.SetCards(new List<Card>());
				p.Passes = new List<Card>();

				p.PlayerReady = false;
				p.PlayerReadyContinue = false;

				p.Message = string.Empty;
				return true;
			});

		TableAce.NewRound = true;
		TableAce.FirstEndRound = true;
		TableAce.CardsOpened = false;
		CurrentGameState = EState.None;
		TableAce.TimeLastAction = DateTime.Now;

		if (HandlerGames.Instance.SelectedGameS != string.Empty)
		{
			Table2D.Instance.UpdateDisplayData();
		}
	}

	public void OnPassRound(bool val)
	{
		TableSignalList.Add("OnPassRound");
	}

	/// <summary>
	/// An empty list returns after logging. The named player's cards are added with animation and
	/// their pending ToSet hand is cleared; the table flags naming who placed cards are raised in a
	/// queued action.
	/// </summary>
	public void OnGetCardsFromPlayer(List<Card> cardList, string str)
	{
		TableSignalList.Add("OnGetCardsFromPlayer " + str);
		if (cardList.Count == 0)
			return;

		PokerPlayer pp = Participants.FirstOrDefault(pa => pa.Name == str);
		TableSignalList.AddRange(CardsDebug(cardList));
		pp.Cards.AddAnimCards(cardList);
		pp.ToSet = new List<Card>();
		if (pp.Message == Messages.Instance.pm_InstallingCards)
		{
			pp.Message = string.Empty;
		}

		FrameAction.Add(() =>
		{
			TableAce.SetCardsName = str;
			TableAce.AnySettedCards = true;
			TableAce.TimeLastAction = DateTime.Now;
		});
	}

	/// <summary>
	/// Hands the local player cards to place. A gameState of -2 stops after the RECEIVED_CARDS
	/// event. Otherwise it records the named player, sets the local Fantasy flag when gameState is
	/// 5, and then takes one of three paths: a repeat of the last sent placement, a fresh deal, or
	/// resuming an interrupted placement.
	/// </summary>
	public void OnGetCardsToSet(string playerName, List<Card> cardList, int gameState)
	{
		int rq = 0;
		if(cardList != null)
		{
			rq = cardList.Count;
		}
		KontagentBinding.customEvent("RECEIVED_CARDS", rq.ToString(), "PLAY_GAME", GameSett.NAME);

		Debug.Log("OnGetCardsToSet " + gameState);

		if (gameState == -2)
		{
			return;
		}

		TableAce.PAPPlayername = playerName;
		PokerPlayer pp = Participants.FirstOrDefault(pl => pl.ItIsMe);
		pp.Fantasy = gameState == (int)EGame.IsLand;
		TableSignalList.AddRange(CardsDebug(cardList));
		// Online only: if any incoming card has the rank and suit of a card in LatSendToServer,
		// the cards are treated as a repeat of that placement, so the table is restored and the
		// same cards are sent again instead of starting over. One matching card is enough.
		if (TableAce.LatSendToServer.Count != 0 && !AISelectGameMode.Instance.IsOffline)
		{
			for (int i = 0; i < cardList.Count; i++)
			{
				for (int w = 0; w < TableAce.LatSendToServer.Count; w++)
				{
					if (CardCompare(cardList[i], TableAce.LatSendToServer[w]))
					{
						if (TableAce.TableSetCards)
							TableAce.TableSetCards = false;

						Table3D.GetCUrrentTable().StateAfterSleep1();
						WrapperManager.Instance.ROOM_MANAGER.CardInstalled(RoomName, TableAce.LatSendToServer);
						return;
					}
				}
			}
		}

		// A fresh deal happens when the table is not resuming placement or nothing was pending:
		// CardsToSet is replaced and the inset and inzone staging lists start empty.
		if (!TableAce.TableSetCards || CardsToSet.Count == 0)
		{
			CardsToSet = cardList;
			TableAce.FirstSet = true;

			TableAce.inset = new List<Card>();
			TableAce.inzone = new List<Card>();

			pp.Message = string.Empty;

			FrameAction.Add(() =>
			{
				CurrentCardsState = (EGame)gameState;
				// Acting on the game from HandlerGames.GetGame(), offline games without a bot
				// always request a table reset, while other games do so only when MustReset was
				// raised; the flag is cleared in both cases.
				if (AISelectGameMode.Instance.IsOffline && !AISelectGameMode.Instance.IsBot)
				{
					if (HandlerGames.GetGame() != null)
					{
						HandlerGames.GetGame().TableAce.MustReset = false;
						Table3D.GetCUrrentTable().LastState = PokerGame.EState.TableReset;
					}
				}
				else
				{
					if (HandlerGames.GetGame() != null)
					{
						if (HandlerGames.GetGame().TableAce.MustReset)
						{
							HandlerGames.GetGame().TableAce.MustReset = false;
							Table3D.GetCUrrentTable().LastState = PokerGame.EState.TableReset;
						}
					}
				}
				CurrentGameState = PokerGame.EState.SetCards;

				TableAce.PreviewMask = Messages.Instance.pr_YouTurnMask;
				TableAce.PreviewMessage = Messages.Instance.pr_YouTurn;
			});
		}
		else
		{
			// Resuming: if nothing is staged, staging is rebuilt from copies of the SendToServer
			// cards, then the resume flag is cleared and the queued action returns to SetCards and
			// checks the table with IsFullSet.
			if (TableAce.inset.Count == 0 && TableAce.inzone.Count == 0)
			{
				for (int i = 0; i < TableAce.SendToServer.Count; i++)
					TableAce.inset.Add(new Card(TableAce.SendToServer[i]));
			}

			TableAce.TableSetCards = false;
			FrameAction.Add(() =>
			{
				CurrentCardsState = (EGame)gameState;
				CurrentGameState = PokerGame.EState.SetCards;
				TableAce.PreviewMask = Messages.Instance.pr_YouTurnMask;
				TableAce.PreviewMessage = Messages.Instance.pr_YouTurn;
				Table3D.GetCUrrentTable().IsFullSet();
			});
		}
	}

	/// <summary>
	/// Cards match on rank and suit alone; position fields such as Hand and Index are not compared.
	/// </summary>
	private bool CardCompare(Card inner, Card haved)
	{
		return inner.Rank == haved.Rank && inner.Suit == haved.Suit;
	}

	/// <summary>
	/// The state switches at once rather than through the FrameAction queue.
	/// </summary>
	public void OnNotValidCards(string str)
	{
		TableSignalList.Add("OnNotValidCards " + str);
		CurrentGameState = EState.CardNotValid;
	}

	/// <summary>
	/// Marks every seated player with that name as ready and picks the message by phase: invite
	/// accepted while invites are open, ready otherwise. The preview is recomputed only when the
	/// local player is ready.
	/// </summary>
	public void OnPlayerReady(string str)
	{
		TableSignalList.Add("OnPlayerReady " + str);
		for (int i = 0; i < Participants.Count; i++)
		{
			if (Participants[i].Name == str)
			{
				if (DontAllAceptInvites)
				{
					TableSignalList.Add(Messages.Instance.pm_AcceptInvite);
					Participants[i].Message = Messages.Instance.pm_AcceptInvite;
				}
				else
				{
					TableSignalList.Add(Messages.Instance.pm_PlayerReady);
					Participants[i].Message = Messages.Instance.pm_PlayerReady;
				}
				Participants[i].PlayerReady = true;
			}
		}

		PokerPlayer am_ready = Participants.FirstOrDefault(p => p.ItIsMe);
		if (am_ready!= null && am_ready.PlayerReady)
		{
			TableAce.PreviewMessage = GetNotReadyUser();
		}
	}

	/// <summary>
	/// Replaces the dealer and redraws the 2D table when a game is selected.
	/// </summary>
	public void OnNextDealer(string str)
	{
		TableSignalList.Add("OnNextDealer: " + str);
		DealerName = str;

		if (HandlerGames.Instance.SelectedGameS != string.Empty)
		{
			Table2D.Instance.UpdateDisplayData();
		}
	}
	
	/// <summary>
	/// Formats cards for TableSignalList by CardState: 1 prints rank, suit and position fields, 2
	/// prints a back label with position, 3 prints position only, and other states add nothing. Any
	/// exception, such as from a null list, ends formatting with one error line after those already
	/// made.
	/// </summary>
	private List<string> CardsDebug(List<Card> lc)
	{
		List<string> l = new List<string>();
		try
		{
			for (int i = 0; i < lc.Count; i++)
			{
				if (lc[i].CardState == 1)
				{
					l.Add(PokerCard.GetRankForDebug(lc[i].Rank) + PokerCard.GetSuitForDebug(lc[i].Suit) + " h:" + lc[i].Hand + " i:" + lc[i].Index + " i:" + lc[i].Index + " x:" + lc[i].CardId + " s:" + lc[i].CardState);
				}
				if (lc[i].CardState == 2)
				{
					l.Add("back h:" + lc[i].Hand + " i:" + lc[i].Index + " s:" + lc[i].CardState);
				}
				if (lc[i].CardState == 3)
				{
					l.Add("h:" + lc[i].Hand + " i:" + lc[i].Index + " s:" + lc[i].CardState);
				}
			}
		}
		catch (Exception e)
		{
			l.Add("cards pars error " + e);
		}

		return l;
	}

	/// <summary>
	/// Sends an ERROR custom event tagged with the room name and the given text.
	/// </summary>
	private void ErrorToKontagent(string event_name)
	{
		KontagentBinding.customEvent(RoomName, String.Empty, "ERROR", "PokerGame", event_name);
	}
}

/*
 * Keeps the client's list of active card-game rooms and a separate list of finished games, and
 * routes each server room event to the PokerGame whose RoomName matches the event's room. Awake
 * publishes the single Instance and registers every callback. Once preload and profile loading are
 * done, a full game list arrives in MyGames, which rebuilds Games, arms the load counter that
 * Update watches and then requests history for MyHistory. After a lost connection comes back,
 * MyGamesRe instead reconciles the existing games with the server list. WatchHistory switches most
 * lookups between Games and GamesHistory, and SelectedGameS holds the room name of the currently
 * chosen game.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using Engine.Wrapper;

public class HandlerGames : BaseObject
{
    /// <summary>
    /// Static handle set in Awake; every static method below reads Games, GamesHistory and
    /// SelectedGameS through it, so they must not run before Awake.
    /// </summary>
    public static HandlerGames Instance;

    /// <summary>
    /// Active games in display order; SortGames and MyGames replace this list with a new instance
    /// rather than editing it in place.
    /// </summary>
    public List<PokerGame> Games;
    /// <summary>
    /// Finished games, filled by MyHistory and by RemoveGame; read instead of Games whenever
    /// WatchHistory is true.
    /// </summary>
    public List<PokerGame> GamesHistory;
    /// <summary>
    /// Set false when a new game list is requested or loaded, and set true by Update once every
    /// game from MyGames has reported GameLoaded.
    /// </summary>
    public bool GameUploaded;
    /// <summary>
    /// When true, SetGame(int), GetGame(string), GetGame() and GetGameCount work on GamesHistory
    /// instead of Games.
    /// </summary>
    public bool WatchHistory;
    /// <summary>
    /// True after the first successful MyGames; it decides whether a restored connection does a
    /// full reload (MyGames) or a reconciliation (MyGamesRe). Logout resets it.
    /// </summary>
    public static bool IsInitiatedGames = false;
    public bool GameServerDebug = true;
    /// <summary>
    /// Room name of the selected game, or empty when none is selected; RemoveGame and
    /// RemoveGameFinish clear it whichever room they remove.
    /// </summary>
    public string SelectedGameS = string.Empty;
    
    /// <summary>
    /// Armed by MyGames so that Update finishes the load exactly once, when gameCount drops to
    /// zero.
    /// </summary>
    private bool needLoadGames;
    /// <summary>
    /// Number of games from the last MyGames still waiting to load; GameLoaded decrements it. For
    /// example, 3 listed games need 3 GameLoaded calls before Update reports the upload done, while
    /// an empty list finishes on the next frame.
    /// </summary>
    private int gameCount;
    private CTimer _timer;

    void Awake()
    {
        // Instance must be set before SetGameListeners, because callbacks registered there use the
        // static helpers that read Instance.
        Instance = this;
        SetGameListeners();
        // This overrides the field's initial true, so DebugFromServer stays silent unless
        // GameServerDebug is switched on again later.
        GameServerDebug = false;
    }

    void Update()
    {
        // gameCount is a plain down-counter, so it reaching zero or below ends loading; the flag
        // is cleared first so the view redraw below happens once per load.
        if (needLoadGames && gameCount <= 0)
        {
            needLoadGames = false;
            GameUploaded = true;

            if (GameViewManager.Instance != null)
            {
                // Redraws the game list, passing whether the first page is showing so the view can
                // keep its current page.
                GameViewManager.Instance.GameViewReShow(
                    GameViewManager.Instance.ThisIsFirstPage());
            }
        }

        // Ticks every active game each frame; the try/catch keeps one game's exception from
        // stopping the rest of the games from updating.
        for (int i = 0; i < Games.Count; i++)
        {
            try
            {
                Games[i].UpdateGame();
            }
            catch (Exception e)
            {
                Debug.LogError("WHAT GOING WRONG !!! UPDATE GAME - error: ");
                if (e != null)
                {
                    Debug.LogError(e.Message);
                    Debug.LogError(e.StackTrace);
                }
                else
                {
                    Debug.LogError("BUT Exception is null =(");
                }
            }
        }
    }

    /// <summary>
    /// Wires all network callbacks for game rooms. It is called once from Awake, and most callbacks
    /// below follow the same pattern: on success find the game by room name and pass the event to
    /// it, on failure log it and send an analytics event.
    /// </summary>
    private void SetGameListeners()
    {
        Debug.Log("<color=" + Logic.GetColor(3) + ">HandlerGames.SetGameListeners START</color>");
        if (Preloader.instance != null)
        {
            // The profile handler is only added after preload finishes, so the first game list
            // request waits for both preload and profile loading; each preload finish adds one
            // more profile handler.
            Preloader.instance.OnPreloadFinish += (() =>
            {
                HandlerBuddies.OnProfilesUploaded += (() =>
                {
                    // Marks the list as not uploaded before asking the server for the full game
                    // list, which MyGames then processes.
                    this.GameUploaded = false;
                    WrapperManager.Instance.GetGameList(MyGames);
                });

            });
        }


        Engine.Wrapper.Wrapper.Instance.AddEvevtLostConnectionAfter(
            (error) =>
            {
                if (error.IsSuccess)
                {
                    // When HelpFunc.ChekOff() is true the restored connection is ignored, the same
                    // early exit that the other handlers use.
                    if (HelpFunc.ChekOff())
                    {
                        return;
                    }
                    // Before any successful full load there is nothing to reconcile, so a full
                    // load is done; afterwards MyGamesRe merges the server list into the games
                    // already held.
                    if (!IsInitiatedGames)
                    {
                        WrapperManager.Instance.GetGameList(MyGames);
                    }
                    else
                    {
                        WrapperManager.Instance.GetGameList(MyGamesRe);
                    }
                }
                else
                {
                    Debug.LogError("handlergames.AddEvevtLostConnectionAfter " + error.ErrorMessage);
                }
            });

        // Each room manager listener below maps one server message to a handler method of this
        // class; the handler names do not always match the PokerGame method they call.
        WrapperManager.Instance.ROOM_MANAGER.SetListener_OnPlayerReadyGame(OnPlayerReadyGame);
        WrapperManager.Instance.ROOM_MANAGER.SetListener_OnGameFinished(OnGameFinished);
        WrapperManager.Instance.ROOM_MANAGER.SetListener_endgame(OnEndGame);
        WrapperManager.Instance.ROOM_MANAGER.SetListener_getCard(OnGetCard);
        WrapperManager.Instance.ROOM_MANAGER.SetListener_OnNewRound(OnNewRound);
        WrapperManager.Instance.ROOM_MANAGER.SetListener_OnNextDealer(OnNextDealer);
        WrapperManager.Instance.ROOM_MANAGER.SetListener_OnReceivedCardTable(OnReceivedCardTable);
        WrapperManager.Instance.ROOM_MANAGER.SetListener_OnRoundEnd(OnEndRound);
        WrapperManager.Instance.ROOM_MANAGER.SetListener_opponentReady(OnOpponentReady);
        WrapperManager.Instance.ROOM_MANAGER.SetListener_takeMap(GetCardsFromOthers);
        WrapperManager.Instance.ROOM_MANAGER.SetListener_OnPassRound(OnPassRound);
        WrapperManager.Instance.ROOM_MANAGER.SetListener_OnIsNotValidCard(NotValid);
        // Surrender arrives through the wrapper rather than the room manager and passes the room
        // name and the player as two strings.
        Engine.Wrapper.Wrapper.Instance.AddEvent_Surrender(OnPlayerSurrender);

        WrapperManager.Instance.ROOM_MANAGER.SetEventUserJoinRoom(OnJoinRoom);
        WrapperManager.Instance.ROOM_MANAGER.SetEventUserExitRoom(OnUserExit);
        WrapperManager.Instance.ROOM_MANAGER.SetListener_Debug(DebugFromServer);
        WrapperManager.Instance.SetListener_GameEvt(GamesEvents);


        Debug.Log("<color=" + Logic.GetColor(3) + ">HandlerGames.SetGameListeners DONE</color>");
    }

    /// <summary>
    /// Returns true for the four states SetCards, EndRound, GameOver and EndRounds; MyGamesRe
    /// rejoins rooms in these states, and SortGames lists these same four states first.
    /// </summary>
    public bool MyTurn(PokerGame.EState st)
    {
        if (st == PokerGame.EState.SetCards ||
            st == PokerGame.EState.EndRound ||
            st == PokerGame.EState.GameOver ||
            st == PokerGame.EState.EndRounds)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reconciles the games kept locally with the game list the server sends after a reconnect. It
    /// drops games the server no longer lists, resets per-game load flags, rejoins the selected
    /// room and rooms in a MyTurn state, refreshes the rest in place, then redraws.
    /// </summary>
    private void MyGamesRe(Engine.Wrapper.ErrorWrapper error, GameList gameList)
    {
        Debug.Log(
             "MyGamesRe" + "\nIsConnected: " + ManagerConnection.Instance.IsConnected +
             "\nIsConnecting: " + ManagerConnection.Instance.IsConnecting +
             "\nFBLoggedIn: " + ManagerConnection.Instance.FBLoggedIn +
             "\nWrrapperLoggedIn: " + ManagerConnection.Instance.WrrapperLoggedIn +
             "\nNetworkAvailable: " + ManagerConnection.Instance.NetworkAvailable);

        if (HelpFunc.ChekOff())
        {
            return;
        }

        if (error.IsSuccess)
        {
            //count for delete
            for (int i = 0; i < Games.Count; i++)
            {
                // The local AI game never appears in the server list, so it is skipped and never
                // removed here.
                if (Games[i].RoomName == AIParams.Instance.AIRoomName)
                {
                    continue;
                }

                // A game is missing from the server list when no entry shares its RoomName.
                if (!gameList.ListGames.Exists(
                        (gamelistel) =>
                        {
                            return gamelistel.RoomName == Games[i].RoomName;
                        }))
                {
                    // Games with DontAllAceptInvites are dropped outright; others are moved to
                    // GamesHistory through RemoveGame.
                    if (Games[i].DontAllAceptInvites)
                    {
                        RemoveGameFinish(Games[i].RoomName);
                    }
                    else
                    {
                        RemoveGame(Games[i].RoomName);
                    }
                    // Both remove calls take the game out of Games, which shifts the next game
                    // into index i; stepping back makes the loop test that index again instead of
                    // skipping it.
                    i--;
                }
            }

            // All is used only to visit each game (the lambda always returns true). It marks each
            // game as needing a load, hides the joining label and clears the message of every
            // participant who has not left.
            Games.All(g =>
            {
                g.NeedLoad = true;
                g.JoinnigShowLabel = false;

                if (g.Participants != null)
                {
                    for (int j = 0; j < g.Participants.Count; j++)
                    {
                        if (j < g.Participants.Count && g.Participants[j] != null && !g.Participants[j].Leave)
                        {
                            g.Participants[j].Message = string.Empty;
                        }
                    }
                }
                return true;

            });

            Debug.Log("1 - LIST SIZE (incoming) " + gameList.ListGames.Count);

            //remove current room
            if (SelectedGameS != string.Empty)
            {
                Debug.Log("SelectedGameS Rejoined Now " + SelectedGameS);
                // NeedLoad was set on every game just above, so CanIJoinInRoom returns true
                // whenever the selected room is still in Games, and ReJoin(true) is used.
                if (CanIJoinInRoom(SelectedGameS))
                {
                    GetGame(SelectedGameS).ReJoin(true);
                }
                else
                {
                    GetGame(SelectedGameS).ReJoinInfoUpdateWithoutJoin();
                }
                gameList.ListGames.RemoveAll((GameList.GameNode g) => { return g.RoomName == SelectedGameS; });
                Debug.Log("2 - LIST SIZE (remove current game) " + gameList.ListGames.Count);
            }

            // The predicate has a side effect: each listed room whose local game is in a MyTurn
            // state is rejoined through HandlerJoinGame and then removed from the list, so the
            // update loop below skips it.
            gameList.ListGames.RemoveAll(
                (g) =>
                {
                    PokerGame pgFind = Games.Find(pg => pg.RoomName == g.RoomName);

                    if (pgFind != null && MyTurn(pgFind.CurrentGameState))
                    {
                        HandlerJoinGame.Instance.ReJoinInRoom(pgFind.RoomName);
                        return true;
                    }

                    return false;
                }
            );
            Debug.Log("4 - LIST SIZE (count for reconnect)" + gameList.ListGames.Count);

            //work with info update
            for (int i = 0; i < gameList.ListGames.Count; i++)
            {
                // Suspended rooms take live state from PGameCollector when the server sent one and
                // otherwise refresh without joining. A suspended room with no local game is only
                // logged and never added here; only MyGames creates games from the list.
                if (gameList.ListGames[i].IsSuspended)
                {
                    PokerGame pgFind = Games.Find(pg => pg.RoomName == gameList.ListGames[i].RoomName);

                    if (pgFind != null)
                    {
                        if (gameList.ListGames[i].PGameCollector != null)
                        {
                            pgFind.InstallLive(gameList.ListGames[i].PGameCollector);
                        }
                        else
                        {
                            pgFind.ReJoinInfoUpdateWithoutJoin();
                        }
                    }
                    else
                    {
                        Debug.LogError("WHATS DOING WRONG!!! I HAVE NEW GAME? - " + gameList.ListGames[i].RoomName);
                    }
                }
                else
                {
                    // Rooms that are not suspended are refreshed only when a local game exists;
                    // unknown rooms are ignored.
                    PokerGame pgFind = Games.Find(pg => pg.RoomName == gameList.ListGames[i].RoomName);
                    if (pgFind != null)
                    {
                        pgFind.ReJoinInfoUpdateWithoutJoin();
                    }
                }
            }

            if (GameViewManager.Instance == null)
            {
                return;
            }
            GameViewManager.Instance.GameViewReShow(true);
            // The next-games list is updated only when a game view manager exists, because the
            // return above exits first when it is missing.
            HandlerNextGame.Instance.UpdateNextGames();
        }
        else
        {
            Debug.LogError("MyGamesRe " + error.ErrorMessage);
            this.SendRoomNullErrorToKontagent(error.ErrorMessage);
        }
    }

    /// <summary>
    /// Moves every game in the given state out of Instance.Games and returns them ordered by
    /// TableAce.TimeLastAction, newest first. The removal is intended: SortGames depends on it so
    /// each game lands in exactly one group.
    /// </summary>
    static List<PokerGame> GamesByType(PokerGame.EState type)
    {
        var list_types = new List<PokerGame>();

        list_types.AddRange(Instance.Games.FindAll(p => p.CurrentGameState == type));
        Instance.Games.RemoveAll(p => p.CurrentGameState == type);

        list_types = list_types.OrderByDescending(g => g.TableAce.TimeLastAction).ToList();

        return list_types;
    }

    /// <summary>
    /// Same as the single-state overload, but the games from all given states are collected first
    /// and sorted together, so within a group the states are mixed by time and not grouped per
    /// state.
    /// </summary>
    static List<PokerGame> GamesByType(List<PokerGame.EState> type)
    {
        var list_types = new List<PokerGame>();

        for (int i = 0; i < type.Count; i++)
        {
            list_types.AddRange(Instance.Games.FindAll(p => p.CurrentGameState == type[i]));
            Instance.Games.RemoveAll(p => p.CurrentGameState == type[i]);
        }
        list_types = list_types.OrderByDescending(g => g.TableAce.TimeLastAction).ToList();

        return list_types;
    }

    /// <summary>
    /// Forgets all games and the selection on logout; the next restored connection does a full load
    /// because IsInitiatedGames is false again.
    /// </summary>
    public static void Logout()
    {
        IsInitiatedGames = false;
        if (Instance != null)
        {
            Instance.Games.Clear();
            Instance.GamesHistory.Clear();
            Instance.SelectedGameS = string.Empty;
        }
    }

    /// <summary>
    /// Returns false when the room is not in Games. For a game still marked NeedLoad it returns
    /// true so the caller does the join; otherwise it asks HandlerJoinGame to rejoin and returns
    /// false.
    /// </summary>
    public static bool CanIJoinInRoom(string roomName)
    {
        PokerGame game = Instance.Games.FirstOrDefault(g => g.RoomName == roomName);

        if (game == null)
        {
            return false;
        }

        if (game.NeedLoad)
        {
            return true;
        }
        else
        {
            HandlerJoinGame.Instance.ReJoinInRoom(roomName);
            return false;
        }
    }

    /// <summary>
    /// Rebuilds Games in four groups: the MyTurn states, then NewRound and None, then DontStarted,
    /// then any other states in their old order. Example: A(SetCards, time 5), B(DontStarted, 9),
    /// C(NewRound, 7), D(EndRound, 8) sorts to D, A, C, B.
    /// </summary>
    public static void SortGames()
    {
        var list = new List<PokerGame>();
        list.AddRange(GamesByType(new List<PokerGame.EState>() {PokerGame.EState.GameOver, PokerGame.EState.SetCards,
            PokerGame.EState.EndRound, PokerGame.EState.EndRounds}));
        list.AddRange(GamesByType(new List<PokerGame.EState>() { PokerGame.EState.NewRound, PokerGame.EState.None }));
        list.AddRange(GamesByType(PokerGame.EState.DontStarted));
        list.AddRange(Instance.Games);

        // Instance.Games is a new list after sorting, so code holding the previous list object
        // does not see the new order.
        Instance.Games = new List<PokerGame>(list);
    }

    /// <summary>
    /// Selects by room name among active games only, even when WatchHistory is true; an unknown
    /// name leaves the selection as it was and returns false.
    /// </summary>
    public static bool SetGame(string roomName)
    {
        for (int i = 0; i < Instance.Games.Count; i++)
        {
            if (roomName == Instance.Games[i].RoomName)
            {
                Instance.SelectedGameS = Instance.Games[i].RoomName;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Selects by position in whichever list WatchHistory points to; an index outside 0 to Count-1
    /// returns false and keeps the current selection.
    /// </summary>
    public static bool SetGame(int r)
    {
        if (Instance.WatchHistory)
        {
            if (r >= 0 && r < Instance.GamesHistory.Count)
            {
                Instance.SelectedGameS = Instance.GamesHistory[r].RoomName;
                return true;
            }
        }
        else if (r >= 0 && r < Instance.Games.Count)
        {
            Instance.SelectedGameS = Instance.Games[r].RoomName;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Looks up an active game by GameSett.ID; null entries are logged and skipped, and null is
    /// returned when nothing matches.
    /// </summary>
    public static PokerGame GetGame(long number)
    {
        for (int i = 0; i < Instance.Games.Count; i++)
        {
            if (Instance.Games[i] != null)
            {
                if (number == Instance.Games[i].GameSett.ID)
                {
                    return Instance.Games[i];
                }
            }
            else
            {
                Debug.Log("Instance.Games[ " + i + " ] = null");
            }
        }
        return null;
    }

    /// <summary>
    /// Looks up by room name in GamesHistory when WatchHistory is true, otherwise in Games. Any
    /// exception is logged and turned into a null result.
    /// </summary>
    public static PokerGame GetGame(string name)
    {
        try
        {
            if (Instance.WatchHistory)
            {
                for (int i = 0; i < Instance.GamesHistory.Count; i++)
                {
                    if (name == Instance.GamesHistory[i].RoomName)
                    {
                        return Instance.GamesHistory[i];
                    }
                }
            }
            else
            {
                for (int i = 0; i < Instance.Games.Count; i++)
                {
                    if (Instance.Games[i] != null)
                    {
                        if (name == Instance.Games[i].RoomName)
                        {
                            return Instance.Games[i];
                        }
                    }
                    else
                    {
                        Debug.Log("Instance.Games[ " + i + " ] = null");
                    }
                }
            }
            return null;
        }
        catch (Exception ex)
        {
            Debug.Log(ex.StackTrace);
        }
        return null;

    }

    /// <summary>
    /// Returns the game named by SelectedGameS from the list WatchHistory points to, or null when
    /// nothing is selected or the name is not in that list.
    /// </summary>
    public static PokerGame GetGame()
    {

        if (Instance.SelectedGameS != string.Empty)
        {
            if (Instance.WatchHistory)
            {
                for (int i = 0; i < Instance.GamesHistory.Count; i++)
                {
                    if (Instance.SelectedGameS == Instance.GamesHistory[i].RoomName)
                    {
                        return Instance.GamesHistory[i];
                    }
                }
            }
            else
            {
                for (int i = 0; i < Instance.Games.Count; i++)
                {
                    if (Instance.SelectedGameS == Instance.Games[i].RoomName)
                    {
                        return Instance.Games[i];
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns -1 when the list in use is null, so callers can tell this apart from an empty list,
    /// which gives 0.
    /// </summary>
    public static int GetGameCount()
    {
        if (Instance.WatchHistory)
        {
            if (Instance.GamesHistory == null)
            {
                return -1;
            }
            return Instance.GamesHistory.Count;
        }
        if (Instance.Games == null)
        {
            return -1;
        }
        return Instance.Games.Count;
    }

    /// <summary>
    /// Returns -1 when no game is selected; otherwise it counts the participants of GetGame().
    /// </summary>
    public static int GetGamePlayerCount()
    {
        if (Instance.SelectedGameS == string.Empty)
        {
            return -1;
        }
        return GetGame().Participants.Count;
    }

    /// <summary>
    /// Moves a game from Games to GamesHistory after calling ToHistory on it, and clears the
    /// selection first.
    /// </summary>
    public static void RemoveGame(string name)
    {
        Instance.SelectedGameS = string.Empty;
        var pg = Instance.Games.FirstOrDefault(g => g != null && g.RoomName == name);
        pg.ToHistory();
        Instance.Games.Remove(pg);
        Instance.GamesHistory.Add(pg);
    }

    /// <summary>
    /// Drops a game from Games without keeping it in history, clears the selection, then redraws
    /// while keeping the current page.
    /// </summary>
    public static void RemoveGameFinish(string name)
    {
        Instance.SelectedGameS = string.Empty;
        var pg = Instance.Games.FirstOrDefault(g => g != null && g.RoomName == name);
        Instance.Games.Remove(pg);
        if (GameViewManager.Instance == null)
        {
            return;
        }
        GameViewManager.Instance.GameViewReShow(GameViewManager.Instance.ThisIsFirstPage());
    }

    /// <summary>
    /// Counts down the games that MyGames is waiting for; Update finishes the load when the count
    /// reaches zero.
    /// </summary>
    public static void GameLoaded()
    {
        Instance.gameCount--;
    }

    /// <summary>
    /// Adds a game created from an accepted invite's state collector. The duplicate check goes
    /// through GetGame(name), so it searches GamesHistory instead of Games while WatchHistory is
    /// true.
    /// </summary>
    public static void GameInviteAccepted(string name, GameStateCollector gsc)
    {
        Debug.Log("call create done 1");
        var pg = GetGame(name);
        if (pg != null)
        {
            Debug.LogError("Game with name - " + name + " EXISTED NOW!!!");
            return;
        }

        Debug.Log("games count: " + Instance.Games.Count);
        var newGame = new PokerGame(name, gsc);
        Instance.Games.Add(newGame);
        Debug.Log("games count: " + Instance.Games.Count);

        if (GameViewManager.Instance == null)
        {
            return;
        }
        GameViewManager.Instance.NewGameAdded(false, string.Empty, 0L);
    }

    /// <summary>
    /// Adds a new online game from a player list and settings, with the same name-based duplicate
    /// check as GameInviteAccepted, then tells the view a game was added.
    /// </summary>
    public static void GameCreateNew(string name, List<string> players, GameSettingsMini gsm)
    {
        Debug.Log("call create done 2");
        var pg = GetGame(name);
        if (pg != null)
        {
            Debug.LogError("Game with name - " + name + " EXISTED NOW!!!");
            return;
        }

        Debug.Log("games count: " + Instance.Games.Count);
        var newGame = new PokerGame(name, players, gsm);
        Instance.Games.Add(newGame);
        Debug.Log("games count: " + Instance.Games.Count);

        if (GameViewManager.Instance == null)
        {
            return;
        }
        GameViewManager.Instance.NewGameAdded(false, string.Empty, 0L);
    }

    /// <summary>
    /// Adds an AI game without a duplicate check, then has the AI fill the new game's Participants
    /// by ref, using the name of the participant marked ItIsMe.
    /// </summary>
    public static void GameCreateNew(string name, AISelectGameMode.AItype ai, GameSettingsMini gsm)
    {
        Debug.Log("GameCreateNew AI GAME");
        var newGame = new PokerGame(name, ai, gsm);
        Instance.Games.Add(newGame);

        HandlerAI.Instance.AI.CreateNewGame(Logic.Instance.GameCreate._gs, ref newGame.Participants, newGame.Participants.First(p => p.ItIsMe).Name);
        Debug.Log("games count: " + Instance.Games.Count);

        if (GameViewManager.Instance == null)
        {
            return;
        }
        GameViewManager.Instance.NewGameAdded(false, string.Empty, 0L);
    }

    /// <summary>
    /// Adds an AI game built from a stored player list and returns it, whether or not a view
    /// manager exists to be told.
    /// </summary>
    public static PokerGame GameCreateSerelize(string name, AISelectGameMode.AItype ai, List<string> pl, GameSettingsMini gsm)
    {
        Debug.Log("GameCreateNew AI GAME SERELIZE");
        var newGame = new PokerGame(name, ai, pl, gsm);
        Instance.Games.Add(newGame);

        if (GameViewManager.Instance == null)
        {
            return newGame;
        }
        GameViewManager.Instance.NewGameAdded(false, string.Empty, 0L);
        return newGame;
    }

    /// <summary>
    /// Logs debug text sent by the game server only while GameServerDebug is true, which Awake sets
    /// to false.
    /// </summary>
    void DebugFromServer(Engine.Wrapper.ErrorWrapper error, String str)
    {
        if (GameServerDebug)
        {
            Debug.Log("<color=magenta>GameServer - </color>" + str);
        }
    }

    /// <summary>
    /// str is the room name and _str the surrendering player passed on to PokerGame; any exception
    /// is logged with its stack trace and not rethrown.
    /// </summary>
    void OnPlayerSurrender(Engine.Wrapper.ErrorWrapper error, String str, String _str)
    {

        Debug.Log("OnPlayerSurrender " + str + " - " + _str);

        if (HelpFunc.ChekOff())
        {
            return;
        }
        try
        {
            if (error.IsSuccess)
            {
                PokerGame pg = null;

                pg = GetGame(str);

                if (pg == null)
                {
                    Debug.LogError("Game not find. NAME - " + str + " -" + _str);
                    return;
                }

                pg.PlayerSurrender(_str);

            }
            else
            {
                Debug.LogError("MyGames " + error.ErrorMessage);
                SendRoomNullErrorToKontagent(error.ErrorMessage);
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.StackTrace);
        }
    }

    /// <summary>
    /// Passes a generic game event (str with an int value) to the game for the room; exceptions are
    /// logged and not rethrown.
    /// </summary>
    void GamesEvents(Engine.Wrapper.ErrorWrapper error, Sfs2X.Entities.Room room, String str, int i)
    {
        Debug.Log("GamesEvents");
        if (HelpFunc.ChekOff())
        {
            return;
        }
        try
        {
            if (error.IsSuccess)
            {
                PokerGame pg = null;

                if (room == null)
                {
                    Debug.LogError("Game not find. NAME - ROOM IS NULL");
                    return;
                }

                pg = GetGame(room.Name);

                if (pg == null)
                {
                    Debug.LogError("Game not find. NAME - " + room.Name + " -" + i);
                    return;
                }
                pg.EventCome(str, i);

            }
            else
            {
                Debug.LogError("MyGames " + error.ErrorMessage);
                SendRoomNullErrorToKontagent(error.ErrorMessage);
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.StackTrace);
        }
    }

    /// <summary>
    /// Builds history games from the server list. The PokerGame constructor reports through created
    /// whether the entry produced a game, and only those are appended; entries are never cleared
    /// here, only in Logout.
    /// </summary>
    void MyHistory(Engine.Wrapper.ErrorWrapper error, List<GameHistory> gameHistory)
    {
        Debug.Log("MyHistory");
        if (HelpFunc.ChekOff())
        {
            return;
        }

        if (error.IsSuccess)
        {
            for (int i = 0; i < gameHistory.Count; i++)
            {
                bool created = true;
                PokerGame pg = new PokerGame(gameHistory[i], ref created);
                if (created)
                {
                    GamesHistory.Add(pg);
                }
            }

            // History is redrawn only while the history view is active.
            if (WatchHistory)
            {
                if (GameViewManager.Instance == null)
                {
                    return;
                }
                GameViewManager.Instance.GameViewReShow(true);
            }
        }
        else
        {
            Debug.LogError("MyHistory " + error.ErrorMessage);
        }
    }

    /// <summary>
    /// Full load: replaces Games with one new PokerGame per listed room, discarding the previous
    /// games without moving them to history, and arms the counter that Update and GameLoaded use.
    /// </summary>
    public void MyGames(Engine.Wrapper.ErrorWrapper error, GameList gameList)
    {
        Debug.Log(
               "MyGames" + "\nIsConnected: " + ManagerConnection.Instance.IsConnected +
               "\nIsConnecting: " + ManagerConnection.Instance.IsConnecting +
               "\nFBLoggedIn: " + ManagerConnection.Instance.FBLoggedIn +
               "\nWrrapperLoggedIn: " + ManagerConnection.Instance.WrrapperLoggedIn +
               "\nNetworkAvailable: " + ManagerConnection.Instance.NetworkAvailable);


        if (HelpFunc.ChekOff())
        {
            return;
        }
        if (error.IsSuccess)
        {
            IsInitiatedGames = true;
            Instance.Games = new List<PokerGame>();

            // Each game built below is expected to call GameLoaded once when it has loaded; Update
            // waits for the count to reach zero.
            Instance.gameCount = gameList.ListGames.Count;
            Instance.needLoadGames = true;
            Instance.GameUploaded = false;

            for (int i = 0; i < gameList.ListGames.Count; i++)
            {
                PokerGame PG = new PokerGame(gameList.ListGames[i]);
                Instance.Games.Add(PG);
            }

            if (GameViewManager.Instance != null)
            {
                GameViewManager.Instance.GameViewReShow(true);
            }
        }
        else
        {
            Debug.LogError("MyGames " + error.ErrorMessage);
            SendRoomNullErrorToKontagent(error.ErrorMessage);
        }

        // History is requested after both success and failure of the game list.
        WrapperManager.Instance.GetGameHistory(MyHistory);
    }

    /// <summary>
    /// Passes the server's rejection of placed cards to the game for the room.
    /// </summary>
    public void NotValid(Engine.Wrapper.ErrorWrapper error, Sfs2X.Entities.Room room, String str)
    {
        Debug.Log("NotValid");
        if (error.IsSuccess)
        {
            PokerGame pg = null;

            if (room == null)
            {
                Debug.LogError("Game not find. NAME - ROOM IS NULL");
                return;
            }

            pg = GetGame(room.Name);

            if (pg == null)
            {
                Debug.LogError("Game not find. NAME - " + room.Name);
                return;
            }
            pg.OnNotValidCards(str);

        }
        else
        {
            SendRoomNullErrorToKontagent(error.ErrorMessage);
            Debug.LogError(error.ErrorMessage);
        }
    }

    /// <summary>
    /// Passes a player's ready-to-continue notice to the game for the room.
    /// </summary>
    public void OnPlayerReadyGame(Engine.Wrapper.ErrorWrapper error, Sfs2X.Entities.Room room, String str)
    {
        Debug.Log("OnPlayerReadyGame");
        if (error.IsSuccess)
        {
            PokerGame pg = null;

            if (room == null)
            {
                Debug.LogError("Game not find. NAME - ROOM IS NULL");
                return;
            }

            pg = GetGame(room.Name);

            if (pg == null)
            {
                Debug.LogError("Game not find. NAME - " + room.Name);
                return;
            }

            pg.OnPlayerReadyContinue(str);
        }
        else
        {
            SendRoomNullErrorToKontagent(error.ErrorMessage);
            Debug.LogError(error.ErrorMessage);
        }
    }

    /// <summary>
    /// Passes the user who joined the room to that room's game.
    /// </summary>
    public void OnJoinRoom(Engine.Wrapper.ErrorWrapper error, Sfs2X.Entities.Room room, Sfs2X.Entities.User user)
    {
        Debug.Log("OnJoinRoom");
        if (error.IsSuccess)
        {
            PokerGame pg = null;

            if (room == null)
            {
                Debug.LogError("Game not find. NAME - ROOM IS NULL");
                return;
            }

            pg = GetGame(room.Name);

            if (pg == null)
            {
                Debug.LogError("Game not find. NAME - " + room.Name);
                return;
            }
            pg.OnUserOnJoinRoom(user);
        }
        else
        {
            SendRoomNullErrorToKontagent(error.ErrorMessage);
            Debug.LogError(error.ErrorMessage);
        }
    }

    /// <summary>
    /// Passes the user who left the room to that room's game.
    /// </summary>
    public void OnUserExit(Engine.Wrapper.ErrorWrapper error, Sfs2X.Entities.Room room, Sfs2X.Entities.User user)
    {
        Debug.Log("OnExitRoom");
        if (error.IsSuccess)
        {
            PokerGame pg = null;

            if (room == null)
            {
                Debug.LogError("Game not find. NAME - ROOM IS NULL");
                return;
            }

            pg = GetGame(room.Name);

            if (pg == null)
            {
                Debug.LogError("Game not find. NAME - " + room.Name);
                return;
            }
            pg.OnUserOnExitRoom(user);
        }
        else
        {
            SendRoomNullErrorToKontagent(error.ErrorMessage);
            Debug.LogError(error.ErrorMessage);
        }
    }

    /// <summary>
    /// Passes the pass-round flag to the game for the room.
    /// </summary>
    public void OnPassRound(Engine.Wrapper.ErrorWrapper error, Sfs2X.Entities.Room room, bool val)
    {
        Debug.Log("OnPassRound");
        if (error.IsSuccess)
        {
            PokerGame pg = null;

            if (room == null)
            {
                Debug.LogError("Game not find. NAME - ROOM IS NULL");
                return;
            }

            pg = GetGame(room.Name);

            if (pg == null)
            {
                Debug.LogError("Game not find. NAME - " + room.Name);
                return;
            }
            pg.OnPassRound(val);
        }
        else
        {
            SendRoomNullErrorToKontagent(error.ErrorMessage);
            Debug.LogError(error.ErrorMessage);
        }
    }

    /// <summary>
    /// Hands cards received from another player (str) to the game for the room.
    /// </summary>
    public void GetCardsFromOthers(Engine.Wrapper.ErrorWrapper error, Sfs2X.Entities.Room room, String str, SfsToCards cards)
    {
        Debug.Log("GetCardsFromOthers");
        if (error.IsSuccess)
        {
            PokerGame pg = null;

            if (room == null)
            {
                Debug.LogError("Game not find. NAME - ROOM IS NULL");
                return;
            }

            pg = GetGame(room.Name);

            if (pg == null)
            {
                Debug.LogError("Game not find. NAME - " + room.Name);
                return;
            }
            pg.OnGetCardsFromPlayer(cards.Cards, str);
        }
        else
        {
            SendRoomNullErrorToKontagent(error.ErrorMessage);
            Debug.LogError(error.ErrorMessage);
        }
    }

    /// <summary>
    /// Passes the dealt cards with the player's name and state to the game; fantasyObject is not
    /// used here.
    /// </summary>
    public void OnGetCard(Engine.Wrapper.ErrorWrapper error, Sfs2X.Entities.Room room, int playerState, string playerName, SfsToCards cards, bool fantasyObject)
    {
        Debug.Log("OnGetCard");
        if (error.IsSuccess)
        {
            PokerGame pg = null;

            if (room == null)
            {
                Debug.LogError("Game not find. NAME - ROOM IS NULL");
                return;
            }

            pg = GetGame(room.Name);

            if (pg == null)
            {
                Debug.LogError("Game not find. NAME - " + room.Name);
                return;
            }
            pg.OnGetCardsToSet(playerName, cards.Cards, playerState);
        }
        else
        {
            SendRoomNullErrorToKontagent(error.ErrorMessage);
            Debug.LogError(error.ErrorMessage);
        }
    }

    /// <summary>
    /// The end-game message is handled by the game's OnEndRounds.
    /// </summary>
    public void OnEndGame(Engine.Wrapper.ErrorWrapper error, Sfs2X.Entities.Room room)
    {
        Debug.Log("OnEndGame");
        if (error.IsSuccess)
        {
            PokerGame pg = null;

            if (room == null)
            {
                Debug.LogError("Game not find. NAME - ROOM IS NULL");
                return;
            }

            pg = GetGame(room.Name);

            if (pg == null)
            {
                Debug.LogError("Game not find. NAME - " + room.Name);
                return;
            }
            pg.OnEndRounds();
        }
        else
        {
            SendRoomNullErrorToKontagent(error.ErrorMessage);
            Debug.LogError(error.ErrorMessage);
        }
    }

    /// <summary>
    /// The game-finished message is handled by the game's OnGameOver.
    /// </summary>
    public void OnGameFinished(Engine.Wrapper.ErrorWrapper error, Sfs2X.Entities.Room room)
    {
        Debug.Log("OnGameFinished");
        if (error.IsSuccess)
        {
            PokerGame pg = null;

            if (room == null)
            {
                Debug.LogError("Game not find. NAME - ROOM IS NULL");
                return;
            }

            pg = GetGame(room.Name);

            if (pg == null)
            {
                Debug.LogError("Game not find. NAME - " + room.Name);
                return;
            }

            pg.OnGameOver();
        }
        else
        {
            SendRoomNullErrorToKontagent(error.ErrorMessage);
            Debug.LogError(error.ErrorMessage);
        }
    }

    /// <summary>
    /// Passes the round's number, fantasy-land flag, string values and max to the game for the
    /// room.
    /// </summary>
    public void OnNewRound(Engine.Wrapper.ErrorWrapper error, Sfs2X.Entities.Room room, int val, bool isFantasyLand, List<string> sVal, int max)
    {
        if (error.IsSuccess)
        {
            PokerGame pg = null;

            if (room == null)
            {
                Debug.LogError("Game not find. NAME - ROOM IS NULL");
                return;
            }

            pg = GetGame(room.Name);

            if (pg == null)
            {
                Debug.LogError("Game not find. NAME - " + room.Name);
                return;
            }
            pg.OnNewRound(val, isFantasyLand, sVal, max);
        }
        else
        {
            SendRoomNullErrorToKontagent(error.ErrorMessage);
            Debug.LogError(error.ErrorMessage);
        }
    }

    /// <summary>
    /// After the game records the round scores, online play also refreshes the profile of every
    /// scored user found in PROFILES, then updates that buddy in the menu when it is open.
    /// </summary>
    public void OnEndRound(Engine.Wrapper.ErrorWrapper error, Sfs2X.Entities.Room room, List<Scoring> scoring)
    {
        Debug.Log("OnEndRound");
        if (error.IsSuccess)
        {
            PokerGame pg = null;

            if (room == null)
            {
                Debug.LogError("Game not find. NAME - ROOM IS NULL");
                return;
            }

            pg = GetGame(room.Name);

            if (pg == null)
            {
                Debug.LogError("Game not find. NAME - " + room.Name);
                return;
            }
            pg.OnEndRound(scoring);

            if (!AISelectGameMode.Instance.IsOffline)
            {
                for (int i = 0; i < scoring.Count; i++)
                {
                    if (Engine.Wrapper.Wrapper.Instance.PROFILES.ContainsKey(scoring[i].userName))
                    {
                        Engine.Wrapper.Wrapper.Instance.PROFILES[scoring[i].userName].GetUserInfo(
                            (_error, userBuddyInfo) =>
                            {
                                if (_error.IsSuccess && BuddiesMenuSetup.Instance != null)
                                {
                                    BuddiesMenuSetup.Instance.UpdateBuddy(userBuddyInfo.name);
                                }
                            }, true);
                    }
                }
            }
        }
        else
        {
            SendRoomNullErrorToKontagent(error.ErrorMessage);
            Debug.LogError(error.ErrorMessage);
        }
    }

    /// <summary>
    /// The only room-manager handler with a try/catch; exceptions from the game's OnPlayerReady are
    /// logged and not rethrown.
    /// </summary>
    public void OnOpponentReady(Engine.Wrapper.ErrorWrapper error, Sfs2X.Entities.Room room, String str, int integer)
    {
        Debug.Log("OnOpponentReady");
        try
        {
            if (error.IsSuccess)
            {
                PokerGame pg = null;

                if (room == null)
                {
                    Debug.LogError("Game not find. NAME - ROOM IS NULL");
                    return;
                }

                pg = GetGame(room.Name);

                if (pg == null)
                {
                    Debug.LogError("Game not find. NAME - " + room.Name);
                    return;
                }

                pg.OnPlayerReady(str);
            }
            else
            {
                SendRoomNullErrorToKontagent(error.ErrorMessage);
                Debug.LogError(error.ErrorMessage);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
            Debug.LogError(ex.StackTrace);
        }
    }

    /// <summary>
    /// Passes the name of the player whose turn it is to the game for the room.
    /// </summary>
    public void OnPlayerTurn(Engine.Wrapper.ErrorWrapper error, Sfs2X.Entities.Room room, String str)
    {
        Debug.Log("OnPlayerTurn");
        if (error.IsSuccess)
        {
            PokerGame pg = null;

            if (room == null)
            {
                Debug.LogError("Game not find. NAME - ROOM IS NULL");
                return;
            }

            pg = GetGame(room.Name);

            if (pg == null)
            {
                Debug.LogError("Game not find. NAME - " + room.Name);
                return;
            }

            pg.OnPlayerTurn(str);
        }
        else
        {
            SendRoomNullErrorToKontagent(error.ErrorMessage);
            Debug.LogError(error.ErrorMessage);
        }
    }

    /// <summary>
    /// Passes the new dealer's name to the game for the room.
    /// </summary>
    public void OnNextDealer(Engine.Wrapper.ErrorWrapper error, Sfs2X.Entities.Room room, String str, int integer)
    {
        Debug.Log("OnNextDealer");
        if (error.IsSuccess)
        {
            PokerGame pg = null;

            if (room == null)
            {
                Debug.LogError("Game not find. NAME - ROOM IS NULL");
                return;
            }

            pg = GetGame(room.Name);

            if (pg == null)
            {
                Debug.LogError("Game not find. NAME - " + room.Name);
                return;
            }

            pg.OnNextDealer(str);
        }
        else
        {
            SendRoomNullErrorToKontagent(error.ErrorMessage);
            Debug.LogError(error.ErrorMessage);
        }
    }

    public void OnReceivedCardTable(Engine.Wrapper.ErrorWrapper error, Sfs2X.Entities.Room room, String str, SfsToCards cards)
    {
        Debug.Log("OnReceivedCardTable");
        // A null room returns here before the error is checked, so a failed message without a room
        // sends no analytics event.
        if (room == null)
        {
            Debug.Log("OnReceivedCardTable room == null");
            return;
        }
        if (error.IsSuccess)
        {
            PokerGame pg = null;

            if (room == null)
            {
                Debug.LogError("Game not find. NAME - ROOM IS NULL");
                return;
            }

            pg = GetGame(room.Name);

            if (pg == null)
            {
                Debug.LogError("Game not find. NAME - " + room.Name);
                return;
            }
            pg.OnPlayerReceivesCards(str, cards.Cards);
        }
        else
        {
            SendRoomNullErrorToKontagent(error.ErrorMessage);
            Debug.LogError(error.ErrorMessage);
        }
    }

    /// <summary>
    /// Sends the server error message as the name of a custom analytics event, under a fixed
    /// three-part category path.
    /// </summary>
    private void SendRoomNullErrorToKontagent(string event_name)
    {
        KontagentBinding.customEvent(
            event_name, string.Empty, new string[] { "ISSUES", "GamesHandler", "Room" });
    }
}

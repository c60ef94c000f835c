/*
 * Drives one preview tile in a paged list of games. Each frame it reads the game at UpdateNumber
 * from either HandlerGames.Games or GamesHistory, chosen by WatchHistory. It then pushes score,
 * player count, name, turn text, id, player names, last action time and the card texture into the
 * tile. Every Set* method keeps the last value it drew in a last* field and skips UI writes when
 * the new value matches. ResetLastNumber clears those caches and raises IsFirst, so the next
 * Update redraws everything. The click handlers find their game by slot CurrentPage * BoxOnPage +
 * MyNumber, with slot 0 when offline.
 */
using System;
using System.Linq;
using UnityEngine;
using Engine.Wrapper;
using Engine;

public class GameViewElement : BaseObject
{
    [SerializeField]
    private GameObject yourMoveIcon;

    [SerializeField]
    private GameObject Player2, Player3, Player4, Loading;

    [SerializeField]
    private TextMesh GameName, Turn, ScoringTxt, ScoringAmount, DataTim,
        LoadLabel, TableId, TableRounds, PlName1, PlName2, PlName3, PlName4;

    [SerializeField]
    private SpriteRenderer ScoringBg;

    [SerializeField]
    private MeshRenderer CardsRender;

    [SerializeField]
    private GameObject leave, Indikator, NewMessageIndicator;

    /// <summary>
    /// Index into Games or GamesHistory. A value of -1 marks an unassigned tile, and Update
    /// deactivates the GameObject while the value is -1 or not below the game count.
    /// </summary>
    public int UpdateNumber = -1;

    /// <summary>
    /// Forces a full redraw and the first card texture hookup on the next Update. It is cleared
    /// after that frame and raised again by ResetLastNumber.
    /// </summary>
    private bool IsFirst = true;

    /// <summary>
    /// Indexed by opponent order: the aI counter in SetPlayersNames skips any participant whose
    /// shortened name equals pr_ItIsMe.
    /// </summary>
    public SpriteRenderer[] PlTempAvas, PlFBAvas;

    /// <summary>
    /// This tile's position within a page. It is added to CurrentPage * BoxOnPage to get the game's
    /// slot; for example, page 2 with 4 boxes per page and MyNumber 1 gives slot 9.
    /// </summary>
    public int MyNumber;

    /// <summary>
    /// Localization keys for the score caption when the local player's score is zero, positive or
    /// negative.
    /// </summary>
    public string gameViewEvent, gameViewAhead, gameViewBehind;

    /// <summary>
    /// Empty means nothing has been drawn yet, so the first comparison against any nonempty value
    /// causes a write.
    /// </summary>
    private string lastMult = string.Empty,
        lastRound = string.Empty,
        lastId = string.Empty;

    private int lastSetPlayerCount = -1;
    private string lastPlayerTurn = string.Empty;
    private string lastPlayerName = string.Empty;
    private int lastScoring = -1;
    private string lastActionTime = string.Empty;

    [SerializeField]
    private MaskLocalization MaskLocalize;

    /// <summary>
    /// Returns without doing anything in history or offline mode. If the slot lies past the game
    /// count, it reshows the game view instead. Otherwise it flags the game for reload, leaves its
    /// room, resets it and rejoins.
    /// </summary>
    public void ChangeCheck()
    {
        if (HandlerGames.Instance.WatchHistory) {
            return;
        }

        if (AISelectGameMode.Instance.IsOffline) {
            return;
        }

        int index = GameViewManager.Instance.elements.CurrentPage * GameViewManager.Instance.BoxOnPage + this.MyNumber;

        if (index >= HandlerGames.GetGameCount()) {
            GameViewManager.Instance.GameViewReShow( true );
            return;
        }

        if (AISelectGameMode.Instance.IsOffline) {
            index = 0;
        }

        if (HandlerGames.Instance.Games[this.UpdateNumber].JoinnigAuto)
        {
            HandlerJoinGame.Instance.ReJoinInRoom(HandlerGames.Instance.Games[this.UpdateNumber].RoomName);
        }

        // NeedLoad is raised before the reset so that a later TableClick goes through JoinClick
        // rather than showing the table directly, and Update hides Indikator meanwhile.
        HandlerGames.Instance.Games[this.UpdateNumber].NeedLoad=true;
        Engine.Wrapper.WrapperManager.Instance.ROOM_MANAGER.LeaveRoom(HandlerGames.Instance.Games[this.UpdateNumber].RoomName);
        HandlerGames.Instance.Games[this.UpdateNumber].ResetGame();
        HandlerJoinGame.Instance.ReJoinInRoom( HandlerGames.Instance.Games[this.UpdateNumber].RoomName );
    }

    /// <summary>
    /// Asks for confirmation in a popup; the lambda is the action handed to it. Inside, the tile is
    /// hidden and unassigned, the game is marked as left, a surrender is sent for its room, and the
    /// page is rebuilt without it.
    /// </summary>
    public void LeaveButtomClick()
    {
        NGUI_CreatePopup.instance.CreatePopup( string.Empty, getString( "POP_UP_TEXT_LEAVE_GAME" ),
            new String[] { getString( "POP_UP_BUTTON_YES" ), getString( "POP_UP_BUTTON_NO" ) },
            new float[0],
            new Action[] { () =>
                {
                    // The participant count must be read before UpdateNumber is set to -1 further
                    // down, because that index is used here.
                    int x = 0;
                    if (HandlerGames.Instance.WatchHistory) {
                        x = HandlerGames.Instance.GamesHistory[this.UpdateNumber].Participants.Count;
                    }
                    else {
                        x = HandlerGames.Instance.Games[this.UpdateNumber].Participants.Count;
                    }

                    KontagentBinding.customEvent( "CLICK", x.ToString(), new String[] { "GAME_WINDOW",
                        "LEAVE_GAME", this.GameName.text.ToString() } );

                    this.gameObject.SetActive( false );
                    UpdateNumber = -1;

                    // From here the game is found by its slot rather than by UpdateNumber, which
                    // now holds -1.
                    int i = GameViewManager.Instance.elements.CurrentPage * GameViewManager.Instance.BoxOnPage + this.MyNumber;
                    if (AISelectGameMode.Instance.IsOffline) {
                        i = 0;
                    }

                    // The room name is kept in idTable for the surrender call and the page update
                    // that follow.
                    String idTable = HandlerGames.Instance.Games[i].RoomName;

                    HandlerGames.Instance.Games[i].IHaveLeft();

                    WrapperManager.Instance.ROOM_MANAGER.OnSurrenders( idTable, null );

                    GameViewManager.Instance.UpdatePageAfterDeleteGame( idTable );
                } } );
    }

    /// <summary>
    /// Reports a preview click with the participant count. For active games it then selects the
    /// game at this tile's slot. The game is joined with its loading label shown if it still needs
    /// loading and no join is running for its room; otherwise the table is shown. History tiles
    /// skip straight to refreshing the next-games list.
    /// </summary>
    public void TableClick()
    {
        int x = 0;
        if (HandlerGames.Instance.WatchHistory) {
            x = HandlerGames.Instance.GamesHistory[this.UpdateNumber].Participants.Count;
        }
        else {
            x = HandlerGames.Instance.Games[this.UpdateNumber].Participants.Count;
        }
        KontagentBinding.customEvent( "CLICK", x.ToString(), new String[] { "GAME_WINDOW", "PREVIEW", this.GameName.text.ToString() } );

        int i = GameViewManager.Instance.elements.CurrentPage * GameViewManager.Instance.BoxOnPage + this.MyNumber;
        if (AISelectGameMode.Instance.IsOffline) {
            i = 0;
        }

        // A slot past the end means the tile is stale, so the view is rebuilt and the click goes
        // no further.
        if (i >= HandlerGames.GetGameCount()) {
            GameViewManager.Instance.GameViewReShow( true );
            return;
        }

        if (!HandlerGames.Instance.WatchHistory) {
            // Clicks are ignored while the game is auto-joining. A failed SetGame also ends the
            // click before any join or table display.
            if (HandlerGames.Instance.Games[this.UpdateNumber].JoinnigAuto) {
                return;
            }
            if (!HandlerGames.SetGame( i ))
                return;
            if (HandlerGames.Instance.Games[this.UpdateNumber].NeedLoad &&
                !HandlerJoinGame.Instance.InJoin(HandlerGames.Instance.Games[this.UpdateNumber].RoomName))
            {
                HandlerGames.Instance.Games[this.UpdateNumber].JoinnigShowLabel = true;
                HandlerGames.Instance.Games[this.UpdateNumber].JoinClick( i );
            }
            else {
                Table3D.Instance.ShowFirstTable();
            }
        }

        HandlerNextGame.Instance.UpdateNextGames();
    }

    /// <summary>
    /// The tile starts with the leave button hidden, names and rounds blank, and the your-turn icon
    /// off, since a null message hides it.
    /// </summary>
    private void Awake()
    {
        this.leave.SetActive( false );
        this.PlName1.text = string.Empty;
        this.PlName2.text = string.Empty;
        this.PlName3.text = string.Empty;
        this.PlName4.text = string.Empty;
        this.TableRounds.text = string.Empty;
        ShowYourTurnEffect( null );
    }

    /// <summary>
    /// Call this when the tile is given a different game. Clearing every cache makes each Set*
    /// method redraw no matter what was shown before.
    /// </summary>
    public void ResetLastNumber()
    {
        this.lastSetPlayerCount = -1;
        this.lastScoring = -1;
        this.lastId = string.Empty;
        this.lastPlayerTurn = string.Empty;
        this.lastPlayerName = string.Empty;
        this.lastActionTime = string.Empty;
        this.lastDisplayName = null;
        this.lastMult = string.Empty;
        this.lastRound = string.Empty;
        this.lastScoring = -1;
        this.lastSetPlayerCount = -1;

        this.PlName1.text = string.Empty;
        this.PlName2.text = string.Empty;
        this.PlName3.text = string.Empty;
        this.PlName4.text = string.Empty;
        this.TableRounds.text = string.Empty;
        this.IsFirst = true;
    }

    void Update()
    {
        // An unassigned or out-of-range tile switches itself off and touches no game data this
        // frame.
        if (UpdateNumber >= HandlerGames.GetGameCount() || UpdateNumber == -1) {
            this.gameObject.SetActive( false );
            return;
        }

        // Runs every frame, independent of GameChanges; its cache stops unchanged text from being
        // rewritten.
        SetLastAction();

        if (!HandlerGames.Instance.WatchHistory) {
            Loading.SetActive( HandlerGames.Instance.Games[UpdateNumber].JoinnigShowLabel );

            ShowNewMessageEffect();

            // PreviewMessageShow is a one-shot flag consumed here, so turn text can refresh even
            // when GameChanges is not set.
            if (HandlerGames.Instance.Games[UpdateNumber].TableAce.PreviewMessageShow) {
                HandlerGames.Instance.Games[UpdateNumber].TableAce.PreviewMessageShow = false;
                SetPlayerTurn();
            }

            // GameChanges is consumed before redrawing, so each signalled change produces one
            // redraw.
            if (HandlerGames.Instance.Games[UpdateNumber].GameChanges || IsFirst)
            {
                HandlerGames.Instance.Games[UpdateNumber].GameChanges = false;
                SetMyScore();

                SetPlayerCount();

                SetGameName();
                SetPlayerTurn();
                SetId();

                SetPlayersNames();

                UpdateLoadLableLocalization(); //Localization update
            }
        }
        else {
            // History tiles are drawn only once. SetPlayerTurn reads only the active Games list,
            // so the turn icon is driven from whatever Turn already shows.
            if (IsFirst) {
                SetMyScore();

                SetPlayerCount();

                SetGameName();
                ShowYourTurnEffect( this.Turn.text );

                SetId();
                SetPlayersNames();

                UpdateLoadLableLocalization(); //Localization update
            }
            Loading.SetActive( false );
            NewMessageIndicator.SetActive( false );
        }

        if (!HandlerGames.Instance.WatchHistory) {
            if (IsFirst) {
                IsFirst = false;
                // On the first frame the card texture is attached if one exists. Later frames
                // reattach only when the game raises UpdateCardsRender, which is consumed here.
                // The renderer is also registered with HandlerRenderCards when that instance
                // exists.
                if (!HandlerGames.Instance.Games[UpdateNumber].TableAce.TextureIsEmpty) {
                    CardsRender.gameObject.SetActive( true );
                    CardsRender.material.mainTexture = HandlerGames.Instance.Games[UpdateNumber].TableAce.TextureRenders;
                    if (HandlerRenderCards.instance != null) {
                        HandlerRenderCards.instance.AddMR( CardsRender );
                    }
                }
            }
            else {
                if (HandlerGames.Instance.Games[UpdateNumber].TableAce.UpdateCardsRender) {
                    HandlerGames.Instance.Games[UpdateNumber].TableAce.UpdateCardsRender = false;

                    if (!HandlerGames.Instance.Games[UpdateNumber].TableAce.TextureIsEmpty) {
                        CardsRender.gameObject.SetActive( true );
                        CardsRender.material.mainTexture = HandlerGames.Instance.Games[UpdateNumber].TableAce.TextureRenders;
                        if (HandlerRenderCards.instance != null) {
                            HandlerRenderCards.instance.AddMR( CardsRender );
                        }
                    }
                }
            }

            // The indicator shows once the game no longer needs loading.
            Indikator.SetActive( !HandlerGames.Instance.Games[UpdateNumber].NeedLoad );
            leave.SetActive( false );
        }
        else {
            if (IsFirst) {
                IsFirst = false;
                if (!HandlerGames.Instance.GamesHistory[UpdateNumber].TableAce.TextureIsEmpty) {
                    CardsRender.gameObject.SetActive( true );
                    CardsRender.material.mainTexture = HandlerGames.Instance.GamesHistory[UpdateNumber].TableAce.TextureRenders;
                    if (HandlerRenderCards.instance != null) {
                        HandlerRenderCards.instance.AddMR( CardsRender );
                    }
                }
            }
            else {
                if (HandlerGames.Instance.GamesHistory[UpdateNumber].TableAce.UpdateCardsRender) {
                    HandlerGames.Instance.GamesHistory[UpdateNumber].TableAce.UpdateCardsRender = false;

                    if (!HandlerGames.Instance.GamesHistory[UpdateNumber].TableAce.TextureIsEmpty) {
                        CardsRender.gameObject.SetActive( true );
                        CardsRender.material.mainTexture = HandlerGames.Instance.GamesHistory[UpdateNumber].TableAce.TextureRenders;
                        if (HandlerRenderCards.instance != null) {
                            HandlerRenderCards.instance.AddMR( CardsRender );
                        }
                    }
                }
            }

            Indikator.SetActive( false );
            leave.SetActive( false );
        }
    }

    private void UpdateLoadLableLocalization()
    {
        if (MaskLocalize != null) {
            MaskLocalize.updateLocalization();
        }
    }

    private string[] lastDisplayName;

    /// <summary>
    /// Trims the name and returns it unchanged if shorter than 9 characters. A longer name is cut
    /// at its first space when that space sits at index 3 to 9; otherwise it becomes 8 characters
    /// plus "..". For example, "Alexander Smith" has its space at 9 and gives "Alexander", while
    /// "Christopher" gives "Christop..".
    /// </summary>
    private string PreviewNameCorrect(string st)
    {
        int maxNameSize = 9;

        st = st.Trim();
        if (st.Length >= maxNameSize) {
            if (st.Contains( " " )) {
                int i = st.IndexOf( ' ' );
                if (i >= 3 && i <= maxNameSize) {
                    return st.Substring( 0, i );
                }
            }

            return st.Substring( 0, maxNameSize - 1 ) + "..";
        }
        return st;
    }

    /// <summary>
    /// Each name label is rewritten only for participants whose Dname changed since the last call.
    /// IdPlayer 0 to 3 chooses the label, and values outside that range set none. In history mode,
    /// Turn first shows hs_Completed and is then overridden by hs_OpponentLeft or hs_YouLeft when a
    /// changed participant has history_left.
    /// </summary>
    public void SetPlayersNames()
    {
        PokerGame game;

        bool watch_history = HandlerGames.Instance.WatchHistory;

        if (watch_history) {
            if (UpdateNumber >= HandlerGames.Instance.GamesHistory.Count || UpdateNumber < 0) return;
            game = HandlerGames.Instance.GamesHistory[UpdateNumber];
        }
        else {
            if (UpdateNumber >= HandlerGames.Instance.Games.Count || UpdateNumber < 0) return;
            game = HandlerGames.Instance.Games[UpdateNumber];
        }

        var list = game.Participants;

        if (watch_history) {
            Turn.text = Messages.Instance.hs_Completed;
        }

        // A change in participant count reallocates the cache with all entries null, so every name
        // is redrawn.
        if (list != null) {
            if (lastDisplayName == null ||
                lastDisplayName.Length != list.Count)
                lastDisplayName = new string[list.Count];
        }

        int aI = 0;

        // aI advances for each non-local participant, changed or not, so avatar slots stay in
        // opponent order. With players me, A and B where only B changed, A's unchanged branch
        // still moves aI to 1 and B gets avatar slot 1.
        for (int i = 0; i < list.Count; i++) {
            list[i].updateLabelItIsMe(); //Update of Me label

            if (lastDisplayName[i] != list[i].Dname) {
                string str = PreviewNameCorrect( list[i].Dname );

                if (str != Messages.Instance.pr_ItIsMe) {
                    BuddyItem.UpdateFBAvatar( list[i].Name, PlFBAvas[aI], PlTempAvas[aI].gameObject );
                    aI++;

                    if (watch_history) {
                        if ((list[i]).history_left) {
                            Turn.text = Messages.Instance.hs_OpponentLeft;
                        }
                    }
                }
                else {
                    if (watch_history) {
                        if ((list[i]).history_left) {
                            Turn.text = Messages.Instance.hs_YouLeft;
                        }
                    }
                }

                switch (list[i].IdPlayer) {
                    case 0:
                        PlName1.text = str;
                        break;
                    case 1:
                        PlName2.text = str;
                        break;
                    case 2:
                        PlName3.text = str;
                        break;
                    case 3:
                        PlName4.text = str;
                        break;
                }

            }
            else if (PreviewNameCorrect( list[i].Dname ) != Messages.Instance.pr_ItIsMe) {
                aI++;
            }
            lastDisplayName[i] = list[i].Dname;
        }

        int timePr = game.Round;
        int timeAll = game.RoundsMustBe;
        // Built as current round over total rounds, for example "3/10".
        string rounds = timePr + "/" + timeAll;

        // Becomes "x" plus SCORE_MULTIPLIER, for example "x2", or "    x1" when the game has no
        // settings.
        string mult = "x";
        if (game != null) {
            if (game.GameSett != null)
                mult += game.GameSett.SCORE_MULTIPLIER;
            else {
                mult = "    x1";
            }
        }

        // With fewer than 3 participants, PlName3 and PlName4 hold no names, so they show the
        // multiplier and rounds. With more, both go into TableRounds, for example "3/10 (x2)".
        if (list.Count < 3) {
            if (mult != lastMult)
                PlName3.text = mult;
            if (lastRound != rounds)
                PlName4.text = rounds;
        }
        else {
            if (mult != lastMult || lastRound != rounds)
                TableRounds.text = rounds + " (" + mult + ")";
        }

        lastRound = rounds;
        lastMult = mult;
    }

    private void ShowNewMessageEffect()
    {
        NewMessageIndicator.SetActive( HandlerGames.Instance.Games[UpdateNumber].NewMessagesContain );
    }

    private void SetId()
    {
        string ID = string.Empty;
        if (HandlerGames.Instance.WatchHistory) {
            ID = HelpFunc.IdFormat( HandlerGames.Instance.GamesHistory[UpdateNumber].Id.ToString() );
        }
        else {
            ID = HelpFunc.IdFormat( HandlerGames.Instance.Games[UpdateNumber].Id.ToString() );
        }

        if (ID != lastId) {
            TableId.text = ID;
        }

        lastId = ID;
    }

    private void SetPlayerCount()
    {
        int count;

        if (HandlerGames.Instance.WatchHistory) {
            count = HandlerGames.Instance.GamesHistory[UpdateNumber].Participants.Count;
        }
        else {
            count = HandlerGames.Instance.Games[UpdateNumber].Participants.Count;
        }

        if (lastSetPlayerCount != count) {
            switch (count) {
                case 2:
                    Player2.SetActive( true );
                    Player3.SetActive( false );
                    Player4.SetActive( false );
                    break;
                case 3:
                    Player2.SetActive( true );
                    Player3.SetActive( true );
                    Player4.SetActive( false );
                    break;
                case 4:
                    Player2.SetActive( true );
                    Player3.SetActive( true );
                    Player4.SetActive( true );
                    break;
            }
        }

        lastSetPlayerCount = count;
    }

    /// <summary>
    /// Reads only the active Games list. A message longer than 11 characters is wrapped in a size
    /// tag that shrinks as the text grows. With fontSize 30 and 12 characters, siz is 22 and conv
    /// is 12/22*12 ≈ 6.55, giving &lt;size=15&gt;.
    /// </summary>
    public void SetPlayerTurn()
    {
        if (UpdateNumber >= HandlerGames.Instance.Games.Count || UpdateNumber < 0) return;
        String str = HandlerGames.Instance.Games[UpdateNumber].TableAce.PreviewMessage;

        if (str.Length > 11) {
            float siz = Turn.fontSize - 8;
            float conv = str.Length / siz * str.Length;

            str = "<size=" + (int)(siz - conv) + ">" + str + "</size>";
        }

        // The your-turn icon is refreshed only when the turn text actually changes.
        if (lastPlayerTurn != str) {
            Turn.text = str;
            ShowYourTurnEffect( this.Turn.text );
        }

        lastPlayerTurn = str;
    }

    private void SetGameName()
    {
        string str = string.Empty;
        if (HandlerGames.Instance.WatchHistory) {
            if (HandlerGames.Instance.GamesHistory[UpdateNumber] != null) {
                if (HandlerGames.Instance.GamesHistory[UpdateNumber].GameSett != null) {
                    str = HandlerGames.Instance.GamesHistory[UpdateNumber].GameSett.NAME;
                }
            }
        }
        else {
            if (HandlerGames.Instance.Games[UpdateNumber] != null) {
                if (HandlerGames.Instance.Games[UpdateNumber].GameSett != null) {
                    str = HandlerGames.Instance.Games[UpdateNumber].GameSett.NAME;
                }
            }
        }

        if (lastPlayerName != str) {
            GameName.text = str;
        }

        lastPlayerName = str;
    }

    /// <summary>
    /// Finds the local player through ItIsMe and leaves the display alone if there is none. A score
    /// of 0 shows the event caption on gray. A positive score shows the ahead caption, for example
    /// "+5", with the win color. A negative score shows the behind caption, for example "-3", with
    /// the lose color.
    /// </summary>
    private void SetMyScore()
    {
        PokerPlayer myPokerPlayer;
        if (HandlerGames.Instance.WatchHistory) {
            myPokerPlayer = HandlerGames.Instance.GamesHistory[UpdateNumber].Participants.FirstOrDefault( pl => pl.ItIsMe );
        }
        else {
            myPokerPlayer = HandlerGames.Instance.Games[UpdateNumber].Participants.FirstOrDefault( pl => pl.ItIsMe );
        }

        if (myPokerPlayer == null) {
            return;
        }

        if (lastScoring != myPokerPlayer.Score) {
            this.ScoringTxt.text = myPokerPlayer.Score == 0 ? getString( this.gameViewEvent ) :
                    myPokerPlayer.Score > 0 ? getString( this.gameViewAhead ) : getString( this.gameViewBehind );
            this.ScoringAmount.text = (myPokerPlayer.Score > 0 ? "+" : "") + myPokerPlayer.Score;
            this.ScoringBg.color = myPokerPlayer.Score == 0 ? Color.gray : myPokerPlayer.Score > 0 ? T2D.Data.WinSpriteColor : T2D.Data.LoseSpriteColor;
        }

        this.lastScoring = myPokerPlayer.Score;
    }

    private string getString(string mask)
    {
        return Localization.instance.Get( mask );
    }

    /// <summary>
    /// History tiles show a formatted date of the last action. Active tiles show the text
    /// TimeElapsedConverter produces for it.
    /// </summary>
    private void SetLastAction()
    {
        String date;

        if (HandlerGames.Instance.WatchHistory) {
            date = HelpFunc.FormatDateTime( HandlerGames.Instance.GamesHistory[UpdateNumber].TableAce.TimeLastAction, false );
        }
        else {
            date = TimeElapsedConverter.Instance.GetTextTime( HandlerGames.Instance.Games[UpdateNumber].TableAce.TimeLastAction );
        }

        if (date != lastActionTime) {
            this.DataTim.text = date;
        }

        lastActionTime = date;
    }

    /// <summary>
    /// Null or empty text hides the icon. Otherwise the icon is shown only when the text contains
    /// "TURN", compared case-sensitively.
    /// </summary>
    private void ShowYourTurnEffect( String message )
    {
        if (String.IsNullOrEmpty( message )) {
            this.yourMoveIcon.SetActive( false );
            return;
        }

        this.yourMoveIcon.SetActive( message.Contains( "TURN" ) );
    }
}

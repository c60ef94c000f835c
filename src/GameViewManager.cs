/*
 * Drives the games lobby, which shows the player's games across two sliding pages. GeneratePull
 * creates 2*BoxOnPage reusable GameViewElement boxes. GameViewReShow maps the current page's slice
 * of the sorted HandlerGames list onto one half of those boxes and parents them to Page1 or Page2
 * slots. NextPage and ChangePage update the page index held by elements, refill the hidden page
 * and tween both pages 2048 units so one slides out while the other slides in. Show and Hide
 * switch between lobby and table, and the static Logaut resets the game handlers on logout.
 * GeneratePull must run before any reshow, because Pull is indexed directly.
 */
using UnityEngine;
using Poker;
using System.Collections.Generic;
using Engine.Wrapper;
using NetworkIO.NetworkSystem;
using System.Linq;

public class GameViewManager : BaseObject {

    /// <summary>
    /// Boxes 0 to BoxOnPage-1 serve Page1 and the rest serve Page2.
    /// </summary>
    public List<GameViewElement> Pull = new List<GameViewElement>();
	
    public GridChangeSize Page1;
    public GridChangeSize Page2;

    public float TimeToShowWindow = 0.1f;
    public static bool WindowHsow = false;

    public float DistanceToChangePage = 150;
    public float SpeedChangePage = 0.28f;

    public PlaceCountController elements;
    public float TimeToShowDelayWindow = 0;

    public ButtonCombined btnNewGame;

    public System.Action CallbackDone;

    public string HeaderText = string.Empty;
    public string HistoryText = string.Empty;

    public string CPUText = string.Empty;
    public string PAPText = string.Empty;

    /// <summary>
    /// Stays 3 until the GetSlots reply in Awake replaces it with the server's total slot count.
    /// </summary>
    int slotsMax = 3;

    public TextMesh MainText;
    public GameObject IconGames;
    public GameObject IconHistory;
    public TextMesh MyName;

    public int BoxOnPage = 6;
    public BackgroundGroup BK;
    public GameObject PrefabBox;

    public static GameViewManager Instance = null;

    /// <summary>
    /// Makes HidePreview run HideOtherPreview only once after each GameViewReShow, which clears it
    /// again.
    /// </summary>
    bool hideNow = false;

    /// <summary>
    /// Offline shows the CPUText or PAPText label, chosen by IsBot, and switches to CPU mode.
    /// Online shows either the history count or active games against the slot limit, e.g. "header
    /// (2/3)". It does nothing online while HandlerGames has no instance.
    /// </summary>
    public void SetGameCount() {
        if (AISelectGameMode.Instance.IsOffline) {
            if (AISelectGameMode.Instance.IsBot) {
                MainText.text = getStringByMask(CPUText);
            } else {
                MainText.text = getStringByMask(PAPText);
            }
            CPUMode(true);
        } else {
            if (HandlerGames.Instance != null) {
                if (HandlerGames.Instance.WatchHistory) {
                    MainText.text = getStringByMask(HistoryText) + " (" + HandlerGames.Instance.GamesHistory.Count + ")";
                } else {
                    MainText.text = getStringByMask(HeaderText) + " (" + HandlerGames.Instance.Games.Count + "/" + slotsMax + ")";
                }
            }
        }
    }

    #region CPUMode Events
    /// <summary>
    /// CPU mode hides both icons and clears the player name. Leaving it only resets the header
    /// text, and the icons are left as they are.
    /// </summary>
    public void CPUMode(bool isCPU)
    {
        IconGames.SetActive(!isCPU);
        if (isCPU) {
            IconHistory.SetActive(false);
            MyName.text = string.Empty;
            if (AISelectGameMode.Instance.IsBot) {
                MainText.text = getStringByMask(CPUText);
            } else {
                MainText.text = getStringByMask(PAPText);
            }
        } else {
            MainText.text = getStringByMask(HeaderText);
        }
    }

    string getStringByMask(string mask) {
        return Localization.instance.Get(mask);
    }

    //Button
    public void UIGamesModeChange()
    {
        GamesModeChange();
    }

    public void GamesModeChange(bool forceShow = false)
    {
        // Volume is restored on both paths before the screen changes.
        AudioListener.volume = 1;
        // forceShow jumps straight to mode selection and hides the login screen without logging
        // out.
        if (forceShow)
        {
            AISelectGameMode.Instance.Show();
            LoginScreen.Instance.Hide();
            return;
        }

        // Only online sessions store IsChangeMode=1 before logout; offline ones log out without
        // it.
        if (!AISelectGameMode.Instance.IsOffline)
        {
            PlayerPrefs.SetInt("IsChangeMode", 1);
            PlayerPrefs.Save();
        }
        StartGame.Instance.LogoutButtonWasPushed();       
    }

    public bool isWatchHistory() {
        return HandlerGames.Instance.WatchHistory;
    }
    #endregion

    /// <summary>
    /// Switching between active and history lists only happens online; offline it just reshows the
    /// lobby.
    /// </summary>
    public void GamesWatch() {
		if (!AISelectGameMode.Instance.IsOffline)
        {
		    HandlerGames.Instance.WatchHistory = !HandlerGames.Instance.WatchHistory;
		
		    IconGames.SetActive(!HandlerGames.Instance.WatchHistory);
		    IconHistory.SetActive(HandlerGames.Instance.WatchHistory);
		}
		Show();
    }

    /// <summary>
    /// Static so Logaut can call it. Without an Instance only the flag is reset.
    /// </summary>
    public static void GamesWatchLogout() {
        HandlerGames.Instance.WatchHistory = false;

        if (Instance != null) {
            Instance.IconGames.SetActive(!HandlerGames.Instance.WatchHistory);
            Instance.IconHistory.SetActive(HandlerGames.Instance.WatchHistory);
        }
    }

    /// <summary>
    /// Always returns to the active games list, whatever the history flag was.
    /// </summary>
    public void ForceShowGames() {
        HandlerGames.Instance.WatchHistory = false;

        IconGames.SetActive(!HandlerGames.Instance.WatchHistory);
        IconHistory.SetActive(HandlerGames.Instance.WatchHistory);
        Show();
    }

    /// <summary>
    /// Resets every handler's static state. The lobby is hidden only if one exists, and
    /// GamesWatchLogout runs last so the history flag is cleared even without an instance.
    /// </summary>
    public static void Logaut() {
        HandlerBuddies.Logout();
        HandlerGames.Logout();
        HandlerNextGame.Logout();
        HandlerJoinGame.Logout();
        PlaceCountController.Logout();
        if (Instance != null) {
            Instance.Hide();
        }

        Table3D.Logout();
        HandlerChat.Logout();
        
	    HandlerDeckScreenControl.Logout();
	    HandlerFeltColor.Logout();

	    GamesWatchLogout();
    }

    /// <summary>
    /// Replaces Pull with 2*BoxOnPage new boxes parented to this object, one set per page; with
    /// BoxOnPage 6 that is 12 boxes.
    /// </summary>
    public void GeneratePull() {
        Pull = new List<GameViewElement>();

        int count = BoxOnPage * 2;
        for (int i = 0; i < count; i++)
        {
            GameObject tgm = NGUITools.AddChild(gameObject, PrefabBox);
            Pull.Add(tgm.GetComponent<GameViewElement>());
        }
    }

    /// <summary>
    /// Exact comparison: the first page counts as showing only while Page1 rests at its normal x.
    /// After a move that sends it to ±2048, Page2 is the visible page.
    /// </summary>
    public bool ThisIsFirstPage()
    {
        return (Page1.trans.localPosition.x == Page1.NormalPosition.x);
    }

    #region New Game Events
    //Button
    public void OnNewGame() {
        CreateGame_set_controller.instance.ShowSet();

        KontagentBinding.customEvent("OPEN", string.Empty, new string[] { "MAIN_WINDOW", "CREATE_GAME" });
        FindFriends.challengeFriend(string.Empty);

        if (!AISelectGameMode.Instance.IsOffline) {
            ShowAD.LoadAndShow();
        }

        Instance.ForceShowGames();
    }

    /// <summary>
    /// Closes every open side menu, opens game creation, and when the current profile has a name,
    /// presets that user as the invite in slot 0.
    /// </summary>
    public void challengePlayer() {
        OpenSideMenu[] menuObjects = (OpenSideMenu[])FindObjectsOfType(typeof(OpenSideMenu));

        // All is used only to visit each menu; the predicate always returns true, so none is
        // skipped.
        menuObjects.All(delegate(OpenSideMenu menu) {
            if (menu.menuOpened) {
                menu.ToggleMenu();
            }
            return true;
        });

        string name = UserProfileController.Instance.getCurrentUserName();

        Instance.OnNewGame();

        if(name != string.Empty) {
            FindFriends.challengeFriend(name);
            CreateGame.challengedName = name;
            CreateGame.Instance.Users.UserInvite(0, name);
        }
    }
    #endregion

    void Awake() {
        // Runs after every preload finish, so it repeats on each login.
        Preloader.instance.OnPreloadFinish +=()=> {
            // reset max rounds
            PlayerPrefs.SetInt(Wrapper.currentUser.Name + "NumRound", 10);
            PlayerPrefs.Save();

            WrapperManager.Instance.BUDDY_MANAGER.GetBuddyName(Wrapper.currentUser.Name, (e, n) => {
                MyName.text = n;
            });

            WrapperManager.Instance.GetSlots((error, all, free) => {
                if (error.IsSuccess) {
                    // Only the total is kept; the free-slot count is ignored.
                    slotsMax = all;
                } else {
                    NGUI_CreatePopup.instance.CreatePopup(getString("POP_UP_TITLE_GVM_GETSLOT_ERR"), error.ErrorMessage, getString("POP_UP_BUTTON_OK"));
                }
            });
        };
    }

    private string getString(string mask) {
        return Localization.instance.Get(mask);
    }

    void Update() {
        // Offline mode rechecks the create-game button every frame.
        if (AISelectGameMode.Instance != null && AISelectGameMode.Instance.IsOffline) {
            HandlerAI.Instance.CheckShowCreateGameBTN();
        }
    }

    #region ManagerHide Events
    //Software enter to Games Manager
    public void Show() {
        WindowMaster.Instance.Screens.SCGameManager = true;

        PokerGame UGame = HandlerGames.GetGame();

        if (((UGame != null) && (UGame.CurrentGameState == PokerGame.EState.SetCards))) {
            Table3D.GetCUrrentTable().OutWithOutSetCards();
        }

        // Finished games leave in two steps. The first Show after GameOver only sets ToHistoryNow,
        // and the next Show removes the game.
        if (UGame != null) {
            if (UGame.ToHistoryNow) {
                HandlerGames.RemoveGame(UGame.RoomName);
            }
            else if (UGame.CurrentGameState == PokerGame.EState.GameOver) {
                UGame.ToHistoryNow = true;
            }
        }

        HandlerDeckControl.Instance.ResetCurrentDeck();

        HandlerGames.Instance.SelectedGameS = string.Empty;

        if (SoundManager.instance != null) {
            SoundManager.instance.Play("lobby");
        }

        Table2D.Instance.Hide();
        Table3D.Instance.ResetAllTables();

        GameViewReShow(ThisIsFirstPage());
        
        gameObject.SetActive(true);
    }

    public void ReShow() {
        GameViewReShow(ThisIsFirstPage());
    }

    //Software exet from Games Manager
    public void Hide() {
        WindowMaster.Instance.Screens.SCGameManager = false;
        if (SoundManager.instance != null) {
            SoundManager.instance.Stop("lobby");
        }

        Table2D.Instance.Show();
        gameObject.SetActive(false);
    }
    #endregion

    #region UpdatePage Events
    //Server add new Game or LoadLobby
    public void NewGameAdded(bool show = false, string name = "", long id = 0) {
        if (show) {
            PokerGame game = HandlerGames.GetGame(name);
            if (game != null) {
                game.Id = id;
            }
            else {
                Debug.LogError("NewGameAdded room is null " + name);
            }
        }

        GameViewReShow(ThisIsFirstPage());

    }

    /// <summary>
    /// Hides the boxes of the page that is not showing, at most once until the next reshow.
    /// </summary>
    public void HidePreview() {
        if (!hideNow) {
            if (HideOtherPreview != null) {
                HideOtherPreview();
            }
            hideNow = true;
        }
    }

    /// <summary>
    /// Like ReShow(name) but does not call Show, so screen state and music are left as they are.
    /// </summary>
    public void UpdatePageAfterDeleteGame(string name) {
        HandlerGames.RemoveGame(name);
        GameViewReShow(ThisIsFirstPage());
    }

    //Server delete Game
    public void ReShow(string name) {
        HandlerGames.RemoveGame(name);
        GameViewReShow(ThisIsFirstPage());
        Show();
    }
    #endregion

    public System.Action HideOtherPreview;

    #region GameViewReShow Events
    //All Events
    public void GameViewReShow(bool pageOne) {
		SetGameCount();
        // Sorting comes first so UpdateNumber indices match the order shown.
        HandlerGames.SortGames();

	    int GameCount = HandlerGames.GetGameCount();

	    // elements gets the new count before its CurrentPage is read below.
	    elements.SetGameCount(GameCount);

	    int start = elements.CurrentPage*BoxOnPage;
	    int end = start+BoxOnPage < GameCount ? start+BoxOnPage : GameCount;

	    // pageOne picks which half of Pull to fill; unstep names the other half, for
	    // HideOtherPreview.
	    int PullNumber = pageOne ? 0 : BoxOnPage;
	    int unstep = pageOne ? BoxOnPage : 0;

	    int PageNumber = 0;

	    while(start<end) {
		    Pull[PullNumber].gameObject.SetActive(true);

		    if(pageOne) {
			    Pull[PullNumber].gameObject.transform.parent = Page1.Items[PageNumber].transform;
		    }
		    else {
			    Pull[PullNumber].gameObject.transform.parent = Page2.Items[PageNumber].transform;
		    }
            Pull[PullNumber].gameObject.transform.localPosition = Vector3.zero;
            Pull[PullNumber].gameObject.transform.localScale = Vector3.one;
		
		    Pull[PullNumber].MyNumber = PageNumber;
		    Pull[PullNumber].UpdateNumber = start;
            Pull[PullNumber].ResetLastNumber();
		
    	   start++;PageNumber++;PullNumber++;
        }

        // Empty slots on a partial page are hidden and marked -1 so their boxes show nothing.
        for (; PageNumber < BoxOnPage; PageNumber++, PullNumber++) {
            Pull[PullNumber].UpdateNumber = -1;
            Pull[PullNumber].gameObject.SetActive(false);
        }

        hideNow = false;
        // Hides the half of Pull not just filled, stopping early if Pull is shorter than expected.
        HideOtherPreview =()=> {
            int count = unstep;
            for(int i=0; i<BoxOnPage; i++) {
                if(count >= Pull.Count) {
                    break;
                }
                Pull[count].UpdateNumber = -1;
                Pull[count].gameObject.SetActive(false);

                count++;
            }
        };

	    elements.RepositGrid();
    }
    #endregion

    #region ChangePage Events

    //Button
    public void NextPage(ListElement le)
    {
        for (int i = 0; i < elements.Elements.Count; i++)
        {
            if (elements.Elements[i] == le) {
                if (i > elements.CurrentPage) {
                    if (i < elements.CurrentSize) {
                        elements.SetNewPage(i);
                        Move(-1, 1);
                    }
                } else if(i < elements.CurrentPage)
                {
                    elements.SetNewPage(i);
                    Move(1, -1);
                }
                break;
            }
        }
        elements.RepositGrid();
    }

    /// <summary>
    /// r is the direction the visible page slides out and l is the side the incoming page starts
    /// from. Move(-1, 1) refills the hidden page, snaps it to x=+2048, slides the visible page to
    /// -2048 and brings the refilled one to its normal x.
    /// </summary>
    void Move(int r,int l)
    {
        GameViewReShow(!ThisIsFirstPage());

        if (ThisIsFirstPage())
        {
            Page2.gameObject.transform.localPosition = new Vector3(l*2048,Page2.NormalPosition.y,0);

            TweenPosition.Begin(Page1.gameObject, SpeedChangePage, new Vector3(r * 2048, Page1.NormalPosition.y, 0));
            TweenPosition.Begin(Page2.gameObject, SpeedChangePage, new Vector3(Page2.NormalPosition.x, Page2.NormalPosition.y, 0));
        }
        else
        {
            Page1.gameObject.transform.localPosition = new Vector3(l * 2048, Page1.NormalPosition.y, 0);

            TweenPosition.Begin(Page2.gameObject, SpeedChangePage, new Vector3(r * 2048, Page2.NormalPosition.y, 0));
            TweenPosition.Begin(Page1.gameObject, SpeedChangePage, new Vector3(Page1.NormalPosition.x, Page1.NormalPosition.y, 0));
        }
    }

    /// <summary>
    /// A negative drag goes to the next page and any other value goes back one; drags past either
    /// end do nothing.
    /// </summary>
    public void ChangePage(float dist)
    {
        if (dist < 0)
        {
            if (elements.CurrentPage + 1 < elements.CurrentSize)
            {
                elements.SetNewPage(elements.CurrentPage + 1);
                Move(-1, 1);
            }
        }
        else
        {
            if (elements.CurrentPage != 0)
            {
                elements.SetNewPage(elements.CurrentPage - 1);
                Move(1, -1);
            }
        }
    }
    #endregion
}

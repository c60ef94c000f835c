/*
 * Runs the create-game screen. It holds up to three invited opponents in avatar slots, arranges
 * those slots for the chosen game mode, and on confirmation creates the game online or against the
 * AI. Refresh rebuilds the invite state in CInvitedUsers and restores the settings saved for the
 * current user in PlayerPrefs. ModeChage and ActivateMultiplayer set PlayerCount, which
 * ChangePlayerCount turns into visible, tweened avatar slots. CreateClick saves the form through
 * CreateGame_SelectGameProfile, checks the opponent count, the three/four-player upgrade and free
 * game slots, and only then asks Logic to create the game. BuddyClick hides this panel while the
 * friend picker is open and refills the slots from the picker's selection.
 */
using System.Collections.Generic;
using System.Linq;
using Engine.Wrapper;
using TouchScript.Gestures;
using UnityEngine;
using System;

/// <summary>
/// Forwards a click on a buddy icon to CreateGame.BuddyClick, passing the slot number set on this
/// component.
/// </summary>
public class BuddyIconClick : MonoBehaviour
{
    public CreateGame cg;
    public int number;
    
    public void OnClick_callback()
    {
        cg.BuddyClick(number);
    }
}

/// <summary>
/// Holds the three opponent slots next to the current user. Each slot pairs a login with its avatar
/// control, and an empty login marks the slot as free.
/// </summary>
public class CInvitedUsers
{
    /// <summary>
    /// All three controls must be non-null, because the Reset call below makes every icon show its
    /// free state.
    /// </summary>
    public CInvitedUsers(CreateGame_AvatarControl i0,CreateGame_AvatarControl i1,CreateGame_AvatarControl i2)
    {
        Names = new UserSate[3]
        {
            new UserSate(),
            new UserSate(),
            new UserSate()
        };
        Names[0].Icon = i0;
        Names[1].Icon = i1;
        Names[2].Icon = i2;
        Reset();
    }

    /// <summary>
    /// One invite slot: the invited login (empty string when free) and the avatar control that
    /// displays it.
    /// </summary>
    public class UserSate
    {
        public string Login = string.Empty;
        public CreateGame_AvatarControl Icon;

        /// <summary>
        /// Marks the slot free. Online, ShowGreen(true) also clears the control's name label and
        /// avatar.
        /// </summary>
        public void Reset()
        {
            Icon.ShowGreen(true);
            Login = string.Empty;
        }
    }

    public UserSate[] Names;

    /// <summary>
    /// Puts the current user first, then adds the non-empty logins of the first PlayerCount-1
    /// slots. For example, with PlayerCount 3 and slots "a", "", "b", only slots 0 and 1 are read,
    /// giving [current user, "a"] and true. The result is true only when at least one opponent was
    /// added.
    /// </summary>
    public bool TryStart(out List<string> plrs)
    {
        plrs = new List<string>();
        plrs.Add(Engine.Wrapper.Wrapper.currentUser.Name);
        for (int i = 0; i < CreateGame.Instance.PlayerCount - 1; i++)
        {
            if (Names[i].Login != string.Empty)
                plrs.Add(Names[i].Login);
        }
        return plrs.Count > 1;
    }

    /// <summary>
    /// Moves the login from slot u1 to slot u2, overwriting whatever u2 held, then makes u1 show
    /// free and u2 show taken.
    /// </summary>
    private void Swap(int u1, int u2)
    {
        Names[u2].Login = Names[u1].Login;
        Names[u1].Login = string.Empty;
        Names[u2].Icon.ShowGreen(false);
        Names[u1].Icon.ShowGreen(true);
    }

    public void Reset()
    {
        // All is used only to visit every slot; the lambda returns true so the walk never stops
        // early.
        Names.All((n) => { n.Reset(); return true; });
    }

    /// <summary>
    /// Fills slot i (0 to 2) and hands the name to the avatar control, which shows it directly
    /// offline or looks up the display name and avatar online.
    /// </summary>
    public void UserInvite(int i, string name)
    {
        Names[i].Login = name;
        Names[i].Icon.ShowGreen(false);
        Names[i].Icon.setName(name);
    }

    /// <summary>
    /// Returns the first slot whose login equals name, or null if none does; an empty name matches
    /// the first free slot.
    /// </summary>
    public UserSate GetUser(string name)
    {
        return Names.FirstOrDefault((t) => { return name == t.Login; });
    }
}

public class CreateGame : BaseObject
{
    public float TimeToShowWindow = 0.1f;
    public float TimeToShowDelayWindow;
    public float SpeedChangeIconPlayers = 1.0f;
    /// <summary>
    /// The larger of AvatarHeight and height is the slot height GetPosition uses for the layout.
    /// </summary>
    public int AvatarHeight = 155;
    public int AvatarsOffset = 10;

    /// <summary>
    /// Total seats, including the current user. ModeChage and ActivateMultiplayer set it to 2, 3 or
    /// 4, and TryStart reads slots only up to PlayerCount-1.
    /// </summary>
    public int PlayerCount = 4;

    public int height = 100;

    public CreateGame_AvatarControl BuddyFirst;
    public CreateGame_AvatarControl BuddySecond;
    public CreateGame_AvatarControl BuddyThird;

    /// <summary>
    /// Its local position is the centre around which ChangePlayerCount places the avatar slots.
    /// </summary>
    public Transform CenterOfTweenPosition;

    public NGUI_BaseButton Create;
    public NGUI_BaseButton Cancel;

	/// <summary>
	/// The four setting rows; CreateGame_SelectGameProfile.CreateGameWithSettings parses the game
	/// settings from their label texts.
	/// </summary>
	public CreateGameItem_non_ngui_c setting1_numberOfTables_c;
    public CreateGameItem_non_ngui_c setting2_numberOfRound_c;
    public CreateGameItem_non_ngui_c setting3_scoringMultiplier_c;
    public CreateGameItem_non_ngui_c setting4_gameMode_c;

	public CreateGame_MainWindow_c settingGame;

    /// <summary>
    /// Child colliders and widgets, gathered once in Start and switched off while this panel is
    /// hidden behind the friend picker.
    /// </summary>
    Collider[] _collider;
    UIWidget[] _widget;

    private string ByTitle = string.Empty;

    public Sprite2D_Collect spriteCollect;
    
    /// <summary>
    /// Price of the three/four-player upgrade, read from Wrapper.Instance.ITEMS in Refresh and
    /// charged by MultiBunkingCheck.
    /// </summary>
    private Int32 Cost;
    /// <summary>
    /// Set from the feature check in Refresh; while false, ChangePlayerCount shows only the first
    /// slot whatever PlayerCount is.
    /// </summary>
    public bool EnableMultiplayer = false;
    /// <summary>
    /// True once the upgrade is owned; until then CreateClick offers the purchase whenever there is
    /// more than one opponent.
    /// </summary>
    public bool ActiveMultiplayer = false;

    [HideInInspector]
    private List<string> _playersList;

    /// <summary>
    /// Built in Awake to re-enable the colliders. It is handed to HelpFunc.Show and ticked from
    /// Update while it is enabled.
    /// </summary>
    private CTimer _timer; 

    public CInvitedUsers Users;

    /// <summary>
    /// A login to put into the first slot when Start runs. Update clears any non-empty value every
    /// frame, so a value set after Start is dropped.
    /// </summary>
    public static string challengedName = string.Empty;

    public static CreateGame Instance;

	/// <summary>
	/// Maps the mode name to PlayerCount: Standard and Open Face give 4, Pineapple gives 3, and any
	/// other name leaves the count as it is. It returns true in every case. _playersList is built
	/// with the old count, so choosing Pineapple with three opponents invited (four names) opens a
	/// popup: OK drops the third opponent and seats three, while Cancel restores the old count and
	/// the previous mode text.
	/// </summary>
	public bool ModeChage(string value, string prev_value)
    {
        Users.TryStart(out _playersList);
        Debug.Log("ModeChage: " + value + " - " + PlayerCount + " - " + FindFriends.Instance.CountSelected() + " - " + FindFriends.Instance.buddiesFound.Count+ " - " + _playersList.Count);

        // Captured for the Cancel action, which runs after PlayerCount may already have been
        // changed below.
        int prev_player_count = PlayerCount;
        switch (value)
        {
            case "Standard":
                PlayerCount = 4;
                break;

			case "Open Face":
				PlayerCount = 4;
				break;

            case "Pineapple":
				if(_playersList.Count > 3){
					NGUI_CreatePopup.instance.CreatePopup(string.Empty,
						string.Format(getString("POP_UP_TEXT_SORRY_MAX_OPP"), value),
						new string[] { getString("POP_UP_BUTTON_OK"), getString("POP_UP_BUTTON_CANCEL") },
                        new float[0],
						new Action[] {
                            () => {
                                PlayerCount = 3;
                                // Slot 2 is the third opponent, who has no seat in a three-player
                                // game.
                                Users.Names[2].Reset();
                                ChangePlayerCount(PlayerCount);
                            },
                            () => { 
                                PlayerCount = prev_player_count;
                                ChangePlayerCount(PlayerCount);
                                // ActivateMultiplayer passes an empty previous value, and in that
                                // case the mode text is left untouched.
                                if (prev_value != string.Empty) {
                                    CreateGame_MainWindow_c.instance.SetGameModeText (prev_value);
                                }
                            }
                        });
				}
                else
                {
                    // With at most two opponents invited, three seats are enough, so no popup is
                    // needed.
                    PlayerCount = 3;                  
                }
                break;
        }
		// Runs at once, before the popup is answered; the popup's answer lays out its own count.
		ChangePlayerCount (PlayerCount);
		return true;
    }

    private string getString(string mask)
    {
        return Localization.instance.Get (mask);
    }

    public void HideCreateButton()
    {
        Create.gameObject.SetActive(false);
    }

    public void ShowCreateButton()
    {
        Create.gameObject.SetActive(true);
    }


    /// <summary>
    /// Called by the friend picker to cap its selection. Once the selected count reaches
    /// PlayerCount (for example 4 in a four-player mode), it shows a popup naming PlayerCount-1 as
    /// the maximum number of opponents and returns false.
    /// </summary>
    public bool CheckIfCanSelectMoreToInvite()
    {
        if (FindFriends.Instance.CountSelected() >= PlayerCount)
        {
           NGUI_CreatePopup.instance.CreatePopup(string.Empty,
						string.Format(getString("POP_UP_TEXT_SORRY_MAX_USER"), (PlayerCount-1).ToString(), settingGame.gm_value),
						getString("POP_UP_BUTTON_OK"));
            
            return false;
        }
        return true;
    }
    
    /// <summary>
    /// Buys the upgrade at Cost through BankPanelManager and does nothing if there is no bank
    /// panel. While the purchase is pending, start makes CreateClick return quietly instead of
    /// stacking another prompt. On a successful purchase that reports true, the upgrade is marked
    /// as bought, ActiveMultiplayer is set and CreateClick runs again, this time getting past the
    /// upgrade check.
    /// </summary>
    public void MultiBunkingCheck()
    {
		if (BankPanelManager.instance != null) {
			start = true;
			BankPanelManager.instance.purchaseInApp ("INAPP_UPGRADE_THREEFOURPLAYERS", Cost, Cost, (ErrorWrapper error, bool resultBool) => {
				// Cleared on every reply, including failed ones, so the user can retry the
				// purchase.
				start = false;
				
				if (error.IsSuccess) {
					if(resultBool){
						Engine.Wrapper.WrapperManager.Instance.STORE_MANAGER.BOUGHT.threefourhanded = 
							true;
						ActiveMultiplayer = true;
						CreateClick ();
					}
				}
			});
		}
    }

    bool start = false;

    /// <summary>
    /// All three slots stay hidden until a player count is applied through ChangePlayerCount.
    /// </summary>
    void Awake()
    {
        _timer = new CTimer(()=>
        {
            EnableColliders();
        });
       
        ActiveSet(false, false, false);
    }

	/// <summary>
	/// In CPU mode the table-count and multiplier rows are hidden and the game-mode row moves to y
	/// = 200 to take their place; otherwise it goes back to its local origin.
	/// </summary>
	public void CPUMode(bool isCPU){
		setting1_numberOfTables_c.gameObject.SetActive (!isCPU);
		setting3_scoringMultiplier_c.gameObject.SetActive (!isCPU);
		
		if (isCPU) {
			setting4_gameMode_c.gameObject.transform.localPosition = new Vector3 (0f, 200f, 0f);
		} else {
			setting4_gameMode_c.gameObject.transform.localPosition = Vector3.zero;
		}
	}


    private void EnableColliders()
    {
        HelpFunc.SetActiveCollider(true, _collider, _widget);
    }

    /// <summary>
    /// The arrays are filled only if still null, so arrays assigned earlier are kept.
    /// </summary>
    void Start()
    {
        Debug.Log("CreateGame-----Start " + gameObject.name);

        Cancel.AddCallback(CancelClick);
        Create.AddCallback(CreateClick);

        if (_collider == null)
        {
            _collider = gameObject.GetComponentsInChildren<Collider>();
        }

        if (_widget == null)
        {
            _widget = gameObject.GetComponentsInChildren<UIWidget>();
        }

        // Refresh replaces Users with a new CInvitedUsers, so the challenged user below must be
        // added after it or the invite would be lost.
        Refresh();

        if (challengedName != string.Empty)
        {
            Users.UserInvite(0, challengedName);
            challengedName = string.Empty;
        }

        if (spriteCollect != null)
            spriteCollect.Collect ();
    }

    void Update()
    {
        if(_timer.enabled)
            _timer.Update(Time.deltaTime);
        if (challengedName != string.Empty)
        {
            challengedName = string.Empty;
        }
    }

    /// <summary>
    /// The steps run in this order: at least one opponent is required; two or more opponents
    /// without the upgrade lead to a purchase prompt; offline, an AI game is created; online, free
    /// game slots are checked first. Each step that returns stops the flow until the user acts
    /// again.
    /// </summary>
    public void CreateClick()
    {
        Debug.Log("CreateClick.game");

        if (!Users.TryStart(out _playersList))
        {
            NGUI_CreatePopup.instance.CreatePopup(getString("POP_UP_TITLE_NOT_ENOUGH_PL"),
					getString("POP_UP_TEXT_INVITE_MORE_PL_G"), getString("POP_UP_BUTTON_OK"));
            return;
        }
        // _playersList includes the current user, so a count above 2 means two or more opponents.
        if (!ActiveMultiplayer && _playersList.Count > 2)
        {
            if (start)
                return;

            NGUI_CreatePopup.instance.CreatePopup(getString("POP_UP_TITLE_CREATE_GAME"),
            MsgText.Instance.pupup_ByMultiplayer,
            new string[] { MsgText.Instance.pupup_ByMultiplayerNewGameYes, MsgText.Instance.pupup_ByMultiplayerNewGameNo },
            new float[0],
            new Action[] {
                () => {
                  MultiBunkingCheck();
                  },
                () => { 
                    // Declining the upgrade keeps only the first opponent.
                    Users.Names[1].Reset();
                    Users.Names[2].Reset();
                    }
                });
            return;
        }
        

        if (AISelectGameMode.Instance.IsOffline)
        {
            CreateGame_SelectGameProfile.instance.CreateGameWithSettings();
            
            // Relies on CreateGameWithSettings having just stored the profile in
            // Logic.Instance.GameCreate._gs.
            HandlerGames.GameCreateNew(AIParams.Instance.AIRoomName, AISelectGameMode.AItype.Easy, 
                new GameSettingsMini(Logic.Instance.GameCreate._gs));

            CreateGame_set_controller.instance.HideSet();

            return;
        }
       
        // Registered before the creation starts so it is in place when creation completes. It
        // opens the game with a copy of the player list, logs the click with the player count and
        // game name, clears the invites and hides the set.
        Logic.Instance.GameCreate.GameCreatedDone =
        (games, ppt) =>
        {
            GameSettingsMini gs = new GameSettingsMini(games);                          
            HandlerGames.GameCreateNew(Logic.Instance.GameCreate.RoomName,
                                    new List<string>(_playersList), gs);
            KontagentBinding.customEvent("CLICK", _playersList.Count.ToString(),
                (new string[] { "MAIN_WINDOW", "CREATE_GAME", gs.NAME }));
            Users.Reset();      
            CreateGame_set_controller.instance.HideSet();
        };

        CreateGame_SelectGameProfile.instance.CreateGameWithSettings ();

        Logic.Instance.GameCreate._players = _playersList;

        // Deferred until the slot check passes. TryCreateGame runs first, and SetSettings runs
        // from its callback.
        Action forStart = ()=>
        {
            Logic.Instance.GameCreate.TryCreateGame(() =>
                                                     {
                                                        Logic.Instance.GameCreate.SetSettings();
                                                     });
        };

        // Hidden to block repeat clicks while the slot query is pending; every failure or cancel
        // path below shows it again.
        HideCreateButton();
        
        Engine.Wrapper.WrapperManager.Instance.GetSlots((error, all, free)=>
        {
            if (error.IsSuccess)
            {
                Debug.Log("callback slots");
                // CreateGameCount is the table count from the form. For example, 3 tables with 1
                // free slot gives need = 2, and the user is offered 2 slots for diamonds.
                if (free >= Logic.CreateGame.CreateGameCount)
                {
                    Debug.Log("slots ok");
                    forStart();
                }
                else
                {
                    Debug.Log("slots fail");
                    int need = Logic.CreateGame.CreateGameCount - free;
                    NGUI_CreatePopup.instance.CreatePopup(getString("POP_UP_TITLE_CREATE_GAME"),
                                                    MsgText.Instance.pupup_NotFreeSlot + '\n' + MsgText.Instance.pupup_StartPerOneDiam,
                                                         new string[] { getString("POP_UP_BUTTON_CANCEL"), 
                                                             string.Format(getString("POP_UP_BUTTON_USE_DIAMOND"), need) },
                                                         new float[0],
                        new Action[] {
                (() => {
                        ShowCreateButton();}),
                (() => {
                    // Buys need units of the one-off slot and, on success, refreshes the diamond
                    // balance and starts creation.
                    Engine.Wrapper.WrapperManager.Instance.STORE_MANAGER.Buy ("ONEOFF_GAME_SLOT",(err) =>
                       {
                            if (err.IsSuccess)
                            {
                                BankPanelManager.instance.UpdateDiamonds();
                                forStart();
                            }
                            else
                            {
                                ShowCreateButton();
                                NGUI_CreatePopup.instance.CreatePopup(getString("POP_UP_TITLE_PURCHASE_FAIL"), err.ErrorMessage,
                                getString("POP_UP_BUTTON_OK"));
                            }
                       }, need);})
                    });
                }
            }
            else
            {                
                ShowCreateButton();
                NGUI_CreatePopup.instance.CreatePopup(getString("POP_UP_TITLE_CG_GETSLOT_ERR"), error.ErrorMessage, getString("POP_UP_BUTTON_OK"));     
            }
        });
    }

    /// <summary>
    /// Hides this panel (fading the sprite collection or using HelpFunc.Hide) with its input
    /// disabled, then opens the friend picker. Both closing the picker and finishing it call
    /// show_me to bring the panel back.
    /// </summary>
    public void BuddyClick(int bud_number)
    {
        Debug.Log("CreateGame-----BuddyClick ");
        if (spriteCollect != null)
        {
            spriteCollect.DisableWithAlphaFadeToZero(0.1f, null);
            HelpFunc.SetActiveCollider(false, _collider, _widget);
        }
        else
            HelpFunc.Hide(uiPanel, 0f, 0.1f, _collider, _widget, null);
        
        // The collider re-enable comes from the fade callback, or from _timer when HelpFunc.Show
        // is used.
        Action show_me = () =>
        {
            if (spriteCollect != null)
            {
                spriteCollect.ShowWithAlphaFadeToOne(0.1f, () =>
                {
                   EnableColliders();
                });
            }
            else
                HelpFunc.Show(uiPanel, 0f, 0.1f, _collider, _widget, _timer);
        };
        
        FindFriends.Instance.Show();
        FindFriends.Instance.LoadUsers();
        FindFriends.Instance.CallbackClose = show_me;    
        FindFriends.Instance.SetCallBackDONE(()=>
        {
            if (FindFriends.Instance.buddiesFound != null)
            {
                // Finishing the picker replaces every invite with the first buddies selected.
                Users.Reset();
                // Capped at three because there are only three slots, whatever PlayerCount is;
                // null entries leave their slot free.
                for (int id = 0;id < Mathf.Min(3, FindFriends.Instance.buddiesFound.Count);id++)
                { 
                    if (FindFriends.Instance.buddiesFound[id] != null)
                    {
                        Users.UserInvite(id, FindFriends.Instance.buddiesFound[id]);
                    }
                }
            }

            show_me();
        });
    }

    /// <summary>
    /// Saves the current form through CreateGameWithSettings, then Refresh drops all invites and
    /// rebuilds the screen from those saved values.
    /// </summary>
    public void CancelClick()
    {
		KontagentBinding.customEvent ("CLICK", string.Empty, (new string[]{ "MAIN_WINDOW", "CREATE_GAME", "CANCEL" }));

        Debug.Log("CreateGame-----CancelClick.1");
        CreateGame_SelectGameProfile.instance.CreateGameWithSettings();
        Refresh();
        Debug.Log("CreateGame-----CancelClick.2");
    }

    public void clearUsers()
    {
        Users.Reset();
    }

    /// <summary>
    /// Hides every slot, replaces the invite state, restores the saved settings, loads the upgrade
    /// price and, offline, fills slot 0 with the AI opponent. The slots become visible again only
    /// through the feature-check callback, and only when Wrapper.Instance.BOUGHT is not null.
    /// </summary>
    public void Refresh()
    {
        ActiveSet(false, false, false);

        Debug.Log("CreateGame-----Refresh");

        Users = new CInvitedUsers(BuddyFirst,BuddySecond,BuddyThird);

		ShowCreateButton();

		string user = Engine.Wrapper.Wrapper.currentUser.Name;

		// Keys are the user name followed by a suffix, matching what CreateGameWithSettings
		// writes.
		if (PlayerPrefs.HasKey (user + "NumTable")) 
			settingGame.nt_value = PlayerPrefs.GetInt (user + "NumTable");
		
		if (PlayerPrefs.HasKey (user + "NumRound")) 
			settingGame.nr_value = PlayerPrefs.GetInt (user + "NumRound");
		
		if (PlayerPrefs.HasKey (user + "ScorMult")) 
			settingGame.sm_value = PlayerPrefs.GetFloat (user + "ScorMult");
		
		if (PlayerPrefs.HasKey (user + "NameMode")) 
			settingGame.gm_value = PlayerPrefs.GetString (user + "NameMode");

		if (PlayerPrefs.HasKey (user + "NumMode")) 
			settingGame.gm_number = PlayerPrefs.GetInt (user + "NumMode");

		settingGame.UpdateSetting ();

		if(Wrapper.Instance.ITEMS.ContainsKey("INAPP_UPGRADE_THREEFOURPLAYERS"))
		{
			Cost = Wrapper.Instance.ITEMS["INAPP_UPGRADE_THREEFOURPLAYERS"].price;
			ByTitle = Wrapper.Instance.ITEMS["INAPP_UPGRADE_THREEFOURPLAYERS"].title;
		}

        if (AISelectGameMode.Instance.IsOffline)
        {
            if (AISelectGameMode.Instance.IsBot)
                Users.UserInvite(0, AIParams.Instance.AIIndetefer + " " + getString("CREATE_GAME_AI"));
            else
                Users.UserInvite(0, Messages.Instance.nm_PAP2);
        }


        ManagerFeatures.CheckIfFeatureEnabled("SW_FEATURE_V1_07", (bool val) =>
        {
            EnableMultiplayer = val;
			if(Wrapper.Instance.BOUGHT != null)
				ActivateMultiplayer(Wrapper.Instance.BOUGHT.threefourhanded);
        });
    }

    /// <summary>
    /// Gives the offset of the outer slots from the centre. For 3 seats it is centr/3 - heing/2 -
    /// AvatarsOffset; otherwise it is centr/count - heing - AvatarsOffset. With centr 0, height 155
    /// and offset 10, 3 seats give -87.5, so the two slots sit 175 apart; 4 seats give -165.
    /// </summary>
    private float GetPosition(float centr, int count, float heing)
    {
        if (count == 3)
            return (centr / (count)) - (heing / 2) - AvatarsOffset;

        return (centr / (count)) - heing - AvatarsOffset;
    }
    
    /// <summary>
    /// With the feature enabled, the count is derived again from the saved mode name; otherwise it
    /// is forced to two players.
    /// </summary>
    public void ActivateMultiplayer(bool active)
    {
        ActiveMultiplayer = active;

        if (EnableMultiplayer)
        {
            ModeChage(settingGame.gm_value, (string.Empty));
        }
        else
        {   
            ChangePlayerCount(PlayerCount = 2);
        }
    }
    
    private void ActiveSet(bool first,bool second,bool third)
    {
        BuddyFirst.gameObject.SetActive(first);
        BuddySecond.gameObject.SetActive(second);
        BuddyThird.gameObject.SetActive(third);
    }

    /// <summary>
    /// Moves ui to pos over SpeedChangeIconPlayers.
    /// </summary>
    private void TweenBegin(GameObject ui,Vector3 pos)
    {
        TweenPosition.Begin(ui, SpeedChangeIconPlayers, pos);
    }
 

    /// <summary>
    /// With multiplayer enabled, 2 seats centre a single slot, while 3 and 4 spread the slots
    /// around CenterOfTweenPosition using GetPosition; any other count changes nothing. With it
    /// disabled, only the first slot shows, at the top position of the four-seat layout rather than
    /// the centre.
    /// </summary>
    private void ChangePlayerCount(int count)
    {
        if (EnableMultiplayer)
        {
            Vector3 cP = CenterOfTweenPosition.transform.localPosition;
            switch (count)
            {
                case 2:
                    ActiveSet(true, false, false);
                    TweenBegin(BuddyFirst.gameObject, cP);
                    break;
                case 3:
                    {
                        ActiveSet(true, true, false);
                        float yP = GetPosition(cP.y, 3, Mathf.Max(AvatarHeight, height));
                        // yP is negative here, so subtracting it puts the first slot above the
                        // centre.
                        TweenBegin(BuddyFirst.gameObject, new Vector3(cP.x, cP.y - yP, cP.z));
                        TweenBegin(BuddySecond.gameObject, new Vector3(cP.x, cP.y + yP, cP.z));
                    }
                    break;
                case 4:
                    {
                        ActiveSet(true, true, true);
                        float yP = GetPosition(cP.y, 4, Mathf.Max(AvatarHeight, height));
                        TweenBegin(BuddyFirst.gameObject, new Vector3(cP.x, cP.y - yP, cP.z));
                        TweenBegin(BuddySecond.gameObject, new Vector3(cP.x, cP.y, cP.z));
                        TweenBegin(BuddyThird.gameObject, new Vector3(cP.x, cP.y + yP, cP.z));
                    }
                    break;
            }
        }
        else
        {
            ActiveSet(true, false, false);
            Vector3 cP = CenterOfTweenPosition.transform.localPosition;
            float yP = GetPosition(cP.y, 4, Mathf.Max(AvatarHeight, height));
            TweenBegin(BuddyFirst.gameObject, new Vector3(cP.x, cP.y - yP, cP.z));
        }
    }
}

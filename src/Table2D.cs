/*
 * Drives the 2D table overlay from the current game. Update runs every frame: it hides all state
 * buttons, refreshes the next-game badge and then shows only the buttons that fit
 * PokerGame.CurrentGameState. Buttons made visible elsewhere are therefore overridden each frame.
 * LoadTable and UpdateDisplayData copy participants into T2D.Data.VPlayers by index, then set the
 * dealer marker and the round counter. Leaving asks for confirmation, then either surrenders the
 * online room or removes and saves the offline AI game.
 */
using System;
using Cards;
using Engine.Wrapper;
using System.Linq;
using UnityEngine;

public class Table2D : BaseObject
{
    #region INSTANCE

    public static Table2D Instance;

    #endregion INSTANCE

    #region Main

    public GameObject CameraGO;

    #endregion

    #region Notifications
    public GameObject NotifyGo;
    public TextMesh   NotifyMesh;
    #endregion

    #region Producing

    /// <summary>
    /// Localization key for the text placed before the round counter.
    /// </summary>
    public string maskRound;
    /// <summary>
    /// Clears the game-table screen flag and deactivates the overlay and its camera; Show reverses
    /// all three.
    /// </summary>
    public void Hide()
    {
        WindowMaster.Instance.Screens.SCGameTable = false;
        gameObject.SetActive(false);
        CameraGO.SetActive(false);
    }

    public void Show()
    {
        WindowMaster.Instance.Screens.SCGameTable = true;
        CameraGO.SetActive(true);
        gameObject.SetActive(true);
    }

    /// <summary>
    /// The badge is shown only for a positive waiting-game count, and its text is updated only
    /// then.
    /// </summary>
    private void NotifyUpdate()
    {
        int count = HandlerNextGame.GetCount();
        NotifyGo.SetActive(count > 0);
        if(count > 0)
            NotifyMesh.text = count.ToString();
    }

    /// <summary>
    /// The display name goes to the label, while the unique Name becomes the seat's Dname for
    /// dealer matching.
    /// </summary>
    private void SetPlyerData(PokerPlayer p, VirtualPlayer vp)
    {
        vp.SetName(p.Dname, p.Name);
        vp.SetScore((float)p.Score);
    }

    /// <summary>
    /// Hides the state-dependent buttons; the card-set and chat buttons are handled separately in
    /// Update.
    /// </summary>
    private void FalseAll()
    {
        T2D.Data.BtnFillRefreshZone.SetActive(false);
        T2D.Data.BtnGameOver.SetActive(false);
        T2D.Data.BtnNewRound.SetActive(false);
        T2D.Data.BtnSorting.SetActive(false);
        T2D.Data.BtnNextTable.SetActive(false);
        T2D.Data.BtnRoundsEnd.SetActive(false);
    }

    private void Update()
    {
        FalseAll();
        NotifyUpdate();
        PokerGame game = HandlerGames.GetGame();
        T2D.Data.BtnCardSet.SetActive(false);
        if (game != null)
        {
			// Online, a lost server connection or a game that still needs loading leaves every
			// state button hidden for this frame. Offline, this check does not stop the update.
			if(!NetworkEngine.Instance.SFServer.IsConnected || game.NeedLoad)
			{
				if(!AISelectGameMode.Instance.IsOffline)
				{
					return;
				}
			}

            // None and NewRound offer the next table when HandlerNextGame allows it, and NewRound
            // also requires the game not to be COMPLETED. EndRound offers a new round, GameOver
            // the game-over button, SetCards the sort and fill buttons, and EndRounds the
            // rounds-end button.
            switch (game.CurrentGameState)
            {
                case PokerGame.EState.None:
                    T2D.Data.BtnNextTable.SetActive(HandlerNextGame.CanOpenNextGame());
                    break;

                case PokerGame.EState.EndRound:
                    T2D.Data.BtnNewRound.SetActive(true);
                    T2D.Data.BtnNextTable.SetActive(false);
                    break;

                case PokerGame.EState.GameOver:
                    T2D.Data.BtnGameOver.SetActive(true);

                    break;

                case PokerGame.EState.SetCards:
                    ShowSortAndFillButton();
                        break;

                case PokerGame.EState.NewRound:

                    T2D.Data.BtnNextTable.SetActive(HandlerNextGame.CanOpenNextGame() && !game.COMPLETED);
                    break;
                case PokerGame.EState.EndRounds:
                    T2D.Data.BtnRoundsEnd.SetActive(true);
                    break;
            }

            // ButtonSet is cleared in every other state, so the card-set button below can only
            // appear during SetCards.
            if (game.CurrentGameState != PokerGame.EState.SetCards) { HandlerGames.GetGame().TableAce.ButtonSet = false; }

            // The chat button is shown only online; its notification follows the game's
            // unread-message flag.
            if (AISelectGameMode.Instance != null)
            {
                T2D.Data.BtnChat.SetActive(!AISelectGameMode.Instance.IsOffline);
				T2D.Data.BtnChatNotification.SetActive(game.NewMessagesContain);
            }

            T2D.Data.BtnCardSet.SetActive(HandlerGames.GetGame().TableAce.ButtonSet);
            SetId();
        }
    }


    #endregion Producing

    #region Other
    /// <summary>
    /// Hides every seat, then shows and fills seats 0 to GetGamePlayerCount - 1 from the
    /// participants in the same order. VPlayers and Participants must both hold at least that many
    /// entries. With no current game, every seat stays hidden.
    /// </summary>
    public void LoadTable()
    {
        T2D.Data.VPlayers.All(vp => { vp.Main.SetActive(false); return true; });
        PokerGame game = HandlerGames.GetGame();
        if(game == null) return;

        for (int i = 0; i < HandlerGames.GetGamePlayerCount(); i++)
        {
            T2D.Data.VPlayers[i].Main.SetActive(true);
            SetPlyerData(game.Participants[i], T2D.Data.VPlayers[i]);
        }
        SetGameInfo();
        SetDealer();
        SetRounds(game.Round, game.RoundsMustBe);
    }

    /// <summary>
    /// Offline against another local player, the label shows whose turn it is. It uses the display
    /// name of the participant named by PAPPlayername, or that raw name when none matches, followed
    /// by the localized turn text. Against the bot it is blank, and online it shows the game id
    /// through HelpFunc.IdFormat.
    /// </summary>
    private void SetId()
    {
        PokerGame game = HandlerGames.GetGame();
        if (game == null) return;

        if (AISelectGameMode.Instance.IsOffline)
        {
			if (!AISelectGameMode.Instance.IsBot)
			{
				PokerPlayer surrender = game.Participants.FirstOrDefault(p => p.Name == game.TableAce.PAPPlayername);
				T2D.Data.LabelId.text = (surrender != null ? surrender.Dname : game.TableAce.PAPPlayername) + "\n" + getString("PR_TURN");
			}
			else
			{
				T2D.Data.LabelId.text = string.Empty;
			}
        }
        else
        {
            T2D.Data.LabelId.text = HelpFunc.IdFormat(HandlerGames.GetGame().Id.ToString());
        }
    }

    /// <summary>
    /// Online the score multiplier is appended, so a multiplier of 2 gives the setting name
    /// followed by ", x2".
    /// </summary>
    public void SetGameInfo()
    {
        PokerGame game = HandlerGames.GetGame();
        if (game == null) return;
        SetId();
        if (AISelectGameMode.Instance.IsOffline)
        {
            T2D.Data.LabelInfo.text = game.GameSett.NAME;
        }
        else
        {
            T2D.Data.LabelInfo.text = game.GameSett.NAME + ", x" + game.GameSett.SCORE_MULTIPLIER;
        }
    }


    /// <summary>
    /// A seat's dealer marker is on when its Dname, the participant's unique Name, equals the
    /// game's DealerName.
    /// </summary>
    public void SetDealer()
    {
        PokerGame game = HandlerGames.GetGame();
        if (game == null) return;
        for (int i = 0; i < HandlerGames.GetGamePlayerCount(); i++)
        {
            T2D.Data.VPlayers[i].SetDealer(game.DealerName == T2D.Data.VPlayers[i].Dname);
        }
    }

	/// <summary>
	/// Same seat refresh as LoadTable, but without hiding extra seats or updating the id and info
	/// labels.
	/// </summary>
	public void UpdateDisplayData()
	{
        PokerGame game = HandlerGames.GetGame();
        if (game == null) return;
        for (int i = 0; i < HandlerGames.GetGamePlayerCount(); i++)
        {
            T2D.Data.VPlayers[i].Main.SetActive(true);
            SetPlyerData(game.Participants[i], T2D.Data.VPlayers[i]);
        }
        SetDealer();
        SetRounds(game.Round, game.RoundsMustBe);
	}

    /// <summary>
    /// Writes the localized maskRound text followed by c and a, so c = 3 and a = 10 end in " 3/10".
    /// </summary>
    public void SetRounds(int c, int a)
    {
        if (T2D.Data.RoundsLabel != null)
        {
            T2D.Data.RoundsLabel.text = getString(maskRound) + " " + c + "/" + a;
        }
    }


    #endregion Other

    #region OnClick

    /// <summary>
    /// Passes the pressed state to Table3D's collider toggle.
    /// </summary>
    public static void FillHand(bool pressed)
    {
        Table3D.Instance.Colliders(pressed);
    }

    public void OnShowGameList()
    {
        GameViewManager.Instance.Show();
    }

    public void LeaveFromTheGame()
    {
        // Only the Yes button has an action. The room name is read before IHaveLeft runs.
        NGUI_CreatePopup.instance.CreatePopup(string.Empty, getString("POP_UP_TEXT_LEAVE_GAME"), 
            new string[] { getString("POP_UP_BUTTON_YES"), getString("POP_UP_BUTTON_NO")}, 
            new float[] { }, new Action[] { () => {

                PokerGame game = HandlerGames.GetGame();
                if (game == null) return;
                int count = game.Participants.Count;
                string name = game.GameSett.NAME;
                KontagentBinding.customEvent("CLICK", count.ToString(), new string[] { "GAME_WINDOW", "EXIT_GAME", name });
                string sfid = game.RoomName;
                game.IHaveLeft();
                // Online, the surrender goes to the room manager, and UpdatePageAfterDeleteGame
                // gets the room name. Offline, the game is removed and the AI is saved with
                // GameStarted false, so the next load in HandlerAI starts a new game instead of
                // resuming this one.
                if (!AISelectGameMode.Instance.IsOffline)
                {
                    Engine.Wrapper.WrapperManager.Instance.ROOM_MANAGER.OnSurrenders(sfid, null);
                    GameViewManager.Instance.UpdatePageAfterDeleteGame(sfid);
                }
                else
                {
                    HandlerGames.RemoveGameFinish(sfid);
                    HandlerAI.Instance.AI.GameStarted = false;
                    HandlerAI.Instance.SerializeCPUGame();
                }
                GameViewManager.Instance.Show();
            } });
    }
    #endregion OnClick

    /// <summary>
    /// Sort and fill buttons appear for games dealing ten or more starting cards, or when the local
    /// player has the Fantasy flag. They appear only while the table's SetBoxCollider is disabled.
    /// </summary>
    private void ShowSortAndFillButton()
    {
        PokerGame game = HandlerGames.GetGame();
        if (game == null) return;
        PokerPlayer player = game.Participants.FirstOrDefault(p => p.ItIsMe);

        bool isFantasy = false;
        if (player != null)
        {
            isFantasy = player.Fantasy;
        }


        if (game.GameSett.NUMBER_OF_STARTING_CARDS >= 10 || isFantasy)
        {
            if (Table3D.GetCUrrentTable().SetBoxCollider.enabled == false)
            {
                T2D.Data.BtnFillRefreshZone.SetActive(true);
                T2D.Data.BtnSorting.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Looks up a localized text by its key.
    /// </summary>
    private string getString(string mask)
    {
        return Localization.instance.Get(mask);
    }
}

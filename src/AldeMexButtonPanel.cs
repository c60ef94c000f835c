/*
 * Handles the button presses of the game table screen and moves cards between the shared set zone
 * and the local player's hand zones. Each click handler first fetches the current game from
 * HandlerGames and, when there is none, shows the GameViewManager instead. Handlers change
 * PokerGame.CurrentGameState. Table2D.Update reads that state every frame to choose the visible
 * buttons, so a state written here changes the button set on the next frame. The cards button
 * alternates between Full and Refresh through the Fill flag. End-of-rounds choices either go to
 * the local AI or check the diamond balance through the store and room managers.
 */
using System;
using Cards;
using Engine;
using Engine.Wrapper;
using System.Linq;
using TweenNamespace;
using UnityEngine;

public class AldeMexButtonPanel : UnityEngine.MonoBehaviour
{
    

    #region Fields

    /// <summary>
    /// Set in Awake, so each awakened panel overwrites it. Other code reaches the panel through
    /// this static.
    /// </summary>
    public static AldeMexButtonPanel Instance;

    /// <summary>
    /// Chooses what the next cards click does: true runs Full, false runs Refresh.
    /// OnClickCardsAction flips it after each click, so the first click fills.
    /// </summary>
    public bool Fill = true;

    #endregion Fields

    #region Events

    void Awake()
    {
        Instance = this;
    }

    #endregion Events

    #region Card Actions

    /// <summary>
    /// Walks the first zone of the set-card layout from its last placeholder to its first and
    /// animates each occupied card into the player's hand zones, starting with zone 2. The zone
    /// index only moves down when zone handZoneCount has no free placeholder. With empty hand
    /// zones, zone 2 takes cards until it is full, then zone 1, then zone 0.
    /// </summary>
    private void Full()
    {
        AldeMexTable top = Table3D.GetCUrrentTable();
        int handZoneCount = 2;
        // An empty placeholder list means there is nothing to move.
        if (top.ZoneSetCards.GetComponent<CardsZoneLayout>().Zones[0].Placeholders.Count == 0) return;
        for (int i = top.ZoneSetCards.GetComponent<CardsZoneLayout>().Zones[0].Placeholders.Count - 1; i >= 0; i--)
        {
            if (top.ZoneSetCards.GetComponent<CardsZoneLayout>().Zones[0].Placeholders[i].IsFree()) continue;

            PokerCard currentCard = top.ZoneSetCards.GetComponent<CardsZoneLayout>().Zones[0].Placeholders[i].GetCard();

            CCardsZonePlaceholder emptyPlaceholder = top.Zones[Table3D.ZonePosition()].Zones[handZoneCount].GetFreePlaceholder();
            if (emptyPlaceholder == null)
            {
                handZoneCount--;
            }

            // Once the index would drop below zero the loop stops, and the card that found no room
            // stays in the set zone with the rest.
            if (handZoneCount < 0) break;
            top.Zones[Table3D.ZonePosition()].SetCardInZoneAnim(currentCard, top.Zones[Table3D.ZonePosition()].Zones[handZoneCount]);
        }
    }

    /// <summary>
    /// Undoes a fill. It visits hand zones 0, 1 and 2 of the player's table position and animates
    /// every occupied card back into the first zone of the set-card layout.
    /// </summary>
    private void Refresh()
    {
        AldeMexTable top = Table3D.GetCUrrentTable();
        for (int j = 0; j < 3; j++)
        {
            for (int i = top.Zones[Table3D.ZonePosition()].Zones[j].Placeholders.Count - 1; i >= 0; i--)
            {
                if (top.Zones[Table3D.ZonePosition()].Zones[j].Placeholders[i].IsFree()) continue;

                PokerCard currentCard = top.Zones[Table3D.ZonePosition()].Zones[j].Placeholders[i].GetCard();
                // Cards flagged SendOnServerNow stay in the hand zones and are not pulled back.
                if (currentCard.SendOnServerNow) continue;
                CardsZoneLayout zoneLayout = top.ZoneSetCards.GetComponent<CardsZoneLayout>();
                zoneLayout.SetCardInZoneAnim(currentCard, top.ZoneSetCards.GetComponent<CardsZoneLayout>().Zones[0]);
            }
        }
    }

    #endregion Card Actions

    #region OnClick

    /// <summary>
    /// Confirms the card layout. It clears the state to None, marks FirstSet, stamps the action
    /// time with local DateTime.Now and refreshes the preview with the players who are not ready.
    /// SetCallBack runs last, only when assigned, so it sees the updated flags and message.
    /// </summary>
    public void OnClickSet()
    {
        Debug.Log("OnClickSet");
        
        PokerGame game = HandlerGames.GetGame();
        if (game == null)
        {
            GameViewManager.Instance.Show();
            return;
        }
        game.CurrentGameState = PokerGame.EState.None;
        game.TableAce.FirstSet = true;
        game.TableAce.TimeLastAction = DateTime.Now;
        game.TableAce.PreviewMessage = game.GetNotReadyUser();
        if(game.TableAce.SetCallBack != null) game.TableAce.SetCallBack();
        
    }

    /// <summary>
    /// Marks the local player ready for the next round, found as the first participant with ItIsMe
    /// set. InstallerChips.StopAll runs first. Online, the room manager gets OpponentReady with the
    /// room name. Offline, the AI's NextRound is called only after the state has been set to
    /// NewRound.
    /// </summary>
    public void OnClickNewRound()
    {
        Debug.Log("OnClickReady");

        PokerGame game = HandlerGames.GetGame();
        if (game == null)
        {
            GameViewManager.Instance.Show();
            return;
        }
        InstallerChips.Instance.StopAll();
        
        if (!AISelectGameMode.Instance.IsOffline)
        {
            WrapperManager.Instance.ROOM_MANAGER.OpponentReady(game.RoomName);
        }

        PokerPlayer me = game.Participants.FirstOrDefault(pa => pa.ItIsMe);
        me.Message = Messages.Instance.pm_ImReady;
        me.PlayerReady = true;
        game.TableAce.PreviewMessage = game.GetNotReadyUser();
        game.CurrentGameState = PokerGame.EState.NewRound;
        if (AISelectGameMode.Instance.IsOffline)
        {
            HandlerAI.Instance.AI.NextRound();
        }
        
    }

    /// <summary>
    /// Calls GameViewManager.ReShow with this game's room name, then refreshes the bank panel's
    /// diamonds.
    /// </summary>
    public void OnClickGameOver()
    {
        Debug.Log("OnClickGameOver");
        PokerGame game = HandlerGames.GetGame();
        if (game == null)
        {
            GameViewManager.Instance.Show();
            return;
        }

        GameViewManager.Instance.ReShow(game.RoomName);
        BankPanelManager.instance.UpdateDiamonds();
    }

    /// <summary>
    /// Clicks alternate Full, Refresh, Full, because Fill is flipped after the chosen action.
    /// </summary>
    public void OnClickCardsAction()
    {
        Debug.Log("OnCardsActionClick");
        if (Fill)
        {
            Full();
        }
        else
        {
			Refresh();
        }
        Fill = !Fill;	
    }

    /// <summary>
    /// Looks up a localized text by its key.
    /// </summary>
    private string getString(string mask)
    {
        return Localization.instance.Get(mask);
    }

    /// <summary>
    /// Asks whether to continue after the last round. Against the offline bot, Yes calls the AI's
    /// ImReadyToContinue, and No ends the AI game and saves it through HandlerAI.SerializeCPUGame.
    /// In every other mode, Yes checks the store's diamond balance first, while No reports the
    /// player as not ready to the room.
    /// </summary>
    public void OnRoundsEndAction()
    {
        Debug.Log("OnRoundsEndAction");
        PokerGame game = HandlerGames.GetGame();
        if (game == null)
        {
            GameViewManager.Instance.Show();
            return;
        }

        if (AISelectGameMode.Instance.IsOffline && AISelectGameMode.Instance.IsBot)
        {
            NGUI_CreatePopup.instance.CreatePopup(getString("POP_UP_TITLE_CONTINUE_GAME"),
                getString("POP_UP_TEXT_CONTINUE_GAME"),
                new string[] { getString("POP_UP_BUTTON_YES"), getString("POP_UP_BUTTON_NO") },
                new float[] { },
                new Action[] { () => { HandlerAI.Instance.AI.ImReadyToContinue(); },
                               () => {
                                   AIParams.Instance.EndGame();
                                   HandlerAI.Instance.SerializeCPUGame();
                               } });
        }
        else
        {
            NGUI_CreatePopup.instance.CreatePopup(getString("POP_UP_TITLE_CONTINUE_GAME"),
                getString("POP_UP_TEXT_CONTINUE_GAME_1_D"),
                new string[] { getString("POP_UP_BUTTON_USE_1_DIAMOND"), getString("POP_UP_BUTTON_NO") },
                new float[] { },
                new Action[] { () => {
                    // Moves to NewRound before the balance reply arrives. Table2D shows the
                    // rounds-end button only in EndRounds, so the button disappears while the
                    // request is pending and returns when a failure or a zero balance restores
                    // EndRounds.
                    game.CurrentGameState = PokerGame.EState.NewRound;
                    WrapperManager.Instance.STORE_MANAGER.BankBallance(delegate (ErrorWrapper errBalance, StoreBalance storeBalance)
                    {
                        if (errBalance.IsSuccess)
                        {
                            // Only a balance above zero lets the player go on: the room gets the
                            // ready call with true, and the shown diamonds are refreshed.
                            if (storeBalance.diamonds > 0)
                            {
                                WrapperManager.Instance.ROOM_MANAGER.Call_OnPlayerReadyGame(game.RoomName, true);
                                game.TableAce.PreviewMessage = game.GetNotReadyUser();
                                BankPanelManager.instance.UpdateDiamonds();
                            }
                            else
                            {
                                string msg = getString("NOT_ENOUGHT_FOUNDS");
                                game.CurrentGameState = PokerGame.EState.EndRounds;
                                NGUI_CreatePopup.instance.CreatePopup(getString("POP_UP_TITLE_PURCHASE_ERR"), msg, getString("POP_UP_BUTTON_OK"));
                            }
                        }
                        else
                        {
                            // A failed balance request also returns to EndRounds so the player can
                            // choose again, and the error text is logged.
                            game.CurrentGameState = PokerGame.EState.EndRounds;
                            Debug.LogError(errBalance.ErrorMessage);
                        }
                    }
                    );
                },
                               () =>{
                                   // Declining also sets NewRound, but it sends false in the ready
                                   // call to the room and then updates the not-ready preview.
                                   game.CurrentGameState = PokerGame.EState.NewRound;
                                   WrapperManager.Instance.ROOM_MANAGER.Call_OnPlayerReadyGame(game.RoomName, false);
                                   game.TableAce.PreviewMessage = game.GetNotReadyUser();
                               } });
        }
    }

    /// <summary>
    /// Opens the chat screen held by HandlerChat.
    /// </summary>
    public void OnChatClick()
    {
        HandlerChat.Instance.ChatScreenObj.Show();
    }

    /// <summary>
    /// Reports a custom CLICK event carrying the participant count and the game setting name, then
    /// asks Table3D to move to the next table.
    /// </summary>
    public void OnClickNextTable()
    {
        Debug.Log("OnClickNextTable");

        int count = HandlerGames.GetGame().Participants.Count;
        string name = HandlerGames.GetGame().GameSett.NAME;
        KontagentBinding.customEvent("CLICK", count.ToString(), new string[] { "GAME_WINDOW", "NEXT_TABLE", name });

        Table3D.Instance.NextTable();
    }
    #endregion OnClick
}

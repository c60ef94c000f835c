/*
 * Holds one player's game state: cards, score, flags, display name and message. The constructor
 * marks the player as local when the name matches the current user, and picks the display name
 * from the mode settings or, online, from an asynchronous buddy-name lookup. It then creates the
 * CardsList with the local flag.
 */
using System;
using System.Collections.Generic;
using Engine.Wrapper;
using UnityEngine;

[Serializable]
public class PokerPlayer : object {
    public CardsList Cards;
    public List<Card> Passes = new List<Card>();

    public List<Card> ToSet = new List<Card>();
    public string Name = string.Empty;
    private string _dname = string.Empty;
    public int Score;
    public DateTime LastAction = DateTime.Now;

    public Scoring.Points LastScoring;

    public int IdPlayer;
    public bool history_left; //покинул игру в середине

    public bool IsAI;
    public bool Leave;

    public bool ItIsMe = false;
    public bool Fantasy;
    public bool PlayerReady;
    public bool PlayerReadyContinue;

    public bool ShowMessage;
    private string _previewMessage = string.Empty;

    public PokerPlayer() {}

    public PokerPlayer(string uniqName, PokerGame pg) {
        Name = uniqName;

        if (Wrapper.currentUser.Name == uniqName) {
            if (AISelectGameMode.Instance.IsOffline &&
                !AISelectGameMode.Instance.IsBot) {
                Dname = Messages.Instance.nm_PAP1;
            } else {
                Dname = Messages.Instance.pr_ItIsMe;
            }
            ItIsMe = true;
        } else if (AISelectGameMode.Instance.IsOffline) {
            Dname = uniqName;
        } else {
            // If this callback runs before Cards is assigned below, the Dname setter skips the
            // GameChanges flag. On failure the name stays empty and the error is logged.
            WrapperManager.Instance.BUDDY_MANAGER.GetBuddyName(uniqName, new CallbackWrapper.DelStr((ErrorWrapper callback_error, string short_name) => {
                if (callback_error.IsSuccess) {
                    Dname = short_name;
                } else {
                    Debug.LogError("Short: " + uniqName + " - " + callback_error.ErrorMessage);
                }
            }));
        }

        Cards = new CardsList(pg, ItIsMe);
    }

    public string Dname {
        get { return _dname; }
        set {
            _dname = value;
            // The null checks let the constructor set the name before Cards exists.
            if (Cards != null && Cards.GetGame() != null) {
                Cards.GetGame().GameChanges = true;
            }
        }
    }

    /// <summary>
    /// Sets the generic local label again, except offline without a bot, where the constructor's
    /// nm_PAP1 label stays.
    /// </summary>
    public void updateLabelItIsMe() {
        if (ItIsMe) {
            if (!AISelectGameMode.Instance.IsOffline ||
                AISelectGameMode.Instance.IsBot) {
                Dname = Messages.Instance.pr_ItIsMe;
            }
        }
    }

    public string Message {
        get { return _previewMessage; }
        set {
            // A player who left always shows the left-player text, whatever value is assigned.
            // Otherwise an empty value hides the message.
            if (Leave) {
                _previewMessage = Messages.Instance.pm_PlayerLeft;
                ShowMessage = true;
            } else {
                _previewMessage = value;
                ShowMessage = value != string.Empty;
            }
        }
    }

}

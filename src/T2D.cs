/*
 * Holds the scene references of the 2D table overlay: buttons, per-seat player labels, score
 * colours and info labels, reached through the static T2D.Data. VirtualPlayer wraps one seat's
 * objects and writes its name, score and dealer marker. T2D records each seat's starting position
 * in Start and tweens the first two seats when they swap, moving the dealer marker to match.
 */
using System;
using Cards;
using TweenNamespace;
using UnityEngine;

[Serializable]
public class VirtualPlayer
{
    public GameObject Main;
    public GameObject Dealer;
    public TextMesh LabelUserName;
    public SpriteRenderer ScoreTexture;
    public TextMesh LabelScore;
    public string Dname;
    public Vector3 StartPosition;
    public GameObject DealerPos;
    public GameObject DealerPosNo;
    /// <summary>
    /// Positive scores get a leading plus, so 3 shows "+3", -2 shows "-2" and 0 shows "0". The
    /// sprite takes NoneSpriteColor for zero, WinSpriteColor above zero and LoseSpriteColor below,
    /// all read from T2D.Data.
    /// </summary>
    public void SetScore(float score)
    {
       
        if (LabelScore != null)
        {
            LabelScore.text = score > 0 ? "+" + score : score.ToString();
        }

        if (ScoreTexture != null)
        {
            ScoreTexture.color = score == 0 ? T2D.Data.NoneSpriteColor : score > 0 ? T2D.Data.WinSpriteColor : T2D.Data.LoseSpriteColor;
        }
    }

    public void SetDealer(bool val)
    {
        if (Dealer != null)
        {
            Dealer.SetActive(val);
        }
    }

    /// <summary>
    /// Stores the unique name in Dname, which Table2D.SetDealer compares with the game's
    /// DealerName. A display text shorter than five characters is replaced with the localized
    /// pr_ItIsMe text before being passed to HelpFunc.GetShortName with a limit of 19.
    /// </summary>
    public void SetName(string text, string uniq)
    {
        Dname = uniq;
        if (LabelUserName != null)
        {
			if (text.Length < 5)
			{
				text = Messages.Instance.pr_ItIsMe;
			}
			LabelUserName.text = HelpFunc.GetShortName(text, 19);
        }
    }
}

public class T2D : BaseObject
{
    #region INSTANCE

    /// <summary>
    /// Set in Awake; VirtualPlayer and Table2D read colours and buttons through it.
    /// </summary>
    public static T2D Data;

    #endregion INSTANCE

    #region BUTTONS

    public GameObject BtnCardSet;
    public GameObject BtnNewRound;
    public GameObject BtnGameOver;
    public GameObject BtnSorting;
    public GameObject BtnFillRefreshZone;
    public GameObject BtnNextTable;
    public GameObject BtnRoundsEnd;
    public GameObject BtnChat;
    public GameObject BtnChatNotification;

    #endregion BUTTONS

    #region DISPLAY

    public System.Collections.Generic.List<VirtualPlayer> VPlayers;
    public Color NoneSpriteColor;
    public Color WinSpriteColor;
    public Color LoseSpriteColor;

    public TextMesh RoundsLabel;
    public TextMesh LabelId;
    public TextMesh LabelInfo;

    #endregion DISPLAY

    #region TEST BUTTONS
    public string q3 = "-----------------";
    public string q4 = "-----------------";
    public string q5 = "-----------------";

    #endregion TEST BUTTONS

    public BackgroundGroup BK;

    #region Events

    void Awake()
    {
        Data = this;
    }

    /// <summary>
    /// Captures each seat's local position so the swap tween and ResetPlayersLabel can return to
    /// it; Main must be assigned for every seat.
    /// </summary>
    void Start()
    {
        foreach (var vp in VPlayers)
        {
            vp.StartPosition = vp.Main.transform.localPosition;
        }
    }

    #endregion Events



    #region Buttons Droping
    /// <summary>
    /// Only seats 0 and 1 move: seat 0 goes to the start position of seat from, and seat 1 to that
    /// of seat to. For from = 1 and to = 0 the two labels trade places; for from = 0 and to = 1
    /// both return home.
    /// </summary>
    public void AnimateSwapPlayersLabel(int from, int to)
    {
        ZoneMove(0, VPlayers[from].StartPosition);
        ZoneMove(1, VPlayers[to].StartPosition);
    }

    /// <summary>
    /// Tweens the seat's label for 0.2 seconds. If it ends away from its start position, the dealer
    /// marker takes the x of DealerPosNo and keeps its own y and z. Back at the start, the marker
    /// returns to DealerPos.
    /// </summary>
    private void ZoneMove(int number, Vector3 topos)
    {
        var T = TweenPosition.Begin(VPlayers[number].Main, 0.2f, topos);
        T.onFinished.Add(new EventDelegate(() =>
        {
            if (VPlayers[number].Main.transform.localPosition != VPlayers[number].StartPosition)
            {
                VPlayers[number].Dealer.transform.localPosition = new Vector3(VPlayers[number].DealerPosNo.transform.localPosition.x,
                                                                              VPlayers[number].Dealer.transform.localPosition.y,
                                                                              VPlayers[number].Dealer.transform.localPosition.z);
            }
            else
            {
                VPlayers[number].Dealer.transform.localPosition = VPlayers[number].DealerPos.transform.localPosition;
            }
        }));
    }

    /// <summary>
    /// Snaps labels and dealer markers back without tweening; either part can be reset alone.
    /// </summary>
    public void ResetPlayersLabel(bool main, bool dealer)
    {
        foreach (var vp in VPlayers)
        {
            if (main)
            {
                vp.Main.transform.localPosition = vp.StartPosition;
            }
            if (dealer)
            {
                vp.Dealer.transform.localPosition = vp.DealerPos.transform.localPosition;
            }
        }
    }
    #endregion
}

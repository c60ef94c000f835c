/*
 * Holds one player's round results: a point breakdown, the player's cards and discards, and
 * identity flags. A Scoring is built either from the server's result object or locally from a
 * PokerPlayer. ScoringStatistic reuses the same Points type for statistics in which both parts may
 * be missing.
 */
using System;
using Sfs2X.Entities.Data;
using UnityEngine;

[Serializable]
public class Scoring
{
    [Serializable]
    public class Points
    {
        public int BOTTOM_LINE;
        public int BOTTOM_ROYALTIES;
        public int MIDDLE_LINE;
        public int MIDDLE_ROYALTIES;
        public int NATURAL_POINTS;
        public int SCOOP_POINTS;
        public int SURRENDER_POINTS;
        public int TOP_LINE;
        public int TOP_ROYALTIES;
        public int TOTAL;
        public bool IS_MISSET;
        public int ROUND_TOTAL;

        /// <summary>
        /// Float companions to ROUND_TOTAL and TOTAL, each read from its own key with an _X suffix.
        /// </summary>
        public float ROUND_TOTAL_X;
        public float TOTAL_X;

        public Points()
        {
        }

        public Points(ISFSObject obj)
        {
            BOTTOM_LINE = obj.GetInt_Debug("BOTTOM_LINE");
            BOTTOM_ROYALTIES = obj.GetInt_Debug("BOTTOM_ROYALTIES");
            MIDDLE_LINE = obj.GetInt_Debug("MIDDLE_LINE");
            MIDDLE_ROYALTIES = obj.GetInt_Debug("MIDDLE_ROYALTIES");
            NATURAL_POINTS = obj.GetInt_Debug("NATURAL_POINTS");
            SCOOP_POINTS = obj.GetInt_Debug("SCOOP_POINTS");
            SURRENDER_POINTS = obj.GetInt_Debug("SURRENDER_POINTS");
            TOP_LINE = obj.GetInt_Debug("TOP_LINE");
            TOP_ROYALTIES = obj.GetInt_Debug("TOP_ROYALTIES");
            TOTAL = obj.GetInt_Debug("TOTAL");
            IS_MISSET = obj.GetBool_Debug("IS_MISSET");
            ROUND_TOTAL = obj.GetInt_Debug("ROUND_TOTAL");
            ROUND_TOTAL_X = obj.GetFloat_Debug("ROUND_TOTAL_X");
            TOTAL_X = obj.GetFloat_Debug("TOTAL_X");
        }
    }

    public int playerId;
    public string userName;
    public bool isFantasyLand;
    public bool playerSurrender;
    public Points points;
    /// <summary>
    /// Empty card sets with state -1 until a constructor replaces them.
    /// </summary>
    public SfsToCards Cards = new SfsToCards((ISFSObject)SFSObject.NewInstance(), -1);
    public SfsToCards Passes = new SfsToCards((ISFSObject)SFSObject.NewInstance(), -1);

    /// <summary>
    /// Local build: points stay at zero, playerId stays 0 and Passes keeps its empty placeholder.
    /// Only the cards and the name come from the player.
    /// </summary>
    public Scoring(PokerPlayer pokerPlayer)
    {
        points = new Points();
        Cards = new SfsToCards();
        Cards.Cards = pokerPlayer.Cards.Cards();
        userName = pokerPlayer.Name;
    }

    public Scoring(ISFSObject obj)
    {
        playerId = obj.GetInt_Debug("playerId");
        userName = obj.GetUtfString_Debug("playerName");
        isFantasyLand = obj.GetBool_Debug("isFantasyLand");
        playerSurrender = obj.GetBool_Debug("playerSurrender");
        points = new Points(obj.GetSFSObject_Debug("pointValues"));
        // Server hands arrive under the handStr and discard keys and are parsed with state 0.
        Cards = new SfsToCards(obj.GetSFSObject_Debug("handStr"), 0);
        Passes = new SfsToCards(obj.GetSFSObject_Debug("discard"), 0);
    }
}
[Serializable]
public class ScoringStatistic
{
    public Scoring.Points points;

    public SfsToCards Cards = new SfsToCards((ISFSObject) SFSObject.NewInstance(), -1);

    public ScoringStatistic(ISFSObject obj)
    {
        // Each part is optional: without pointValues, points stays null; without HAND, Cards keeps
        // the empty placeholder.
        if (obj.ContainsKey("pointValues"))
            points = new Scoring.Points(obj.GetSFSObject_Debug("pointValues"));
        if (obj.ContainsKey("HAND"))
            Cards = new SfsToCards(obj.GetSFSObject_Debug("HAND"), 0);
    }
}

/*
 * Parses player statistics sent by the server into plain objects. PlayerStatistic reads counters,
 * a list of royalty totals and a best hand, which nests its point breakdown in PointValues.
 * PlayerStatisticCollector reads a flatter record whose best hand uses ScoringStatistic from
 * Scoring.cs. Each value comes from a fixed key in the ISFSObject, so the key names here must
 * match what the server sends.
 */
using System.Collections.Generic;
using Sfs2X.Entities.Data;

public class PlayerStatistic
{
    public class PointValues
    {
        public int BOTTOM_LINE;
        public int BOTTOM_ROYALTIES;
        public int BOTTOM_RANK;
        public int MIDDLE_LINE;
        public int MIDDLE_ROYALTIES;
        public int MIDDLE_RANK;
        public int NATURAL_POINTS;
        public int SCOOP_POINTS;
        public int SURRENDER_POINTS;
        public int TOP_LINE;
        public int TOP_RANK;
        public int TOP_ROYALTIES;
        public int ROUND_TOTAL;
        public int TOTAL;
        /// <summary>
        /// An int here, while Scoring.Points reads the same key as a bool.
        /// </summary>
        public int IS_MISSET;

        public PointValues(ISFSObject obj)
        {
            BOTTOM_LINE = obj.GetInt_Debug("BOTTOM_LINE");
            BOTTOM_ROYALTIES = obj.GetInt_Debug("BOTTOM_ROYALTIES");
            BOTTOM_RANK = obj.GetInt_Debug("BOTTOM_RANK");
            MIDDLE_LINE = obj.GetInt_Debug("MIDDLE_LINE");
            MIDDLE_ROYALTIES = obj.GetInt_Debug("MIDDLE_ROYALTIES");
            MIDDLE_RANK = obj.GetInt_Debug("MIDDLE_RANK");
            NATURAL_POINTS = obj.GetInt_Debug("NATURAL_POINTS");
            SCOOP_POINTS = obj.GetInt_Debug("SCOOP_POINTS");
            SURRENDER_POINTS = obj.GetInt_Debug("SURRENDER_POINTS");
            TOP_LINE = obj.GetInt_Debug("TOP_LINE");
            TOP_RANK = obj.GetInt_Debug("TOP_RANK");
            TOP_ROYALTIES = obj.GetInt_Debug("TOP_ROYALTIES");
            ROUND_TOTAL = obj.GetInt_Debug("ROUND_TOTAL");
            TOTAL = obj.GetInt_Debug("TOTAL");
            IS_MISSET = obj.GetInt_Debug("IS_MISSET");
        }
    }

    public class BestHand
    {
        public PointValues pointValues;

        /// <summary>
        /// Placeholder empty hand with state -1, which the constructor always replaces.
        /// </summary>
        public SfsToCards hand = new SfsToCards((ISFSObject)SFSObject.NewInstance(), -1);

        public BestHand(ISFSObject obj)
        {
            // The HAND object is read with plain GetSFSObject, and stateCard supplies the state
            // passed to SfsToCards.
            hand = new SfsToCards(obj.GetSFSObject("HAND"), obj.GetInt_Debug("stateCard"));
            pointValues = new PointValues(obj.GetSFSObject_Debug("pointValues"));
        }
    }

    public class PointRoyalties
    {
        public int total;
        public int topRoyalty;
        public int middleRoyalty;
        public int bottomRoyalty;

        public PointRoyalties(ISFSObject obj)
        {
            total = obj.GetInt_Debug("total");
            topRoyalty = obj.GetInt_Debug("topRoyalty");
            middleRoyalty = obj.GetInt_Debug("middleRoyalty");
            bottomRoyalty = obj.GetInt_Debug("bottomRoyalty");
        }
    }

    public int countPlayerHand;
    public int countHandWon;
    public int totalGame;
    public int countMissetHand;
    public int countScoops;
    public int countScooped;
    public int countFantasyLand;
    /// <summary>
    /// Holds one PointRoyalties for each element of the pointRoyalties array, in array order. An
    /// empty array leaves the list empty.
    /// </summary>
    public List<PointRoyalties> listPointRoyalties = new List<PointRoyalties>();
    public BestHand bestHand;

    public PlayerStatistic(ISFSObject obj)
    {
        countPlayerHand = obj.GetInt_Debug("countPlayerHand");
        countHandWon = obj.GetInt_Debug("countHandWon");
        totalGame = obj.GetInt_Debug("totalGame");
        countMissetHand = obj.GetInt_Debug("countMissetHand");
        countScoops = obj.GetInt_Debug("countScoops");
        countScooped = obj.GetInt_Debug("countScooped");
        countFantasyLand = obj.GetInt_Debug("countFantasyLand");
        var arrPointRoyalties = obj.GetSFSArray_Debug("pointRoyalties");
        for (int i = 0; i < arrPointRoyalties.Size(); i++)
        {
            listPointRoyalties.Add(new PointRoyalties(arrPointRoyalties.GetSFSObject(i)));
        }
        bestHand = new BestHand(obj.GetSFSObject_Debug("bestHand"));
    }


}
public class PlayerStatisticCollector
{
    public int hands;

    public int handswon;

    public int points;

    public int fouled;

    public int scoops;

    public int scooped;

    public int fantasylands;

    public int royaltytotal;

    public int royaltytop;

    public int royaltymiddle;

    public int royaltybottom;

    /// <summary>
    /// Parsed by ScoringStatistic, so a best hand without pointValues or HAND keys still builds,
    /// with null points or the empty hand.
    /// </summary>
    public ScoringStatistic besthand;

    /// <summary>
    /// The three p-prefixed royalty fields are read from the keys proyaltytop, proyaltymiddle and
    /// proyaltybottom, which differ from the shorter field names.
    /// </summary>
    public int proyaltytop;

    public int proyaltymid;

    public int proyaltybot;

    /// <summary>
    /// tr, mr and br are read only when the server sent a non-null tr; otherwise all three are -2.
    /// mr and br are not checked on their own.
    /// </summary>
    public int tr;

    public int mr;

    public int br;

    public PlayerStatisticCollector(ISFSObject obj)
    {
        hands = obj.GetInt_Debug("hands");
        handswon = obj.GetInt_Debug("handswon");
        points = obj.GetInt_Debug("points");
        fouled = obj.GetInt_Debug("fouled");
        scoops = obj.GetInt_Debug("scoops");
        scooped = obj.GetInt_Debug("scooped");
        fantasylands = obj.GetInt_Debug("fantasylands");
        royaltytotal = obj.GetInt_Debug("royaltytotal");
        royaltytop = obj.GetInt_Debug("royaltytop");
        royaltymiddle = obj.GetInt_Debug("royaltymiddle");
        royaltybottom = obj.GetInt_Debug("royaltybottom");
        besthand = new ScoringStatistic(obj.GetSFSObject_Debug("besthand"));
        proyaltytop = obj.GetInt_Debug("proyaltytop");
        proyaltymid = obj.GetInt_Debug("proyaltymiddle");
        proyaltybot = obj.GetInt_Debug("proyaltybottom");
        if (!obj.IsNull("tr"))
        {
            tr = obj.GetInt_Debug("tr");
            mr = obj.GetInt_Debug("mr");
            br = obj.GetInt_Debug("br");
        }
        else
        {
            tr = -2;
            mr = -2;
            br = -2;
        }
    }
}

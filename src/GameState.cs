/*
 * Parses the per-player snapshot carried in the GAME_STATE array of a suspended lobby game.
 * GameState turns each array element into a PlayerRecord, reading flags, totals and card sets
 * through the _Debug getters. PointValues parses a scoring breakdown the same way.
 * GameStateCollector bundles that state with the settings, seat table and round flags that
 * GameNode reads beside it.
 */
using System.Collections.Generic;
using Sfs2X.Entities.Data;

public class GameState
{
    public class PointValues
    {
        public int BOTTOM_RANK;
        public int MIDDLE_LINE;
        public int TOP_RANK;
        public int MIDDLE_ROYALTIES;
        public int BOTTOM_ROYALTIES;
        public int SURRENDER_POINTS;
        public bool IS_MISSET;
        public int MIDDLE_RANK;
        public int TOP_ROYALTIES;
        public int NATURAL_POINTS;
        public int TOP_LINE;
        public int SCOOP_POINTS;
        public int ROUND_TOTAL;
        public int BOTTOM_LINE;
        public int TOTAL;

        /// <summary>
        /// A null obj returns early, leaving every count at 0 and IS_MISSET false; a non-null obj
        /// with missing keys gives -1 counts instead.
        /// </summary>
        public PointValues(ISFSObject obj)
        {
            if (obj == null)
                return;
            BOTTOM_RANK = obj.GetInt_Debug("BOTTOM_RANK");
            MIDDLE_LINE = obj.GetInt_Debug("MIDDLE_LINE");
            TOP_RANK = obj.GetInt_Debug("TOP_RANK");
            MIDDLE_ROYALTIES = obj.GetInt_Debug("MIDDLE_ROYALTIES");
            BOTTOM_ROYALTIES = obj.GetInt_Debug("BOTTOM_ROYALTIES");
            SURRENDER_POINTS = obj.GetInt_Debug("SURRENDER_POINTS");
            IS_MISSET = obj.GetBool_Debug("IS_MISSET");
            MIDDLE_RANK = obj.GetInt_Debug("MIDDLE_RANK");
            TOP_ROYALTIES = obj.GetInt_Debug("TOP_ROYALTIES");
            NATURAL_POINTS = obj.GetInt_Debug("NATURAL_POINTS");
            TOP_LINE = obj.GetInt_Debug("TOP_LINE");
            SCOOP_POINTS = obj.GetInt_Debug("SCOOP_POINTS");
            ROUND_TOTAL = obj.GetInt_Debug("ROUND_TOTAL");
            BOTTOM_LINE = obj.GetInt_Debug("BOTTOM_LINE");
            TOTAL = obj.GetInt_Debug("TOTAL");
        }
    }

    public class PlayerRecord
    {
        public int stateCard;
        public bool playerReady;
        public bool playerReadyContinue;
        public bool playerSurrenders;
        public int totalRound;
        public int playerId;
        public int total;
        public string playerName;
        public long playerLastTime;
        /// <summary>
        /// These defaults are built from an empty object and -1. The constructor replaces Cards and
        /// Discards, but CardsSecond keeps its default unless handStr_D is present.
        /// </summary>
        public SfsToCards Cards = new SfsToCards(SFSObject.NewInstance(), -1);
        public SfsToCards Discards = new SfsToCards(SFSObject.NewInstance(), -1);
        public SfsToCards CardsSecond = new SfsToCards(SFSObject.NewInstance(), -1);

        public PlayerRecord(ISFSObject obj)
        {
            stateCard = obj.GetInt_Debug("stateCard");
            playerReady = obj.GetBool_Debug("playerReady");
            playerReadyContinue= obj.GetBool_Debug("playerReadyContinue");
            playerSurrenders = obj.GetBool_Debug("playerSurrenders");
            totalRound = obj.GetInt_Debug("totalRound");
            playerId = obj.GetInt_Debug("playerId");
            total = obj.GetInt_Debug("total");
            playerName = obj.GetUtfString_Debug("playerName");
            playerLastTime = obj.GetLong_Debug("playerLastTime");
            // Read with the plain getter outside any try, so any exception it throws leaves the
            // constructor; the card state passed in is stateCard, read above.
            Cards = new SfsToCards(obj.GetSFSObject("handStr"), stateCard);
            // Discards take their own state value, discardCardState, rather than stateCard.
            Discards = new SfsToCards(obj.GetSFSObject_Debug("discardCardsStr"), obj.GetInt_Debug("discardCardState"));
            if (obj.ContainsKey("handStr_D"))
            {
                CardsSecond = new SfsToCards(obj.GetSFSObject_Debug("handStr_D"), stateCard);
            }
        }
    }

    public List<PlayerRecord> lstPlayerRecord = new List<PlayerRecord>();

    public GameState(ISFSArray arr)
    {
        // A null array is logged and leaves lstPlayerRecord empty instead of throwing.
        if (arr == null)
        {
            UnityEngine.Debug.LogError("GameState.arr == null");
            return;
        }
        for (int i = 0; i < arr.Size(); i++)
        {
            lstPlayerRecord.Add(new PlayerRecord(arr.GetSFSObject(i)));
        }
    }
}
public class GameStateCollector
{
    public GameState PGameState;
    public GameSettingsMini PGameSettingsMini;
    public PosPlayerTable PositionsPlayersOnTable;
    public string MovePlayer;
    public string DealerName;
    public bool IsAllReady;
    public bool RoundStarted;
    public bool GameStarted;
    public bool GameOver;
    public long LastChangesInGame;

    /// <summary>
    /// Assigns each argument to its field as given; _gameFinish lands in GameOver and
    /// _lastChangerGame in LastChangesInGame.
    /// </summary>
    public GameStateCollector(GameState _gameState, GameSettingsMini _gameSettingsMini, PosPlayerTable _posPlayerTable,
        string _movePlayer, string _dealerName, bool _isAllReady, bool _roundStarted, long _lastChangerGame, bool _gameStarted, bool _gameFinish)
    {
        PGameState = _gameState;
        PGameSettingsMini = _gameSettingsMini;
        PositionsPlayersOnTable = _posPlayerTable;
        MovePlayer = _movePlayer;
        DealerName = _dealerName;
        IsAllReady = _isAllReady;
        RoundStarted = _roundStarted;
        LastChangesInGame = _lastChangerGame;
        GameStarted = _gameStarted;
        GameOver = _gameFinish;
    }
}

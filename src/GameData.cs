/// <summary>
/// Wraps the typed ISFSObject getters so that server payloads can be read without throwing. Each
/// _Debug method checks the key with ContainsKey and returns the stored value when it is present.
/// Otherwise it logs a warning and returns a fixed fallback for its type. Any exception, including
/// the NullReferenceException from a null receiver, is logged with its stack trace and also ends in
/// that fallback. GameHistory, GameList, the royalty classes and GameSettings build themselves from
/// server objects through these wrappers. The royalty classes and GameSettings also write the same
/// keys back through their GetSFSObject methods.
/// </summary>
public static class SFSObjectExtention
{
    /// <summary>
    /// Returns null when the key is missing or the read throws, so callers that use the string
    /// directly must handle null.
    /// </summary>
    public static string   GetUtfString_Debug(this  Sfs2X.Entities.Data.ISFSObject obj, string valueName)
    {
        try
        {
            if (obj.ContainsKey(valueName))
            {
                return obj.GetUtfString(valueName);
            }
            else
            {
                // A missing key named "error" is skipped silently; every other missing key logs a
                // warning before the null fallback.
                if (valueName != "error")
                    UnityEngine.Debug.LogWarning("sfsobject not contains key: " + valueName);
            }
        }
        catch (System.Exception ex)
        {
            // The catch only logs, so execution falls through to the fallback return below instead
            // of rethrowing.
            UnityEngine.Debug.LogError("GetUtfString_Debug " + ex.Message);
            UnityEngine.Debug.LogError(ex.StackTrace.ToString());
        }
        return null;
    }

    /// <summary>
    /// Falls back to -1, which cannot be told apart from a stored -1. GameSettings turns flags into
    /// bools with == 1, so a missing flag reads as false, while a missing count or point value
    /// becomes -1 rather than 0.
    /// </summary>
    public static int   GetInt_Debug(this  Sfs2X.Entities.Data.ISFSObject obj, string valueName)
    {
        try
        {
            // If obj is null this call throws NullReferenceException, which the catch logs before
            // the -1 fallback is returned.
            if (obj.ContainsKey(valueName))
            {
                return obj.GetInt(valueName);
            }
            else
                UnityEngine.Debug.LogWarning("sfsobject not contains key: " + valueName);
        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.LogError("GetInt_Debug " + ex.Message);
            UnityEngine.Debug.LogError(ex.StackTrace.ToString());
        }
        return -1;
    }

    /// <summary>
    /// Falls back to 0, not the -1 used by GetInt_Debug, so a missing created or finished time
    /// reads as 0.
    /// </summary>
    public static long   GetLong_Debug(this  Sfs2X.Entities.Data.ISFSObject obj, string valueName)
    {
        try
        {
            if (obj.ContainsKey(valueName))
            {
                return obj.GetLong(valueName);
            }
            else
                UnityEngine.Debug.LogWarning("sfsobject not contains key: " + valueName);
        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.LogError("GetLong_Debug " + ex.Message);
            UnityEngine.Debug.LogError(ex.StackTrace.ToString());
        }
        return 0;
    }

    /// <summary>
    /// Falls back to 0f; GameSettings reads SCORE_MULTIPLIER through this method, so a missing
    /// multiplier becomes zero.
    /// </summary>
    public static float GetFloat_Debug(this Sfs2X.Entities.Data.ISFSObject obj, string valueName)
    {
        try
        {
            if (obj.ContainsKey(valueName))
            {
                return obj.GetFloat(valueName);
            }
            else
                UnityEngine.Debug.LogWarning("sfsobject not contains key: " + valueName);
        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.LogError("GetFloat_Debug " + ex.Message);
            UnityEngine.Debug.LogError(ex.StackTrace.ToString());
        }
        return 0;
    }

    /// <summary>
    /// Falls back to false, so a missing issuspended sends GameNode down its non-suspended branch,
    /// and a missing playerReady reads as not ready.
    /// </summary>
    public static bool GetBool_Debug(this Sfs2X.Entities.Data.ISFSObject obj, string valueName)
    {
        try
        {
            if (obj.ContainsKey(valueName))
            {
                return obj.GetBool(valueName);
            }
            else
                UnityEngine.Debug.LogWarning("sfsobject not contains key: " + valueName);
        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.LogError("GetBool_Debug " + ex.Message);
            UnityEngine.Debug.LogError(ex.StackTrace.ToString());
        }
        return false;
    }

    /// <summary>
    /// Unlike the other array getters, this one falls back to an empty array rather than null, so
    /// its result can be iterated without a null check.
    /// </summary>
    public static string[] GetUtfStringArray_Debug(this Sfs2X.Entities.Data.ISFSObject obj, string valueName)
    {
        try
        {
            if (obj.ContainsKey(valueName))
            {
                return obj.GetUtfStringArray(valueName);
            }
            else
                UnityEngine.Debug.LogWarning("sfsobject not contains key: " + valueName);
        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.LogError("GetUtfStringArray_Debug " + ex.Message);
            UnityEngine.Debug.LogError(ex.StackTrace.ToString());
        }
        return new string[0];
    }

    /// <summary>
    /// Falls back to null, so a caller must check the result before reading Length or indexing.
    /// </summary>
    public static int[] GetIntArray_Debug(this Sfs2X.Entities.Data.ISFSObject obj,string valueName)
    {
        try
        {
            if (obj.ContainsKey(valueName))
            {
                return obj.GetIntArray(valueName);
            }
            else
                UnityEngine.Debug.LogWarning("sfsobject not contains key: " + valueName);
        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.LogError("GetIntArray_Debug " + ex.Message);
            UnityEngine.Debug.LogError(ex.StackTrace.ToString());
        }
        return null;
    }

   /// <summary>
   /// Falls back to null, like GetIntArray_Debug.
   /// </summary>
   public  static long[] GetLongArray_Debug(this Sfs2X.Entities.Data.ISFSObject obj, string valueName)
    {
        try
        {
            if (obj.ContainsKey(valueName))
            {
                return obj.GetLongArray(valueName);
            }
            else
                UnityEngine.Debug.LogWarning("sfsobject not contains key: " + valueName);
        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.LogError("GetLongArray_Debug " + ex.Message);
            UnityEngine.Debug.LogError(ex.StackTrace.ToString());
        }
        return null;
    }

    /// <summary>
    /// Falls back to null, like the other primitive array getters except the string one.
    /// </summary>
    public static bool[] GetBoolArray_Debug(this Sfs2X.Entities.Data.ISFSObject obj,string valueName)
    {
        try
        {
            if (obj.ContainsKey(valueName))
            {
                return obj.GetBoolArray(valueName);
            }
            else
                UnityEngine.Debug.LogWarning("sfsobject not contains key: " + valueName);
        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.LogError("GetBoolArray_Debug " + ex.Message);
            UnityEngine.Debug.LogError(ex.StackTrace.ToString());
        }
        return null;
    }

   /// <summary>
   /// Falls back to a new plain object, which is non-null but carries no data; casting it to any
   /// class other than object throws InvalidCastException.
   /// </summary>
   public  static object GetClass_Debug(this Sfs2X.Entities.Data.ISFSObject obj, string valueName)
    {
        try
        {
            if (obj.ContainsKey(valueName))
            {
                return obj.GetClass(valueName);
            }
            else
                UnityEngine.Debug.LogWarning("sfsobject not contains key: " + valueName);
        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.LogError("GetClass_Debug " + ex.Message);
            UnityEngine.Debug.LogError(ex.StackTrace.ToString());
        }
        return new object();
    }

   /// <summary>
   /// Falls back to a new empty SFSObject. Further _Debug reads on that result then log missing-key
   /// warnings and return their own fallbacks instead of throwing. Its error log also appends the
   /// key name.
   /// </summary>
   public static Sfs2X.Entities.Data.ISFSObject GetSFSObject_Debug(this Sfs2X.Entities.Data.ISFSObject obj, string valueName)
    {
        try
        {
            if (obj.ContainsKey(valueName))
            {
                return obj.GetSFSObject(valueName);
            }
            else
                UnityEngine.Debug.LogWarning("sfsobject not contains key: " + valueName);
        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.LogError("GetSFSObject_Debug " + ex.Message + " " + valueName);
            UnityEngine.Debug.LogError(ex.StackTrace.ToString());
        }
        return Sfs2X.Entities.Data.SFSObject.NewInstance();
    }

    /// <summary>
    /// Falls back to a new empty SFSArray whose Size() is 0, so loops such as the one in
    /// GameHistory run zero times when the key is absent.
    /// </summary>
    public static Sfs2X.Entities.Data.ISFSArray GetSFSArray_Debug(this Sfs2X.Entities.Data.ISFSObject obj,string valueName)
    {
        try
        {
            if (obj.ContainsKey(valueName))
            {
                return obj.GetSFSArray(valueName);
            }
            else
                UnityEngine.Debug.LogWarning("sfsobject not contains key: " + valueName);
        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.LogError(" " + ex.Message);
            UnityEngine.Debug.LogError(ex.StackTrace.ToString());
        }
        return Sfs2X.Entities.Data.SFSArray.NewInstance();
    }


}
/// <summary>
/// Represents game history in menu list
/// </summary>
public class GameHistory
{
    /// <summary>
    /// Builds one history entry from the top-level name and finished values and from the nested
    /// info object. Info supplies the per-player scoring list and the rule configuration. If info
    /// is missing, it becomes an empty object: the scoring loop runs zero times and
    /// GameSettingsMini receives an empty object.
    /// </summary>
    public GameHistory(Sfs2X.Entities.Data.ISFSObject data)
    {
        name = data.GetUtfString_Debug("name");
        finished = data.GetLong_Debug("finished");

        Sfs2X.Entities.Data.ISFSObject info = data.GetSFSObject_Debug("info");
        Sfs2X.Entities.Data.ISFSArray scoringArray = info.GetSFSArray_Debug("SCORING_PLAYERS");
        for (int i = 0; i< scoringArray.Size(); i++)
        {
            // Elements are read with the plain GetSFSObject getter outside any try, so any
            // exception it throws leaves this constructor.
            Scoring scoring = new Scoring(scoringArray.GetSFSObject(i));
            listScoring.Add(scoring);
        }  
        // The rule configuration sits inside info, not at the top level of data.
        Sfs2X.Entities.Data.ISFSObject settinfgs = info.GetSFSObject_Debug("RULE_CONFIGURATION_ENTITY");
        gameSettingMini = new GameSettingsMini(settinfgs);

        
    }
    public string name;
    /// <summary>
    /// Holds the long read from "finished"; 0 when the key is absent.
    /// </summary>
    public long finished;
    public GameSettingsMini gameSettingMini;
    /// <summary>
    /// Created at declaration so the constructor can Add to it; it stays empty when SCORING_PLAYERS
    /// is absent or has no elements.
    /// </summary>
    public System.Collections.Generic.List<Scoring> listScoring = new System.Collections.Generic.List<Scoring>();
}
/// <summary>
/// Represents game lobby list (games visable for current client to launch)
/// </summary>
public class GameList
{
    /// <summary>
    /// Turns each element of the lobby array into a GameNode, keeping the array's order. Size() is
    /// called on array directly, so it must not be null.
    /// </summary>
    public GameList(Sfs2X.Entities.Data.ISFSArray array)
    {
        {
            for (int i = 0; i < array.Size(); i++)
            {
                Sfs2X.Entities.Data.ISFSObject obj = array.GetSFSObject(i);
                GameNode data = new GameNode(obj);
                ListGames.Add(data);
            }
        }        
    }

    /// <summary>
    /// One lobby entry. Suspended games carry a snapshot under info and get a GameStateCollector.
    /// Other games only get the isnextmove flag, so PGameCollector stays null for them, and
    /// Isnextmove stays false for suspended ones.
    /// </summary>
    public class GameNode
    {
        public GameNode(Sfs2X.Entities.Data.ISFSObject obj)
        {
            RoomName = obj.GetUtfString_Debug("name");
            Created = obj.GetLong_Debug("created");
            // This flag decides which branch below runs; a missing key reads as false.
            IsSuspended = obj.GetBool_Debug("issuspended");
            HasNewMessages = obj.GetBool_Debug("hasnewchat");
            if (IsSuspended)
            {
                // A suspended entry without info still produces a collector. It is built from
                // empty inputs, has null move and dealer names and false flags, and its
                // lastChangerGame is 0.
                Sfs2X.Entities.Data.ISFSObject info = obj.GetSFSObject_Debug("info");

                Sfs2X.Entities.Data.ISFSArray gameStateArray = info.GetSFSArray_Debug("GAME_STATE");
                Sfs2X.Entities.Data.ISFSObject settings = info.GetSFSObject_Debug("RULE_CONFIGURATION_ENTITY");
                Sfs2X.Entities.Data.ISFSArray pos_player_table = info.GetSFSArray_Debug("POS_PLAYER_TABLE");

                GameSettingsMini mini = new GameSettingsMini(settings);
                // An empty GAME_STATE array yields a GameState whose record list is empty.
                GameState gameState = new GameState(gameStateArray);
                PosPlayerTable posPlayerTable = new PosPlayerTable( pos_player_table);
                string move = info.GetUtfString_Debug("movePlayer");
                string dealer = info.GetUtfString_Debug("dealerName");
                bool isAllReady = info.GetBool_Debug("isAllReady") ;
                bool roundStarted = info.GetBool_Debug("roundStarted");
                long lastChangerGame = info.GetLong_Debug("lastChangerGame");
                bool gameStarted = info.GetBool_Debug("gameStarted");
                bool gameFinished = info.GetBool_Debug("gameFinished");

                 // Arguments are positional and several are adjacent bools, so swapping
                 // gameStarted and gameFinished would still compile; the order here matches the
                 // constructor's parameter list.
                 PGameCollector = new GameStateCollector( gameState,  mini,  posPlayerTable,  move, dealer, isAllReady, roundStarted,lastChangerGame,  gameStarted, gameFinished);
            }
            else
            {
                // Read from the top-level object, not from info, and only for games that are not
                // suspended.
                Isnextmove = obj.GetBool_Debug("isnextmove");
            }
        }

        public string RoomName;
        public long Created;
        public bool IsSuspended;
        public bool Isnextmove;
        public bool HasNewMessages;
        public GameStateCollector PGameCollector;
    }
    public class Player
    {
        /// <summary>
        /// Maps the three name fields of a player object; each becomes null when its key is
        /// missing.
        /// </summary>
        public Player(Sfs2X.Entities.Data.ISFSObject obj)
        {
            UniqName = obj.GetUtfString_Debug("name");
            UserLogin = obj.GetUtfString_Debug("username");
            DisplayName = obj.GetUtfString_Debug("dname");
        }
        public string UniqName;
        public string UserLogin;
        public string DisplayName;
    }
    /// <summary>
    /// Filled only by the constructor; empty when the lobby array has no elements.
    /// </summary>
    public System.Collections.Generic.List<GameNode> ListGames = new System.Collections.Generic.List<GameNode>();
}
/// <summary>
/// Top line royalties
/// </summary>
[System.Serializable]
public class CTopLineRoyalities 
{
    public int REMAIN_FANTASYLAND;

    /// <summary>
    /// The 20 applies only after the parameterless constructor; the SFS constructor overwrites it,
    /// with -1 if the key is absent.
    /// </summary>
    public int ENTER_FANTASYLAND = 20;
    /// <summary>
    /// Field names match their SFS keys exactly. Two-character suffixes are pairs and
    /// three-character ones are trips, 13 of each.
    /// </summary>
    public int ROYALTY_22;
    public int ROYALTY_33;
    public int ROYALTY_44;
    public int ROYALTY_55;
    public int ROYALTY_66;
    public int ROYALTY_77;
    public int ROYALTY_88;
    public int ROYALTY_99;
    public int ROYALTY_TT;
    public int ROYALTY_JJ;
    public int ROYALTY_QQ;
    public int ROYALTY_KK;
    public int ROYALTY_AA;
    public int ROYALTY_222;
    public int ROYALTY_333;
    public int ROYALTY_444;
    public int ROYALTY_555;
    public int ROYALTY_666;
    public int ROYALTY_777;
    public int ROYALTY_888;
    public int ROYALTY_999;
    public int ROYALTY_TTT;
    public int ROYALTY_JJJ;
    public int ROYALTY_QQQ;
    public int ROYALTY_KKK;
    public int ROYALTY_AAA;

    /// <summary>
    /// Leaves every royalty at 0 and ENTER_FANTASYLAND at 20; GameSettings' parameterless
    /// constructor uses this form.
    /// </summary>
    public CTopLineRoyalities()
    {
       
    }

    /// <summary>
    /// Reads the same 28 keys that GetSFSObject writes; every key missing from obj becomes -1,
    /// including both fantasyland values.
    /// </summary>
    public CTopLineRoyalities(Sfs2X.Entities.Data.ISFSObject obj)
    {
        ENTER_FANTASYLAND = obj.GetInt_Debug("ENTER_FANTASYLAND");
        REMAIN_FANTASYLAND = obj.GetInt_Debug("REMAIN_FANTASYLAND");
        ROYALTY_22 = obj.GetInt_Debug("ROYALTY_22");
        ROYALTY_222 = obj.GetInt_Debug("ROYALTY_222");
        ROYALTY_33 = obj.GetInt_Debug("ROYALTY_33");
        ROYALTY_333 = obj.GetInt_Debug("ROYALTY_333");
        ROYALTY_44 = obj.GetInt_Debug("ROYALTY_44");
        ROYALTY_444 = obj.GetInt_Debug("ROYALTY_444");
        ROYALTY_55 = obj.GetInt_Debug("ROYALTY_55");
        ROYALTY_555 = obj.GetInt_Debug("ROYALTY_555");
        ROYALTY_66 = obj.GetInt_Debug("ROYALTY_66");
        ROYALTY_666 = obj.GetInt_Debug("ROYALTY_666");
        ROYALTY_77 = obj.GetInt_Debug("ROYALTY_77");
        ROYALTY_777 = obj.GetInt_Debug("ROYALTY_777");
        ROYALTY_88 = obj.GetInt_Debug("ROYALTY_88");
        ROYALTY_888 = obj.GetInt_Debug("ROYALTY_888");
        ROYALTY_99 = obj.GetInt_Debug("ROYALTY_99");
        ROYALTY_999 = obj.GetInt_Debug("ROYALTY_999");
        ROYALTY_TT = obj.GetInt_Debug("ROYALTY_TT");
        ROYALTY_TTT = obj.GetInt_Debug("ROYALTY_TTT");
        ROYALTY_JJ = obj.GetInt_Debug("ROYALTY_JJ");
        ROYALTY_JJJ = obj.GetInt_Debug("ROYALTY_JJJ");
        ROYALTY_QQ = obj.GetInt_Debug("ROYALTY_QQ");
        ROYALTY_QQQ = obj.GetInt_Debug("ROYALTY_QQQ");
        ROYALTY_KK = obj.GetInt_Debug("ROYALTY_KK");
        ROYALTY_KKK = obj.GetInt_Debug("ROYALTY_KKK");
        ROYALTY_AA = obj.GetInt_Debug("ROYALTY_AA");
        ROYALTY_AAA = obj.GetInt_Debug("ROYALTY_AAA");
    }
    /// <summary>
    /// Builds a new SFSObject on each call with all 28 keys, so a value read by the constructor
    /// comes back under the same key.
    /// </summary>
    public Sfs2X.Entities.Data.SFSObject GetSFSObject()
    {
        Sfs2X.Entities.Data.SFSObject obj = new Sfs2X.Entities.Data.SFSObject();

        obj.PutInt("ENTER_FANTASYLAND", ENTER_FANTASYLAND);
        obj.PutInt("REMAIN_FANTASYLAND", REMAIN_FANTASYLAND);
        obj.PutInt("ROYALTY_22", ROYALTY_22);
        obj.PutInt("ROYALTY_222", ROYALTY_222);
        obj.PutInt("ROYALTY_33", ROYALTY_33);
        obj.PutInt("ROYALTY_333", ROYALTY_333);
        obj.PutInt("ROYALTY_44", ROYALTY_44);
        obj.PutInt("ROYALTY_444", ROYALTY_444);
        obj.PutInt("ROYALTY_55", ROYALTY_55);
        obj.PutInt("ROYALTY_555", ROYALTY_555);
        obj.PutInt("ROYALTY_66", ROYALTY_66);
        obj.PutInt("ROYALTY_666", ROYALTY_666);
        obj.PutInt("ROYALTY_77", ROYALTY_77);
        obj.PutInt("ROYALTY_777", ROYALTY_777);
        obj.PutInt("ROYALTY_88", ROYALTY_88);
        obj.PutInt("ROYALTY_888", ROYALTY_888);
        obj.PutInt("ROYALTY_99", ROYALTY_99);
        obj.PutInt("ROYALTY_999", ROYALTY_999);
        obj.PutInt("ROYALTY_TT", ROYALTY_TT);
        obj.PutInt("ROYALTY_TTT", ROYALTY_TTT);
        obj.PutInt("ROYALTY_JJ", ROYALTY_JJ);
        obj.PutInt("ROYALTY_JJJ", ROYALTY_JJJ);
        obj.PutInt("ROYALTY_QQ", ROYALTY_QQ);
        obj.PutInt("ROYALTY_QQQ", ROYALTY_QQQ);
        obj.PutInt("ROYALTY_KK", ROYALTY_KK);
        obj.PutInt("ROYALTY_KKK", ROYALTY_KKK);
        obj.PutInt("ROYALTY_AA", ROYALTY_AA);
        obj.PutInt("ROYALTY_AAA", ROYALTY_AAA);
        return obj;
    }
}

/// <summary>
/// Middle and Bottom lines royalties
/// </summary>
[System.Serializable]
public class CMBLineRoyalities
{
   /// <summary>
   /// The 20 applies only after the parameterless constructor; the SFS constructor overwrites it,
   /// or sets -1 when the key is absent.
   /// </summary>
   public int REMAIN_FANTASYLAND = 20;
   public int ROYALTY_PAIR;
   public int ROYALTY_TWO_PAIR;
   public int ROYALTY_THREE_OF_A_KIND;
   public int ROYALTY_STRAIGHT;
   public int ROYALTY_FLUSH;
   public int ROYALTY_FULL_HOUSE;
   public int ROYALTY_FOUR_OF_A_KIND;
   public int ROYALTY_STRAIGHT_FLUSH;
   public int ROYALTY_ROYAL_FLUSH;

    public CMBLineRoyalities()
    {

    }

    /// <summary>
    /// Reads ten keys named like the fields; GameSettings uses one instance for the middle line and
    /// another for the bottom line.
    /// </summary>
    public CMBLineRoyalities(Sfs2X.Entities.Data.ISFSObject obj)
    {
        REMAIN_FANTASYLAND = obj.GetInt_Debug("REMAIN_FANTASYLAND");
        ROYALTY_FLUSH = obj.GetInt_Debug("ROYALTY_FLUSH");
        ROYALTY_FOUR_OF_A_KIND = obj.GetInt_Debug("ROYALTY_FOUR_OF_A_KIND");
        ROYALTY_FULL_HOUSE = obj.GetInt_Debug("ROYALTY_FULL_HOUSE");
        ROYALTY_PAIR = obj.GetInt_Debug("ROYALTY_PAIR");
        ROYALTY_ROYAL_FLUSH = obj.GetInt_Debug("ROYALTY_ROYAL_FLUSH");
        ROYALTY_STRAIGHT = obj.GetInt_Debug("ROYALTY_STRAIGHT");
        ROYALTY_STRAIGHT_FLUSH = obj.GetInt_Debug("ROYALTY_STRAIGHT_FLUSH");
        ROYALTY_THREE_OF_A_KIND = obj.GetInt_Debug("ROYALTY_THREE_OF_A_KIND");
        ROYALTY_TWO_PAIR = obj.GetInt_Debug("ROYALTY_TWO_PAIR");

    }
    /// <summary>
    /// Writes back the same ten keys the constructor reads, into a new object each call.
    /// </summary>
    public Sfs2X.Entities.Data.SFSObject GetSFSObject()
    {
        Sfs2X.Entities.Data.SFSObject obj = new Sfs2X.Entities.Data.SFSObject();
       
        obj.PutInt("REMAIN_FANTASYLAND", REMAIN_FANTASYLAND);
        obj.PutInt("ROYALTY_FLUSH", ROYALTY_FLUSH);
        obj.PutInt("ROYALTY_FOUR_OF_A_KIND", ROYALTY_FOUR_OF_A_KIND);
        obj.PutInt("ROYALTY_FULL_HOUSE", ROYALTY_FULL_HOUSE);
        obj.PutInt("ROYALTY_PAIR", ROYALTY_PAIR);
        obj.PutInt("ROYALTY_ROYAL_FLUSH", ROYALTY_ROYAL_FLUSH);
        obj.PutInt("ROYALTY_STRAIGHT", ROYALTY_STRAIGHT);
        obj.PutInt("ROYALTY_STRAIGHT_FLUSH", ROYALTY_STRAIGHT_FLUSH);
        obj.PutInt("ROYALTY_THREE_OF_A_KIND", ROYALTY_THREE_OF_A_KIND);
        obj.PutInt("ROYALTY_TWO_PAIR", ROYALTY_TWO_PAIR);
        return obj;
    }
}
/// <summary>
/// Game settings
/// </summary>
[System.Serializable]
public class GameSettings
{
    /// <summary>
    /// Creates all three royalty objects so that GetSFSObject can serialize a freshly made instance
    /// without a null dereference.
    /// </summary>
    public GameSettings()
    {
        TOP_LINE_ROYALTIES = new CTopLineRoyalities();
        MIDDLE_LINE_ROYALTIES = new CMBLineRoyalities();
        BOTTOM_LINE_ROYALTIES = new CMBLineRoyalities();
    }
    /// <summary>
    /// Reads a full rule configuration. Integer flags become true only when the value is exactly 1,
    /// so both 0 and a missing flag (-1) give false. Several fields come from keys with other
    /// names; for example, CountOfIncomingCardsEveryStep comes from NUMBER_OF_CARDS and ID from
    /// ROOMNUMBER.
    /// </summary>
    public GameSettings(Sfs2X.Entities.Data.ISFSObject obj)
    {
        // NAME uses the plain getter outside the _Debug wrapper, so a missing key gets no warning
        // or fallback from this file, and any exception leaves the constructor.
        NAME = obj.GetUtfString("NAME");
        PINEAPPLE = obj.GetInt_Debug("PINEAPPLE") == 1;
        CRISS_CROSS = obj.GetInt_Debug("CRISS_CROSS") == 1;
        FANTASYLAND = obj.GetInt_Debug("FANTASYLAND") == 1;
        HANDS_SET_FACEUP = obj.GetInt_Debug("HANDS_SET_FACEUP") == 1;
        HIGH_ONLY = obj.GetInt_Debug("HIGH_ONLY") == 1;
        IS_PREFERRED_CONFIGURATION = obj.GetInt_Debug("IS_PREFERRED_CONFIGURATION") == 1;
        NATURALS_ALLOWED = obj.GetInt_Debug("NATURALS_ALLOWED") == 1;
        // The natural bonuses stay plain ints, unlike NATURALS_ALLOWED and NATURALS_END_HAND,
        // which are converted to bools.
        NATURALS_BONUS_DRAGON = obj.GetInt_Debug("NATURALS_BONUS_DRAGON");
        NATURALS_BONUS_NO_BROADWAY = obj.GetInt_Debug("NATURALS_BONUS_NO_BROADWAY");
        NATURALS_BONUS_SIX_PAIRS = obj.GetInt_Debug("NATURALS_BONUS_SIX_PAIRS");
        NATURALS_BONUS_THREE_FLUSHES = obj.GetInt_Debug("NATURALS_BONUS_THREE_FLUSHES");
        NATURALS_BONUS_THREE_STRAIGHTS = obj.GetInt_Debug("NATURALS_BONUS_THREE_STRAIGHTS");
        NATURALS_END_HAND = obj.GetInt_Debug("NATURALS_END_HAND") == 1;
        // Step and start-of-round counts map crosswise to key names: NUMBER_OF_PASSED_CARDS is the
        // per-step pass count and NUMBER_OF_STARTING_CARDS the start-round incoming count.
        CountOfPassCardsEveryStep = obj.GetInt_Debug("NUMBER_OF_PASSED_CARDS");
        CountOfIncomingCardsOnStartRound = obj.GetInt_Debug("NUMBER_OF_STARTING_CARDS");
        ONLY_HIGHER_ROYALTY = obj.GetInt_Debug("ONLY_HIGHER_ROYALTY") == 1;
        PLAY_TIMER_ENABLED = obj.GetInt_Debug("PLAY_TIMER_ENABLED") == 1;
        PLAY_TIMER_MAX_TIME = obj.GetInt_Debug("PLAY_TIMER_MAX_TIME");
        POINTS_PER_LINE = obj.GetInt_Debug("POINTS_PER_LINE");
        ROUNDS = obj.GetInt_Debug("ROUNDS");
        SCOOP_POINTS = obj.GetInt_Debug("SCOOP_POINTS");
        SURRENDER_ALLOWED = obj.GetInt_Debug("SURRENDER_ALLOWED") == 1;
        SURRENDER_POINTS = obj.GetInt_Debug("SURRENDER_POINTS");
        CountOfIncomingCardsEveryStep = obj.GetInt_Debug("NUMBER_OF_CARDS");
        CountOfPassCardsOnStartRound = obj.GetInt_Debug("NUMBER_OF_STARTING_PASSED_CARDS");
        CountOfCardsForFantasyLand = obj.GetInt_Debug("NUMBER_OF_CARDS_FANTASY");
        SCORE_MULTIPLIER = obj.GetFloat_Debug("SCORE_MULTIPLIER");
        GAMES = obj.GetInt_Debug("GAMES");
        CURRENT_GAME = obj.GetInt_Debug("CURRENT_GAME");
        ID = obj.GetLong_Debug("ROOMNUMBER");
        // A missing royalty block becomes an empty object, so every royalty in it ends up -1.
        TOP_LINE_ROYALTIES = new CTopLineRoyalities(obj.GetSFSObject_Debug("TOP_LINE_ROYALTIES"));
        MIDDLE_LINE_ROYALTIES = new CMBLineRoyalities(obj.GetSFSObject_Debug("MIDDLE_LINE_ROYALTIES"));
        BOTTOM_LINE_ROYALTIES = new CMBLineRoyalities(obj.GetSFSObject_Debug("BOTTOM_LINE_ROYALTIES"));


    }
    /// <summary>
    /// Serialize data to SFSObject
    /// </summary>
    public Sfs2X.Entities.Data.SFSObject GetSFSObject()
    {
        // Bools are written as 1 or 0 to match the == 1 test in the constructor. ID,
        // showInGameList and maximumPlayersForGame are not written.
        Sfs2X.Entities.Data.SFSObject obj = new Sfs2X.Entities.Data.SFSObject();
        obj.PutInt("PINEAPPLE", PINEAPPLE ? 1 : 0);
        obj.PutInt("CRISS_CROSS", CRISS_CROSS ? 1 : 0);
        obj.PutInt("FANTASYLAND", FANTASYLAND ? 1 : 0);
        obj.PutInt("HANDS_SET_FACEUP", HANDS_SET_FACEUP ? 1 : 0);
        obj.PutInt("HIGH_ONLY", HIGH_ONLY ? 1 : 0);
        obj.PutInt("IS_PREFERRED_CONFIGURATION", IS_PREFERRED_CONFIGURATION ? 1 : 0);
        obj.PutUtfString("NAME", NAME);
        obj.PutInt("NATURALS_ALLOWED", NATURALS_ALLOWED ? 1 : 0);
        obj.PutInt("NATURALS_BONUS_DRAGON", NATURALS_BONUS_DRAGON);
        obj.PutInt("NATURALS_BONUS_NO_BROADWAY", NATURALS_BONUS_NO_BROADWAY);
        obj.PutInt("NATURALS_BONUS_SIX_PAIRS", NATURALS_BONUS_SIX_PAIRS);
        obj.PutInt("NATURALS_BONUS_THREE_FLUSHES", NATURALS_BONUS_THREE_FLUSHES);
        obj.PutInt("NATURALS_BONUS_THREE_STRAIGHTS", NATURALS_BONUS_THREE_STRAIGHTS);
        obj.PutInt("NATURALS_BONUS_DRAGON", NATURALS_BONUS_DRAGON);
        obj.PutInt("NATURALS_BONUS_DRAGON", NATURALS_BONUS_DRAGON);
        obj.PutInt("NATURALS_END_HAND", NATURALS_END_HAND ? 1 : 0);
        obj.PutInt("NUMBER_OF_PASSED_CARDS", CountOfPassCardsEveryStep);
        obj.PutInt("NUMBER_OF_STARTING_CARDS", CountOfIncomingCardsOnStartRound);
        obj.PutInt("ONLY_HIGHER_ROYALTY", ONLY_HIGHER_ROYALTY ? 1 : 0);
        obj.PutInt("PLAY_TIMER_ENABLED", PLAY_TIMER_ENABLED ? 1 : 0);
        obj.PutInt("PLAY_TIMER_MAX_TIME", PLAY_TIMER_MAX_TIME);
        obj.PutInt("POINTS_PER_LINE", POINTS_PER_LINE);
        obj.PutInt("ROUNDS", ROUNDS);
        obj.PutInt("SCOOP_POINTS", SCOOP_POINTS);
        obj.PutInt("SURRENDER_ALLOWED", SURRENDER_ALLOWED ? 1 : 0);
        obj.PutInt("SURRENDER_POINTS", SURRENDER_POINTS);
        obj.PutInt("NUMBER_OF_CARDS", CountOfIncomingCardsEveryStep);
        obj.PutInt("NUMBER_OF_STARTING_PASSED_CARDS", CountOfPassCardsOnStartRound);
        obj.PutInt("NUMBER_OF_CARDS_FANTASY", CountOfCardsForFantasyLand);
        obj.PutFloat("SCORE_MULTIPLIER", SCORE_MULTIPLIER);
        obj.PutInt("GAMES", GAMES);
        obj.PutInt("CURRENT_GAME", CURRENT_GAME);
        // All three royalty objects must be non-null here; both constructors set them, but a
        // caller that assigns null to one would make this throw.
        obj.PutSFSObject("TOP_LINE_ROYALTIES", TOP_LINE_ROYALTIES.GetSFSObject());
        obj.PutSFSObject("MIDDLE_LINE_ROYALTIES", MIDDLE_LINE_ROYALTIES.GetSFSObject());
        obj.PutSFSObject("BOTTOM_LINE_ROYALTIES", BOTTOM_LINE_ROYALTIES.GetSFSObject());


        return obj;
    }

    /// <summary>
    /// Starts as an empty string so a parameterless instance writes a non-null NAME.
    /// </summary>
    public string NAME = string.Empty;
    public bool HANDS_SET_FACEUP;
    public bool FANTASYLAND;
    public bool CRISS_CROSS;
    public bool PINEAPPLE;
    public bool ONLY_HIGHER_ROYALTY;
    public bool HIGH_ONLY;
    public bool NATURALS_ALLOWED;
    public bool NATURALS_END_HAND;
    /// <summary>
    /// HideInInspector only hides the field in the Unity Inspector; it is still public, still
    /// serializable and still written by GetSFSObject.
    /// </summary>
    [UnityEngine.HideInInspector]
    public bool SURRENDER_ALLOWED;
    [UnityEngine.HideInInspector]
    public bool PLAY_TIMER_ENABLED;
    public bool showInGameList = true;   //show game name in lobby
    /// <summary>
    /// Read from NUMBER_OF_STARTING_CARDS.
    /// </summary>
    public int CountOfIncomingCardsOnStartRound;
    /// <summary>
    /// Read from NUMBER_OF_STARTING_PASSED_CARDS.
    /// </summary>
    public int CountOfPassCardsOnStartRound;
    /// <summary>
    /// Read from NUMBER_OF_CARDS.
    /// </summary>
    public int CountOfIncomingCardsEveryStep;
    /// <summary>
    /// Read from NUMBER_OF_PASSED_CARDS.
    /// </summary>
    public int CountOfPassCardsEveryStep;
    [UnityEngine.HideInInspector]
    public bool IS_PREFERRED_CONFIGURATION;
    /// <summary>
    /// Defaults to 4; neither SFS method reads or writes it.
    /// </summary>
    public int maximumPlayersForGame = 4;
    public int NATURALS_BONUS_SIX_PAIRS;
    public int NATURALS_BONUS_THREE_STRAIGHTS;
    public int NATURALS_BONUS_THREE_FLUSHES;
    public int NATURALS_BONUS_NO_BROADWAY;
    public int NATURALS_BONUS_DRAGON;
    [UnityEngine.HideInInspector]
    public int PLAY_TIMER_MAX_TIME;
    public int POINTS_PER_LINE;
    public int SCOOP_POINTS;
    [UnityEngine.HideInInspector]
    public int SURRENDER_POINTS;
    /// <summary>
    /// The SFS constructor overwrites this default with ROUNDS, or with -1 when the key is absent.
    /// </summary>
    public int ROUNDS = 10;     //default max rounds count = 10
    /// <summary>
    /// Identifier
    /// </summary>
    [UnityEngine.HideInInspector]
    public long ID;
    /// <summary>
    /// Read from and written to NUMBER_OF_CARDS_FANTASY.
    /// </summary>
    public int CountOfCardsForFantasyLand;
    /// <summary>
    /// The only float setting, read and written through the float getter and PutFloat.
    /// </summary>
    public float SCORE_MULTIPLIER;
    public int GAMES;
    public int CURRENT_GAME;
    /// <summary>
    /// Set by both constructors and dereferenced by GetSFSObject.
    /// </summary>
    public CTopLineRoyalities TOP_LINE_ROYALTIES;

    public CMBLineRoyalities MIDDLE_LINE_ROYALTIES;
    public CMBLineRoyalities BOTTOM_LINE_ROYALTIES;
}

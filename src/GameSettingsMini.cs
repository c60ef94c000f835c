/*
 * Carries one game room's rule flags, card counts, round and game counters, score multiplier, room
 * id and name. It is filled either from a full GameSettings object or from a SmartFox ISFSObject
 * sent by the server, while the empty constructor keeps the field defaults below. The two filling
 * constructors do not set the same fields, so which one built an instance decides what
 * CURRENT_ROUND and IS_PREFERRED_CONFIGURATION hold.
 */
using Sfs2X.Entities.Data;
using UnityEngine;

[System.Serializable]
public class GameSettingsMini
{
    //типы игры
    public bool CRISS_CROSS = false;
    public bool PINEAPPLE = false;
    public bool FANTASYLAND = false;
    public bool HANDS_SET_FACEUP = false;
    public bool HIGH_ONLY = false;
    /// <summary>
    /// Kept as an int. Only the ISFSObject constructor sets it, so instances copied from
    /// GameSettings keep 0.
    /// </summary>
    public int IS_PREFERRED_CONFIGURATION = 0;
    //количество начальных сбросов
    public int NUMBER_OF_STARTING_PASSED_CARDS = 0;
    //количество начальных карт
    public int NUMBER_OF_STARTING_CARDS = 0;
    //количество карт сброса
    public int NUMBER_OF_PASSED_CARDS = 0;
    //количество карт игроку
    public int NUMBER_OF_CARDS = 0;
    //текущий раунд
    public int CURRENT_ROUND = 0;
    //количество игр с данными настройками
    public int GAMES = 0;
    //текущая игра с данными настройками
    public int CURRENT_GAME = 0;
    /// <summary>
    /// The default of 10 survives only the empty constructor, because both other constructors
    /// overwrite it.
    /// </summary>
    public int ROUNDS = 10;
    //множитель очков
    public float SCORE_MULTIPLIER = 1f;
    //идентификатор игровой комнаты
    public long ID = 0;
    //имя игровой комнаты
    public string NAME = "none";


    public GameSettingsMini()
    {

    }

    public GameSettingsMini(GameSettings gs)
    {
        ROUNDS = gs.ROUNDS;
        CRISS_CROSS = gs.CRISS_CROSS;
        PINEAPPLE = gs.PINEAPPLE;
        FANTASYLAND = gs.FANTASYLAND;
        HANDS_SET_FACEUP = gs.HANDS_SET_FACEUP;
        HIGH_ONLY = gs.HIGH_ONLY;
        NAME = gs.NAME;
        NUMBER_OF_STARTING_PASSED_CARDS = gs.CountOfPassCardsOnStartRound;
        NUMBER_OF_STARTING_CARDS = gs.CountOfIncomingCardsOnStartRound;
        NUMBER_OF_PASSED_CARDS = gs.CountOfPassCardsEveryStep;
        NUMBER_OF_CARDS = gs.CountOfIncomingCardsEveryStep;
        // Not copied from gs: a copied setting always starts at round 1, whatever round gs is in.
        CURRENT_ROUND = 1;
        GAMES = gs.GAMES;
        CURRENT_GAME = gs.CURRENT_GAME;
        SCORE_MULTIPLIER = gs.SCORE_MULTIPLIER;
        ID = gs.ID;
    }
    public GameSettingsMini(ISFSObject obj)
    {
        ROUNDS = obj.GetInt_Debug("ROUNDS");     
        // Flags travel as ints and only the value 1 means true, so 0 or any other number gives
        // false.
        CRISS_CROSS = obj.GetInt_Debug("CRISS_CROSS")==1;
        PINEAPPLE = obj.GetInt_Debug("PINEAPPLE")==1;
        FANTASYLAND = obj.GetInt_Debug("FANTASYLAND")==1;
        HANDS_SET_FACEUP = obj.GetInt_Debug("HANDS_SET_FACEUP") == 1;
        HIGH_ONLY = obj.GetInt_Debug("HIGH_ONLY") == 1;
        IS_PREFERRED_CONFIGURATION = obj.GetInt_Debug("IS_PREFERRED_CONFIGURATION");
        NAME = obj.GetUtfString_Debug("NAME");
        NUMBER_OF_STARTING_PASSED_CARDS = obj.GetInt_Debug("NUMBER_OF_STARTING_PASSED_CARDS");
        NUMBER_OF_STARTING_CARDS = obj.GetInt_Debug("NUMBER_OF_STARTING_CARDS");
        NUMBER_OF_PASSED_CARDS = obj.GetInt_Debug("NUMBER_OF_PASSED_CARDS");
        NUMBER_OF_CARDS = obj.GetInt_Debug("NUMBER_OF_CARDS");
        CURRENT_ROUND = obj.GetInt_Debug("CURRENT_ROUND");
        GAMES = obj.GetInt_Debug("GAMES");
        CURRENT_GAME = obj.GetInt_Debug("CURRENT_GAME");
        SCORE_MULTIPLIER = obj.GetFloat_Debug("SCORE_MULTIPLIER");
        // The room id comes from the ROOMNUMBER key, not from a key named ID.
        ID = obj.GetLong_Debug("ROOMNUMBER");
    }

}

/*
 * Keeps one lazily created object that holds a fixed room, user and error wrapper built from
 * preset strings, along with a list of names for generated players. The static getters return
 * those shared objects and look up the game stored under the room name. The instance methods pass
 * round, dealer, card, scoring and readiness events to HandlerGames, always with the same error
 * wrapper and room. Everything is reached through Instance, so the constructor runs once, on first
 * access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities;
using Engine.Wrapper;
using UnityEngine;

[Serializable]
public class AIParams
{
    //--- settings ---//
    [SerializeField]
    List<string> Names;
    public  string AIRoomName;
    public string AIMe;
    public string AIIndetefer;
    public string AIBOT;
    public string AIPAP;


	private static AIParams _instance;
    private Room _room;
    private ErrorWrapper _errorWrp;
    private User _user;

    /// <summary>
    /// Private, so Instance is the only way to create the object. The room and user are built from
    /// AIRoomName and AIMe, so those strings must be set first.
    /// </summary>
    private AIParams()
    {
        Names = new List<string>
        {
            "Jacob" , "Olivia" , "Daniel" , "Julia" , "Sofia" , "David" , "Angelina" , "Tyler" , "Jennifer" , "Kevin"
        };
        AIRoomName = "ai000000000";
        AIMe = "IPlayWithBot";
        AIIndetefer = "<color=green>(AI)</color>";
        AIBOT = "ArtificialIntelligence";
        AIPAP = "PAPGameMode";
        //
        _room = new SFSRoom(0, AIRoomName);
        _errorWrp = new ErrorWrapper();
        _user = new SFSUser(0, AIMe, true);
    }
    public static AIParams Instance
    {
        get
        {
            // Created on first access. Later calls return the same object, so every getter and
            // forwarder shares one room, user and error wrapper.
            if (_instance == null)
            {
               _instance = new AIParams();
            }
            return _instance;
        }
    }
    //===============================================
    public static User GetSFSUser()
    {
        return Instance._user;
    }
    //===============================================
    public static Room GetRoom()
    {
        return Instance._room;
    }
    //===============================================
    public static ErrorWrapper GetError()
    {
        return Instance._errorWrp;
    }
    //===============================================
    public static PokerGame GetGame()
    {
        // Looks the game up in HandlerGames by AIRoomName, the name the shared room was created
        // with.
        return HandlerGames.GetGame(Instance.AIRoomName);		
    }
    //-- gets names --// //=========================================
    public static string GetAIName()
    {
        // Unity's integer Random.Range excludes its upper bound, so with the ten names set in the
        // constructor r runs from 0 to 9.
        int r = UnityEngine.Random.Range(0, Instance.Names.Count);
        // The chosen name is joined by a space to the localized text for the GAME_VIEW_BOT key.
        return Instance.Names[r]+" "+getString("GAME_VIEW_BOT");
    }
    private static string getString(string mask)
    {
        return Localization.instance.Get(mask);
    }

    //////
    //-- Start Game --//
    public void PlayerMove(string str)
    {
        HandlerGames.Instance.OnPlayerTurn(_errorWrp, _room, str);
    }
    //-- Следующий раунд --//
    public void NewRound(int currentRound,int roundMax, bool fantasyRound, List<string> fantasyMan)
    {
        // The handler takes roundMax last, after the fantasy list, not in this method's parameter
        // order.
        HandlerGames.Instance.OnNewRound(_errorWrp, _room, currentRound, fantasyRound, fantasyMan, roundMax);
    }
    //-- Установим дилера --//
    public void NextDealer(string str)
    {
        HandlerGames.Instance.OnNextDealer(_errorWrp, _room, str, 0);
    }
    //-- карты от других иртоков--//
    public void GetCardsFromOthers(string parametr, List<Card> cards)
    {
        // The card list is wrapped in a new SfsToCards, the same wrapper used by
        // OnReceivedCardTable and OnGetCard.
        HandlerGames.Instance.GetCardsFromOthers(_errorWrp, _room, parametr, new SfsToCards { Cards = cards });
    }
    //-- Получение сданных карт --//
    public void OnReceivedCardTable(string parametr, List<Card> cards)
    {
        HandlerGames.Instance.OnReceivedCardTable(_errorWrp, _room,parametr, new SfsToCards { Cards =cards});
    }
    //-- Отправим себе --//
    public void OnGetCard(int state,string parametr, List<Card> cards)
    {
        HandlerGames.Instance.OnGetCard(_errorWrp, _room, state, parametr, new SfsToCards { Cards = cards },false);    
    }
    //-- Как игра завершилась --//
    public void OnEndRound(List<Scoring> scoring)
    {
        HandlerGames.Instance.OnEndRound(_errorWrp, _room, scoring);  
    }
    //===============================================
    public void PlayerReadyAI(string str)
    {
        HandlerGames.Instance.OnOpponentReady(_errorWrp, _room, str, 0);
    }
    public void EndGame()
    {
        HandlerGames.Instance.OnGameFinished(_errorWrp, _room);
    }
    public void Continue()
    {
        HandlerGames.Instance.OnEndGame(_errorWrp, _room);
    }
    public void ContinueReady(string str)
    {
        HandlerGames.Instance.OnPlayerReadyGame(_errorWrp, _room, str);
    }
}

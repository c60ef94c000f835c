/*
 * Runs a card game with AI players by planning a queue of actions for each player every round and
 * releasing the queues one iteration at a time. CreateNewGame sets up players, settings and
 * control, and CreateQueueForUsers builds the queues through UserIteration. StartNewGame then
 * opens the round through Round. EvaluteIteration moves the head of each queue into the next
 * iteration, and NextAction repeats this while Round reports more. The public fields are the
 * XML-saved state, and CreateSerelizeGame recreates the ignored runtime fields and links the
 * players into a PokerGame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Описвыает формат файла для сохранений 
/// </summary>
[XmlRootAttribute("ArtificialIntelligence", IsNullable = false)]
[Serializable]
public class ArtificialIntelligence 
{
    //-- Users --//
    public List<AIUser> Users;
    //-- Dealer --//
    public string Dealer;
    //-- Логгин пользователя --//
    public string UserMove;
    //-- Информация о раунде --//
    public AIRoundInfo RoundInfo;
    //-- Номер игрового стуила --//
    public   int      SettingsNumber;
    //--------------------//
	
    public bool GameStarted;

    public bool MeAsBot;


    //-- не серелизуемые данные --//
    [XmlIgnore]
    [HideInInspector]
    public AIUserControl UsersControl;

    [HideInInspector]
    [XmlIgnore()]
    public AIRound Round;

    [XmlIgnore()]
    [HideInInspector]
    public GamePointsEvaluator GamePoints;
    //---------------------//
	//==================================
    [HideInInspector]
    public List<PokerPlayer> ParticipantsAI; 
    
    #region -- Основные функции ии --
	//==============================================
    public ArtificialIntelligence()
    {

    }
    public ArtificialIntelligence(AIRound r)
    {
        //-- выставим оснавополагающие по дефолту --//
        RoundInfo = new AIRoundInfo();
        Round = r;
        GameStarted = true;
    }

    //==============================================
    /// <summary>
    /// Получаем настройки для игры
    /// </summary>
    [HideInInspector]
    public GameSettings GameSettingsAI
    {
        get
        {
            // Read on every access, so it always follows the current SettingsNumber.
            return Logic.Instance.GamePlayerSettings.gameProfiles[SettingsNumber];
        }
    }
    //==================================================
    /// <summary>
    /// Получение покер игрока по его имени
    /// </summary>
    public PokerPlayer GetPokerPlayer(string name)
    {
        // Returns null when no participant has that name. If several share it, the first one wins.
        return ParticipantsAI.FirstOrDefault(p=>p.Name == name);
    }
    //===========================================
    /// <summary>
    /// Создаем новую сериализуемую игру
    /// </summary>
    public void CreateSerelizeGame(ref PokerGame pg, AIRound r)
    {

        // The game takes this very list. Each player's cards are pointed at the game before the
        // settings are copied, and then the runtime objects skipped by XML are recreated, with
        // UsersControl built without an owner.
        pg.Participants = ParticipantsAI;
        foreach (var player in pg.Participants)
        {
            player.Cards.GameUpdate(pg);
        }
        pg.GameSett = new GameSettingsMini(GameSettingsAI);
        Round = r;
        GamePoints = new GamePointsEvaluator();
        UsersControl = new AIUserControl();
    }
    //===========================================
    /// <summary>
    /// Создаем новую игру с ии 
    /// </summary>
    public void CreateNewGame(GameSettings gs , ref List<PokerPlayer> players , string owner)
    {
        //-- сбросим весь историю --//
        Users = new List<AIUser>();
        // Users, RoundInfo and GamePoints are replaced so nothing from an earlier game remains.
        // UsersControl and SettingsNumber must be set before CreateQueueForUsers, which reads the
        // dealer and, through IterationCount, the settings.
        RoundInfo = new AIRoundInfo();
        GamePoints = new GamePointsEvaluator();
        ParticipantsAI = players;
        CreateUsers(ParticipantsAI);
        UsersControl = new AIUserControl(owner);
        GameStarted = true;
        //-- Установим текущие настройки игры --//
        for (int i = 0; i < Logic.Instance.GamePlayerSettings.gameProfiles.Length; i++)
        {
            // Profiles are matched by NAME. The last match wins, and if none matches
            // SettingsNumber keeps its previous value.
            if (Logic.Instance.GamePlayerSettings.gameProfiles[i].NAME == gs.NAME)
            {
                SettingsNumber = i;
            }
        }
        //-- начинаем новый круг --//
        CreateQueueForUsers();
        StartNewGame();
    }
    //===================================
    public void NextAction()
    {
        //-- Можно ли переходить к следующему раунду --//
        if (!HandlerAI.Instance.AutoNextAction)
        {
            return;
        }
        //==============
        if (Round.NextIteration())
        {
            // Only when Round reports another iteration are the queues re-planned and then
            // started, so Round holds the new iteration before StartNextIteration.
            EvaluteIteration();
            Round.StartNextIteration();
        }
    }
	//==============================================
	#endregion

    #region -- Подготовка игровых коллекций --
    //-- создание пользователей --//
    private void CreateUsers(List<PokerPlayer> players)
    {
        foreach (var player in players)
        {
            Users.Add(new AIUser(player.Name));
        }
    }
    //-- создание очереди для каждлого из пользователей --//
    private void CreateQueueForUsers()
    {
        // Every queue is rebuilt from empty. A fantasy player gets just the two QueueFantasy
        // entries, and UserIteration skips that player.
        int fantasyManCount = 0;
        foreach (var user in Users)
        {
            user.QueueAction = new List<AIQueueParameter>();
            if (user.InFantasy)
            {
                fantasyManCount++;
                user.QueueAction = QueueFantasy(user);
            }
        }
        int countOfIterations = IterationCount();
        //-- определим пользователя с которого начнем рассчет --//
        //-- начинается со следующего игрока после дилера --//
        int temp = NextPos(Users.IndexOf(UsersControl.GetDealerAsUser()));
        //=============
        for (; countOfIterations > 0; countOfIterations--)
        {
            // temp is passed by value, so every pass starts again from the player after the
            // dealer. The flag is true only on the final pass, when countOfIterations is 1.
            UserIteration(temp, countOfIterations - 1 <= 0);
        }
        //-- добавляем конечную комманду для каждлого пользователя --//
        for (int i = 0; i < Users.Count; i++)
        {
            // For an empty queue the index falls back to 0, and the Count check below then skips
            // the lookup.
            int countUseIndex = Users[i].QueueAction.Count - 1 >= 0 ? Users[i].QueueAction.Count - 1 : 0;
            //-- удалим последнюю комманду --//
            if (countUseIndex < Users[i].QueueAction.Count && Users[i].QueueAction[countUseIndex].TypeAction == AIQueueAction.NextItr)
            {
                Users[i].QueueAction.RemoveAt(countUseIndex);   
            }
            //-- удалим ожидание прихода карт --//
            //-- если игрок попадает в фантазию по результатам предыдущей игры  --//
            if (RoundInfo.FantasyRound)
            {
                // In a fantasy round, NextItr entries are removed one by one while the first
                // NextItr comes before the first SendCards. The loop stops when either entry is
                // missing, when SendCards comes first, or after 100 passes.
                int countFondURemove = 100;
                bool findURemove = true;
                while ( countFondURemove > 0 && findURemove)
                {//-- ищем индекс ожидания карт --//
                    int index1 = Users[i].QueueAction.FindIndex(p=>p.TypeAction == AIQueueAction.NextItr);
                    int index = Users[i].QueueAction.FindIndex(p => p.TypeAction == AIQueueAction.SendCards);
                    if (index1 > index || index1 == -1 || index == -1)
                    {
                        findURemove = false;
                    }
                    else
                    {
                        Users[i].QueueAction.RemoveAt(index1);
                    }
                    countFondURemove--;
                }
            }
            //-- добавим комманду завершения --//
            Users[i].QueueAction.Add(new AIQueueParameter { Owner = Users[i].Name, TypeAction = AIQueueAction.Check, Parametr = Users[i].Name });
        }
        // << вычищаем лишние коммманды :)

        foreach (var user in Users)
        {
            // This leaves a fantasy player's queue holding only the two QueueFantasy entries and
            // the closing Check.
            if (user.InFantasy)
            {
                //-- если пользователь в фантазии - вычищаем все следования на другие игроки --//
                user.QueueAction.RemoveAll(t => t.TypeAction == AIQueueAction.NextItr);
            }
        }
    }
    //--- 
    private void UserIteration(int temp, bool last1)
    {
        // Each step i gives the player at temp an action entry plus WaitCards, and gives every
        // other non-fantasy player a WaitUser naming the player before them. Player i then gets
        // NextItr and temp advances. With three players and temp 1, the action goes to players 1,
        // 2 and 0 in turn.
        bool last = false;
        for (int i = 0; i < Users.Count; i++)
        {
            for (int j = 0; j < Users.Count; j++)
            {
                if (Users[j].InFantasy)
                {
                    continue;
                }
                if (j == temp)
                {
                    //-- определим комманду --//
                    Users[j].QueueAction.Add(new AIQueueParameter { Owner = Users[j].Name, Parametr = Users[j].Name });
                    //-- переходим к ожидаюшей комманде --//
                    Users[j].QueueAction.Add(new AIQueueParameter { Owner = Users[j].Name, TypeAction = AIQueueAction.WaitCards, Parametr = Users[j].Name });
                    continue;
                }
                ///other commands
                if (last)
                {
                    // In the final call, every pass but the last still adds waits.
                    if (i != Users.Count - 1)
                    {
                        Users[j].QueueAction.Add(new AIQueueParameter { Owner = Users[j].Name, TypeAction = AIQueueAction.WaitUser, Parametr = Users[PrevPos(j)].Name });
                    }
                }
                else
                {
                    Users[j].QueueAction.Add(new AIQueueParameter { Owner = Users[j].Name, TypeAction = AIQueueAction.WaitUser, Parametr = Users[PrevPos(j)].Name });
                }
            }

            //-- есть вартианты что игрок может передовать карту другому --//
            //-- он будует ждать получения карт --//
            if (!Users[i].InFantasy)
            {
                Users[i].QueueAction.Add(new AIQueueParameter { Owner = Users[i].Name, TypeAction = AIQueueAction.NextItr, Parametr = Users[i].Name });
            }
            //--слудующаяя итерация --//
            if (last1)
            {
                // This is set only after step 0 finishes, so step 0 of the final pass still adds
                // waits for everyone.
                last = true;
            }
            temp = NextPos(temp);
        }
        // Fantasy players never take a turn here, so any wait that names them is removed from the
        // other players' queues.
        var _fantasyUsers = UsersControl.FantasyUsers();
        //-- удалим коммманду ожидания повторно --//
        for (int i = 0; i < Users.Count; i++)
        {
            foreach (string item in _fantasyUsers)
            {
                var itemt = item;
                if (!Users[i].InFantasy)
                {
                    Users[i].QueueAction.RemoveAll(pp => pp.TypeAction == AIQueueAction.WaitUser && pp.Parametr == itemt);
                }
            }
        }
    }
    //----------------
    private void StartNewGame()
    {
        // по умолчанию - фвантазии в первом иг не может быть...
        PlayerPrefs.SetInt("isFirstEndRound", -1);
        // The flag is stored before the round starts. NewRound, EvaluteIteration and
        // StartNextIteration must run in that order to release the first iteration of the fresh
        // queues.
        PlayerPrefs.Save();
        Round.NewRound();
        EvaluteIteration();
        Round.StartNextIteration();
    }
    /// <summary>
    /// Перепланируем  очередь
    /// </summary>
    private void EvaluteIteration()
    {
        /// перепланируем коммманды для пользователей
        int temp = UsersControl.MoveRigth();
        // Visits every player once from the index MoveRigth returns, wrapping through NextPos, and
        // takes and removes the head of each queue. A NextItr head also pulls the entry behind it,
        // so that player adds two entries to the iteration.
        int temp1 = temp;
        var newIteration = new List<AIQueueParameter>();
        for (int i = 0; i < Users.Count; i++)
        {
            var itercom = Users[temp1].QueueElement();
            newIteration.Add(itercom);
            Users[temp1].Dequeue();
            if (itercom.TypeAction == AIQueueAction.NextItr)
            {
                newIteration.Add(Users[temp1].QueueElement());
                Users[temp1].Dequeue();
            }
            temp1 = NextPos(temp1);
        }
        Round.SetIteration(newIteration);
    }

    //==========================================
    /// <summary>
    /// При окончании раунда
    /// игроки отдают свои карты
    /// </summary>
    public void CardsInstalled(List<Card> cardsRequest)
    {
        // In bot mode the cards go to the current user's name, otherwise to UserMove.
        if (AISelectGameMode.Instance.IsBot)
        {
            Round.CardsInstaledAI(cardsRequest, Engine.Wrapper.Wrapper.currentUser.Name);
        }
        else
        {
            Round.CardsInstaledAI(cardsRequest, UserMove);
        }
    }
    //========================
    public void ImReadyToContinue()
    {
        // RoundsCount is raised before NextRound, so it counts rounds started, beginning at 1.
        RoundInfo.RoundsCount++;
        NextRound();
    }
    //-- Рестарт игры --//
    public void NextRound()
    {
        // After a fantasy round the dealer stays the same for the next round.
        if (!RoundInfo.FantasyRound) 
        {
            UsersControl.NextDealer();
        }
        CreateQueueForUsers();
        StartNewGame();
    }
    //-- дополнительная проверка --//
    //-- после корутины --//
    public void CheckCardsAfterCoroutine()
    {
        foreach (var item in Users)
        {
            foreach (var item2 in ParticipantsAI)
            {
                if (item2.Name == item.Name)
                {
                    // Only players whose card count differs from their saved AIUser are reset:
                    // their cards are rebuilt through Round.CardsForGame and _acards is emptied.
                    if (item2.Cards.Cards().Count != item.Cards.Count)
                    {
                        item2.Cards.SetCards(Round.CardsForGame(item.Cards, item.InFantasy));
                        item2.Cards._acards.Clear();
                    }
                }
            }
        }
    }
    #endregion

    #region -- Вычисляемые данные --
    //======================
    private int NextPos(int i)
    {
        // Wraps past the last player to 0. With 4 players, NextPos(3) is 0 and NextPos(1) is 2.
        if (i >= Users.Count || i + 1 >= Users.Count)
        {
            return 0;
        }
        return i + 1;
    }
    //======================
    private int PrevPos(int i)
    {
        // Wraps below 0 to the last player. With 4 players, PrevPos(0) is 3.
        if (i - 1 < 0)
        {
            return Users.Count - 1;
        }
        return --i;
    }
    //=================================
    private int IterationCount()
    {
        // Counts the steps of (incoming minus passed) cards that bring 13 minus the opening cards
        // down to zero, then adds 1. Example: with 5 opening cards, 3 incoming and 1 passed, the
        // count goes 8, 6, 4, 2, 0, which is four steps, so the result is 5.
        int tempCardsOnBegin = 13 - GameSettingsAI.CountOfIncomingCardsOnStartRound;
        int countIterations = 0;
        while (tempCardsOnBegin != 0)
        {
            tempCardsOnBegin -= GameSettingsAI.CountOfIncomingCardsEveryStep - GameSettingsAI.CountOfPassCardsEveryStep;
            countIterations++;
        }
        return 1 + countIterations;
    }
    #endregion

    #region -- Стратегию для призового потока --
    private List<AIQueueParameter> QueueFantasy(AIUser u)
    {
        var temp = new List<AIQueueParameter>();
        // This first entry leaves TypeAction at the enum's default, the same form UserIteration
        // uses for a player's turn entry.
        temp.Add(new AIQueueParameter { Owner = u.Name, Parametr = u.Name });
        temp.Add(new AIQueueParameter { Owner = u.Name, TypeAction = AIQueueAction.WaitCards, Parametr = u.Name });
        return temp;
    }
    #endregion
}

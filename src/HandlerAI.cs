/*
 * Owns the offline ArtificialIntelligence object and saves or restores it as an XML file under
 * Application.persistentDataPath. The file name comes from AIParams: AIBOT in bot mode, AIPAP
 * otherwise, so the two offline modes keep separate saves. Restoring rebuilds a PokerGame from the
 * saved AI, replays its round, saves it again and shows the table. A missing file, an unstarted
 * game or a game with too few users starts a new game instead. Boolean fields polled in Update let
 * the inspector trigger the next AI action, a save or a load.
 */
using System;
using System.Collections.Generic;
using Cards;
using UnityEngine;
using System.IO;
using System.Xml.Serialization;
using System.Linq;

public class HandlerAI : MonoBehaviour
{
    #region INSTANCE

    public static HandlerAI Instance;

    public Texture2D txt;
    public Texture2D pap;

    #endregion INSTANCE

    #region Fields

    /// <summary>
    /// Built in Awake around Round and replaced as a whole by a successful DeSerializeCPUGame.
    /// </summary>
    public ArtificialIntelligence AI;
    public AIRound Round;

    public bool AutoNextAction = false;
    /// <summary>
    /// One-shot trigger; each of these flags is cleared in Update before its action runs, so
    /// setting one causes a single call.
    /// </summary>
    public bool NextAction = false;

    public bool Serelizible = false;
    public bool DeSerelizible = false;

    #endregion Fields

    #region Events

    void Awake()
    {
        Instance = this;
        AI = new ArtificialIntelligence(Round);
    }

    /// <summary>
    /// Handles at most one next action, one save and one load per frame, in that order.
    /// </summary>
    void Update()
    {
        if (NextAction)
        {
            NextAction = false;
            AI.NextAction();
        }

        if (Serelizible)
        {
            Serelizible = false;
            SerializeCPUGame();
        }

        if (DeSerelizible)
        {
            DeSerelizible = false;
            DeSerializeCPUGame();
        }
    }

    #endregion Events

    #region Serelize magic

    /// <summary>
    /// When no game is currently selected, it looks up the AI room's game and calls AnimToCards for
    /// each participant whose ACards list is not empty, logging one line per player. When a game is
    /// selected, nothing is reverted and "no game" is logged. Either way the AI is then saved,
    /// except when the AI room game or its participant list is missing, which returns without
    /// saving.
    /// </summary>
    public void CheckAnimCardsAndSerializeCPUGame()
    {
        string message = "no game";
        PokerGame game = HandlerGames.GetGame();
        if (game == null)
        {
            game = HandlerGames.GetGame(AIParams.Instance.AIRoomName);
            if (game == null || game.Participants == null) { return; }
            message = string.Empty;
            foreach (PokerPlayer pp in game.Participants)
            {
                message += "\n" + pp.Name + " - ";

                if (pp.Cards.ACards().Count != 0)
                {
                    message += "Anim To Cards";
                    pp.Cards.AnimToCards();
                }
                else
                {
                   message += "No cards to revert";
                }
            }
        }
        Debug.Log(message);
        SerializeCPUGame();
    }

    public void SerializeCPUGame()
    {
        // DeSerializeCPUGame builds the same path, so the two must change together.
        string path = Application.persistentDataPath + "/" + AIParams.Instance.AIBOT + ".txt";
        if (!AISelectGameMode.Instance.IsBot)
        {
            path = Application.persistentDataPath + "/" + AIParams.Instance.AIPAP + ".txt";
        }

        // Writes the whole ArtificialIntelligence object as XML; StreamWriter replaces any earlier
        // content of the file.
        XmlSerializer serializer = new XmlSerializer(typeof(ArtificialIntelligence));
        TextWriter writer = new StreamWriter(path);
        serializer.Serialize(writer, AI);
        writer.Close();
    }

    public void DeSerializeCPUGame()
    {
        string path = Application.persistentDataPath + "/" + AIParams.Instance.AIBOT + ".txt";
        if (!AISelectGameMode.Instance.IsBot)
        {
            path = Application.persistentDataPath + "/" + AIParams.Instance.AIPAP + ".txt";
        }
        // No save file means there is nothing to resume, so a new game starts.
        if (!File.Exists(path))
        {
            GameViewManager.Instance.OnNewGame();
            return;
        }

        var serializer = new XmlSerializer(typeof(ArtificialIntelligence));
        var stream = new FileStream(path, FileMode.Open);
        var container = (ArtificialIntelligence)serializer.Deserialize(stream);
        stream.Close();
        // Only a save with GameStarted set is resumed. LeaveFromTheGame saves with it false, which
        // sends this load to a new game.
        if (container.GameStarted)
        {
            // A started game with fewer than two users is discarded in favour of a new game.
            if (container.Users.Count < 2)
            {
                Debug.LogError("HOUSTON WE HAVE A PROBLEM (SERELIZED GAME NOT AI !!!)");
                GameViewManager.Instance.OnNewGame();
                return;
            }

            // The opponent's name comes first and the local player's AIMe name second.
            List<String> pl = new List<string>();
            if (AISelectGameMode.Instance.IsBot)
            {
                pl = new List<string> { AIParams.GetAIName(), AIParams.Instance.AIMe };
            }
            else
            {
                pl = new List<string> { Messages.Instance.nm_PAP2, AIParams.Instance.AIMe };
            }

            // The loaded AI must replace the current one before the game is created, because the
            // game settings are read from AI.GameSettingsAI.
            AI = container;
            PokerGame game = HandlerGames.GameCreateSerelize(AIParams.Instance.AIRoomName, AISelectGameMode.AItype.Easy, pl, new GameSettingsMini(AI.GameSettingsAI));
            Instance.AI.CreateSerelizeGame(ref game, Round);
            // The round resends its cards and starts its next iteration before its number is
            // copied into the game; the restored state is then saved again.
            AI.Round.ReSendCards();
            AI.Round.StartNextIteration();
            game.Round = AI.RoundInfo.NumberRound;
            CheckAnimCardsAndSerializeCPUGame();
            // The table is shown only when games exist and the AI room can be selected as the
            // current game.
            if (HandlerGames.GetGameCount() != 0)
            {
                if (HandlerGames.SetGame(AIParams.Instance.AIRoomName))
                {
                    Table3D.Instance.ShowFirstTable();
                }
            }
        }
        else
        {
            GameViewManager.Instance.OnNewGame();
        }
    }

    #endregion Serelize magic

    #region Providing

    /// <summary>
    /// Shows the new-game button only while no games exist.
    /// </summary>
    public void CheckShowCreateGameBTN()
    {
        StartGame.Instance.SetActive_btnNewGame(HandlerGames.GetGameCount() == 0, false);
    }

    #endregion Providing
}

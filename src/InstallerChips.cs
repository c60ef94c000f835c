/*
 * Places score chips in each player's scoring box at round end. It can do this in timed stages,
 * with one sound per stage, or all at once for a mid-game join. InstalChipAnimate creates every
 * chip up front but hidden, queues one show action per stage (bottom, natural, middle, top, round)
 * in the shared act list, and starts _timer. Each timer callback, driven from Update, removes and
 * runs the head action, plays the clip and restarts the timer until the queue is empty. Both
 * install paths first call ZoneScaleFix to place the label anchors for each zone's scale, then
 * index zones, labels and players by the same position. StopAll empties the queue and halts the
 * timer.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class InstallerChips : BaseObject
{
    /// <summary>
    /// Created in Start only when none is set, and played after every dequeued stage, so Start must
    /// have run before the first timer callback fires.
    /// </summary>
    private AudioSource aso            ;
    /// <summary>
    /// Assigned in Awake, so an instance that wakes later replaces an earlier one here.
    /// </summary>
    public static InstallerChips Instance;
    /// <summary>
    /// Paces the stage queue; it is advanced only from Update while enabled, and it is restarted
    /// from inside its own callback.
    /// </summary>
    private CTimer _timer;
    /// <summary>
    /// First-in, first-out queue of stage actions. InstalChipAnimate replaces the list, while
    /// InstalChipFixed and StopAll clear it. The timer callback reads the field on every tick, so
    /// it picks up a replaced list at once.
    /// </summary>
    private List<System.Action> act = new List<Action>(); 
    void Awake()
    {
        Instance = this ;
        // Runs at most one stage per tick. It removes the head before invoking it, so a throwing
        // stage is not retried. A failure is logged and reported as a custom analytics event, and
        // the sound still plays and the timer is still re-armed.
        _timer = new CTimer(delegate {

            if (act.Count > 0)
            {
                Action f = act[0];
                act.RemoveAt(0);
                try
                {
                    f();
                }
                catch (Exception e)
                {
                    Debug.LogError(e.StackTrace);
                    KontagentBinding.customEvent(e.Message, string.Empty, new string[] { "ISSUES", "InstallerChips", "TimerCallback" });
                }
                aso.Play();

                // The timer is re-armed only inside this branch, so the tick that finds the queue
                // empty ends the chain. With five stages queued, the fifth run re-arms once more
                // and the sixth tick stops.
                _timer.Start(AAGP.Instance.ChipsAnimation.SpeedInstalling);
            }
            return;
        });
    }

    void Start()
    {
        // The guard keeps an AudioSource assigned earlier. Loop and playOnAwake are off, so the
        // clip sounds once per Play call and never on creation.
        if(aso==null)
        {
            aso             = gameObject.AddComponent<AudioSource>();
            aso.loop        = false;
            aso.playOnAwake = false;
            aso.clip        = AAGP.Instance.ChipsAnimation.SoundChips;
        }
    }

    /// <summary>
    /// Halts pending stages only. Chips already created stay in the scene in their current state,
    /// so hidden chips of an unfinished animation remain hidden.
    /// </summary>
    public void StopAll()
    {
        _timer.Stop();
        act.Clear();
    }

    // Update is called once per frame
    void Update()
    {
        // Feeds scaled frame time to the timer, so stage pacing follows Time.timeScale and does
        // not advance while the timer is disabled.
        if (_timer.enabled) _timer.Update(Time.deltaTime);
    }

    //input scoring!
    private PokerChip InstalChip(EChipColor chipColor, int score, GameObject position, Vector3 scale, bool isAnim = false)
    {
        // Creates one chip under the given label anchor. Non-negative scores, including zero, use
        // the earn type, and negative scores use the lose type.
        GameObject ob_chip = PlayingChipSetup.intstance.CreateSkinnedChip(PlayingChipSetup.intstance.basePrefab,
                                                                          score >=0 ? EChipType.earn : EChipType.lose, chipColor);
                                                                         
        PokerChip chip = ob_chip.GetComponent<PokerChip>();

        // World rotation is zeroed before parenting. Assigning transform.parent keeps the world
        // orientation, so the chip stays unrotated in world space.
        chip.transform.eulerAngles                                         = new Vector3(0,0,0);

        chip.gameObject.transform.parent = position.transform;
        // Resetting localPosition after parenting puts the chip exactly on the anchor; the offsets
        // below may then move it.
        chip.transform.localPosition = Vector3.zero;

        // scaleText becomes the chip's uniform local scale, chosen by graphics mode and zone
        // scale. The offsets divide by scale.x, so a larger zone gets a smaller local shift.
        // Example: HD with scale.x 1.0 gives 0.8, and a green chip lands at x = -(0.8/1.0*30) =
        // -24.
        float scaleText = 0.25f;

        if (ScinControl.Instance.TypeOfGraphics == ETypeOfGraphics.HD)
        {
            scaleText = 0.6f;
            if (scale.x < 1.5f)
            {
                scaleText = 0.8f;
                if (chipColor == EChipColor.green)
                {
                    chip.transform.localPosition = new Vector3(-(scaleText / scale.x * 30), 0, 0);
                }
            }
            else
            {
                if (chipColor == EChipColor.black)
                {
                    chip.transform.localPosition = new Vector3(-(scaleText / scale.x * 50), (scaleText / scale.x * 30), 0);
                }
            }
        }
        else
        {
            // The non-HD threshold is 1.15, against 1.5 in HD and in ZoneScaleFix. Example:
            // scale.x 2.0 keeps 0.25, and a black chip moves to x = -(0.25/2*60) = -7.5, y =
            // 0.25/2*40 = 5. Only green chips in small zones and black chips in large zones are
            // offset.
            if (scale.x < 1.15f)
            {
                scaleText = 0.35f;
                if(chipColor ==EChipColor.green)
                {
                    chip.transform.localPosition = new Vector3(-(scaleText / scale.x * 20), 0, 0);
                }
            }
            else
            {
                if (chipColor == EChipColor.black)
                {
                    chip.transform.localPosition = new Vector3(-(scaleText / scale.x * 60), (scaleText / scale.x * 40), 0);
                }
            }
        }

        chip.transform.localScale                                          = new Vector3(scaleText,scaleText,scaleText);

        // SetChip repeats the earn/lose choice made at creation, with the same rule that zero
        // counts as earn.
        chip.SetChip((score >= 0 ? EChipType.earn : EChipType.lose), chipColor);
        chip.SetScore(score);

        // Animated chips start inactive, and a queued stage action shows them later.
        if (isAnim) chip.gameObject.SetActive(false);
        else chip.gameObject.SetActive(true); 

        // Every chip is registered on one of two tables chosen by _table, so those lists hold
        // chips from both install paths.
        if(Table3D.Instance._table)
            Table3D.Instance.Table1.Chips.Add(chip);
        else
            Table3D.Instance.Table2.Chips.Add(chip);

        return chip;
    }

    /// <summary>
    /// Replacing act first drops any earlier animation's unrun stages, even when the checks below
    /// then abort. Chips hidden by those dropped stages are never shown. A null player or null
    /// LastScoring aborts the call before any chip or label is touched, whereas InstalChipFixed
    /// skips such players.
    /// </summary>
    public void InstalChipAnimate(List<CardsZoneLayout> zones, List<PokerPlayer> players)
    {
        act = new List<Action>();
  

        Debug.Log("InstalChipAnimate");
        if (zones == null || players == null)
        {
            Debug.LogError("null !!! InstalChipAnimate");
            return;
        }
        for (int i = 0; i < players.Count; i++)
        {
            if (players[i] == null)
            {
                Debug.LogError("----------------------------- one is players IS NULL");
                return;
            }

            if (players[i].LastScoring == null)
            {
                Debug.LogError("----------------------------- one is players have NULL SCORING - " + players[i].Name);
                return;
            }
        }

        // Labels come back in zone order. For every player index, zones[i] and labels[i] must
        // exist. Each scoring box needs active children named b, b_r, n, m, m_r, t, t_r, s and
        // total, because a null from FirstOrDefault fails on .gameObject.
        var labels = ZoneScaleFix(zones);

        for (int i = 0; i < players.Count; i++)
        {
            // Fantasy badges appear immediately, outside the queue, and fade over
            // TimeToFadeFantAnim. For the local user, FantPlay is cleared only when the game
            // reports FirstEndRound.
            if (players[i].Fantasy)
            {
                Sprite2D_Collect spr = zones[i].FantTexture.GetComponent<Sprite2D_Collect>();
                spr.sprites[0].color = Color.white;

                if (players[i].Name == Engine.Wrapper.Wrapper.currentUser.Name)
                {
                    PokerGame game = HandlerGames.GetGame();
                    if (game != null && game.TableAce.FirstEndRound)
                    {

                        game.TableAce.FantPlay = false;
                    }
                }

                zones[i].FantTexture.SetActive(true);
                spr.DisableWithAlphaFadeToZero(AAGP.Instance.ChipsAnimation.TimeToFadeFantAnim, null);
            }
        }



        // Each stage gathers one show action per chip across all players and is queued as a single
        // action, so every player's chips for a line appear on the same tick. Because pc is
        // declared inside the loop body, each delegate captures its own chip.
        List<Action> AllPlayerBL = new List<Action>();
        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].LastScoring.BOTTOM_LINE != 0)
            {
                var pc = InstalChip(EChipColor.blue, players[i].LastScoring.BOTTOM_LINE, labels[i].FirstOrDefault(l => l.name == "b").gameObject, zones[i].transform.localScale, true);
                AllPlayerBL.Add(delegate {
                            if (pc != null)
                            {
                                pc.gameObject.SetActive(true);
                            }
                        });
            }
            if (players[i].LastScoring.BOTTOM_ROYALTIES != 0)
            {
                var pc = InstalChip(EChipColor.green, players[i].LastScoring.BOTTOM_ROYALTIES, labels[i].FirstOrDefault(l => l.name == "b_r").gameObject, zones[i].transform.localScale, true);
                AllPlayerBL.Add(delegate {
                            if (pc != null)
                            {
                                pc.gameObject.SetActive(true);
                            }
                        });
            }
        }

        // Empty stages are not queued, so no tick or sound is spent on them. If only natural
        // points are non-zero, the queue holds the natural stage and the round stage.
        if(AllPlayerBL.Count != 0) 
            act.Add(delegate {
                for (int i = 0; i < AllPlayerBL.Count; i++)
                {
                    if (AllPlayerBL[i] != null) AllPlayerBL[i]();
                }
            });

          
        List<Action> AllPlayerNP = new List<Action>();
        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].LastScoring.NATURAL_POINTS != 0)
            {
                var pc = InstalChip(EChipColor.red, players[i].LastScoring.NATURAL_POINTS, labels[i].FirstOrDefault(l => l.name == "n").gameObject, zones[i].transform.localScale, true);
                AllPlayerNP.Add(delegate {
                    if (pc != null)
                    {
                        pc.gameObject.SetActive(true);
                    }
                });
            }
        }
        if (AllPlayerNP.Count != 0) act.Add(delegate {
            for (int i = 0; i < AllPlayerNP.Count; i++)
            {
                if (AllPlayerNP[i] != null) AllPlayerNP[i]();
            }
        });

        List<Action> AllPlayerML = new List<Action>();
        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].LastScoring.MIDDLE_LINE != 0)
            {
                var pc = InstalChip(EChipColor.blue, players[i].LastScoring.MIDDLE_LINE, labels[i].FirstOrDefault(l => l.name == "m").gameObject, zones[i].transform.localScale, true);
                AllPlayerML.Add(delegate {
                    if (pc != null)
                    {
                        pc.gameObject.SetActive(true);
                    }
                });
            }
            if (players[i].LastScoring.MIDDLE_ROYALTIES != 0)
            {
                var pc = InstalChip(EChipColor.green, players[i].LastScoring.MIDDLE_ROYALTIES, labels[i].FirstOrDefault(l => l.name == "m_r").gameObject, zones[i].transform.localScale, true);
                AllPlayerML.Add(delegate {
                    if (pc != null)
                    {
                        pc.gameObject.SetActive(true);
                    }
                });
            }
        }
        if (AllPlayerML.Count != 0) act.Add(delegate {
            for (int i = 0; i < AllPlayerML.Count; i++)
            {
                if (AllPlayerML[i] != null) AllPlayerML[i]();
            }
        });

        List<Action> AllPlayerTL = new List<Action>();
        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].LastScoring.TOP_LINE != 0)
            {
                var pc = InstalChip(EChipColor.blue, players[i].LastScoring.TOP_LINE, labels[i].FirstOrDefault(l => l.name == "t").gameObject, zones[i].transform.localScale, true);
                AllPlayerTL.Add(delegate {
                    if (pc != null)
                    {
                        pc.gameObject.SetActive(true);
                    }
                });
            }
            if (players[i].LastScoring.TOP_ROYALTIES != 0)
            {
                var pc = InstalChip(EChipColor.green, players[i].LastScoring.TOP_ROYALTIES, labels[i].FirstOrDefault(l => l.name == "t_r").gameObject, zones[i].transform.localScale, true);
                AllPlayerTL.Add(delegate {
                    if (pc != null)
                    {
                        pc.gameObject.SetActive(true);
                    }
                });
            }
        }

        if (AllPlayerTL.Count!=0) act.Add(delegate {
            for (int i = 0; i < AllPlayerTL.Count; i++)
            {
                if (AllPlayerTL[i] != null) AllPlayerTL[i]();
            }
        });

        // The round stage always creates a total chip, even for a zero ROUND_TOTAL. With at least
        // one player it is never empty, and it is always the last tick.
        List<Action> AllPlayerRound = new List<Action>();
        for (int i = 0; i < players.Count; i++)
        {
            var pc = InstalChip(EChipColor.total, players[i].LastScoring.ROUND_TOTAL, labels[i].FirstOrDefault(l => l.name == "total").gameObject, zones[i].transform.localScale, true);
            AllPlayerRound.Add(delegate {
                if (pc != null)
                {
                    pc.gameObject.SetActive(true);
                }
            });
            if (players[i].LastScoring.SCOOP_POINTS != 0)
            {
                var pcScoop = InstalChip(EChipColor.black, players[i].LastScoring.SCOOP_POINTS, labels[i].FirstOrDefault(l => l.name == "s").gameObject, zones[i].transform.localScale, true);
                AllPlayerRound.Add(delegate {
                    if (pcScoop != null)
                    {
                        pcScoop.gameObject.SetActive(true);
                    }
                });
            }
        }
        
        if (AllPlayerRound.Count != 0)
        {
            act.Add(delegate {
                for (int i = 0; i < AllPlayerRound.Count; i++)
                {
                    if (AllPlayerRound[i] != null) AllPlayerRound[i]();
                }

                // Foul markers are shown with the round stage rather than up front. The players
                // list is read when this action runs, so any change to it before that tick is seen
                // here.
                for (int i = 0; i < players.Count; i++)
                {
                    if (players[i].LastScoring.IS_MISSET)
                    {
                        if (players[i].Name == Engine.Wrapper.Wrapper.currentUser.Name)
                        {
                            PokerGame game = HandlerGames.GetGame();
                            if (game != null && game.TableAce.FirstEndRound)
                            {
                                game.TableAce.FoluPlay = false;
                            }
                        }

                        zones[i].FoulTexture.SetActive(true);
                    }
                }
            });
        }
        // Starts pacing; the callback re-arms every later stage with the same SpeedInstalling
        // value.
        _timer.Start(AAGP.Instance.ChipsAnimation.SpeedInstalling);
    }

    //usage when joined in mid game
    //simply install the chips without animation
    public void InstalChipFixed(List<CardsZoneLayout> zones, List<PokerPlayer> players)
    {
        Debug.Log("InstalChipFixed");
        if (zones == null || players == null)
        {
            Debug.LogError("null !!! InstalChipFixed");
            return;
        }

        var labels = ZoneScaleFix(zones);

        // Drops stages queued by a running animation, so they cannot show hidden chips over this
        // fixed layout. The timer is not stopped; its next tick finds the queue empty and does not
        // re-arm.
        act.Clear();

        // Players without LastScoring are skipped in every loop here instead of aborting. The
        // fantasy fade uses TimeToFadeFantFix, and foul markers appear at once.
        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].LastScoring == null) continue;
            if (players[i].Fantasy)
            {
                Sprite2D_Collect spr = zones[i].FantTexture.GetComponent<Sprite2D_Collect>();
                spr.sprites[0].color = Color.white;

                zones[i].FantTexture.SetActive(true);

                if (players[i].Name == Engine.Wrapper.Wrapper.currentUser.Name)
                {
                    PokerGame game = HandlerGames.GetGame();
                    if (game != null && game.TableAce.FirstEndRound)
                    {

                        game.TableAce.FantPlay = false;
                    }
                }

                spr.DisableWithAlphaFadeToZero(AAGP.Instance.ChipsAnimation.TimeToFadeFantFix, null);
            }

            if (players[i].LastScoring.IS_MISSET)
            {
                zones[i].FoulTexture.SetActive(true);

                if (players[i].Name == Engine.Wrapper.Wrapper.currentUser.Name)
                {
                    PokerGame game = HandlerGames.GetGame();
                    if (game != null && game.TableAce.FirstEndRound)
                    {
                        game.TableAce.FoluPlay = false;
                    }
                }
            }
        }

        // Follows the same stage order and colours as the animated path, but chips are created
        // active. In the last loop the scoop chip is created before the total, which the animated
        // path creates first.
        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].LastScoring == null) continue;
            if (players[i].LastScoring.BOTTOM_LINE != 0)
            {
                InstalChip(EChipColor.blue, players[i].LastScoring.BOTTOM_LINE, labels[i].FirstOrDefault(l => l.name == "b").gameObject, zones[i].transform.localScale); 
            }
            if (players[i].LastScoring.BOTTOM_ROYALTIES != 0)
            {
                InstalChip(EChipColor.green, players[i].LastScoring.BOTTOM_ROYALTIES, labels[i].FirstOrDefault(l => l.name == "b_r").gameObject, zones[i].transform.localScale); 
            }
        }

        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].LastScoring == null) continue;
            if (players[i].LastScoring.NATURAL_POINTS != 0)
            {
                InstalChip(EChipColor.red, players[i].LastScoring.NATURAL_POINTS, labels[i].FirstOrDefault(l => l.name == "n").gameObject, zones[i].transform.localScale); 
            }
        }

        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].LastScoring == null) continue;
            if (players[i].LastScoring.MIDDLE_LINE != 0)
            {
                InstalChip(EChipColor.blue, players[i].LastScoring.MIDDLE_LINE, labels[i].FirstOrDefault(l => l.name == "m").gameObject, zones[i].transform.localScale);
            }
            if (players[i].LastScoring.MIDDLE_ROYALTIES != 0)
            {
                InstalChip(EChipColor.green, players[i].LastScoring.MIDDLE_ROYALTIES, labels[i].FirstOrDefault(l => l.name == "m_r").gameObject, zones[i].transform.localScale); 
            }
        }

        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].LastScoring == null) continue;
            if (players[i].LastScoring.TOP_LINE != 0)
            {
                InstalChip(EChipColor.blue, players[i].LastScoring.TOP_LINE, labels[i].FirstOrDefault(l => l.name == "t").gameObject, zones[i].transform.localScale);
            }
            if (players[i].LastScoring.TOP_ROYALTIES != 0)
            {
                InstalChip(EChipColor.green, players[i].LastScoring.TOP_ROYALTIES, labels[i].FirstOrDefault(l => l.name == "t_r").gameObject, zones[i].transform.localScale); 
            }
        }


        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].LastScoring == null) continue;
            if (players[i].LastScoring.SCOOP_POINTS != 0)
            {
                InstalChip(EChipColor.black, players[i].LastScoring.SCOOP_POINTS, labels[i].FirstOrDefault(l => l.name == "s").gameObject, zones[i].transform.localScale); 
            }
            InstalChip(EChipColor.total, players[i].LastScoring.ROUND_TOTAL, labels[i].FirstOrDefault(l => l.name == "total").gameObject, zones[i].transform.localScale);
        }
    }

    /// <summary>
    /// Returns one label list per zone, in zone order. GetComponentsInChildren returns active
    /// objects only and includes a BaseObject on BoxScoring itself, so an inactive label is missing
    /// from the list.
    /// </summary>
    private List<List<BaseObject>> ZoneScaleFix(List<CardsZoneLayout> zones)
    {
        List<List<BaseObject>> labels = new List<List<BaseObject>>();

        for (int i = 0; i < zones.Count; i++)
        {
            List<BaseObject> label = zones[i].BoxScoring.transform.GetComponentsInChildren<BaseObject>().ToList();
            labels.Add(label);

            // Zones below 1.5 on x get the wider label spacing: scale 1.0 puts royalty labels at x
            // 282 and line labels at 208, while 1.5 and above gives 218 and 178.
            if(zones[i].transform.localScale.x < 1.5f)
            {
                RepositionScoring(label);
            }
            else
            {
                RepositionScoringBack(label);
            }
        }

        return labels;
    }

    /// <summary>
    /// Sets only x for line labels (t, m, b) and royalty labels (t_r, m_r, b_r), keeping y and z,
    /// and leaves n, s and total where they are. It writes absolute values, so repeated installs
    /// give the same layout.
    /// </summary>
    private void RepositionScoringBack(List<BaseObject> label)
    {
        for (int k = 0; k < label.Count; k++)
        {
            if (label[k].name == "t_r" ||
                label[k].name == "m_r" ||
               label[k].name == "b_r")
            {
                label[k].gameObject.transform.localPosition = new Vector3(218, label[k].gameObject.transform.localPosition.y, label[k].gameObject.transform.localPosition.z);
            }
            if (label[k].name == "t" ||
                label[k].name == "m" ||
                label[k].name == "b")
            {
                label[k].gameObject.transform.localPosition = new Vector3(178, label[k].gameObject.transform.localPosition.y, label[k].gameObject.transform.localPosition.z);
            }
        }
    }

    /// <summary>
    /// Counterpart for small zones with the wider x values. It matches the same names and keeps y
    /// and z in the same way.
    /// </summary>
    private void RepositionScoring(List<BaseObject> label)
    {
        for (int k = 0; k < label.Count; k++)
        {
            if (label[k].name == "t_r" ||
                label[k].name == "m_r" ||
               label[k].name == "b_r")
            {
                label[k].gameObject.transform.localPosition = new Vector3(282, label[k].gameObject.transform.localPosition.y, label[k].gameObject.transform.localPosition.z);
            }
            if (label[k].name == "t" ||
                label[k].name == "m" ||
                label[k].name == "b")
            {
                label[k].gameObject.transform.localPosition = new Vector3(208, label[k].gameObject.transform.localPosition.y, label[k].gameObject.transform.localPosition.z);
            }
        }
    }
}

/*
 * Drives two 3D tables that the player switches between, with _table selecting Table1 when true
 * and Table2 otherwise. Switching flips _table, applies the player count to the zones, resets
 * colliders, moves the camera, reloads the 2D table and marks the chosen table as current.
 * ZonePosition picks the seat index that the collider methods use, and Instance must be set by
 * Awake before any static member is used.
 */
#pragma warning disable 0612
using System.Linq;
using UnityEngine;

public class Table3D : BaseObject
{
    public static Table3D Instance;

	public AldeMexTable Table1;
	public AldeMexTable Table2;

    public System.Collections.Generic.List<Collider> collidersToDisableOnDrag;

    public GameObject Camera3D;

    public int CCHimPosH1;

	public bool _table = true;

    public int PosFor2 = 1;
    public int PosFor3 = 1;
    public int PosFor4 = 3;

    public int CCMyPosH1 = 1;
    public int CCMyPosH2 = 3;
    public int CCHimPosH2 = 2;

	private void Awake()
    {
		Instance = this;

        if (collidersToDisableOnDrag == null)
        {
            collidersToDisableOnDrag = new System.Collections.Generic.List<Collider>();
        }
    }

	private void Start()
    {
		if ((Table1 == null) || (Table2 == null))
        {
            Debug.LogError("One is table NULL !!!");
            return;
        }
    }

    public void InstallZones()
    {
        // ZonesSetup needs at least three entries; both tables receive the same three.
        Table1.SetupZones(TableOption.Instance.ZonesSetup[0], TableOption.Instance.ZonesSetup[1], TableOption.Instance.ZonesSetup[2]);
        Table2.SetupZones(TableOption.Instance.ZonesSetup[0], TableOption.Instance.ZonesSetup[1], TableOption.Instance.ZonesSetup[2]);
    }

	public static AldeMexTable GetCUrrentTable()
    {
        return (Instance._table ? Instance.Table1 : Instance.Table2);
    }

    public static void Logout()
    {
        if (Instance != null)
        {
            Debug.Log("reset all tables logaut");
            Instance.ResetAllTables();
        }
    }

    public static int ZonePosition()
    {
        // Offline games against people use the seat of the player named by PAPPlayername;
        // otherwise the seat comes from the player count, and any other count or missing game
        // gives 0.
        if (HandlerGames.Instance.SelectedGameS != string.Empty)
        {
            if (AISelectGameMode.Instance.IsOffline && !AISelectGameMode.Instance.IsBot)
            {
                PokerGame g = HandlerGames.GetGame(AIParams.Instance.AIRoomName);
                if (g != null && g.Participants != null)
                {
                    PokerPlayer p = g.Participants.FirstOrDefault(pl => pl.Name == g.TableAce.PAPPlayername);
                    if (p != null)
                        return p.IdPlayer;
                }
            }

            int playerCount = HandlerGames.GetGamePlayerCount();
            switch (playerCount)
            {
                case 2:
                    return Instance.PosFor2;
                case 3:
                    return Instance.PosFor3;
                case 4:
                    return Instance.PosFor4;
            }
        }
        return 0;
    }

    /// <summary>
    /// Maps the same counts without looking at a game, e.g. 4 gives PosFor4 (3 by default).
    /// </summary>
    public static int ZonePosition(int count)
    {
        if (Instance == null)
            return 0;

        switch (count)
        {
            case 2:
                return Instance.PosFor2;
            case 3:
                return Instance.PosFor3;
            case 4:
                return Instance.PosFor4;
        }
        return 0;
    }


    public void ShowFirstTable()
    {
        if (AISelectGameMode.Instance.IsOffline)
        {
            HandlerAI.Instance.AI.CheckCardsAfterCoroutine();
        }

        _table = true;
        // Sets the camera x directly instead of through HelpFunc.CameraMove as NextTable does.
        Camera3D.transform.localPosition = new Vector3(Table1.trans.localPosition.x, Camera3D.transform.localPosition.y, Camera3D.transform.localPosition.z);

        ZoneSeted();
        Colliders(false);
        Table2D.Instance.LoadTable();
        SetaTableAsSelected();
        GameViewManager.Instance.Hide();
    }

	private string TableW()
    {
		return _table ? " First Table" : " Second Table";
	}

	private void MoveTable()
    {
		Debug.Log("MoveTable" + TableW());

		if(_table)
        {
			HelpFunc.CameraMove(Camera3D, Table1.gameObject.transform.localPosition.x);
		}
        else
        {
			HelpFunc.CameraMove(Camera3D, Table2.gameObject.transform.localPosition.x);
		}
	}

	private void ZoneSeted()
    {
        int playerCount = HandlerGames.GetGamePlayerCount();

        // With 3 players, zones 0-2 are shown and told the count while zone 3 is hidden.
        for (int i = 0; i < 4; ++i) // always 4 zone static
        {
            if (i < playerCount)
            {
                if (_table)
                {
                    Table1.Zones[i].gameObject.SetActive(true);
                    Table1.Zones[i].ApplyZonePlayerCountInstantly(playerCount);
                }
                else
                {
                    Table2.Zones[i].gameObject.SetActive(true);
                    Table2.Zones[i].ApplyZonePlayerCountInstantly(playerCount);
                }
            }
            else
            {
                if (_table)
                {
                    Table1.Zones[i].gameObject.SetActive(false);
                }
                else
                {
                    Table2.Zones[i].gameObject.SetActive(false);
                }
            }
        }
    }

    // check your coloders when select AAPlayer Position (only offline)
    public void ChaekPAPZone()
    {
        if (!AISelectGameMode.Instance.IsOffline || AISelectGameMode.Instance.IsBot)
            return;

        int index = ZonePosition();

        if (_table)
        {
            for (int j = 0; j < Table1.Zones.Count; ++j)
            {
                // All stops at the first false, so the lambda returns true to visit every
                // collider; j is read immediately, so each zone compares its own index.
                Table1.Zones[j].ColliderCZone.All(obj => { obj.enabled = (j == index); return (true); });
            }
        }
        else
        {
            for (int j = 0; j < Table2.Zones.Count; ++j)
            {
                Table2.Zones[j].ColliderCZone.All(obj => { obj.enabled = (j == index); return(true); });
            }
        }
        Colliders(false);
    }

    // Select an in active colliders
    public void Colliders(bool press)
    {
        // The table's main collider and the seat zone take press, while collidersToDisableOnDrag
        // take its opposite.
        System.Func<Collider, bool> mapper = obj => { obj.enabled = press; return (true); };

        if (_table)
        {
            Table1.TableMainColliders.enabled = press;
            Table1.Zones[ZonePosition()].ColliderCZone.All(mapper);
        }
        else
        {
            Table2.TableMainColliders.enabled = press;
            Table2.Zones[ZonePosition()].ColliderCZone.All(mapper);
        }

        if (collidersToDisableOnDrag != null)
        {
            collidersToDisableOnDrag.All(c =>
            {
                if (c != null)
                {
                    c.enabled = !press;
                }
                else
                {
                    Debug.LogError("collidersToDisableOnDrag has null in it");
                }
                return true;
            });
        }
    }

    public void ResetAllTables()
    {
        Table1.CurrentTable(false, null);
        Table2.CurrentTable(false, null);

        Table1.gameObject.SetActive(false);
        Table2.gameObject.SetActive(false);
    }

    public void NextTable()
    {
        Debug.Log("NextTable - START" + TableW());

        PokerGame next = HandlerGames.GetGame(HandlerNextGame.Instance.GetNextGame());
        // Without a next game the view returns to the normal one and _table is left unchanged.
        if (next == null)
        {
            GameViewManager.Instance.Show();// this is not our game! show normal clasic view.
            return;
        }

        // HandlerGames is pointed at the next room before any of the table setup below runs.
        HandlerGames.SetGame(next.RoomName);

        // The table flips before ZoneSeted, Colliders and MoveTable, since all three read _table.
        _table = !_table;

        ZoneSeted();
        Colliders(false);
        MoveTable();

        Table2D.Instance.LoadTable();
        SetaTableAsSelected();
        GameViewManager.Instance.Hide();
        Debug.Log("NextTable - DONE" + TableW());
    }

	public void SetaTableAsSelected()
    {
		Debug.Log("SetaTableAsSelected" + TableW());
		// Both tables are activated so both CurrentTable calls can run; the newly selected table
		// becomes current only in the callback after the other is cleared.
		Table1.gameObject.SetActive(true);
		Table2.gameObject.SetActive(true);
		if (_table)
        {
			Table2.CurrentTable(false, () =>
			{
				Table1.CurrentTable(true, null);
			});
        }
        else
        {
			Table1.CurrentTable(false, () =>
			{
				Table2.CurrentTable(true, null);
			});
        }
        ChaekPAPZone();
    }

}

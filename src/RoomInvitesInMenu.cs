/*
 * Keeps the side-menu invites list and the notification badges in step with the server. Awake
 * publishes the instance and, once preloading ends, registers listeners for new and declined
 * invites. After buddy profiles upload, the full invite list is fetched and the grid is rebuilt.
 * An accept runs through AcceptWasPressed, an optional upgrade purchase, the slot check in
 * TryCreateGame and then OnAccept, which sends the decision and requests room info that InfoUpdate
 * handles. Every add or remove ends with UpdateNotificatios, which recounts invites plus settle
 * scores.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Engine.Wrapper;

public class RoomInvitesInMenu : BaseObject
{
	public static RoomInvitesInMenu Instance;
	
	/// <summary>
	/// Handlers are assigned in Start; the public press methods call them only when they are set.
	/// </summary>
	public System.Action<InRoomInviteItem> OnAccept;
	public System.Action<InRoomInviteItem> OnDecline;
	public System.Action<InRoomInviteItem> OnOk;
	
	public GameObject notificationObject;
	public TextMesh notificationText;
	public GameObject notificationObjectInvites;
	public TextMesh notificationTextInvites;
	public GameObject noInvitesGO;

	public GameObject InRoomInvitePrefab;
	public SoftUIGrid Grid;
	public UIPanel Panel;
	
	/// <summary>
	/// Badge count from the last refresh; a rise above it plays the attached sound.
	/// </summary>
	private int prevNotificationCount = 0;
	/// <summary>
	/// Item components of the rows in the grid; removing a row destroys it and drops it from this
	/// list.
	/// </summary>
	private List<InRoomInviteItem> _invites = new List<InRoomInviteItem>();
	
	private List<Invite> li = null;

	/// <summary>
	/// Every row GameObject that has been created; the list is built in Start, so it is null before
	/// then.
	/// </summary>
	private List<GameObject> _allElementsInGrid;

	public OpenSideMenu Menu; 
	
	/// <summary>
	/// Descendant transform count seen at the last check, so the empty marker is only re-evaluated
	/// when the count changes.
	/// </summary>
	int prevChildrenAmout = 0;

	public void ClearUpAllElements()
	{
		Debug.Log("ClearUpAllElements");
		if (_allElementsInGrid != null)
		{
			for (int i = 0; i < _allElementsInGrid.Count; i++)
			{
				Destroy(_allElementsInGrid[i]);
			}
			_allElementsInGrid.Clear();
		}
		
		// Items are cleared along with their rows so the recount below reaches zero invites.
		_invites.Clear();
		UpdateNotificatios();
	}

	public void Awake()
	{
		Instance = this;
		// Registration waits for preloading to finish, and the full invite fetch waits further,
		// until buddy profiles are uploaded.
		Preloader.instance.OnPreloadFinish += () =>
		{
			WrapperManager.Instance.SetListener_I_Got_Invite(GotInvite);
			WrapperManager.Instance.SetListener_InviteDeclined(InviteRejected);
			HandlerBuddies.OnProfilesUploaded += () =>
			{
				WrapperManager.Instance.Invite_GetAllInvites(GotInviteAll);
			};
		};
	}
	
	/// <summary>
	/// Set while an upgrade purchase is pending, so further accept presses return early.
	/// </summary>
	bool start;	
	
	private string getString(string mask)
	{
		return Localization.instance.Get(mask);
	}
	
	public void Start()
	{
		prevChildrenAmout = 0;
		_allElementsInGrid = new List<GameObject>();
		if (Grid == null)
		{
			Grid = GetComponentInChildren<SoftUIGrid>();
		}
		if (Panel == null)
		{
			Panel = GetComponentInChildren<UIPanel>();
		}
		
		// Hides both buttons first so the same invite cannot be accepted twice while the request
		// is pending; a refusal other than a missing room shows them again.
		OnAccept = (i) =>
		{
			i.SetTitle("Accepting...");
			if (i.acceptBtn != null) i.acceptBtn.SetActive(false);
			if (i.declineBtn != null) i.declineBtn.SetActive(false);
			WrapperManager.Instance.Invite_SendDecision(true, i.dbid, (error) =>
			{
				string e = error.ErrorMessage;
				if(e == "NO_GAME_SLOT_AVAILABLE")
				{
					e = getString("NO_GAME_SLOT_AVAILABLE");
				}
				if(error.IsSuccess)
				{
					// On success, the room is found by the stored name and its info is requested.
					// InfoUpdate finishes the join, and the row is removed at once.
					Sfs2X.Entities.Room room = NetworkEngine.Instance.SFServer.RoomManager.GetRoomByName(i.roomname);

					if (room == null)
					{
						Debug.LogError("room == null");
						return;
					}

					WrapperManager.Instance.ROOM_MANAGER.OnUpdateInfo(room, InfoUpdate);
					RemoveInviteItem(i);
				}
				else
				{
					// A missing room is final: the user is told and the row is removed.
					if(error.ErrorMessage == "ROOM_NOT_EXIST")
					{
						NGUI_CreatePopup.instance.CreatePopup(getString("POP_UP_TITLE_INVITAION"), getString("POP_UP_TEX_GAME_NOT_EXIST") ,  getString("POP_UP_BUTTON_OK"));
						RemoveInviteItem(i);
					}
					else
					{
						i.SetState(true);
					}
					Debug.LogError(error.ErrorMessage);
				}
				UpdateNotificatios();
			});
		};
		OnDecline = (i) =>
		{
			// The decision is sent without waiting for the reply, and the row disappears
			// immediately whatever the server answers.
			WrapperManager.Instance.Invite_SendDecision(false, i.dbid, (error) =>
			{
				
			});
			RemoveInviteItem(i);
		};
		OnOk = (i) =>
		{
			// Non-new rows are decline notices; OK clears the finished-game record for that room
			// and removes the row.
			HandlerGames.RemoveGameFinish(i.roomname);
			RemoveInviteItem(i);
		};

		UpdateNotificatios();
	}

	void Update()
	{
		processNoInvitesMark();
		if (Input.GetKeyDown(KeyCode.Tab))
		{
			addDebugInvites();
		}
	}

	void processNoInvitesMark()
	{
		// The result includes the grid's own transform, so a length of 1 means there are no rows
		// and the empty marker is shown.
		Transform[] uiw = Grid.GetComponentsInChildren<Transform>();
		if (uiw.Length != prevChildrenAmout)
		{
			noInvitesGO.SetActive((uiw.Length <= 1));
			prevChildrenAmout = uiw.Length;
		}
	}

	void RemoveInviteItem(InRoomInviteItem i)
	{
		// Destroy takes effect at the end of the frame, while the list removal is immediate, so a
		// recount in the same frame already leaves this item out.
		Destroy(i.gameObject);
		_invites.Remove(i);
	}

	void InfoUpdate(Engine.Wrapper.ErrorWrapper e, Sfs2X.Entities.Room r, GameStateCollector gsc)
	{
		Debug.Log("<color=white>InfoUpdate: " + e.IsSuccess + "</color>");

		if (e.IsSuccess)
		{
			// Passes the room state to the games handler, then reports this player ready in that
			// room.
			HandlerGames.GameInviteAccepted(r.Name, gsc);
			Engine.Wrapper.WrapperManager.Instance.ROOM_MANAGER.OpponentReady(r.Name);
		}
		else
		{
			Debug.LogError(e.ErrorMessage);
		}

		UpdateNotificatios();
	}

	public void InviteRejected(Engine.Wrapper.ErrorWrapper error, Invite listInvite)
	{
		if (error.IsSuccess)
		{
			// Adds a notice row for the declining player. The name prefix is the next position,
			// e.g. with 2 rows it is "3_" plus the inviter.
			UnityEngine.GameObject gameObj = NGUITools.AddChild(Grid.gameObject, InRoomInvitePrefab);
			_allElementsInGrid.Add(gameObj);
			gameObj.transform.parent = Grid.gameObject.transform;
			gameObj.transform.localScale = Vector3.one;
			gameObj.name = (_invites.Count + 1).ToString() + "_" + listInvite.inviter;
			gameObj.SetActive(true);
			
			InRoomInviteItem ss = gameObj.GetComponent<InRoomInviteItem>();
			ss.SetUpReject(listInvite.inviter);
			ss.dbid = listInvite.dbid;
			ss.roomname = listInvite.roomName;
			ss.SetState(false);
			_invites.Add(ss);
			
			Grid.SoftReposition(false);

			if (RightMenuNotifications.Instance != null)
			{
				// Only this single rejection is passed to the right-menu badge here.
				RightMenuNotifications.Instance.SetRoomInvites(1);
			}
		}
		else
		{
			Debug.LogError("InviteRejected " + error.ErrorMessage);
			NGUI_CreatePopup.instance.CreatePopup(
				getString("POP_UP_TITLE_INVITAION_REJECT"),
				error.ErrorMessage,
				getString("POP_UP_BUTTON_OK"));
		}

		UpdateNotificatios();
	}
	
	void addDebugInvites()
	{
		// Tab adds ten placeholder rows with empty opponent lists, whose title is looked up for
		// the id DEBUG.
		for (int i = 0; i < 10; i++)
		{
			UnityEngine.GameObject gameObj = NGUITools.AddChild(Grid.gameObject, InRoomInvitePrefab);
			_allElementsInGrid.Add(gameObj);
			gameObj.transform.parent = Grid.gameObject.transform;
			gameObj.transform.localScale = Vector3.one;
			gameObj.SetActive(true);
			
			InRoomInviteItem ss = gameObj.GetComponent<InRoomInviteItem>();
			ss.SetUp("DEBUG", new string[] {}, 10, false, 1, 1f);
			gameObj.name = (_invites.Count + 1).ToString() + "_";
			ss.SetState(true);
			_invites.Add(ss);
		}
		
		Grid.SoftReposition(false);

		UpdateNotificatios();
	}

	
	public void GotInvite(Engine.Wrapper.ErrorWrapper error, List<Invite> listInvite)
	{
		Debug.Log("GotInvite");
		
		if (error.IsSuccess)
		{
			// New rows are appended after any rows already shown; only GotInviteAll clears the
			// grid first.
			li = listInvite;
			for (int i = 0; i < listInvite.Count; i++)
			{
				UnityEngine.GameObject gameObj = NGUITools.AddChild(Grid.gameObject, InRoomInvitePrefab);
				_allElementsInGrid.Add(gameObj);
				gameObj.transform.parent = Grid.gameObject.transform;
				gameObj.transform.localScale = Vector3.one;
				gameObj.SetActive(true);

				InRoomInviteItem iItem = gameObj.GetComponent<InRoomInviteItem>();
				iItem.SetUp(listInvite[i].inviter, listInvite[i].opps, listInvite[i].rounds, listInvite[i].crisscross, listInvite[i].gametype, listInvite[i].multiplier);
				gameObj.name = (_invites.Count + 1).ToString() + "_" + listInvite[i].inviter;
				// Same component as iItem; the dbid and roomname set here are what the accept,
				// decline and OK paths use.
				InRoomInviteItem ss = gameObj.GetComponent<InRoomInviteItem>();
				ss.dbid = listInvite[i].dbid;
				ss.roomname = listInvite[i].roomName;
				ss.SetState(true);
				_invites.Add(ss);
			}

			// Repositions once after all rows are added, rather than once per row.
			Grid.SoftReposition(false);
			
			if(listInvite.Count > 0 && RightMenuNotifications.Instance != null)
			{
				RightMenuNotifications.Instance.SetRoomInvites(listInvite.Count);
			}
		}
		else
		{
			Debug.LogError("IGotInvite " + error.ErrorMessage);
		}

		UpdateNotificatios();
	}
	
	public void GotInviteAll(Engine.Wrapper.ErrorWrapper error, List<Invite> listInvite)
	{
		Debug.Log("GotInviteAll");

		// Clearing first turns the appended list into a full replacement, so invites fetched again
		// are not shown twice.
		ClearUpAllElements();
		
		GotInvite(error, listInvite);
	}
	
	public void onSSInvite()
	{
		UpdateNotificatios();
	}

	public void UpdateNotificatios()
	{	
		// Counts settle-score items plus live invite rows. Unity's null check skips rows that are
		// destroyed but still listed. For example, 2 settle scores and 3 rows give 5.
		int invitesCount = SettleScoreController.instance.getSSAmount() + _invites.Count(i => i != null);
		
		if(invitesCount > prevNotificationCount)
		{
			// The sound plays only on an increase, e.g. 4 to 5, not on 5 to 5 or 5 to 4.
			if(audio != null) audio.Play();
		}
		prevNotificationCount = invitesCount;

		if (notificationObject != null)
		{
			notificationObject.SetActive(invitesCount > 0);
		}
		
		if (notificationObjectInvites != null)
		{
			notificationObjectInvites.SetActive(invitesCount>0);
		}
		
		if (notificationText != null)
		{
			notificationText.text = invitesCount.ToString();
		}
		
		if (notificationTextInvites != null)
		{
			notificationTextInvites.text = invitesCount.ToString();
		}
		
		RightMenuTabController.instance.repositionInvitesGrid();
	}

	public void MultiBunkingCheck(int Cost, InRoomInviteItem inv)
	{
		if(BankPanelManager.instance != null)
		{
			start = true;
			// Cost is passed as both price arguments. After a successful purchase the upgrade is
			// marked owned locally and the accept continues.
			BankPanelManager.instance.purchaseInApp("INAPP_UPGRADE_THREEFOURPLAYERS", Cost, Cost,(error, bol) => {
				start = false;
				if (error.IsSuccess && bol)
				{
					WrapperManager.Instance.STORE_MANAGER.BOUGHT.threefourhanded = true;
					TryCreateGame(inv);
				}
			});
		}
	}

	public void AcceptWasPressed(InRoomInviteItem str)
	{
		float num = str.GetPlayersCount();
		Debug.Log("Players count in invite - " + str.GetPlayersCount());
		// Any invite whose opponent count is not exactly 1 goes through the feature flag and the
		// three/four-player upgrade check. A one-opponent invite goes straight to the slot check.
		if (num != 1)
		{
			ManagerFeatures.CheckIfFeatureEnabled("SW_FEATURE_V1_07", (val) =>
			{
				if(val)
				{
					// Ignores presses while an upgrade purchase started by MultiBunkingCheck is
					// still pending.
					if(start) return;

					if(Engine.Wrapper.Wrapper.Instance.BOUGHT != null)
					{
						if(!Engine.Wrapper.Wrapper.Instance.BOUGHT.threefourhanded)
						{
							int cost = 0;
							// Without a store entry for the upgrade, the offered cost stays 0.
							if(Engine.Wrapper.Wrapper.Instance.ITEMS.ContainsKey("INAPP_UPGRADE_THREEFOURPLAYERS"))
							{
								cost = Engine.Wrapper.Wrapper.Instance.ITEMS["INAPP_UPGRADE_THREEFOURPLAYERS"].price;
							}
							
							NGUI_CreatePopup.instance.CreatePopup(
								getString("POP_UP_TITLE_CREATE_GAME"),
								MsgText.Instance.pupup_ByMultiplayer,
								new string[]
								{
									MsgText.Instance.pupup_ByMultiplayerIviteYes,
									MsgText.Instance.pupup_ByMultiplayerInviteNo
								},
								new float[]{},
								new System.Action[]
								{
									() =>
									{	
										MultiBunkingCheck(cost, str);
									},
									() =>
									{
									}
								});

							return;
						}
						else
						{
							TryCreateGame(str);	
						}
					}
				}
			});
		}
		else
		{
			TryCreateGame(str);
		}
	}

	void TryCreateGame(InRoomInviteItem str)
	{
		WrapperManager.Instance.GetSlots((error, all, free) =>
		{
			if(error.IsSuccess)
			{
				// A negative free-slot count is clamped, e.g. -2 becomes 0, which then takes the
				// no-slot branch.
				if(free < 0) free = 0;
				if(free >= 1)
				{
					if (OnAccept != null) OnAccept(str);
					
					UpdateNotificatios();
				}
				else
				{
					Debug.Log("slots fail");
					NGUI_CreatePopup.instance.CreatePopup(
						getString("POP_UP_TITLE_ACCEPT_GAME"),
						MsgText.Instance.pupup_NotFreeSlot + "\n" + MsgText.Instance.pupup_StartPerOneDiam,
						new string[]
						{
							getString("POP_UP_BUTTON_CANCEL"),
							getString("POP_UP_BUTTON_USE_1_DIAMOND")
						},
						new float[]{},
						new System.Action[]
						{
							() =>
							{	
							},
							() =>
							{
								// Buying a one-off slot, then refreshing the diamond display
								// before accepting, lets the invite through without a free slot.
								WrapperManager.Instance.STORE_MANAGER.Buy("ONEOFF_GAME_SLOT", delegate(ErrorWrapper err)
								{
									if (err.IsSuccess)
									{
										BankPanelManager.instance.UpdateDiamonds();
										if (OnAccept != null) OnAccept(str);
										
										UpdateNotificatios();
										
									}
									else 
									{
										NGUI_CreatePopup.instance.CreatePopup(
											getString("POP_UP_TITLE_PURC_SLOT_FAIL"),
											err.ErrorMessage
											,getString("POP_UP_BUTTON_OK"));
									}
								}, 1);
							}
						});
				}
			}
			else
			{
				// A failed slot query shows the server message and leaves the invite in the list.
				NGUI_CreatePopup.instance.CreatePopup(
					getString("POP_UP_TITLE_ROOM_GET_SLOT_ERR"),
					error.ErrorMessage, 
					getString("POP_UP_BUTTON_OK"));	
			}
		});
	}
	
	public void DeclineWasPressed(InRoomInviteItem str)
	{
		// The handler removes the row, so the recount below already leaves it out.
		if (OnDecline != null) OnDecline(str);
		
		UpdateNotificatios();
	}
	
	public void OkWasPressed(InRoomInviteItem str)
	{
		if (OnOk != null) OnOk(str);
		
		UpdateNotificatios();
	}
}

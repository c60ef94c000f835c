/*
 * Builds and manages the list of people a player can invite or challenge when creating a game.
 * LoadUsers fills ItemsList with CreateGameFindFriendItem rows. In CPU mode that is a single
 * computer opponent; otherwise it is the server buddy list, ordered by name and then by the last
 * value from each profile's user info. Deselect, CountSelected and AddFriend read or reset the
 * rows' isChosen flags. Show and Hide animate the window through HelpFunc, and a timer turns child
 * colliders back on. The challenged player lives in static fields, so it persists when the list is
 * rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Engine.Wrapper;
using Sfs2X.Entities;
using Sfs2X.Requests;
using Elvinex.Helpers.ExtensionMethods;

using UnityEngine;


public class FindFriends : BaseObject {

	public float TimeToShowWindow = 0.1f;
	public float TimeToShowDelayWindow;
	public GameObject ItemsList;

	public List<CreateGameFindFriendItem> listOfFriends = new List<CreateGameFindFriendItem>();
	public GameObject PrefabItem;

	public GameObject GoYToZero;

	public System.Action CallbackDone = null;

	
	private Collider[] _collider;
	private UIWidget[] _widget;
	private CTimer _timer;	
	public System.Action CallbackClose;
	public List<string> buddiesFound;
	/// <summary>
	/// Login name of the buddy to challenge; set by challengeFriend and cleared by onCancel.
	/// </summary>
	static string challengedPlayer = string.Empty;
	static string challengedDName = string.Empty;	
	public UIDraggablePanel draggablePanel;
    public DragPanelResetScroll scroll;
	public static FindFriends Instance;
	private bool _isCPU = false;

	private void Awake() {
		buddiesFound = new List<string>();

		_collider = gameObject.GetComponentsInChildren<Collider>();
		_widget = gameObject.GetComponentsInChildren<UIWidget>();

		// The callback turns the collected child colliders back on when the timer fires.
		_timer = new CTimer(delegate {
			HelpFunc.SetActiveCollider(true, _collider, _widget);
		});		
	}
	
	private void Update() {
		if (_timer.enabled) {
			_timer.Update(Time.deltaTime);
		}
	}

	public void Show() {

		HelpFunc.Show(spritesCollector, TimeToShowDelayWindow, TimeToShowWindow, _collider, _widget, _timer);

		ClearList();
		if (draggablePanel != null) {
			draggablePanel.RestrictWithinBounds(false);
		}
	}

	public void onCancel() {
		challengedPlayer = string.Empty;
		Deselect();
		CreateGame.Instance.clearUsers();
		
		Hide();
	}

	public void Hide() {
		if (CallbackClose != null) {
			CallbackClose.Invoke();
		}
		HelpFunc.Hide(spritesCollector, TimeToShowDelayWindow, TimeToShowWindow, _collider, _widget);
	}

	public void SetCallBackDONE(System.Action callback) {
		CallbackDone = callback;
	}

	private void ClearList() {

		GoYToZero.transform.localEulerAngles = Vector3.zero;

		CreateGameFindFriendItem[] Items = ItemsList.GetComponentsInChildren<CreateGameFindFriendItem>();
		foreach (CreateGameFindFriendItem i in Items) {
			Destroy(i.gameObject);
		}
		listOfFriends.Clear();
	}

	public void Deselect() {
		// All is used only to iterate: the lambda always returns true, so every item is visited
		// and each ends unselected.
		listOfFriends.All(mi => {
			mi.ToggleOff();

			return true;
		});
	}

	private string[] getSelectedNames() {
		List<string> list = new List<string>();

		if (listOfFriends != null) {
			for (int i = 0; i < listOfFriends.Count; i++) {
				if (listOfFriends[i].isChosen) {
					list.Add(listOfFriends[i].buddy.Name);
				}		
			}
		}

		string[] id = list.ToArray();
		return id;
	}

	public void CPUMode(bool isCPU) {
		_isCPU = isCPU;
	}

	public void LoadUsers() {
		Debug.Log("FindFriends.LoadUsers");
		ClearList();

		if (_isCPU) {
			// The loop below skips index 0, so CPU mode yields one row, pre-chosen and set to Easy
			// so it is not labelled as paid.
			string[] bot_list = new string[] { string.Empty, AIParams.Instance.AIIndetefer + " Computer player" };

			if (AISelectGameMode.Instance.IsBot == false) {
				bot_list = new string[] { string.Empty, Messages.Instance.nm_PAP2 };
			}

			for (int i = 1; i < bot_list.Length; i++) {
				GameObject newObj = NGUITools.AddChild(ItemsList.gameObject, PrefabItem);
				CreateGameFindFriendItem mi = newObj.GetComponent< CreateGameFindFriendItem >();
				mi.friendsList = this;
				mi.IsAI = true;
				
				mi.isChosen = (i == 1);
				mi.typeAI = AISelectGameMode.AItype.Easy;

				mi.gameObject.name = "00000" + i;
				mi.TextOfItem = bot_list[i];

				mi.gameObject.SetActive(true);
				listOfFriends.Add(mi);
			}
			ItemsList.GetComponent<UIGrid>().repositionNow = true;
			scroll.resetY = true;
		}
		else {
			var Buddies = NetworkEngine.Instance.SFServer.BuddyManager.BuddyList.OrderBy(l => l.Name).ToList();
			// Filled by the user-info callbacks; an entry stays 0 until its request succeeds.
			var arrayTime = new long[Buddies.Count];

			for (int i = 0; i < Buddies.Count; i++) {
				int numer = i;
				Wrapper.Instance.PROFILES[Buddies[i].Name].GetUserInfo((error, user) => {
					if (error.IsSuccess) arrayTime[numer] = user.last;
				}, false);
			}

			// Exchange sort into descending time that skips pairs where both are 0. E.g. times [5,
			// 0, 9] become [9, 0, 5] after i=0 and [9, 5, 0] after i=1, with the buddies moving
			// alongside.
			for (int i = 0; i < Buddies.Count; i++) {
				for (int j = i; j < Buddies.Count; j++) {
					if (arrayTime[i] == 0 && arrayTime[j] == 0) {
						continue;
					}
					if (arrayTime[i] < arrayTime[j]) {						
						var tempb = Buddies[i];
						var tempt = arrayTime[i];

						arrayTime[i] = arrayTime[j];
						Buddies[i] = Buddies[j];

						arrayTime[j] = tempt;
						Buddies[j] = tempb;
					}
				}
			}

			for (int i = 0; i < Buddies.Count; i++) {
				// Copy of i, so each name callback labels its own row with six zero-padded digits,
				// e.g. 3 becomes 000003.
				int numer = i;
				GameObject newObj = NGUITools.AddChild(ItemsList.gameObject, PrefabItem);
				CreateGameFindFriendItem mi = newObj.GetComponent< CreateGameFindFriendItem >();
				mi.friendsList = this;
				// ToggleOff leaves the row unselected, and the same happens in the later check for
				// users already listed in CreateGame.
				if (challengedPlayer == Buddies[i].Name) {
					mi.ToggleOff();
				} else {
					mi.isChosen = false;
				}
				WrapperManager.Instance.BUDDY_MANAGER.GetBuddyName(Buddies[i].Name, (callback_error, short_name) => {
					if (callback_error.IsSuccess == true) {
						var delta = string.Format("{0:000000}", numer);
						mi.gameObject.name = delta;
						mi.TextOfItem = short_name;
					} else {
						Debug.LogError("Short: " + Buddies[numer].Name + " - " + callback_error.ErrorMessage);
					}
				});
				mi.buddy = Buddies[i];
                if (CreateGame.Instance.Users.Names.FirstOrDefault(u => Buddies[i].Name == u.Login) != null) {
					mi.ToggleOff();
				}
				listOfFriends.Add(mi);
			}
			ItemsList.GetComponent<UIGrid>().repositionNow = true;
			scroll.resetY = true;
		}
	}

	public static string getChallengedDName() {
		return challengedDName;
	}
	
	public static void challengeFriend(string nameLong) {
		challengedPlayer = nameLong;
		challengedDName = string.Empty;
		// The display name is fetched asynchronously and stays empty until the lookup succeeds.
		if (challengedPlayer != string.Empty) {
			WrapperManager.Instance.BUDDY_MANAGER.GetBuddyName(nameLong, delegate(ErrorWrapper callback_error,string short_name) {
				if (callback_error.IsSuccess == true) {
					challengedDName = short_name;
				}
			});
		}
	}
	
	public int CountSelected() {
		List<CreateGameFindFriendItem> list = ItemsList.GetComponentsInChildren<CreateGameFindFriendItem>().ToList().FindAll(l => l.isChosen);
		// Returns one more than the number of chosen rows, so with nothing chosen it returns 1.
		return list == null ? 0 : list.Count + 1;
	}
	
	private void AddFriend() {
		buddiesFound = new List<string>();
		// Collects AI rows by their label text and buddy rows by login. CallbackDone runs before
		// Hide only when at least one row is chosen; otherwise a popup asks the player to pick
		// someone.
		var list = ItemsList.GetComponentsInChildren<CreateGameFindFriendItem>().ToList().FindAll(l => l.isChosen);	
		for (int i = 0; i < list.Count; i++) {
			if (list[i].IsAI == true) {
				buddiesFound.Add(list[i].TextOfItem);
			}
			else {
				buddiesFound.Add(list[i].buddy.Name);	
			}		
		}
		if (buddiesFound.Count > 0) {

			if (CallbackDone != null) {
				CallbackDone.Invoke();
			}

			Hide();
		}
		else {
			NGUI_CreatePopup.instance.CreatePopup(getString("POP_UP_TITLE_NO_USER_SELECT"), getString("POP_UP_TEXT_PLEASE_SELECT_USER"), getString("POP_UP_BUTTON_OK"));
		}		
	}	
	
	private string getString(string mask) {
		return Localization.instance.Get(mask);
	}

}

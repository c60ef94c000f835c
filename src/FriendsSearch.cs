/*
 * Runs a user search for adding buddies. Search clears the grid, sends the input text to the
 * server through WrapperManager.UserFind and shows a spinner in place of the magnifier.
 * FindeCallback hides the spinner and fills ItemsList with one MenuItemForSearch per returned name
 * that is not already in the buddy list. Rows call SetStateByChosenItems as they are toggled, and
 * the add button stays enabled while at least one row is chosen. AddFriend sends one buddy-add
 * request per chosen row, and TryUserAdd reports each reply in a popup.
 */
using System;
using System.Collections.Generic;
using Engine.Wrapper;
using UnityEngine;

public class FriendsSearch : BaseObject
{
    /// <summary>
    /// Rows spawned by this panel. The list is created in Awake, filled by LoadUsers and
    /// FindeCallback, and emptied by ClearUpAllElements.
    /// </summary>
    private List<GameObject> allElementsInGrid;

    public UIInput input;
    public GameObject ItemsList;
    public GameObject PrefabItem;

    public string NameUser;

    public BottomButton addButton;
    public DragPanelResetScroll scrollingResetter;

    /// <summary>
    /// Set in Awake, so it points to the most recently awakened panel.
    /// </summary>
    public static FriendsSearch Instance;

    public GameObject zoomglass;
    public GameObject searchingRotor;

    /// <summary>
    /// Destroys every tracked row, skipping entries Unity already reports as destroyed, then
    /// empties the list and flags the scroll resetter so the panel scroll is reset too.
    /// </summary>
    public void ClearUpAllElements() {
        if (allElementsInGrid != null) {
            for(int i=0; i<allElementsInGrid.Count; i++) {
                if (allElementsInGrid[i] != null) {
                    Destroy(allElementsInGrid[i]);
                }
            }
            allElementsInGrid.Clear();
        }

        if (null != scrollingResetter) {
            scrollingResetter.resetAll = true;
        }
    }

    private void Awake()
    {
        allElementsInGrid = new List<GameObject>();
        Instance = this;
    }

    private void Start()
    {
        // Nothing is chosen when the panel opens, so adding starts disabled.
        addButton.SetActiveState(false);

        showSearchRotor(false);
    }

    /// <summary>
    /// true shows the spinner and hides the magnifier; false does the reverse.
    /// </summary>
    void showSearchRotor(bool flag) {
        zoomglass.SetActive(!flag);
        searchingRotor.SetActive(flag);
    }

	/// <summary>
	/// Selecting can enable the button at once, but a deselect must rescan every row, because
	/// another row may still be chosen. With two rows chosen, deselecting one leaves the other, so
	/// flag stays true and the button stays on.
	/// </summary>
	public void SetStateByChosenItems(bool b)
	{
		if (b) {
			addButton.SetActiveState(true);
		} else {
			bool flag = false;

			MenuItemForSearch[] list = ItemsList.GetComponentsInChildren<MenuItemForSearch>();
			for (int i = 0; i < list.Length; i++) {
				if (list[i].GetComponent<MenuItemForSearch>().isChosen) {
					flag = true;
					break;
				}
			}

            addButton.SetActiveState(flag);
        }
	}

    /// <summary>
    /// Removes existing rows, then spawns one row per entry in the server buddy list and tracks
    /// each in allElementsInGrid before the grid is laid out again.
    /// </summary>
    public void LoadUsers() {
        var children = ItemsList.GetComponentsInChildren<MenuItemForSearch>();
        for (int i = 0; i < children.Length; i++)
        {
            Destroy(children[i].gameObject);
        }

        for (int i = 0; i < NetworkEngine.Instance.SFServer.BuddyManager.BuddyList.Count; i++)
        {
            var go = NGUITools.AddChild(ItemsList.gameObject, PrefabItem);
            go.SetActive(true);
            var mi = go.GetComponent<MenuItemForSearch>();
            allElementsInGrid.Add(mi.gameObject);
        }

        ItemsList.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// Each chosen row gives its longName to a BuddyAdd request with TryUserAdd as the reply
    /// handler, and the row is destroyed straight away. NameUser ends up holding the last chosen
    /// name.
    /// </summary>
    public void AddFriend()
    {
        int number = 0;

        MenuItemForSearch[] list = ItemsList.GetComponentsInChildren<MenuItemForSearch>();
        for (int i = 0; i < list.Length; i++)
        {
            if (list[i].isChosen)
            {
                NameUser = list[i].longName;
                Destroy(list[i].gameObject);
                Debug.Log("Adding user to buddies. Name: " + NameUser);

                WrapperManager.Instance.BUDDY_MANAGER.BuddyAdd(NameUser, TryUserAdd);

                number++;
            }
        }

        // The count of requests sent is reported even when it is zero.
        KontagentBinding.customEvent("BUDDY_ADDED", number.ToString(), new string[] { "RIGHT_MENU", "SEARCH", null });
    }

    private string getString(string mask) {
        return Localization.instance.Get(mask);
    }

    /// <summary>
    /// A failure shows the server error message in a popup. On success the buddy is added to the
    /// buddies menu first, then a second lookup fetches the short name for the confirmation popup;
    /// if that lookup fails, it is only logged.
    /// </summary>
    void TryUserAdd(ErrorWrapper error, Sfs2X.Entities.Buddy user) {
        if (!error.IsSuccess) {
            NGUI_CreatePopup.instance.CreatePopup(getString("POP_UP_TITLE_ERROR_ADD_FR"), error.ErrorMessage, getString("POP_UP_BUTTON_OK"));
        }
        else
        {
            BuddiesMenuSetup.Instance.AddNewBuddy(user);
            WrapperManager.Instance.BUDDY_MANAGER.GetBuddyName(user.Name, (callback_error, short_name) => {
                if (callback_error.IsSuccess) {
                    NGUI_CreatePopup.instance.CreatePopup(getString("POP_UP_TITLE_BUDDY_ADD"), string.Format(getString("POP_UP_TEXT_ADD_LIST"), short_name), getString("POP_UP_BUTTON_OK"));
                } else {
                    Debug.LogError("Short: " + user.Name + " - " + callback_error.ErrorMessage);
                }
            });
        }

        // Runs for both outcomes, since AddFriend has already removed rows from the grid.
        ItemsList.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// Empty input returns after clearing, with no request and the spinner still hidden. Otherwise
    /// every MenuItemForSearch child is also destroyed, including any not tracked in
    /// allElementsInGrid, before the query goes out.
    /// </summary>
    public void Search()
    {
        ClearUpAllElements();

        if (input.value == string.Empty)
            return;

        MenuItemForSearch[] list = ItemsList.GetComponentsInChildren<MenuItemForSearch>();
        for (int i = 0; i < list.Length; i++)
        {
            Destroy(list[i].gameObject);
        }

        Debug.LogWarning("REQUEST INTO SERVER " + input.value);

        WrapperManager.Instance.UserFind(input.value, FindeCallback);
        showSearchRotor(true);
    }

    /// <summary>
    /// Only swaps the indicator back; a reply that arrives later is still handled by FindeCallback.
    /// </summary>
    public void stopSearch() {
        showSearchRotor(false);
    }

    void FindeCallback(ErrorWrapper error, LstNameMail lstNameMail)
    {
        // Done first so the spinner is cleared for every outcome, including a failure or an empty
        // reply.
        showSearchRotor(false);
            
        if (error.IsSuccess)
        {
            // A successful reply with no list returns without sending any analytics event.
            if (lstNameMail == null) {
                Debug.Log("lstNameMail is null");

                return;
            }

            Debug.Log("user back count " + lstNameMail.listNameMail.Count);

            int number = 0;

            for (int i = 0; i < lstNameMail.listNameMail.Count; i++) {
                bool flag = true;

                // A name counts as already present when it exactly equals a Buddy.Name in the
                // server buddy list. With 5 results of which 2 are buddies, 3 rows are created and
                // SUCCESS is reported with "3".
                for (int j = 0; j < NetworkEngine.Instance.SFServer.BuddyManager.BuddyList.Count; j++) {
                    if (lstNameMail.listNameMail[i].name == NetworkEngine.Instance.SFServer.BuddyManager.BuddyList[j].Name) {
                        flag = false;
                        break;
                    }
                }

                if (flag) {
                    var go = NGUITools.AddChild(ItemsList.gameObject, PrefabItem);
                    var mi = go.GetComponent<MenuItemForSearch>();

                    go.SetActive(true);

                    mi.SetName(lstNameMail.listNameMail[i].name);
                    // The back-reference lets the row update the add button when it is toggled.
                    mi.friendsSearch = this;

                    allElementsInGrid.Add(mi.gameObject);
                    Debug.Log("user finde " + lstNameMail.listNameMail.Count);

                    number++;
                }
            }

            ItemsList.GetComponent<UIGrid>().Reposition();
            KontagentBinding.customEvent("SUCCESS", number.ToString(), new string[] { "RIGHT_MENU", "SEARCH", null });
        } else {
            KontagentBinding.customEvent("ERROR", string.Empty, new string[] { "RIGHT_MENU", "SEARCH", null });
        }
    }
}

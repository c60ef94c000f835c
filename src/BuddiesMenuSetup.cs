/*
 * Builds and maintains the grid of buddy rows, and links a Facebook account to the game account.
 * Start subscribes several callbacks: once preloading finishes, buddy online changes and profile
 * uploads rebuild the grid, and a restored connection rebuilds it if nothing has been shown yet.
 * ShowBuddies destroys every row and creates one per sorted profile that has a matching server
 * buddy, then fills each row from an asynchronous user-info request. The sort methods reorder
 * buddyItems and rename each row's GameObject before asking the grid to reposition. The static
 * Instance is set in Awake, and Logout goes through it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Engine.Wrapper;
using Facebook.MiniJSON;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using System.Linq;

public class BuddiesMenuSetup : MonoBehaviour
{

    /// <summary>
    /// Created in Start, so Logout, ShowBuddies or the sort methods called before Start find it
    /// null.
    /// </summary>
    private List<BuddyItem> buddyItems;
    public static BuddiesMenuSetup Instance;
    public InviteFacebookFriendItem[] facebookFriends;
    public GameObject buddyPrefab;

    public UIGrid buddiesGrid;

    /// <summary>
    /// SortAZ flips this flag before reading it, so from true the first call takes the rename-only
    /// branch and the second call sorts.
    /// </summary>
    private bool buddiesAreSortedByName_Ascending = true;
    /// <summary>
    /// SortActivity flips this first, so the first call sorts with the flag true, highest score
    /// first.
    /// </summary>
    private bool buddiesAreSortedByActivity_Ascending = false;

    public UIPanel buddiesPanel;
    private Vector4 buddiesPanelOnStartClip;

    public DragPanelResetScroll scroll;

    /// <summary>
    /// Set true by ShowBuddies and reset by Logout; the reconnect handler rebuilds the grid only
    /// while it is false.
    /// </summary>
    public static bool IsInitiatedGames = false;

    private bool facebookFriendsWereDownloaded = false;

	public OpenSideMenu MenuWithBuddy;
	public Transform rightMenuCamera;

    /// <summary>
    /// Needs Awake to have set Instance and Start to have created buddyItems.
    /// </summary>
    public static void Logout()
    {
        IsInitiatedGames = false;
        Instance.ClearBuddyItems();
    }

    void Awake()
    {
        Instance = this;
        
    }

	// Use this for initialization
	void Start () 
    {
        buddyItems = new List<BuddyItem>();
        // Registers the Facebook login-and-link action under the left menu's Facebook button key.
        DelegateManager.AddDelegate<System.Action>(LeftMenuButtons.onFacebookLoginButtonWasPushed, this.UILoginFBAndLinkAcc);
        if (buddiesPanel != null)
        {
            buddiesPanelOnStartClip = buddiesPanel.clipRange;    
        }

        // The profile-upload handler is added inside this callback, so each firing of
        // OnPreloadFinish adds one more subscription.
        Preloader.instance.OnPreloadFinish += ()=>
        {
            WrapperManager.Instance.BUDDY_MANAGER.SetBuddyOnlineUpdateListener(UpdataBuddyOnline);

            HandlerBuddies.OnProfilesUploaded += () =>
            {
                ShowBuddies(NetworkEngine.Instance.SFServer.BuddyManager.BuddyList);
            };
        };

        

        // Runs after a lost connection is handled; a failure is only logged.
        Wrapper.Instance.AddEvevtLostConnectionAfter ((ErrorWrapper error) => {
            if (error.IsSuccess) {
                if (!IsInitiatedGames) {
                    ShowBuddies (NetworkEngine.Instance.SFServer.BuddyManager.BuddyList);
                }
            } else {
                UnityEngine.Debug.LogError ("ShowBuddies.AddEvevtLostConnectionAfter " + error.ErrorMessage);
            }
        });

    }

    private void UpdataBuddyOnline(ErrorWrapper error, Sfs2X.Entities.Buddy buddy, bool isItMe)
    {
        // Ignores updates about the local user, and every update while HelpFunc.ChekOff() is true.
        if (HelpFunc.ChekOff() || isItMe == true)
            return;
        if (error.IsSuccess == false)
        {
            UnityEngine.Debug.LogError("UpdataBuddyOnline " + error.ErrorMessage);
            NGUI_CreatePopup.instance.CreatePopup(getString("POP_UP_TITLE_BUDDY_ERR"), error.ErrorMessage, getString("POP_UP_BUTTON_OK"));
            return;
        }
        // Acts on the first row whose username matches, syncs the cached profile's online flag,
        // and then rebuilds the whole grid; a buddy without a row changes nothing.
        for (int i = 0; i < this.buddyItems.Count; i++)
        {
            if (this.buddyItems[i].username == buddy.Name)
            {
                if (Wrapper.Instance.PROFILES.ContainsKey(buddy.Name))
                {
                    Wrapper.Instance.PROFILES[buddy.Name].isOnline = buddy.IsOnline;
                }
                this.buddyItems[i].CheckOnlineStatus();
                ShowBuddies(NetworkEngine.Instance.SFServer.BuddyManager.BuddyList);
                break;
            }
        }
        
    }
    private string getString(string mask)
    {
        return Localization.instance.Get(mask);
    }

    public void ResetFBAvatars()
    {
        // Walks backwards and skips null entries, which is how destroyed rows compare in Unity.
        for (int i = this.buddyItems.Count - 1; i >= 0; --i)
        {
            if (this.buddyItems[i] != null)
            {
                this.buddyItems[i].UpdateAvatar();
            }
        }

        GameViewManager.Instance.ReShow();
    }

    public void UILoginFBAndLinkAcc()
    {
        // Starts a login only when none is active, asking for the email and publish_actions
        // permissions; the result arrives in FacebookLoginCallback.
        if (!FB.IsLoggedIn)
        {
            LoginScreen.Instance.LoginFBPress = true;
            FB.Login("email,publish_actions", FacebookLoginCallback);
        }

    }

    void FacebookLoginCallback(FBResult result)
    {
        if (HelpFunc.ChekOff())
            return;
        if (FB.IsLoggedIn)
        {
            // Records the Facebook login in PlayerPrefs before asking the buddy manager to link
            // the access token.
            PlayerPrefs.SetInt("loggedWithFB", 1);
            PlayerPrefs.Save();
            WrapperManager.Instance.BUDDY_MANAGER.UserLinkFB(FB.AccessToken, (ErrorWrapper error, bool _val) =>
            {
                if (HelpFunc.ChekOff())
                    return;
                if (error.IsSuccess)
                {
                    // A success popup appears only when the link call reports true in _val.
                    if (_val)
                        NGUI_CreatePopup.instance.CreatePopup(getString("POP_UP_TITLE_FB_LINK"), getString("POP_UP_TEXT_FB_LINK_SUCCESS"), getString("POP_UP_BUTTON_OK"));
                }
                else
                {
                    // Any link failure logs out of Facebook. Two known error codes get localized
                    // reasons, and other errors show the raw message after the failure text.
                    FB.Logout();
                    string reason = error.ErrorMessage;
                    switch (error.ERROR_CODE)
                    {
                        case ErrorWrapper.ErrCode.FB_ALREADY_BINDED:
                            {
                                reason = getString("POP_UP_TEXT_FB_LINK_FAIL_MS1");
                                break;
                            }
                        case ErrorWrapper.ErrCode.FB_BAD_USERNAME:
                            {
                                reason = getString("POP_UP_TEXT_FB_LINK_FAIL_MS2");
                                break;
                            }
                    }
                    NGUI_CreatePopup.instance.CreatePopup(getString("POP_UP_TITLE_FB_LINK"), getString("POP_UP_TEXT_FB_LINK_FAIL") + reason, getString("POP_UP_BUTTON_OK"));
                }
            });
        }
    }
    /// <summary>
    /// Refreshes the item of the buddy with the given name from its profile; PROFILES must contain
    /// that name or the indexer throws.
    /// </summary>
    public void UpdateBuddy(string name)
    {

        foreach (BuddyItem bi in buddyItems)
        {
            if (bi.username != name) continue;
            Wrapper.Instance.PROFILES[name].GetUserInfo((ErrorWrapper error, UserBuddyInfo userBuddyInfo) =>
            {
                if (error.IsSuccess)
                {
                    bi.Set(userBuddyInfo);
                }
            }, false);
            // Only the first matching row is refreshed; the callback may run later and writes into
            // that captured row.
            break;

        }


    }

    public void updateButtyLastTime()
    {
        // Guarded because buddyItems stays null until Start runs.
        if (this.buddyItems != null)
        {
            foreach (BuddyItem bi in this.buddyItems)
            {
                bi.UpdateLastTime();
            }
        }
    }

    private void ClearBuddyItems()
    {
        for (int i = this.buddyItems.Count - 1; i >= 0; --i)
        {
            if (this.buddyItems[i] != null)
            {
                // Unity's Destroy takes effect at the end of the frame, so in the same frame the
                // old rows still sit in the grid beside the new ones.
                Destroy(this.buddyItems[i].gameObject);
            }
        }

        this.buddyItems.Clear();

		if (null!=scroll) {
			// Asks the scroll helper to reset its vertical position after the rows are cleared.
			scroll.resetY = true;
		}
    }

    public void ShowBuddies(List<Buddy> buddies)
    {
		this.ClearBuddyItems();

        IsInitiatedGames = true;

		UnityEngine.Debug.Log("ShowBuddies");

        // Row order follows this sorted profile list; each profile is matched by name against the
        // server buddy list, and profiles without a buddy get no row.
        List<GreatProfile> profiles = Engine.Wrapper.Wrapper.Instance.SortProfile();
        UnityEngine.Debug.Log("<color=white>LIST SIZE = " + profiles.Count + "</color>");

		// Runs exactly once, with i = 0, which shows up as the " temp 0" suffix on row names.
		for (int i = 0; i < 1; ++i) {
			for (int j = 0; j < profiles.Count; j++) {
            
				Buddy b = NetworkEngine.Instance.SFServer.BuddyManager.GetBuddyByName (profiles[j].userProfileShort.name);
				if (b == null)
					continue;
				
				GameObject bd = NGUITools.AddChild (this.buddiesGrid.gameObject, buddyPrefab);
				if (bd == null) {
					UnityEngine.Debug.LogError ("GO IS NULL");
					continue;
				}

				bd.SetActive (true);
				bd.transform.parent = this.buddiesGrid.gameObject.transform;
				bd.transform.localScale = Vector3.one;
				// Zero-padded profile index, for example j = 7 gives "00007". Skipped profiles
				// still use up an index, so the numbers can have gaps.
				bd.name = string.Format ("{0:00000}", j);

				BuddyItem bi = bd.GetComponent<BuddyItem> ();
				if (bi == null) {
					UnityEngine.Debug.LogError ("BuddyItem IS NULL");
					continue;
				}
                bi.rightMenuCamera = this.rightMenuCamera;
				bi.SetupData (b);
				// A component's name is its GameObject's name, so this turns "00007" into "00007
				// temp 0".
				bi.name += " temp " + i;

				buddyItems.Add (bi);


				bi.UpdateAvatar ();

				// The row is declared inside the loop, so each asynchronous callback fills its own
				// row.
				profiles [j].GetUserInfo (delegate(ErrorWrapper error, UserBuddyInfo userBuddyInfo) {
					if (error.IsSuccess) 
						bi.Set (userBuddyInfo);
				}, false);
            
			}
		}


        buddiesGrid.repositionNow = true;
    }

    private void sortBuddyItem()
    {
        // Rows are grouped as online with activity, online without, offline with activity, then
        // offline without. Groups with activity are ordered by lastTimePlayed from newest, the
        // rest by name from Z to A, and each row is then renamed to its zero-padded position.
        var onlineOrderedByActivity = buddyItems
            .Where(bud => bud.isOnline && bud.lastTimePlayed > 0)
            .OrderByDescending(bud => bud.lastTimePlayed).ToList();

        var onlineOrdered = buddyItems
            .Where(bud => bud.isOnline && bud.lastTimePlayed == 0)
            .OrderByDescending(bud => bud.name).ToList();

        var offlineOrderedByActivity = buddyItems
            .Where(bud => !bud.isOnline && bud.lastTimePlayed > 0)
            .OrderByDescending(bud => bud.lastTimePlayed).ToList();

        var offlineOrdered = buddyItems
            .Where(bud => !bud.isOnline && bud.lastTimePlayed == 0)
            .OrderByDescending(bud => bud.name).ToList();

        buddyItems = onlineOrderedByActivity;
        buddyItems.AddRange(onlineOrdered);
        buddyItems.AddRange(offlineOrderedByActivity);
        buddyItems.AddRange(offlineOrdered);

        for (int i = 0; i < buddyItems.Count; i++)
        {
            UnityEngine.Debug.Log("buddy.list." + i + " - " + buddyItems[i].lastTimePlayed);
            var num = string.Format("{0:00000}", i);
            buddyItems[i].gameObject.name = num;
        }
    }

    public void AddNewBuddy(string name)
    {
        Sfs2X.Entities.Buddy b = NetworkEngine.Instance.SFServer.BuddyManager.GetBuddyByName(name);
        // The overload ends by calling ShowBuddies, so this call rebuilds the grid a second time.
        AddNewBuddy(b);
        Instance.ShowBuddies(NetworkEngine.Instance.SFServer.BuddyManager.BuddyList);
    }

    public void AddNewBuddy(Sfs2X.Entities.Buddy buddy)
    {
        // Logs and returns when the server has no buddy by that name.
        if (buddy == null) {
            UnityEngine.Debug.LogError ("AddNewBuddy: buddy==NULL");
            return;
        }

        GameObject bd = NGUITools.AddChild(this.buddiesGrid.gameObject, buddyPrefab);
        bd.transform.parent = this.buddiesGrid.gameObject.transform;
        bd.transform.localScale = Vector3.one;
        Vector3 pos = bd.transform.localPosition;
        pos.z = 0;
        bd.transform.localPosition = pos;
        bd.name = buddy.Name;
        BuddyItem bi = bd.GetComponent<BuddyItem>();
        bi.SetupData(buddy);
        buddyItems.Add(bd.GetComponent<BuddyItem>());

        buddiesGrid.repositionNow = true;
        

        // This destroys every row, the one just added included, and rebuilds from the sorted
        // profiles. The buddy therefore stays visible only if it has a profile.
        ShowBuddies(NetworkEngine.Instance.SFServer.BuddyManager.BuddyList);
    }

    public void SortAZ()
    {
        buddiesAreSortedByName_Ascending = !buddiesAreSortedByName_Ascending;

        if (buddiesAreSortedByName_Ascending)
        {
            // CompareBuddiesByName compares y to x, so the order runs from Z to A: for "a" and "b"
            // it returns 1 and "b" comes first.
            buddyItems.Sort(CompareBuddiesByName);
            int pp = 0;

            for (int i = 0; i < buddyItems.Count; ++i)
            {
                pp++;
                // The name read here is the GameObject's own name, so each call wraps the previous
                // one, for example "Bud Pos: 0.001 Name: 00000 temp 0".
                buddyItems[i].gameObject.name = "Bud Pos: " + (0.001 * pp) + " Name: " + buddyItems[i].name;
            }
        }
        else
        {
            for (int i = 0; i < buddyItems.Count; ++i)
            {
                buddyItems[i].gameObject.name = "Bud Name: " + buddyItems[i].name;
            }
        }

        buddiesGrid.repositionNow = true;
    }

    public void SortActivity()
    {
        buddiesAreSortedByActivity_Ascending = !buddiesAreSortedByActivity_Ascending;

        // When the flag is true, higher scores come first; when it is false, lower scores come
        // first.
        buddyItems.Sort(CompareBuddiesByActivity);
        int pp = 0;

        for (int i = 0; i < buddyItems.Count; ++i)
        {
            pp++;
            buddyItems[i].gameObject.name = "Bud Activity: " + (0.001 * pp);
        }

        buddiesGrid.repositionNow = true;
    }

    int CompareBuddiesByAllFields(BuddyItem x, BuddyItem y)
    {
        // Gives a negative result when x has the smaller lastTimePlayed, which sorts rows oldest
        // first.
        return (int)x.lastTimePlayed - (int)y.lastTimePlayed;
    }
    int CompareBuddiesByActivity(BuddyItem x, BuddyItem y)
    {
        if (buddiesAreSortedByActivity_Ascending == true)
        {
            if (x.score > y.score)
            {
                return -1;
            }
            else if (x.score == y.score)
            {
                return 0;
            }
            else if (x.score < y.score)
            {
                return 1;
            }
        }
        else
        {
            if (x.score > y.score)
            {
                return 1;
            }
            else if (x.score == y.score)
            {
                return 0;
            }
            else if (x.score < y.score)
            {
                return -1;
            }
        }

        return 0;
    }
    int CompareBuddiesByName(BuddyItem x, BuddyItem y)
    {
        return y.name.CompareTo(x.name);
    }
}

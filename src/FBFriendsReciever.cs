/*
 * Shows the logged-in user's Facebook friends as a selectable grid with an A–Z index beside it,
 * and sends invitations to the chosen ones. Update checks FB.IsLoggedIn every frame. A login
 * starts a Graph API friends request, whose callback builds one RMFBItem per friend not marked as
 * having the app, then builds the letter labels and repositions the grid. A logout destroys all of
 * it. Inviting collects the chosen ids, sets the static inputLocked flag and re-reads a feature
 * switch. It then sends either one app request for all ids or one feed post per id, chained
 * through AppRequestCallback until the queue is empty.
 */
using UnityEngine;
using SimpleJSON;

using System.Collections;
using System.Collections.Generic;

using Facebook;

using Engine.Wrapper;
using Engine.Constatnts;

using System.Linq;

/// <summary>
/// Facebooks friends reciever.
/// </summary>
public class FBFriendsReciever : MonoBehaviour
{
    /// <summary>
    /// The PHAS e_ SLEEP.
    /// </summary>
    public const int PHASE_SLEEP = 0;
    /// <summary>
    /// The PHAS e_ LOADING.
    /// </summary>
    public const int PHASE_LOADING = 10;

    /// <summary>
    /// The INVITE_LINK.
    /// </summary>
    private const string INVITE_LINK = "https://itunes.apple.com/us/app/open-face-by-aldemex/id829857106?ls=1&mt=8";
    /// <summary>
    /// The IMAG e_ LINK.
    /// </summary>
    private const string IMAGE_LINK = "http://openface.aldemex.com/img/bg/symbol.png";

    /// <summary>
    /// The INPU t_ UNLOC k_ DELAY.
    /// </summary>
    private const float INPUT_UNLOCK_DELAY = 0.25f; //delay of unlock ui;

    
    /// <summary>
    /// The phase.
    /// </summary>
    private int phase;

    /// <summary>
    /// The grid.
    /// </summary>
    public UIGrid grid;
    /// <summary>
    /// The fb friend prebab.
    /// </summary>
    public GameObject fbFriendPrebab;
    /// <summary>
    /// Toggled only when login state changes: pleaseLogin is shown while logged out and
    /// inviteFBFriend while logged in, and loading is shown during the friends request.
    /// </summary>
    public GameObject pleaseLogin;
    public GameObject loading;
    public GameObject inviteFBFriend;

	/// <summary>
	/// The prev logged flag.
	/// </summary>
    private bool prevLoggedFlag;
    
	/// <summary>
	/// The input locked.
	/// </summary>
	public static bool inputLocked = false;
	
	/// <summary>
	/// The facebook friends json.
	/// </summary>
	private JSONNode facebookFriendsJson;
	
	/// <summary>
	/// The friends to add.
	/// </summary>
	private List<string> friendsToAdd;
	
	/// <summary>
	/// The invitations sent.
	/// </summary>
	private int invitationsSent;
	
	/// <summary>
	/// The facebook friends.
	/// </summary>
	private RMFBItem [] facebookFriends;

	/// <summary>
	/// The y scale of this object, truncated to an int and multiplied by
	/// _sizeOfplaceForFBNavigateLabel, gives GetHeigthForLabels.
	/// </summary>
	[SerializeField]
	private GameObject _sizeOfPlaceForFBNavigateLabels;

	/// <summary>
	/// Parent of the letter labels, which are stacked down from its origin at y = 0, -25, -50 and
	/// so on.
	/// </summary>
	[SerializeField]
	private GameObject _startPosotionForFBNavigateLabels;

	[SerializeField]
	private GameObject _fbNavigateLabelPrefab;

	/// <summary>
	/// Refreshed from the "SW_FB_NATIVE_INVITES" feature check: true sends one batched app request,
	/// false sends one feed post per friend.
	/// </summary>
	public bool nativeInvitesEnabled = true;

	/// <summary>
	/// Sorted before use, so the order written here does not affect label order.
	/// </summary>
	private string _alphabetEn = "A,E,I,O,U,B,C,D,F,G,H,J,K,L,M,N,P,Q,R,S,T,V,W,X,Y,Z";

	private int _sizeOfplaceForFBNavigateLabel = 78;
	public int _sizeFBNavigateLabel = 25;

	public static FBFriendsReciever Instance = null;
	
	private List<GameObject> _fbNavigateLabels = new List<GameObject>();

	/// <summary>
	/// One entry per letter, holding how many friends' first names start with it.
	/// </summary>
	private List<FBCharacterInfo> _characterInfo = new List<FBCharacterInfo>();

	[SerializeField]
	private UIPanel _panel;

	[SerializeField]
	private UIDraggablePanel _dragPanel;

	/// <summary>
	/// Captured once in Start so FBFriendsScrollTo sets absolute offsets from the initial scroll,
	/// not cumulative ones.
	/// </summary>
	private float _startPanel;
	private float _startDragPanel;
	
    /// <summary>
    /// Unitys the Start function.
    /// </summary>
    void Start()
    {
		Instance = this;
		
        phase = PHASE_SLEEP;
        // Starting at false means a user who is already logged in is seen as a change on the first
        // Update, which starts loading.
        prevLoggedFlag = false;

        if (loading != null)
        {
            loading.SetActive(false);
        }
        if (inviteFBFriend != null)
        {
            inviteFBFriend.SetActive(false);
        }

		_startPanel = _panel.clipRange.y;
		_startDragPanel = _dragPanel.transform.localPosition.y;

		inputLocked = false;

		// Refreshes nativeInvitesEnabled after preloading; null means nothing runs afterwards.
		Preloader.instance.OnPreloadFinish += ()=>{ CheckIfNativeInvitesEnabled (null); };
	}

	/// <summary>
	/// Unitys the Update function.
	/// </summary>
	void Update()
	{
        ProcessPleaseLogin();
    }

    /// <summary>
    /// Processes the please login.
    /// </summary>
    private void ProcessPleaseLogin()
    {
        // Acts only on transitions: true to false sleeps and clears, and false to true loads.
        bool isLoggedInFlag = FB.IsLoggedIn;
        if (prevLoggedFlag != isLoggedInFlag)
        {
            if ( prevLoggedFlag )
            {
                // Sleeping before clearing makes GetFriendsCallback drop a response that is still
                // in flight.
                phase = PHASE_SLEEP;
                ClearList();
            }
            else
            {
                StartLoadingFBFriends();
            }

            if (pleaseLogin != null)
            {
                pleaseLogin.SetActive(!isLoggedInFlag);
            }
            if (inviteFBFriend != null)
            {
                inviteFBFriend.SetActive(isLoggedInFlag);
            }

            prevLoggedFlag = isLoggedInFlag;
        }
    }

    /// <summary>
    /// Asynchronous. run is called only after nativeInvitesEnabled is updated, so work that needs
    /// the fresh value must be passed as run.
    /// </summary>
    void CheckIfNativeInvitesEnabled( System.Action run)
    {
        ManagerFeatures.CheckIfFeatureEnabled("SW_FB_NATIVE_INVITES", (bool b ) =>
        {
            nativeInvitesEnabled = b;

            if ( run != null )
            {
                run();
            }
        });
    }

	/// <summary>
	/// Starts the loading FB friends.
	/// </summary>
	private void StartLoadingFBFriends()
	{
		if ( !FB.IsLoggedIn )
		{
			return;
		}
		
		// Removes earlier items so a reload does not duplicate the grid.
		ClearList();
		
		phase = PHASE_LOADING;
		
		loading.SetActive(true);
		
		// Asks for id, name and installed per friend. The installed field is what separates
		// friends who already have the app.
		FB.API("/me/friends?fields=id,name,installed", Facebook.HttpMethod.GET, GetFriendsCallback );
	}
	
	/// <summary>
	/// Gets the friends callback.
	/// </summary>
	/// <param name="result">Result.</param>
	private void GetFriendsCallback( FBResult result )
	{
		// A response that arrives after logout is ignored.
		if ( phase == PHASE_SLEEP )
		{
			return;
		}
		
		if (loading != null)
		{
			loading.SetActive(false);
		}

		if (!string.IsNullOrEmpty(result.Error))
		{
			Debug.LogError( "GetFriendsCallback Error: " + result.Error);
		}
		else
		{
			// Keeps only the "data" array, one object per friend.
			facebookFriendsJson = JSON.Parse( JSON.Parse(result.Text) ["data"].ToString () );
			ParseFriendsJson();
		}
		
		// Errors are only logged, and the phase returns to sleep on both paths.
		phase = PHASE_SLEEP;
	}
	
	/// <summary>
	/// Parses the friends json.
	/// </summary>
	void ParseFriendsJson()
	{
        List<string> friendsWithApp = new List<string>();
		try
		{
			// Sized to the full response. Slots for friends with the app stay null and are
			// squeezed out below. For example, 5 friends with indexes 1 and 3 installed give
			// [a,null,b,null,c], count 3, and facebookFriends [a,b,c].
			RMFBItem[] tempArray = new RMFBItem[facebookFriendsJson.Count];
			// A friend counts as having the app when its JSON text contains "installed" anywhere.
			for ( int i = 0; i < facebookFriendsJson.Count; i++ )
			{
				//skip item if there is "installed" string
			    if (!facebookFriendsJson[i].ToString().Contains("installed"))
			    {
			        var newFriendGO = NGUITools.AddChild(grid.gameObject, fbFriendPrebab );
			        newFriendGO.transform.localPosition = new Vector3(i, newFriendGO.transform.localPosition.y, newFriendGO.transform.localPosition.z);

			        newFriendGO.SetActive(true);
			        newFriendGO.name = "InvFB #"+i;

			        tempArray[i] = newFriendGO.GetComponent<RMFBItem>();
			        tempArray[i].SetUp(facebookFriendsJson[i]["id"], facebookFriendsJson[i]["name"]);
			    }
                else // save friends with installed app id in array
			    {
                    friendsWithApp.Add(facebookFriendsJson[i]["id"]); // save app friends
			        Debug.Log("Friend with this app installed: " + facebookFriendsJson[i]["id"] + " - " + facebookFriendsJson[i]["name"]);
			    }
			}

			int count = 0;
			for ( int i = 0; i < tempArray.Length; i++ )
			{
				if ( tempArray[i] != null )
				{
					count++;
				}
			}
			
			facebookFriends = new RMFBItem[count];
			
			count = 0;
			for ( int i = 0; i < tempArray.Length; i++ )
			{
				if ( tempArray[i] != null )
				{
					facebookFriends[count] = tempArray[i];
					count++;
				}
			}
            
		}
		catch (System.Exception ex)
		{
			Debug.LogError("ParseFriendsJson Exception: " + ex.StackTrace);
		}

		// Runs even after an exception, with whatever facebookFriends holds.
		CreateFBNavigateLabels();

		grid.repositionNow = true;
		BuddiesMenuSetup.Instance.ResetFBAvatars();
	}

	private IEnumerator SendNativeFBInvite()
	{
		// An empty selection clears the toggles and releases input without contacting Facebook.
		if ( friendsToAdd == null || friendsToAdd.Count == 0 )
		{	
			ClearSelection();
			unlockInput();
			
			yield break;
		}

		// FB.AppRequest takes a string array, so the queue is copied into one.
		string[] toFB = new string[friendsToAdd.Count];

		for ( int i = 0; i < toFB.Length; i++ )
		{
			toFB[i] = friendsToAdd[i];
		}
		
		FB.AppRequest("Come to play OpenFace Poker with me!",
		              toFB, null, null,
		              null, string.Empty,
		              "OpenFace Invitation",
		              AppRequestCallback );
		
		// Input stays locked until AppRequestCallback calls unlockInput.
		lockInput();
		
		yield break;
	}
	
	private IEnumerator SendFBInvite()
	{
		if ( friendsToAdd == null || friendsToAdd.Count == 0 )
		{	
			ClearSelection();
			unlockInput();
			
			yield break;
		}
		
		// Posts to the first queued id only. AppRequestCallback removes it and starts the next
		// post.
		FB.Feed(friendsToAdd[0], INVITE_LINK, "Invitation to OpenFace Chinese Poker", "OpenFace by AldeMex", "I'm inviting you to play OpenFace by AldeMex the all new and exciting Open Face Chinese Poker mobile app.", IMAGE_LINK, string.Empty, string.Empty, string.Empty, string.Empty, null, AppRequestCallback );

		Debug.LogError("invitation: " + invitationsSent + " is sent.");
		
		lockInput();
		
		yield break;
	}
	
	/// <summary>
	/// Sends a success or error analytics event, then empties the whole queue in native mode or
	/// pops the head id in feed mode. For example, with 3 friends chosen in feed mode, each
	/// response removes one id and calls SendFBInvite again. After the third, the queue is empty
	/// and the done popup shows.
	/// </summary>
	private void AppRequestCallback( FBResult response )
	{
		Debug.LogError("FB.Feed.Responce: " + response.Text);
		
		if ( string.IsNullOrEmpty(response.Error) )
		{
			//send successfull adding friend count
			KontagentBinding.customEvent("SUCCESS", string.Empty, new string[] { "RIGHT_MENU", "ADD_FACEBOOK_FRIEND", null });
		}
		else
		{
			//send attempts to adding friend count
			KontagentBinding.customEvent("ERROR", string.Empty, new string[] { "RIGHT_MENU", "ADD_FACEBOOK_FRIEND", null });
		}
		
		// In native mode the whole batch counts as sent.
		if ( nativeInvitesEnabled )
		{
			invitationsSent = friendsToAdd.Count;
			
			friendsToAdd.Clear();
			ClearSelection();
		}
		else
		{
			ClearOneAndRemove();
			invitationsSent++; 
		}
		
		// Response text containing "cancelled" stops the chain. Otherwise feed mode continues or
		// shows the done popup, and native mode just unlocks.
		string tempRes = response.Text;
		
		//if pop up was canceled and no friends were sent
		if ( tempRes.IndexOf("cancelled") < 0 )
		{
			if ( nativeInvitesEnabled == false )
			{
				if ( friendsToAdd.Count > 0 )
				{
					StartCoroutine(SendFBInvite());
				}
				else
				{
					NGUI_CreatePopup.instance.CreatePopup( getString("POP_UP_TITLE_INV_DONE"), getString("POP_UP_TEXT_INV_SEND"), getString("POP_UP_BUTTON_OK") );
					unlockInput();
				}
			}
			else
			{
				unlockInput();
			}
		}
		else
		{
			// Cancel shows a popup and unlocks only when invitationsSent is above zero. It was
			// already updated above, so a feed-mode cancel on the first post reads 1.
			if ( invitationsSent > 0 )
			{
				NGUI_CreatePopup.instance.CreatePopup( getString("POP_UP_TITLE_INV_CANCEL"), getString("POP_UP_TEXT_INV_CANCEL"), getString("POP_UP_BUTTON_OK") );
				unlockInput();
			}
		}
	}
	
	/// <summary>
	/// Gets the string.
	/// </summary>
	/// <returns>The string.</returns>
	/// <param name="mask">Mask.</param>
	private string getString( string mask )
	{
		return Localization.instance.Get(mask);
	}

	/// <summary>
	/// Locks the input.
	/// </summary>
	private void lockInput()
	{
		inputLocked = true;
	}
	
	/// <summary>
	/// Unlocks the input.
	/// </summary>
	private void unlockInput()
	{
		// Unlocks after INPUT_UNLOCK_DELAY (0.25 s) through _delayed, not at once.
		StartCoroutine(_delayed());
	}
	
	/// <summary>
	/// The delayed operation.
	/// </summary>
	private IEnumerator _delayed()
	{
		yield return new WaitForSeconds(INPUT_UNLOCK_DELAY);
		inputLocked = false;
	}
	
	/// <summary>
	/// Clears the one and remove.
	/// </summary>
	private void ClearOneAndRemove()
	{
		// The head id is removed only when a matching chosen item is found, and that item is
		// toggled off. Otherwise the id stays at the head.
		if ( friendsToAdd.Count < 1 )
		{
			return;
		}
		
		string fbId = (string)friendsToAdd[0];
		
		for ( int i = 0; i < facebookFriends.Length; i++ )
		{
			if ( facebookFriends[i].fbid == fbId && facebookFriends[i].isChosen == true )
			{
				facebookFriends[i].forceChangeToggle();
				friendsToAdd.RemoveAt(0);
				
				break;
			}
		}
	}
	
	/// <summary>
	/// Clears the selection.
	/// </summary>
	private void ClearSelection()
	{
		// Turns off every chosen toggle. facebookFriends must not be null here.
		for ( int i = 0; i < facebookFriends.Length; i++ )
		{
			if ( facebookFriends[i].isChosen == true )
			{
				facebookFriends[i].forceChangeToggle();
			}
		}
	}
	
	/// <summary>
	/// Updates the buddies in grid.
	/// </summary>
	/// <param name="result">Result.</param>
	/// <param name="friends">Friends.</param>
	private void UpdateBuddiesInGrid( ErrorWrapper result, List<string> friends )
	{
		// The popup shows the success text before result is checked.
		NGUI_CreatePopup.instance.CreatePopup( getString("POP_UP_TITLE_SUCCESS"), getString("POP_UP_TEXT_FB_ADD_BUDDIES"), getString("POP_UP_BUTTON_OK") );
		
		if ( result.IsSuccess )
		{
			BuddiesMenuSetup.Instance.ShowBuddies( NetworkEngine.Instance.SFServer.BuddyManager.BuddyList );
		}
		else
		{
			Debug.LogError("UpdateBuddiesInGrid - Error - " + result.ErrorMessage);
		}
	}
	
	/// <summary>
	/// Clears the list.
	/// </summary>
	private void ClearList()
	{
        // destroy friends de avatar
		if ( facebookFriends != null )
		{
            for (int i = 0; i < facebookFriends.Length; i++)
            {
                Destroy(facebookFriends[i].gameObject);
            }

			ClearFBNavigateLabels();
		}
		
		facebookFriends = null;
	}
	
	/// <summary>
	/// uis the add to buddies.
	/// </summary>
	public void UIAddToBuddies()
	{
		if ( facebookFriends == null || facebookFriends.Length == 0 )
		{
			return;
		}
		
		// Resets the counter and rebuilds the queue from the current toggles, in array order.
		invitationsSent = 0;
		friendsToAdd = new List<string>();
		for ( int i = 0; i < facebookFriends.Length; i++ )
		{
			if ( facebookFriends[i].isChosen )
			{
				friendsToAdd.Add(facebookFriends[i].fbid);

			}
		}
		// Locked before the asynchronous feature check, so input stays blocked while the send is
		// pending.
		lockInput();

		CheckIfNativeInvitesEnabled(
			()=>{
				if ( nativeInvitesEnabled )
				{
					StartCoroutine(SendNativeFBInvite());
				}
				else
				{
					StartCoroutine(SendFBInvite());
				}
		});
    }

	/// <summary>
	/// Allows up to 10 chosen friends. For example, 11 chosen shows the limit popup and returns
	/// false.
	/// </summary>
	public bool checkIfWeInviteNotMoreThanTen()
	{
		int count = 0;
		for ( int i = 0; i < facebookFriends.Length; i++ )
		{
			if ( facebookFriends[i].isChosen )
			{
				count++;
			}
		}
		
		if ( count <= 10 )
		{
			return true;
		}
		
		NGUI_CreatePopup.instance.CreatePopup( getString("POP_UP_TITLE_INV_REACH"), getString("POP_UP_TEXT_INV_TEN_FRINED"), getString("POP_UP_BUTTON_OK") );
		return false;
	}

	private void CreateFBNavigateLabels()
	{
		ClearFBNavigateLabels();

		// Split gives 26 letters, and sorting orders them A to Z.
		List<string> tempAlphabet = _alphabetEn.Split(',').ToList();
		tempAlphabet.Sort();
		
		_characterInfo.Clear();
		
		for ( int j = 0; j < tempAlphabet.Count; j++ )
		{
			_characterInfo.Add( new FBCharacterInfo( tempAlphabet[j] ) );
		}
		
		for ( int j = 0; j < facebookFriends.Length; j++ )
		{
			if ( facebookFriends[j] != null && facebookFriends[j].fname.Length != 0 )
			{
				// Uses the uppercased first character of fname, so names starting outside A–Z
				// match no entry and are not counted.
				string c = facebookFriends[j].fname[0].ToString().ToUpper();
				
				FBCharacterInfo temp = _characterInfo.FirstOrDefault((r) => r.Value == c);
				if ( temp != null )
				{
					temp.Count++;
				}
			}
		}
		
		// Orders the entries by their letter.
		_characterInfo.Sort(CompareCharInfo);
		
		GenerateFBNavigateLabels();
		
	}

	private int CompareCharInfo( FBCharacterInfo a, FBCharacterInfo b)
	{
		return a.Value.CompareTo(b.Value);
	}

	private void ClearFBNavigateLabels()
	{
		for ( int i = 0; i < _fbNavigateLabels.Count; i++ )
		{
			Destroy(_fbNavigateLabels[i].gameObject);
		}
		
		_fbNavigateLabels.Clear();
	}

	private int GetHeigthForLabels()
	{
		// The scale is truncated before multiplying. A y scale of 2.7 gives 2 * 78 = 156.
		return ((int)_sizeOfPlaceForFBNavigateLabels.transform.localScale.y) * _sizeOfplaceForFBNavigateLabel;
	}

	private void GenerateFBNavigateLabels()
	{
		int height = 0;
		
		for ( int i = 0; i < _characterInfo.Count; i++ )
		{
			// One label is made per letter, even for a count of 0. Each label sits
			// _sizeFBNavigateLabel below the previous one, so the third is at y = -50.
			GameObject FBNavigateLabelTemp = NGUITools.AddChild(_startPosotionForFBNavigateLabels, _fbNavigateLabelPrefab);
			FBNavigateLabelTemp.layer = _startPosotionForFBNavigateLabels.layer;
			// Children get the parent's layer so they render with the label.
			foreach (Transform trans in FBNavigateLabelTemp.transform)
			{
				trans.gameObject.layer = FBNavigateLabelTemp.layer;
			}
			_fbNavigateLabels.Add(FBNavigateLabelTemp);
			
			FBNavigateLabelTemp.transform.localPosition = new Vector3(0f, height, -3f);
			FBNavigateLabelTemp.name = HelpFunc.IdFormat(i.ToString());
			
			FBNavigateLabel _navigateLabel = FBNavigateLabelTemp.GetComponent<FBNavigateLabel>();
			_navigateLabel.SetData( _characterInfo[i] );
			
			height -= _sizeFBNavigateLabel;
		}
	}

	/// <summary>
	/// Finds the first friend, sorted by name, whose uppercased initial equals n, and uses its grid
	/// y as the step. A step of -1 means no match. The clip center moves by +step and the drag
	/// panel by -step. For example, step -120 gives clip y = start - 120 and panel y = start + 120.
	/// </summary>
	public void FBFriendsScrollTo( string n )
	{
		float _step = -1;
		
		List<FBCharacterInfo> temp = new List<FBCharacterInfo>();

		for ( int i = 0; i < facebookFriends.Length; i++ )
		{
			// Count is reused here to carry the item's local y instead of a tally.
			temp.Add( new FBCharacterInfo(facebookFriends[i].fname){ Count = (int)facebookFriends[i].gameObject.transform.localPosition.y } );
		}
		
		temp.Sort(CompareCharInfo);

		for ( int i = 0; i < temp.Count; i++ )
		{
			if ( temp[i].Value[0].ToString().ToUpper() == n )
			{
				_step = temp[i].Count;
				break;
			}
		}

		if ( _step == -1 )
		{
			return;
		}

		_panel.clipRange = new Vector4( _panel.clipRange.x, _startPanel + _step, _panel.clipRange.z, _panel.clipRange.w );
		_dragPanel.transform.localPosition = new Vector3( _dragPanel.transform.localPosition.x, _startDragPanel - _step, _dragPanel.transform.localPosition.z );
		_dragPanel.RestrictWithinBounds( true );
	}
}

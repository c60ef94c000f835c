/*
 * Named accessors for message texts. Each property reads the key stored in a fixed slot of masks
 * and returns its localized string, while the Mask variants return the raw key. Setters are empty,
 * so assignments are ignored. Awake publishes the static Instance used to reach them.
 */
using UnityEngine;

public class Messages : BaseObject 
{
	public static Messages Instance;
	/// <summary>
	/// Slots 0 to 20 are read, so masks needs at least 21 entries. Slots 0 to 9 hold the pm_ texts.
	/// Slots 10 to 14 and 18 hold pr_ texts, slots 15 to 17 hold hs_ texts, and slots 19 and 20
	/// hold nm_ texts. Only slots 0 to 12 and 14 have Mask variants.
	/// </summary>
	public string[] masks;	

	public string pm_InstallingCards
	{
		get {return getString(masks[0]);}
		set {}
	}
	public string pm_InstallingCardsMask
	{
		get { return masks [0];}
		set {}
	}

	public string pm_UserLeave
	{
		get {return getString(masks[1]);}
		set {}
	}
	public string pm_UserLeaveMask
	{
		get { return masks [1];}
		set {}
	}

	public string pm_UserJoin
	{
		get {return getString(masks[2]);}
		set {}
	}
	public string pm_UserJoinMask
	{
		get { return masks [2];}
		set {}
	}

	public string pm_PlayerReady
	{
		get {return getString(masks[3]);}
		set {}
	}
	public string pm_PlayerReadyMask
	{
		get { return masks [3];}
		set {}
	}

	public string pm_ImReady
	{
		get {return getString(masks[4]);}
		set {}
	}
	public string pm_ImReadyMask
	{
		get { return masks [4];}
		set {}
	}

	public string pm_AcceptInvite
	{
		get {return getString(masks[5]);}
		set {}
	}
	public string pm_AcceptInviteMask
	{
		get { return masks [5];}
		set {}
	}

	public string pm_IAcceptInvite
	{
		get {return getString(masks[6]);}
		set {}
	}
	public string pm_IAcceptInviteMask
	{
		get { return masks [6];}
		set {}
	}
	public string pm_WaitAnswer
	{
		get {return getString(masks[7]);}
		set {}
	}
	public string pm_WaitAnswerMask
	{
		get { return masks [7];}
		set {}
	}

	public string pm_WantPlay
	{
		get {return getString(masks[8]);}
		set {}
	}
	public string pm_WantPlayMask
	{
		get { return masks [8];}
		set {}
	}

	public string pm_PlayerLeft
	{
		get {return getString(masks[9]);}
		set {}
	}
	public string pm_PlayerLeftMask
	{
		get { return masks [9];}
		set {}
	}

	public string pr_EndRound
	{
		get {return getString(masks[10]);}
		set {}
	}
	public string pr_EndRoundMask
	{
		get { return masks [10];}
		set {}
	}

	public string pr_YouTurn
	{
		get {return getString(masks[11]);}
		set {}
	}
	public string pr_YouTurnMask
	{
		get { return masks [11];}
		set {}
	}

	public string pr_GameDontStarted
	{
		get {return getString(masks[12]);}
		set {}
	}
	public string pr_GameDontStartedMask
	{
		get { return masks [12];}
		set {}
	}

	/// <summary>
	/// Slot 13 has no Mask accessor, unlike its neighbours.
	/// </summary>
	public string pr_NewRoundClick
	{
		get {return getString(masks[13]);}
		set {}
	}
	
	public string pr_Completed
	{
		get {return getString(masks[14]);}
		set {}
	}
	public string pr_CompletedMask
	{
		get { return masks [14];}
		set {}
	}
	
	public string hs_Completed
	{
		get {return getString(masks[15]);}
		set {}
	}
	
	public string hs_YouLeft
	{
		get {return getString(masks[16]);}
		set {}
	}
	
	public string hs_OpponentLeft
	{
		get {return getString(masks[17]);}
		set {}
	}

	public string pr_ItIsMe
	{
		get {return getString(masks[18]);}
		set {}
	}
	
	public string nm_PAP1
	{
		get {return getString(masks[19]);}
		set {}
	}

	public string nm_PAP2
	{
		get {return getString(masks[20]);}
		set {}
	}

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Looked up on every read with no caching, so each property returns text in the current
	/// language.
	/// </summary>
	private string getString(string mask)
	{
		return Localization.instance.Get(mask);
	}
}

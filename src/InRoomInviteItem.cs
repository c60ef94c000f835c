/*
 * One row in the invites list, either for a new game invite or for a notice that an invite was
 * declined. SetUp stores the invite in an InviteData and fetches the inviter's display name. That
 * callback fills the title, game type, rounds and multiplier, then starts resolving opponent names
 * one at a time. Until those names are joined into the opponents label, Update animates three dots
 * on new invites. Accept and decline presses are logged and passed to RoomInvitesInMenu, which
 * creates and removes rows.
 */
using UnityEngine;
using Engine.Wrapper;

public class InRoomInviteItem : MonoBehaviour
{
	public const int GT_CLASSIC = 0;
	public const int GT_OPENFACE = 1;
	public const int GT_PINEAPPLE = 2;
	public const int GT_CRISS_CROSS = 3;
	const float DOT_TIME = 0.26f;

	public GameObject acceptBtn;
	public GameObject declineBtn;
	public TextMesh title;
	public TextMesh opponents;
	public TextMesh type;
	public TextMesh mul;
	public TextMesh rounds;
	public GameObject Separator;
	public TextMesh btnText;
	
	/// <summary>
	/// True for an incoming invite with accept and decline buttons; false for a declined-invite
	/// notice whose remaining button reads OK.
	/// </summary>
	public bool itIsNewInvite;
	public string roomname;
	public long dbid;

	InviteData data = new InviteData();
	string[] GTYPES = new string[] { "Classic", "Open Face", "Pineapple", "Criss-Cross" };
	private string prevText;
	/// <summary>
	/// Joined opponent names; while it is empty, Update keeps the dots animating on new invites.
	/// </summary>
	string finalOpps = string.Empty;
	string dname = string.Empty;
	
	int dotCounter;
	float dotTimer;

	/// <summary>
	/// Index of the next opponent whose name is looked up; it counts down from the last entry to
	/// zero.
	/// </summary>
	int oppCount = 0;
	
	public void SetState(bool state)
	{
		itIsNewInvite = state;
		CheckState();
	}
	
	/// <summary>
	/// RoomInvitesInMenu compares this with 1 to decide whether the upgrade check runs.
	/// </summary>
	public float GetPlayersCount()
	{
		return data.opps.Length;
	}
	
	public void SetUpReject(string _t)
	{ 
		// The name lookup runs asynchronously, so the title is shown again once the callback
		// sets it.
		WrapperManager.Instance.BUDDY_MANAGER.GetProfileShort(_t, (error, profile) =>
		{
			if(error.IsSuccess) 
			{
				data.title = profile.dname + "<i><size=40>\n" + getString("INVITES_REJECT") + "</size></i>";
				SetTitle(data.title);
			}
			else
			{
				Debug.LogError("BUDDY_MANAGER " + error.ErrorMessage);
			}
		});
		SetTitle(data.title);
		Separator.SetActive(false);
	}

	public void SetUp(string _t, string[] _opps, int _rounds, bool _crcr, int _gameType, float _multiplier)
	{
		// The title stays empty here and is built in updateInfo once the inviter's name arrives;
		// oppsDisplayed gets one slot per opponent.
		data = new InviteData(string.Empty, _opps, _rounds, _crcr, _gameType, _multiplier);

		WrapperManager.Instance.BUDDY_MANAGER.GetProfileShort(_t, (error, profile) =>
		{
			if (error.IsSuccess)
			{
				dname = profile.dname;
			}
			// This runs even when the lookup fails; dname is then empty, so the title starts with
			// its line break.
			updateInfo();
		});
	}

	public void updateInfo()
	{
		data.title = dname + "<i><size=40>\n" + getString("INVITES_TO_PLAY") + "</size></i>";
		SetTitle(data.title);
		// The backward walk starts at the last index, e.g. 3 opponents start at 2.
		oppCount = data.opps.Length - 1;
		SetOpponents();

		if (type != null)
		{
			type.text = getGameTypeStr(data.gameType);
		}

		if (rounds != null)
		{
			// One round uses the singular label; any other count, e.g. 10, gives "10 " plus the
			// plural label.
			if (data.rounds == 1)
			{
				rounds.text = data.rounds.ToString() + " " + getString("INVITES_LAB_ROUND");
			}
			else
			{
				rounds.text = data.rounds.ToString() + " " + getString("INVITES_LAB_ROUNDS");
			}
		}

		if (mul != null)
		{
			mul.text = "x" + data.multiplier.ToString();
		}
	}

	void Update()
	{
		if (itIsNewInvite && finalOpps == string.Empty)
		{
			opponents.text = getDotsB();
		}
	}
	
	string getDotsB()
	{
		// The highlighted dot moves every DOT_TIME seconds through positions 0, 1, 2 and back to
		// 0, so one cycle takes about 0.78 s.
		dotTimer += Time.deltaTime;
		if (dotTimer >= DOT_TIME)
		{
			dotCounter++;
			if (dotCounter > 2)
			{
				dotCounter = 0;
			}
			dotTimer = 0;
		}
		
		string res = string.Empty;
		for (int i = 0; i < 3; i++)
		{
			if (i == dotCounter)
			{
				res += "<color=white>.</color>";
			}
			else
			{
				res += ".";
			}
		}
		return res;
	}

	string getGameTypeStr(int t)
	{
		string res = getString("INVITES_LAB_UNK");
		// Types 0 to 3 index GTYPES; any other value, e.g. 4 or -1, falls back to the localized
		// unknown label.
		if (t >= 0 && t < GTYPES.Length)
		{
			res = GTYPES[t];
		}
		return res;
	}

	private string getString(string mask)
	{
		return Localization.instance.Get(mask);
	}

	public void SetTitle(string _t)
	{
		if (title != null)
		{
			title.text = data.title;
		}
	}

	public void RestoreTitle()
	{
		if (title != null)
		{
			title.text = prevText;
		}
	}

	void CheckState()
	{
		if (itIsNewInvite)
		{
			acceptBtn.SetActive(true);
			declineBtn.SetActive(true);
		}
		else
		{
			// The decline button stays, relabelled OK, and DeclineWasPressed routes it to
			// OkWasPressed.
			acceptBtn.SetActive(false);
			btnText.text = getString("OK");
		}
	}

	public void AcceptWasPressed()
	{
		KontagentBinding.customEvent("ACCEPT", string.Empty , new string[] {"RIGHT_MENU", "INVITES"});
		GameViewManager.Instance.ForceShowGames();
		RoomInvitesInMenu.Instance.AcceptWasPressed(this);
	}
	
	public void DeclineWasPressed()
	{
		KontagentBinding.customEvent("DECLINED", string.Empty , new string[] {"RIGHT_MENU", "INVITES"});
		if(itIsNewInvite)
		{
			RoomInvitesInMenu.Instance.DeclineWasPressed(this);
		}
		else
		{
			RoomInvitesInMenu.Instance.OkWasPressed(this);
		}
	}

	void SetOpponents()
	{
		// With no index left, or with a one-entry list, the lookups stop and the label is built.
		if (oppCount < 0 || data.opps.Length == 1)
		{
			OpponentsSetted();
			return;
		}
		WrapperManager.Instance.BUDDY_MANAGER.GetBuddyName(data.opps[oppCount], (error, profile) =>
		{
			if (error.IsSuccess)
			{
				// A blank buddy name falls back to the raw opponent id. In either case the next
				// lookup starts from inside this callback, so the requests run one after another.
				if (profile.Trim() == string.Empty)
				{
					data.oppsDisplayed[oppCount] = data.opps[oppCount];
					oppCount--;
					SetOpponents();
				}
				else
				{
					data.oppsDisplayed[oppCount] = profile.Trim();
					oppCount--;
					SetOpponents();
				}
			}
		});
	}
	
	void OpponentsSetted()
	{
		finalOpps = string.Empty;
		// Every display name is joined with commas, e.g. ["A","B"] gives "A, B". A list of one
		// entry or none gets two spaces, which is non-empty and so stops the dots.
		if (data.opps.Length > 1)
		{
			for (int i = 0; i < data.oppsDisplayed.Length; i++)
			{
				finalOpps += data.oppsDisplayed[i];
				if (i + 1 < data.oppsDisplayed.Length)
				{
					finalOpps += ", ";
				}
			}
		}
		else
		{
			finalOpps = "  ";
		}
		opponents.text = finalOpps;
	}
}

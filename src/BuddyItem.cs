/*
 * Binds one buddy-list entry (a remote buddy, or the local player when no buddy is given) to its
 * labels, online marker and avatar sprite. SetupData or setupPlayer fills the identity fields
 * first, and UpdateNameLabel then asks the buddy manager for a short display name asynchronously.
 * While the buddy menu is open, FixedUpdate pulls fresh profile info about every 15 to 20 seconds
 * and pushes it through Set into the score and last-played labels. The username field is the
 * shared key: the name lookup, the profile refresh, the statistics view and the avatar fetch all
 * look it up.
 */
using UnityEngine;

using Sfs2X.Entities;

using Engine.Wrapper;

public class BuddyItem : MonoBehaviour
{
    public TextMesh nameLabel2;
    public TextMesh scoreLabel2;
    public TextMesh lastPlayedLabel2;
    public GameObject isOnlineObject;
    public UITexture avaTexture;

    public SpriteRenderer avatar;
    public SpriteRenderer templateAvatar;
    public GameObject taGO;

    private Buddy buddy;

    public Transform rightMenuCamera;
    public float maxDistanceToCamera;
    public float curDistanceToCamera;
    public float prevDistanceToCamera;
    public SpriteRenderer[] disableIfTooFarSprites;
    public MonoBehaviour[] disableIfTooFarScripts;
    public GameObject[] disableIfTooFarObjects;

    public int disableCount;
    public int enableCount;

    protected float m_tickCounter;

    public BuddyItem()
    {
        this.isMyself = false;
        this.titleName = string.Empty;
        this.username = "UserName";
        this.id = 0;
        this.fbid = string.Empty;
        this.isOnline = false;
        this.score = 0;
        this.lastTimePlayed = 0;
        this.numberOfMessages = 0;
        this.numberOfNewMessages = 0;
        this.isTemp = false;
    }

    public bool isMyself { get; set; }

    public string titleName { get; set; }

    public string username { get; set; }

    public int id { get; set; }

    public string fbid { get; set; }

    public bool isOnline { get; set; }

    public long score { get; set; }

    public float scorex { get; set; }

    public long lastTimePlayed { get; set; }

    public int numberOfMessages { get; set; }

    public int numberOfNewMessages { get; set; }

    public bool isTemp { get; set; }

    /// <summary>
    /// The label is written in the callback, not here, so the text changes only once the manager
    /// answers successfully. On failure the label and titleName keep their previous values.
    /// </summary>
    void UpdateNameLabel(string with_name)
    {
        if (nameLabel2 != null)
        {
            WrapperManager.Instance.BUDDY_MANAGER.GetBuddyName(with_name, delegate(ErrorWrapper callback_error, string short_name)
                {
                    if (callback_error.IsSuccess)
                    {
                        titleName = short_name;
                        nameLabel2.text = titleName;
                    }
                    else
                    {
                        Debug.LogError("Short: " + with_name + " - " + callback_error.ErrorMessage);
                    }
                });
        }
    }

    /// <summary>
    /// A null buddy means the entry is the local player. isMyself, buddy and titleName are reset
    /// before the network checks, so if any check fails the method returns with username and
    /// isOnline still holding their old values.
    /// </summary>
    public void SetupData(Buddy _buddy)
    {
		isMyself = _buddy == null;
        buddy = _buddy;
        titleName = string.Empty;

        if (NetworkEngine.Instance == null)
        {
            return;
        }

        if (NetworkEngine.Instance.SFServer == null)
        {
            return;
        }

        if (NetworkEngine.Instance.SFServer.MySelf == null)
        {
            return;
        }

        if (NetworkEngine.Instance.SFServer.MySelf.Name == null)
        {
            return;
        }

        // The local player takes the server's own user name and is always shown as online, while a
        // buddy takes its own name and live status.
        username = _buddy == null ? NetworkEngine.Instance.SFServer.MySelf.Name : buddy.Name;
        UpdateNameLabel(username);
        isOnline = _buddy == null ? true : buddy.IsOnline;

        isOnlineObject.SetActive(isOnline);

        #region Score label

        if (scoreLabel2 != null)
        {
            // The placeholder is written only into an empty label, so a score already filled by an
            // earlier Set is not blanked by a repeated setup.
            scoreLabel2.text = scoreLabel2.text == string.Empty ? "(Loading)" : scoreLabel2.text;
        }

        #endregion

        #region Date label

        if (lastPlayedLabel2 != null)
        {
            lastPlayedLabel2.text = lastPlayedLabel2.text == string.Empty ? "(Loading)" : lastPlayedLabel2.text;
        }

        #endregion

    }
	
    /// <summary>
    /// Fixed-step time builds up until it reaches 20 seconds. The counter then restarts at a random
    /// 0 to 5, so the next refresh comes 15 to 20 seconds later and many items do not all query in
    /// the same step.
    /// </summary>
    void FixedUpdate()
    {
        m_tickCounter += Time.fixedDeltaTime;

        if (m_tickCounter >= 20f)
        {
            m_tickCounter = Random.Range(0f, 5f);

            if (BuddiesMenuSetup.Instance.MenuWithBuddy != null)
            {
                if (BuddiesMenuSetup.Instance.MenuWithBuddy.menuOpened)
                {
                    // Only profiles already in the shared table are refreshed. A failed lookup
                    // leaves the labels untouched.
                    if (Wrapper.Instance.PROFILES.ContainsKey(username))
                    {
                        Wrapper.Instance.PROFILES[username].GetUserInfo(delegate(ErrorWrapper error, UserBuddyInfo userBuddyInfo)
                        {
                            if (error.IsSuccess)
                            {
                                Set(userBuddyInfo);
                            }
                        }, false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Marks the entry as the local player. Clearing buddy means CheckOnlineStatus must not be
    /// called on this entry afterwards.
    /// </summary>
    public void setupPlayer()
    {
        isMyself = true;
        username = Wrapper.currentUser.Name;

        UpdateNameLabel(username);

        if (lastPlayedLabel2 != null)
        {
            lastPlayedLabel2.text = "Now";
        }
        isOnline = true;
        buddy = null;

        if (scoreLabel2 != null)
        {
            scoreLabel2.text = string.Empty;
        }

        isOnlineObject.SetActive(isOnline);
    }

	public void ShowStatistic()
    {
        UserProfileController.Instance.SetProfile(username);
        UserProfileController.Instance.Show(false);
        KontagentBinding.customEvent("PROFILE", string.Empty, new string[] { "RIGHT_MENU", "BUDDIES", null }); 

        Debug.Log("ShowStatistic");
    }

    public void Set(UserBuddyInfo u)
    {
        SetScore(u.score, u.scorex);
        SetLastTime(u.last);
    }

    /// <summary>
    /// Wraps the number in a rich-text colour tag: zero and above are green, negatives red, and the
    /// value is optionally put in brackets. For example, -1.5 with brace set gives
    /// "&lt;color=red&gt;(-1.5)&lt;/color&gt;".
    /// </summary>
    string colorScore(float val, bool brace = false)
    {
        string open_tag_negative = "<color=red>";
        string open_tag_positive = "<color=green>";
        string close_tag = "</color>";

        if (val >= 0)
        {
			return (open_tag_positive +
				( brace ? "(" : string.Empty) +
				val + 
				( brace ? ")" : string.Empty) + 
				close_tag);
        }
        else
        {
			return (open_tag_negative + 
				( brace ? "(" : string.Empty) +
				val + 
				( brace ? ")" : string.Empty) + 
                    close_tag);
        }
    }

    /// <summary>
    /// Both values are stored even when the label is missing. The fractional score is rounded to
    /// three places and the whole score is passed as a float, so 1.23456 and 120 display as
    /// "&lt;color=green&gt;1.235&lt;/color&gt; &lt;color=green&gt;(120)&lt;/color&gt;".
    /// </summary>
    public void SetScore(long score, float scorex)
    {
        this.score = score;
        this.scorex = scorex;

        if (scoreLabel2 != null)
        {
            string first_col = colorScore((float)System.Math.Round(scorex, 3), false);
            string second_col = colorScore(score, true);
            scoreLabel2.text = first_col + " " + second_col;
        }
        else
        {
            Debug.LogError("scoreLabel2 = null");
        }

    }

    public void SetLastTime(long last)
    {
        lastTimePlayed = last;

        if (lastPlayedLabel2 != null)
        {
            lastPlayedLabel2.text = TimeElapsedConverter.Instance.GetTextTime(HelpFunc.GetGameDateTime(lastTimePlayed));
        }
    }

    /// <summary>
    /// Rebuilds the elapsed-time text from the stored value. Calling it again lets the text advance
    /// as time passes without fetching new data.
    /// </summary>
    public void UpdateLastTime()
    {
        if (lastPlayedLabel2 != null)
        {
            lastPlayedLabel2.text = TimeElapsedConverter.Instance.GetTextTime(HelpFunc.GetGameDateTime(lastTimePlayed));
        }
    }

    /// <summary>
    /// Reads the live status from the stored buddy, so it requires an entry set up through
    /// SetupData with a non-null buddy.
    /// </summary>
    public void CheckOnlineStatus()
    {
        isOnline = buddy.IsOnline;
        if (isOnlineObject != null)
        {
            isOnlineObject.SetActive(isOnline);
        }
        else
        {
            Debug.LogWarning("isOnlineObject == null, name is : " + username);
        }
    }

    /// <summary>
    /// The placeholder template is shown and the face sprite hidden before anything else, so
    /// entries with no name or no known profile keep the placeholder. The swap happens only in the
    /// async callback and only for textures larger than 40 by 40 pixels.
    /// </summary>
    public static void UpdateFBAvatar(string server_username, SpriteRenderer avatar_face, GameObject avatar_template)
    {
        if (avatar_face != null)
        {
            avatar_face.gameObject.SetActive(false);
        }

        if (avatar_template != null)
        {
            avatar_template.SetActive(true);
        }

        if (server_username == null || server_username == string.Empty)
            return;

        if (!Wrapper.Instance.PROFILES.ContainsKey(server_username))
            return;

        Wrapper.Instance.PROFILES[server_username].GetAvatar(delegate(ErrorWrapper error, Texture2D t)
            {
				if (avatar_face != null && t != null)
				{
					// The computed proportion is the pixels-per-unit argument of Sprite.Create,
					// which sets how large the texture appears. The pivot is the texture centre.
					float prpr = HelpFunc.GetProportion(96, 1.1f, t.width);

					if (t.width > 40 && t.height > 40)
					{
						if (avatar_template != null)
						{
							avatar_template.SetActive(false);
						}
						
						avatar_face.gameObject.SetActive(true);
						avatar_face.sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f), prpr);
					}
				}
            });
    }
	
	public void UpdateAvatar()
	{
		UpdateFBAvatar(this.username, avatar, taGO);
	}
}

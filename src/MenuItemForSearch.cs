/*
 * A search-result row that loads a user's names asynchronously and can be toggled for selection.
 * SetName stores the long name and requests the short profile. Until UserNameCallback clears
 * loadingFlag, Update animates "Loading" with zero to three dots; after that it rewrites the label
 * every frame as display name plus italic username. ChangeToggle flips isChosen, updates the
 * marker and background colors, and reports the change to friendsSearch so the add button follows.
 */
using System;
using Engine.Wrapper;
using Sfs2X.Entities;
using UnityEngine;

public class MenuItemForSearch : MonoBehaviour {
    private const float DOTS_TIME = 0.1f;

    public TextMesh nativeLabel;
    public SpriteRenderer nativeBackground;
    public SpriteRenderer nativeBackground1;
    public GameObject toggle;

    public bool isChosen;

    public FriendsSearch friendsSearch;

    public string normalName;
    public string auxName;
    public string longName;

    public Color activeColor;
    public Color notActiveColor;

    [HideInInspector]
    public Buddy buddy;

    bool loadingFlag = true;
    float dotsElapsed;
    int dotsCount;

    /// <summary>
    /// Success stores dname and username. Update rewrites the label with size 40 on the next frame,
    /// replacing the size 20 set here. Failure leaves "Loading failed" with an empty username.
    /// Exceptions are logged, not rethrown.
    /// </summary>
    void UserNameCallback(ErrorWrapper result, UserProfileShort user) {
        try {
            if (result.IsSuccess) {
                loadingFlag = false;

                normalName = user.dname;
                auxName = user.username;
                string auxString = "<i><size=20> (" + auxName + ")</size></i>";

                if (nativeLabel != null) {
                    nativeLabel.text = normalName + auxString;
                }
            } else {
                Debug.LogError(result.ErrorMessage);

                loadingFlag = false;
                normalName = "Loading failed";
                auxName = string.Empty;
            }
        } catch(Exception e) {
            Debug.LogError(e.Message);
            Debug.LogError(e.StackTrace);
        }
    }

    public void SetName(string _longName) {
        longName = _longName;
        WrapperManager.Instance.BUDDY_MANAGER.GetProfileShort(_longName, UserNameCallback);
        loadingFlag = true;
    }

    private void Start() {
        if (toggle != null) {
            toggle.SetActive(isChosen);
        }

        UpdateColors();

        // RoundToInt(value*3) gives 0 to 3, so rows start their dot animation at different phases.
        dotsCount = Mathf.RoundToInt(UnityEngine.Random.value * 3.0f);
    }

    void Update() {
        if (loadingFlag) {
            string dotString = getDots();
            nativeLabel.text = "Loading" + dotString;
        } else {
            string auxString = "<i><size=40> (" + auxName + ")</size></i>";
            nativeLabel.text = normalName + auxString;
        }
    }

    /// <summary>
    /// Advances one step each time more than DOTS_TIME has built up, cycling 0,1,2,3,0. Resetting
    /// to zero drops any overshoot, so at low frame rates at most one step happens per frame.
    /// </summary>
    string getDots() {
        dotsElapsed += Time.deltaTime;
        if(dotsElapsed > DOTS_TIME) {
            dotsElapsed = 0.0f;

            dotsCount += 1;
            if(dotsCount > 3) {
                dotsCount = 0;
            }
        }

        string res = string.Empty;
        for(int i=0; i<dotsCount; i++) {
            res = res + ".";
        }
        return res;
    }

    public void ChangeToggle() {
        isChosen = !isChosen;
        if (toggle != null) {
            toggle.SetActive(isChosen);
        }

        UpdateColors();
    }

    /// <summary>
    /// Paints both backgrounds in the chosen or unchosen color and reports the state to the owning
    /// panel when one is set.
    /// </summary>
    void UpdateColors()
    {
	    if (isChosen) {
            if (nativeBackground != null) {
                nativeBackground.color = activeColor;
            }
            if (nativeBackground1 != null) {
                nativeBackground1.color = activeColor;
            }
            if (friendsSearch != null) {
                friendsSearch.SetStateByChosenItems(true);
            }
        } else {
            if (nativeBackground1 != null) {
                nativeBackground1.color = notActiveColor;
            }
            if (nativeBackground != null) {
                nativeBackground.color = notActiveColor;
            }
            if (friendsSearch != null) {
                friendsSearch.SetStateByChosenItems(false);
            }
        }
    }
}

/*
 * Serves localized popup texts through a static instance set in Awake; ExecuteInEditMode makes
 * Awake run in the editor as well. Each property reads a fixed index of masks, 0 to 8, and looks
 * that key up in Localization.instance. masks therefore needs an entry at every index that is
 * read. The setters discard the value they are given.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MsgText : BaseObject
{
    public static MsgText Instance;
    public string[] masks;

    public MsgText()
    {

    }

    void Awake()
    {
        Instance = this;
    }

    #region get string

    //это строки словеря
    public string pupup_NotFreeSlot
    {
        get
        {
            // Index 0; the other properties follow in order up to index 8.
            return getString(masks[0]);
        }
        set
        {
        }
    }

    public string pupup_StartPerOneDiam
    {
        get
        {
            return getString(masks[1]);
        }
        set
        {
        }
    }

    public string popup_FBDeniededPermision
    {
        get
        {
            return getString(masks[2]);
        }
        set
        {
        }
    }


    public string popup_FBCanceled
    {
        get
        {
            return getString(masks[3]);
        }
        set
        {
        }
    }

    #region strings Multiplayer
    public string pupup_ByMultiplayer
    {
        get
        {
            return getString(masks[4]);
        }
        set
        {
        }
    }
    public string pupup_ByMultiplayerNewGameNo
    {
        get
        {
            return getString(masks[5]);
        }
        set
        {
        }
    }
    public string pupup_ByMultiplayerNewGameYes
    {
        get
        {
            return getString(masks[6]);
        }
        set
        {
        }
    }

    public string pupup_ByMultiplayerInviteNo
    {
        get
        {
            return getString(masks[7]);
        }
        set
        {
        }
    }
    public string pupup_ByMultiplayerIviteYes
    {
        get
        {
            return getString(masks[8]);
        }
        set
        {
        }
    }
    #endregion



    #endregion


    string getString(string mask)
    {
        return Localization.instance.Get(mask);
    }
}

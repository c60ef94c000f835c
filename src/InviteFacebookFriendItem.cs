/*
 * Lets a player post a Facebook feed entry aimed at one friend. When logged in, the feed dialog is
 * opened for the stored fbid and the callback shows the raw response text in a popup titled with
 * the friend's name. Otherwise, a localized popup naming the friend asks the user to log in first.
 * WriteLog appends to a label found by the OnScreenLog tag when such an object exists.
 */
using Facebook;
using UnityEngine;

public class InviteFacebookFriendItem : MonoBehaviour
{
    public UILabel nameLabel;
    public UITexture avaTexture;
    public string fbid = string.Empty;

    public void InviteFriend()
    {
        if (FB.IsLoggedIn)
        {
            FacebookDelegate feedCallback = this.FeedCallback;
            FB.Feed(fbid,
                "https://www.test.example",
                "ignore it",
                "ignore it caption",
                "ignore it description. i'm testing fb",
                "http://www.test.example/img/needfood.jpg",
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                null,
                feedCallback);
        }
        else
        {
            // The localized text is a format string, and the friend's displayed name fills its
            // first placeholder.
            NGUI_CreatePopup.instance.CreatePopup(getString("POP_UP_TITLE_FB"),
                string.Format(getString("POP_UP_TEXT_FB_LOGGED_INVITE"), nameLabel.text),
                new string[] { getString("POP_UP_BUTTON_OK") });
        }
    }

    private string getString(string mask)
    {
        return Localization.instance.Get(mask);
    }

    void FeedCallback(FBResult response)
    {
        NGUI_CreatePopup.instance.CreatePopup(string.Empty + nameLabel.text,
            string.Empty + response.Text,
            new string[] { getString("POP_UP_BUTTON_OK") });
    }

    void WriteLog(string str)
    {
        if ((bool)GameObject.FindWithTag("OnScreenLog"))
        {
            GameObject.FindWithTag("OnScreenLog").GetComponent<UILabel>().text += str;
        }
    }
}

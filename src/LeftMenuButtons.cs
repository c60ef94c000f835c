/*
 * Connects the left-menu buttons to the rest of the game. Most handlers log a custom analytics
 * event and then invoke a static list of listeners through DelegateManager.Call, so other
 * components subscribe by adding to these lists. Logout instead uses a single Action that runs
 * only when set. Facebook sharing requires a logged-in session and shows localized popups for the
 * result. SetFBButtonText runs at start and every fixed step, so the connect button's visibility
 * and text follow the login state.
 */
using System;
using System.Collections.Generic;
using Facebook;
using UnityEngine;

public class LeftMenuButtons : MonoBehaviour
{
    public delegate void facebookLoginButtonWasPushed();

    public delegate void gamesListButtonWasPushed();

    public delegate void homeButtonWasPushed();

    public delegate void logoutButtonWasPushed();

    public delegate void moreGamesButtonWasPushed();

    public delegate void rulesButtonWasPushed();

    public delegate void shareButtonWasPushed();

    public delegate void shopButtonWasPushed();
    public GameObject buddiesSetup;
    public TextMesh loginOrLogoutLabel;
    private const string FBLOGIN_TEXT = "POP_UP_BUTTON_CONNECT";
    private const string FBLOGOUT_TEXT = "POP_UP_BUTTON_DISCONNECT";
    public static List<Action> onHomeButtonWasPushed = new List<Action>();
    public static List<Action> onGamesListButtonWasPushed = new List<Action>();
    public static List<Action> onShopButtonWasPushed = new List<Action>();
    public static List<Action> onRulesButtonWasPushed = new List<Action>();
    public static List<Action> onOptionButtonWasPushed = new List<Action>();
    public static List<Action> onMoreGamesButtonWasPushed = new List<Action>();
    public static List<Action> onShareButtonWasPushed = new List<Action>();
    public static List<Action> onFacebookLoginButtonWasPushed = new List<Action>();
    /// <summary>
    /// Unlike the list-based hooks, this is a single delegate, and it gates the logout side effects
    /// in ButtonLogout.
    /// </summary>
    public static Action onLogoutButtonWasPushed;
    private BuddiesMenuSetup buddiesMenuSetup;
    private UIPanel panel;

    void Start()
    {
        if (GameObject.Find("BuddiesSetup"))
        {
            // The lookup is by object name, so renaming that object leaves the reference null with
            // only a logged error.
            buddiesMenuSetup = GameObject.Find("BuddiesSetup").GetComponent<BuddiesMenuSetup>();
        }
        else
        {
            Debug.LogError("Can't find \"BuddiesSetup\" gameObject.");
        }
        SetFBButtonText();
    }

    public void ButtonHome()
    {
        DelegateManager.Call(onHomeButtonWasPushed);
    }

    public void ButtonGamesList()
    {
        DelegateManager.Call(onGamesListButtonWasPushed);
    }

    public void ButtonShop()
    {
        KontagentBinding.customEvent("OPEN",
            string.Empty,
            new[] { "LEFT_MENU", "MAIN", "SHOP" });
        DelegateManager.Call(onShopButtonWasPushed);
    }

    public void ButtonRules()
    {
        KontagentBinding.customEvent("OPEN",
            string.Empty,
            new[] { "LEFT_MENU", "MAIN", "RULES" });
        DelegateManager.Call(onRulesButtonWasPushed);
    }

    public void ButtonMoreGames()
    {
        DelegateManager.Call(onMoreGamesButtonWasPushed);
    }

    public void ButtonOptions()
    {
        KontagentBinding.customEvent("OPEN",
            string.Empty,
            new[] { "LEFT_MENU", "MAIN", "SETTINGS" });
        DelegateManager.Call(onOptionButtonWasPushed);
    }

    /// <summary>
    /// Listeners and the screenshot run only when logged in. Otherwise an error event is logged and
    /// a login popup is shown.
    /// </summary>
    public void ButtonShare()
    {
        if (FB.IsLoggedIn)
        {
            DelegateManager.Call(onShareButtonWasPushed);

			KontagentBinding.customEvent("CLICK",
				string.Empty,
				new[] { "LEFT_MENU", "MAIN", "SCREENSHOT" });
			
            ScreenshotMaker.instance.TakeScreenshot();
        
		}
        else
        {
			KontagentBinding.customEvent("ERROR",
				string.Empty,
				new[] { "LEFT_MENU", "MAIN", "SHARE" });
			
            NGUI_CreatePopup.instance.CreatePopup(getString("POP_UP_TITLE_FB_LOGIN"),
                getString("POP_UP_TEXT_FB_LOGIN_USING"),
                getString("POP_UP_BUTTON_OK"));
        }
    }

    string getString(string mask)
    {
        return Localization.instance.Get(mask);
    }

    public void ButtonLogout()
    {
        KontagentBinding.customEvent("CLICK",
            string.Empty,
            new[] { "LEFT_MENU", "SETTINGS_MENU", "LOGOUT" });
        // With no logout listener attached, the audio volume and login-press flag are left
        // unchanged and only the analytics event is sent.
        if (onLogoutButtonWasPushed != null)
        {
            AudioListener.volume = 1f;
            LoginScreen.Instance.LoginFBPress = false;
            onLogoutButtonWasPushed();
        }
    }

	public void ShareOnFacebook()
	{
		KontagentBinding.customEvent("CLICK",
			string.Empty,
			new[] { "LEFT_MENU", "MAIN", "SHARE" });
		
		if(FB.IsLoggedIn)
		{
			// The success event is logged when the feed dialog is opened, before the callback
			// reports the outcome.
			KontagentBinding.customEvent("SUCCESS",
				string.Empty,
				new[] { "LEFT_MENU", "MAIN", "SHARE" });
			
			FacebookDelegate feedCallback = this.FeedCallback;
			FB.Feed(string.Empty,
			        "http://www.game.example",
			        "OpenFace",
			        "by AldeMex",
			        "Best OpenFace app out there.",
			        "http://openface.game.example/simg/Logo_OpenFace.png",
			        string.Empty,
			        string.Empty,
			        string.Empty,
			        string.Empty,
			        null,
			        feedCallback);
		}
		else
		{
			KontagentBinding.customEvent("ERROR",
				string.Empty,
				new[] { "LEFT_MENU", "MAIN", "SHARE" });
			NGUI_CreatePopup.instance.CreatePopup(
                getString("POP_UP_TITLE_FB"),
                getString("POP_UP_TEXT_FB_NOT_LOGGED"),
                new[] { getString("POP_UP_BUTTON_OK") });
		}
	}

	/// <summary>
	/// A null error shows the sharing-finished popup. Otherwise the error text fills the
	/// placeholder of the localized error message.
	/// </summary>
	void FeedCallback(FBResult response)
	{
		if (response.Error == null)
		{
            NGUI_CreatePopup.instance.CreatePopup(
                getString("POP_UP_TITLE_FB"),
                getString("POP_UP_TEXT_FB_SHARING_FINSH"),
                new[] { getString("POP_UP_BUTTON_OK") });
		}
		else
		{
            NGUI_CreatePopup.instance.CreatePopup(
                getString("POP_UP_TITLE_FB"),
                string.Format(getString("POP_UP_TEXT_FB_ERROR"), response.Error),
                new[] { getString("POP_UP_BUTTON_OK") });
		}
	}

	public void ButtonFacebookLoginOrLogout()
    {
        KontagentBinding.customEvent("CLICK",
            string.Empty,
            new[] { "LEFT_MENU", "MAIN", "FACEBOOK_CONNECT" });

        DelegateManager.Call(onFacebookLoginButtonWasPushed);
    }

    void FixedUpdate()
    {
        SetFBButtonText();
    }

    /// <summary>
    /// When logged in, the connect button's parent object is hidden and the label gets the
    /// disconnect text. When logged out, it is shown with the connect text. The label itself is
    /// optional, and nothing happens without it.
    /// </summary>
    void SetFBButtonText()
    {
        if (FB.IsLoggedIn)
        {
            if (loginOrLogoutLabel != null)
            {
                if (loginOrLogoutLabel.transform.parent != null)
                {
                    loginOrLogoutLabel.transform.parent.gameObject.SetActive(false);
                }

                loginOrLogoutLabel.text = getString(FBLOGOUT_TEXT);
            }
        }
        else
        {
            if (loginOrLogoutLabel != null)
            {
                if (loginOrLogoutLabel.transform.parent != null)
                {
                    loginOrLogoutLabel.transform.parent.gameObject.SetActive(true);
                }

                loginOrLogoutLabel.text = getString(FBLOGIN_TEXT);
            }
        }
    }
}

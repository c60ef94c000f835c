/*
 * These are UI tests that drive the app through text commands to the harness: click or type at an
 * object path, wait some seconds, or press a key. They check the screen dump, popups, PlayerPrefs,
 * singletons and console output. Most tests begin with LogIn, which starts the app and walks the
 * sign-up screen. The helpers Find, Click, Popup and Answer locate active objects by name or
 * component and press them by path. Output captures what the console receives, and the tracking
 * and ad checks depend on that. Harness.Start must run before any other harness command.
 */
using System;
using System.IO;
using System.Linq;
using Engine.Wrapper;
using UnityEngine;
using Xunit;

// The store, decks, felt colour, ads, tracking and Facebook, driven as a player would.
// Buttons other areas also build (left menu, popups, decks) are found by name or component.
public class StoreTests
{
	/// <summary>
	/// Path prefix of the store rows; a product id is appended to reach one row and its labels.
	/// </summary>
	const string Items = "Main/BankPanelManager/BankWindow(Clone)/Items/";
	/// <summary>
	/// Path prefix of the felt colour screen; Grid, Unlock, Save, Default and Title hang under it.
	/// </summary>
	const string Felt = "Main/HandlerFeltColor/GOCamera/";

	// Registers through the sign-up screen; the server stand-in then grants what the test asks for,
	// and the sign-up popup's OK logs in.
	static void LogIn(string name, params string[] owned)
	{
		Harness.Start();
		// Register expects the app on its game mode screen, which is where a fresh start leaves
		// it.
		Register(name, owned);
	}

	/// <summary>
	/// Also called mid-test after a logout, for example for erin and pia, to add a second user on
	/// the same device without a restart.
	/// </summary>
	internal static void Register(string name, params string[] owned)
	{
		Harness.Do("click Main/AISelectGameMode/Online");
		Harness.Do("click Main/LoginScreen/SignUp");
		Harness.Do("type Main/RegistrationAccount/Input1/Field " + name);
		Harness.Do("type Main/RegistrationAccount/Input2/Field " + name);
		Harness.Do("type Main/RegistrationAccount/Input3/Field " + name + "@mail.test");
		Harness.Do("type Main/RegistrationAccount/Input4/Field secret");
		Harness.Do("type Main/RegistrationAccount/Input5/Field secret");
		Harness.Do("click Main/RegistrationAccount/Create");
		Harness.Do("wait 1");
		// Grants come after Create and its wait, and before the OK that logs in, so the login
		// already sees them; with no owned names the loop does nothing.
		foreach (string feature in owned)
			Startup.Server.GrantFeature(name, feature);
		Answer(0);
		Harness.Do("wait 3");
		Assert.Equal(name, Wrapper.currentUser.Name);
	}

	/// <summary>
	/// Logs out from the menu and logs back in with the password Register set. Each pass raises the
	/// per-user login count: LogIn followed by two calls gives logincountlena 3.
	/// </summary>
	static void LogInAgain(string name)
	{
		Click("Logout");
		Harness.Do("wait 2");
		Harness.Do("click Main/AISelectGameMode/Online");
		Harness.Do("type Main/LoginScreen/userLogin " + name);
		Harness.Do("type Main/LoginScreen/userPass secret");
		Harness.Do("click Main/LoginScreen/Login");
		Harness.Do("wait 3");
		Assert.Equal(name, Wrapper.currentUser.Name);
	}

	/// <summary>
	/// Returns the first object that is active in the hierarchy and matches, or null when none
	/// does. Requiring activeHierarchy keeps hidden copies of a same-named object from being
	/// picked.
	/// </summary>
	static GameObject Find(Func<GameObject, bool> match)
	{
		return EngineHost.AllObjects().FirstOrDefault(go => go.activeInHierarchy && match(go));
	}

	// Clicks the first shown button with one of these names.
	static void Click(params string[] names)
	{
		// Requiring a Collider skips labels that share a button's name. The harness opens whatever
		// menu holds the button before the click goes to the button's full path.
		GameObject button = Find(go => names.Contains(go.name) && go.GetComponent<Collider>() != null);
		Harness.OpenMenuOf(button);
		Harness.Do("click " + EngineHost.GetPath(button));
	}

	static NGUI_PopupWindow Popup()
	{
		// Null when no popup is shown; tests use that to assert that nothing popped up.
		GameObject go = Find(o => o.GetComponent<NGUI_PopupWindow>() != null);
		return go == null ? null : go.GetComponent<NGUI_PopupWindow>();
	}

	static void Answer(int button)
	{
		// The index picks one of the popup's buttons, and its meaning depends on the popup. In the
		// buy confirmations here, 1 goes on to the purchase.
		Harness.Do("click " + EngineHost.GetPath(Popup().buttons[button].gameObject));
	}

	static string Text(string key)
	{
		// Resolves a localization key, so the assertions follow the current language's text
		// instead of fixed strings.
		return Localization.instance.Get(key);
	}

	static void Refused()
	{
		// A refused purchase shows the purchase-error title with the not-enough-funds text.
		Assert.Equal(Text("POP_UP_TITLE_PURCHASE_ERR"), Popup().title.text);
		Assert.Equal(Text("NOT_ENOUGHT_FOUNDS"), Popup().label.text);
	}

	// What the program writes on the console while the action runs.
	static string Output(Action action)
	{
		// The old writer is put back in finally, so an assertion thrown inside the action does not
		// leave the console redirected for later code.
		TextWriter saved = Console.Out;
		StringWriter text = new StringWriter();
		Console.SetOut(text);
		try { action(); }
		finally { Console.SetOut(saved); }
		return text.ToString();
	}

	static int Count(string text, string part)
	{
		// Splitting on the substring yields one more piece than there are occurrences: "aXbXc"
		// split on "X" gives 3 pieces, so 2. Empty text gives 1 piece, so 0.
		return text.Split(part).Length - 1;
	}

	[Fact]
	public void StoreListsTheCatalogueTheBalanceAndOwnedBadges()
	{
		LogIn("alice", "pineapple");
		// The balance is set before the store opens, so the window shows it, grouped by spaces:
		// 1234567 appears as "1 234 567".
		Startup.Server.SetBalance("alice", 1234567);
		Click("Shop");
		Harness.Do("wait 1");

		string screen = Harness.Screen();
		Assert.Contains("BankWindow(Clone)/Diamonds: 1 234 567", screen);
		Assert.Contains(Items + "android_INAPP_UPGRADE_FOURCOLORDECK/dimeLabel: 50", screen);
		Assert.Contains(Items + "android_OFC_INAPP_BUNDLE_DIAMONDS_10/priceLabel: $0.99", screen);
		// The owned pineapple row shows Sold instead of a diamond price, while the unowned
		// crisscross row has no Sold.
		Assert.Contains(Items + "android_INAPP_UPGRADE_PINEAPPLE/Sold(Clone): Sold", screen);
		Assert.DoesNotContain(Items + "android_INAPP_UPGRADE_PINEAPPLE/dimeLabel", screen);
		Assert.DoesNotContain(Items + "android_INAPP_UPGRADE_CRISSCROSS/Sold", screen);

		Harness.Do("click Main/BankPanelManager/BankWindow(Clone)/Close");
		Harness.Do("wait 1");
		Assert.DoesNotContain("BankWindow", Harness.Screen());
	}

	[Fact]
	public void DiamondsForMoneyAnswerUnpaidAndAFeatureWithoutDiamondsIsRefused()
	{
		LogIn("bob");
		Click("Shop");
		Harness.Do("wait 1");

		// Nothing pays for the real-money bundle, so the balance stays 0 and no popup appears.
		Harness.Do("click " + Items + "android_OFC_INAPP_BUNDLE_DIAMONDS_10");
		Assert.Contains("Diamonds: 0", Harness.Screen());
		Assert.Null(Popup());

		// A diamond-priced feature first asks for confirmation; with a zero balance it is refused
		// and the bought flag stays false.
		Harness.Do("click " + Items + "android_INAPP_UPGRADE_CRISSCROSS");
		Assert.Equal(Text("POP_UP_TITLE_GAME_SHOP"), Popup().title.text);
		Assert.Equal("Would you like to buy android_INAPP_UPGRADE_CRISSCROSS for 100 diamonds?", Popup().label.text);
		Answer(1);
		Refused();
		Assert.False(Wrapper.Instance.BOUGHT.crisscross);
	}

	static void ClickDeck(EDeckType type)
	{
		// Finds the preview of the given deck type and clicks it through Click, so it still needs
		// a Collider on an object with that name.
		Click(Find(go => go.GetComponent<DeckPreview>() != null && go.GetComponent<DeckPreview>().DeckType == type).name);
	}

	[Fact]
	public void AnOwnedDeckIsChosenAndKeptForTheUserAndAnotherIsRefused()
	{
		LogIn("carol", "fourcolordesk");
		Click("Decks");
		string screen = Harness.Screen();
		// The owned deck is marked Owned, and other decks show their cost of 50.
		Assert.Matches("Grid/[^/]*/Purchased: Owned", screen);
		Assert.Matches("Grid/[^/]*/Coast/CoastText: 50", screen);

		ClickDeck(EDeckType.FourColorDeck);
		Harness.Do("click Main/HandlerDeckScreenControl/GOCamera/Change");
		Assert.Equal(EDeckType.FourColorDeck, HandlerDeckControl.Instance.CurrentDeck);
		// The choice is stored under the user name followed by "OFC_Settings_Deck", so each user
		// on the device keeps their own deck.
		Assert.Equal((int)EDeckType.FourColorDeck, PlayerPrefs.GetInt("carolOFC_Settings_Deck"));

		// After a restart, Online returns to the stored user without credentials, and the deck is
		// read back.
		Harness.Restart();
		Harness.Do("click Main/AISelectGameMode/Online");
		Harness.Do("wait 2");
		Assert.Equal(EDeckType.FourColorDeck, HandlerDeckControl.Instance.CurrentDeck);

		Click("Decks");
		Assert.Contains("GOCamera/SelectedName: " + HandlerDeckControl.Instance.GetCurrentDeckName(), Harness.Screen());
		// AllinDeck is not owned, so clicking it asks for confirmation and then fails for lack of
		// diamonds.
		ClickDeck(EDeckType.AllinDeck);
		Answer(1);
		Refused();
		Assert.False(Wrapper.Instance.BOUGHT.deckAllin);
	}

	[Fact]
	public void TheFeltColourIsPickedSavedAndReloadedPerUser()
	{
		LogIn("dave", "feltcolor");
		Click("FeltColour");
		// With feltcolor owned, no Unlock button is offered.
		Assert.DoesNotContain(Felt + "Unlock", Harness.Screen());
		Harness.Do("click " + Felt + "Grid/Purple");
		Harness.Do("click " + Felt + "Save");
		Color purple = new Color(0.3f, 0.1f, 0.4f);
		Assert.Equal(purple, T2D.Data.BK.ColorBackground);

		Harness.Restart();
		Harness.Do("click Main/AISelectGameMode/Online");
		Harness.Do("wait 2");
		Assert.Equal("dave", Wrapper.currentUser.Name);
		Assert.Equal(purple, T2D.Data.BK.ColorBackground);

		// Another user on this device keeps the default felt.
		Click("Logout");
		Harness.Do("wait 2");
		// erin registers on the same device after dave logs out and gets the default felt, not
		// dave's purple.
		Register("erin");
		Assert.Equal(HandlerFeltColor.Instance.DefaultColor, T2D.Data.BK.ColorBackground);
	}

	[Fact]
	public void PaidFeltColoursStayLocked()
	{
		LogIn("fred");
		Click("FeltColour");
		string screen = Harness.Screen();
		// Without the feature, the colour grid stays hidden and Unlock shows a cost of 50.
		Assert.DoesNotContain(Felt + "Grid/Purple", screen);
		Assert.Contains(Felt + "Unlock/Cost: 50", screen);
		Assert.Contains(Felt + "Default", screen);

		Harness.Do("click " + Felt + "Unlock");
		Answer(1);
		Refused();
		Assert.DoesNotContain(Felt + "Grid/Purple", Harness.Screen());
	}

	// Escape closes the felt colour, card decks, store and profile screens, one press each.
	[Fact]
	public void BackKeyClosesTheFeltDecksStoreAndProfileScreens()
	{
		LogIn("hana");
		// Each pair is the button that opens a screen and a path that exists only while that
		// screen is open.
		foreach (string[] screen in new[]
		{
			new[] { "FeltColour", Felt + "Title" },
			new[] { "Decks", "Main/HandlerDeckScreenControl/GOCamera/Title" },
			new[] { "Shop", "Main/BankPanelManager/BankWindow(Clone)/Title" },
		})
		{
			Click(screen[0]);
			Harness.Do("wait 1");
			Assert.Contains(screen[1], Harness.Screen());
			Harness.Do("key Escape");
			Harness.Do("wait 2");
			Assert.DoesNotContain(screen[1], Harness.Screen());
		}
		// The profile has two levels. The first Escape closes the standard-statistics view and
		// leaves the types list; the second closes that list.
		Harness.Do("click Main/GameViewManager/MyProfile");
		Harness.Do("click Main/Profile/Types/Standard");
		Assert.Contains("Main/UserProfileController/Back", Harness.Screen());
		Harness.Do("key Escape");
		Assert.DoesNotContain("Main/UserProfileController/Back", Harness.Screen());
		Assert.Contains("Main/Profile/Types/Back", Harness.Screen());
		Harness.Do("key Escape");
		Assert.DoesNotContain("Main/Profile/Types/Back", Harness.Screen());
	}

	[Fact]
	public void AnInterstitialIsCachedFromTheFourthNewOnlineGame()
	{
		LogIn("gina");
		string output = Output(() =>
		{
			// Five new-game clicks give five Kontagent open events. Only the fourth and fifth
			// cache an interstitial, hence 2, and the stored counter ends at 5.
			for (int i = 0; i < 5; i++)
				Harness.Do("click Main/GameViewManager/btnNewGame");
		});
		Assert.Equal(5, Count(output, "Kontagent: OPEN [] MAIN_WINDOW/CREATE_GAME"));
		Assert.Equal(2, Count(output, "Chartboost: cacheInterstitial Default"));
		Assert.Equal(5, PlayerPrefs.GetInt("AD.showAdCurrent"));
	}

	[Fact]
	public void InstallRegistrationPushTokenAndPauseAreReported()
	{
		// Starting the app alone reports the install, before any login.
		string start = Output(() => { Harness.Start(); Harness.Do("wait 1"); });
		Assert.Contains("trackIAInstall", start);
		Assert.Contains("Kontagent: INSTALL [] IA", start);

		string login = Output(() => Register("hank"));
		Assert.Contains("trackIARegistration", login);
		Assert.Contains("Kontagent: REGISTRATION [] IA", login);
		Assert.Contains("Login - (utf_string) ios_locale: en_US", login);
		// No push token is sent during registration, and 15 seconds later the push notification
		// component is disabled.
		Assert.DoesNotContain("PushToken", login);
		Harness.Do("wait 15");
		Assert.False(UnityEngine.Object.FindObjectOfType<OFC_PushNotifications>().enabled);

		// Pausing and resuming through EngineHost each report one Kontagent application event.
		Assert.Contains("Kontagent: SUSPENDED [] APPLICATION", Output(() => EngineHost.Pause(true)));
		Assert.Contains("Kontagent: RESUMED [] APPLICATION", Output(() => EngineHost.Pause(false)));
	}

	[Fact]
	public void FacebookIsNotAvailableSoNothingIsLinkedInvitedOrShared()
	{
		LogIn("iris");
		// Either name is accepted, so the same left-menu button is clicked whichever name it
		// carries.
		string connect = Output(() => Click("Facebook", "FacebookConnect"));
		Assert.Contains("Kontagent: CLICK [] LEFT_MENU/MAIN/FACEBOOK_CONNECT", connect);
		Assert.NotEqual(1, PlayerPrefs.GetInt("loggedWithFB"));
		Assert.Null(Popup());
		Assert.Equal("Connect", UnityEngine.Object.FindObjectOfType<LeftMenuButtons>().loginOrLogoutLabel.text);
		string screen = Harness.Screen();
		Assert.Contains("Main/FBFriendsReciever/PleaseLogin: Connect to Facebook to invite your friends", screen);
		Assert.DoesNotContain("Main/FBFriendsReciever/Invite", screen);

		// Share without a Facebook login asks the player to log in first.
		Click("Share");
		Assert.Equal(Text("POP_UP_TITLE_FB_LOGIN"), Popup().title.text);
		Assert.Equal(Text("POP_UP_TEXT_FB_LOGIN_USING"), Popup().label.text);
	}

	[Fact]
	public void FeatureSwitchesFollowTheCatalogueFlags()
	{
		LogIn("jack");
		// SW_FB_NATIVE_INVITES is off in the catalogue: invites go out as feed posts.
		Assert.False(FBFriendsReciever.Instance.nativeInvitesEnabled);
		// Both values stay null until their callbacks run. Assert.True and Assert.False fail on
		// null, so a missing answer fails the test.
		bool? v107 = null, kontagent = null;
		ManagerFeatures.CheckIfFeatureEnabled(MFN.BuildV1_07, b => v107 = b);
		ManagerFeatures.CheckKontagent(b => kontagent = b);
		Harness.Do("wait 1");
		Assert.True(v107);
		Assert.False(kontagent);
	}

	// Opponent statistics already owned: the server refuses a second purchase with its code, and
	// the popup gives that code's text.
	[Fact]
	public void BuyingOwnedStatisticsAgainSaysTheQuantityIsExceeded()
	{
		LogIn("kate", "oppstat");
		// A balance of 500 rules out lack of funds as the reason for the refusal.
		Startup.Server.SetBalance("kate", 500);
		// What the buy button on a buddy's statistics page calls.
		UserProfileController.Instance.GetComponentInChildren<UserProfileBuyInfo>(true).buyPlayerStatistic();
		Harness.Do("wait 1");
		Answer(0);
		// The popup now carries the text for the server's quantity-exceeded code instead of the
		// funds message.
		Assert.Equal(Text("PURCHASE_QTY_EXCEED"), Popup().label.text);
	}

	// The store's currency code becomes the sign the price labels show; a store's price text is
	// read with its fraction, or as whole thousands where a currency has no fraction.
	[Fact]
	public void PoundsShowThePoundSignAndPricesKeepTheirThousands()
	{
		Harness.Start();
		// Each call overwrites the stored symbol, so the second call replaces £ with $.
		CurrencyWrapper.SetCurencySymbol("GBP");
		Assert.Equal("£", PlayerPrefs.GetString("currencySymbol"));
		CurrencyWrapper.SetCurencySymbol("USD");
		Assert.Equal("$", PlayerPrefs.GetString("currencySymbol"));

		Assert.Equal(1200f, new RawItem("Diamonds", "¥1,200", "android_OFC_INAPP_BUNDLE_DIAMONDS_10", "JPY").itemPrice);
		// In the euro text, the dot groups thousands and the comma starts the fraction, so
		// "1.234,50 €" reads as 1234.5.
		Assert.Equal(1234.5f, new RawItem("Diamonds", "1.234,50 €", "android_OFC_INAPP_BUNDLE_DIAMONDS_10", "EUR").itemPrice);
	}

	// From the third login on (then every fifth) a player without premium is offered it after ten
	// seconds; the offer's Yes goes to the platform store, which answers unpaid.
	[Fact]
	public void PremiumIsOfferedAtTheThirdLoginUnlessOwned()
	{
		// LogIn counts as the first login. The first LogInAgain is the second and brings no offer;
		// the next is the third.
		LogIn("lena");
		LogInAgain("lena");
		Harness.Do("wait 10");
		Assert.Null(Popup());
		LogInAgain("lena");
		Assert.Equal(3, PlayerPrefs.GetInt("logincountlena"));
		Harness.Do("wait 10");
		Assert.Equal(Text("POP_UP_TEXT_UPGRADE_PREMIUM_VS"), Popup().label.text);
		// Yes brings no revenue event, no premium, no pending permission request and no popup left
		// open.
		string yes = Output(() => Answer(0));
		Assert.DoesNotContain("Kontagent: revenue", yes);
		Assert.False(Wrapper.Instance.BOUGHT.premium);
		Assert.False(LoginScreen.Instance.bIsPermissionAsking);
		Assert.Null(Popup());

		// Premium is granted and the count set to 4 before the next login, so that login counts as
		// the fifth, and owned premium keeps the offer away.
		Startup.Server.GrantFeature("lena", "premium");
		PlayerPrefs.SetInt("logincountlena", 4);
		LogInAgain("lena");
		Harness.Do("wait 10");
		Assert.Null(Popup());
	}

	// The ad service never caches an ad here; when one is cached, it is shown only without premium.
	[Fact]
	public void ACachedInterstitialIsShownOnlyWithoutPremium()
	{
		Func<string> adCached = () => Output(() =>
		{
			// Reads the static non-public didCacheInterstitial delegate by reflection and invokes
			// it with the Default location, as if an ad had been cached.
			Action<ChartboostSDK.CBLocation> cached = (Action<ChartboostSDK.CBLocation>)typeof(ChartboostSDK.Chartboost)
				.GetField("didCacheInterstitial", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
			cached(ChartboostSDK.CBLocation.Default);
			Harness.Do("wait 1");
		});
		LogIn("mona");
		Assert.Contains("Chartboost: showInterstitial Default", adCached());
		// LogIn starts the app again, so nina's check runs in a fresh session with premium.
		LogIn("nina", "premium");
		Assert.DoesNotContain("showInterstitial", adCached());
	}

	// user.lnkfb links a Facebook token to one account only.
	[Fact]
	public void AFacebookTokenLinksToOneAccount()
	{
		LogIn("olga");
		bool? linked = null;
		// linked becomes true only when the call succeeds and the result is true; it stays null if
		// no answer arrives.
		WrapperManager.Instance.BUDDY_MANAGER.UserLinkFB("token-1", (e, res) => linked = e.IsSuccess && res);
		Harness.Do("wait 1");
		Assert.True(linked);

		Click("Logout");
		Harness.Do("wait 2");
		Register("pia");
		ErrorWrapper refused = null;
		WrapperManager.Instance.BUDDY_MANAGER.UserLinkFB("token-1", (e, res) => refused = e);
		Harness.Do("wait 1");
		// If no answer arrives, refused stays null and reading ERROR_CODE throws, which fails the
		// test.
		Assert.Equal(ErrorWrapper.ErrCode.FB_ALREADY_BINDED, refused.ERROR_CODE);
	}

	// Signed in to Facebook, the friend list is asked for; the answer "not available" lists nobody.
	[Fact]
	public void WithoutAGraphAnswerNoFriendIsListed()
	{
		LogIn("rosa");
		try
		{
			// The Facebook login flag is set directly. The finally block logs out, so the static
			// state does not carry into other tests.
			FB.IsLoggedIn = true;
			Harness.Do("wait 1");
			string screen = Harness.Screen();
			Assert.DoesNotContain("PleaseLogin", screen);
			Assert.DoesNotContain("FBFriendsReciever/Loading", screen);
			Assert.Contains("Main/FBFriendsReciever/Invite", screen);
			Assert.DoesNotContain("RMFBItem", screen);
			Harness.Do("click Main/FBFriendsReciever/Invite");
			// After the invite, input is not left locked.
			Assert.False(FBFriendsReciever.inputLocked);

			// Sharing closes the opened left menu, then takes the picture and shows its preview.
			Harness.Do("click Main/TopBar/MenuButton");
			Assert.Contains("Kontagent: CLICK [] LEFT_MENU/MAIN/SCREENSHOT", Output(() => Click("Share")));
			Harness.Do("wait 2");
			Assert.Contains("Main/ScreenshotMaker/Preview/Post", Harness.Screen());
			// The graph refuses the upload, so no success is claimed.
			Harness.Do("click Main/ScreenshotMaker/Preview/Post");
			Harness.Do("wait 1");
			Assert.Null(Popup());
		}
		finally
		{
			FB.Logout();
		}
	}
}

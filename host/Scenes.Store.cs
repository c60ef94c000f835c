using System.Collections.Generic;
using UnityEngine;

// The store, the deck screen, the felt colour picker, ads, install tracking, push tokens and
// Facebook: the parts of the main scene these jobs read. Objects other areas may also build (the
// left menu, the buddies object, the install tracker) are added only when not there yet.
public static partial class Scenes
{
	static partial void StoreScene(GameObject root)
	{
		foreach (System.Type type in new[] { typeof(ManagerVersion), typeof(ManagerFeatures), typeof(NGUI_OnHover_Workaround) })
			StoreEnsure(root, type);
		LeftMenuButtons menu = StoreLeftMenu(root);
		StoreWindow(root);
		if (Get<UserProfileBuyInfo>(root) == null)
		{
			UserProfileController profile = Get<UserProfileController>(root);
			UserProfileBuyInfo buy = StoreChild(profile.gameObject, "BuyInfo").AddComponent<UserProfileBuyInfo>();
			buy.userProfileController = profile;
			Button(buy.gameObject, "BuyStatistics", "Buy opponent statistics", buy, "buyPlayerStatistic");
		}
		StoreDeckScreen(root, menu);
		StoreFeltScreen(root, menu);
		StoreTracking(root);
		StoreFacebook(root, menu);
	}

	static Component StoreEnsure(GameObject root, System.Type type)
	{
		Component[] found = root.GetComponentsInChildren(type, true);
		return found.Length > 0 ? found[0] : Add(root, type);
	}

	static GameObject StoreChild(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	static TextMesh StoreText(GameObject parent, string name, string text)
	{
		TextMesh mesh = StoreChild(parent, name).AddComponent<TextMesh>();
		mesh.text = text;
		return mesh;
	}

	static LeftMenuButtons StoreLeftMenu(GameObject root)
	{
		LeftMenuButtons menu = (LeftMenuButtons)StoreEnsure(root, typeof(LeftMenuButtons));
		Button(menu.gameObject, "Shop", "Shop", menu, "ButtonShop");
		if (menu.transform.Find("Share") == null)
			Button(menu.gameObject, "Share", "Share a screenshot", menu, "ButtonShare");
		return menu;
	}

	// BankPanelManager's window prefab, the item button prefab, and the icons it hands them.
	static void StoreWindow(GameObject root)
	{
		BankPanelManager bank = Get<BankPanelManager>(root);
		bank.bankWindowParent = bank.gameObject;

		GameObject item = new GameObject("BankItem");
		item.AddComponent<BoxCollider>();
		item.AddComponent<AlphaFaderNG>();
		item.AddComponent<UIDragPanelContents>();
		Bank_PurchaseButton purchase = item.AddComponent<Bank_PurchaseButton>();
		item.AddComponent<UIButtonEvent>().onClick.Add(new EventDelegate(purchase, "Work"));
		StoreText(item, "titleLabel", "");
		purchase.moneyPriceGObject = StoreText(item, "priceLabel", "").gameObject;
		purchase.diamondPriceGObject = StoreText(item, "dimeLabel", "").gameObject;
		purchase.extraTextA = StoreText(item, "extraTextA", "");
		purchase.extraTextB = StoreText(item, "extraTextB", "");
		purchase.ADGO = StoreChild(item, "AD");
		purchase.ADText = StoreText(purchase.ADGO, "ADText", "");
		purchase.ADSprite = purchase.ADGO.AddComponent<SpriteRenderer>();
		purchase.ADGO.SetActive(false);

		GameObject window = new GameObject("BankWindow");
		window.AddComponent<AlphaFaderNG>();
		BankPanelWindow panel = window.AddComponent<BankPanelWindow>();
		StoreText(window, "Title", "Store");
		StoreText(window, "DiamondsTitle", "Diamonds:");
		panel.totalDiamondsLabel = StoreText(window, "Diamonds", "");
		panel.loadingLabel = StoreText(window, "Loading", "Loading...").gameObject;
		panel.buttonParent = StoreChild(window, "Items");
		panel.buttonParent.AddComponent<UIGrid>().maxPerLine = 4;
		panel.buttonParent.AddComponent<UIDraggablePanel>();
		panel.buttonPrefab = EngineHost.MakePrefab(item);
		Button(window, "Close", "Close", panel, "close");
		bank.bankWindowPrefab = EngineHost.MakePrefab(window);

		// Icons: a blank picture per product (the art is not here); the sold badge says so.
		foreach (string field in new[] { "pic10Dimes", "pic50Dimes", "pic200Dimes", "pic500Dimes", "pic2000Dimes", "pic10000Dimes",
			"picPineallpe", "picNoAds", "picCrissCross", "pic4ColDesc", "picPlayerStat", "picFanLand", "picFeltColor", "picAllinDeck", "pic34Handed" })
		{
			GameObject icon = new GameObject(field);
			icon.AddComponent<SpriteRenderer>();
			icon.AddComponent<SpriteSwitch>();
			Set(bank, field, EngineHost.MakePrefab(icon));
		}
		GameObject sold = new GameObject("Sold");
		sold.AddComponent<TextMesh>().text = "Sold";
		bank.picSold = EngineHost.MakePrefab(sold);
	}

	// The deck screen, listing whatever decks HandlerDeckControl holds.
	static void StoreDeckScreen(GameObject root, LeftMenuButtons menu)
	{
		HandlerDeckScreenControl screen = Get<HandlerDeckScreenControl>(root);
		GameObject preview = new GameObject("DeckPreview");
		preview.AddComponent<BoxCollider>();
		DeckPreview dp = preview.AddComponent<DeckPreview>();
		Set(dp, "Title", StoreText(preview, "Title", ""));
		Set(dp, "SmallTitle", StoreText(preview, "SmallTitle", ""));
		Set(dp, "Icon", StoreChild(preview, "Icon").AddComponent<SpriteRenderer>());
		Set(dp, "Bk", preview.AddComponent<SpriteRenderer>());
		Set(dp, "Selected", StoreText(preview, "Selected", "Selected").gameObject);
		Set(dp, "Purchased", StoreText(preview, "Purchased", "Owned").gameObject);
		GameObject coast = StoreChild(preview, "Coast");
		Set(dp, "Coast", coast);
		Set(dp, "CoastText", StoreText(coast, "CoastText", ""));
		StoreText(coast, "Diamonds", "diamonds");
		screen.Preview = EngineHost.MakePrefab(preview);

		GameObject show = StoreChild(screen.gameObject, "GOCamera");
		screen.GOCamera = show;
		screen.GOScreen = show;
		StoreText(show, "Title", "Card decks");
		screen.SelectedName = StoreText(show, "SelectedName", "");
		screen.ToCenterDrag = StoreChild(show, "ToCenterDrag");
		screen.ToCenterPanel = screen.ToCenterDrag.AddComponent<UIPanel>();
		screen.Grid = StoreChild(screen.ToCenterDrag, "Grid").AddComponent<UIGrid>();
		Button(show, "Change", "Use this deck", screen, "ChangeDeckScreen");
		Button(show, "Back", "Back", screen, "HideScreen");
		show.SetActive(false);
		Button(menu.gameObject, "Decks", "Card decks", screen, "ShowScreen");
	}

	// The felt colour picker: the free default colour, the paid swatches, and the unlock button.
	static void StoreFeltScreen(GameObject root, LeftMenuButtons menu)
	{
		HandlerFeltColor felt = Get<HandlerFeltColor>(root);
		felt.ColorForWatch = new List<Color> { new Color(0.45f, 0.05f, 0.05f), new Color(0.1f, 0.1f, 0.1f),
			new Color(0.3f, 0.1f, 0.4f), new Color(0.5f, 0.3f, 0.1f) };
		string[] names = { "Red", "Black", "Purple", "Brown" };

		GameObject show = StoreChild(felt.gameObject, "GOCamera");
		felt.GOCamera = show;
		StoreText(show, "Title", "Felt colour");
		GameObject byDefault = StoreChild(show, "Default");
		byDefault.AddComponent<BoxCollider>();
		felt.ShowDefaultColor = byDefault.AddComponent<SpriteRenderer>();
		FeltColorElement defaultElement = byDefault.AddComponent<FeltColorElement>();
		defaultElement.SpriteForColor = felt.ShowDefaultColor;
		byDefault.AddComponent<UIButtonEvent>().onClick.Add(new EventDelegate(defaultElement, "Select"));
		StoreText(byDefault, "Label", "Default");

		felt.Grid = StoreChild(show, "Grid").AddComponent<UIGrid>();
		felt.Elements = new List<FeltColorElement>();
		for (int i = 0; i < felt.ColorForWatch.Count; i++)
		{
			GameObject swatch = StoreChild(felt.Grid.gameObject, names[i]);
			swatch.AddComponent<BoxCollider>();
			FeltColorElement element = swatch.AddComponent<FeltColorElement>();
			element.SpriteForColor = swatch.AddComponent<SpriteRenderer>();
			element.SpriteForColor.color = felt.ColorForWatch[i];
			swatch.AddComponent<UIButtonEvent>().onClick.Add(new EventDelegate(element, "Select"));
			StoreText(swatch, "Label", names[i]);
			felt.Elements.Add(element);
		}

		felt.PurchaseItem = StoreChild(show, "Unlock");
		felt.PurchaseItem.AddComponent<BoxCollider>();
		felt.PurchaseItem.AddComponent<UIButtonEvent>().onClick.Add(new EventDelegate(felt, "FeltBunkingCheck"));
		StoreText(felt.PurchaseItem, "Label", "Unlock all colours, diamonds:");
		felt.CoastLabel = StoreText(felt.PurchaseItem, "Cost", felt.Cost.ToString());

		felt.SettingsVie = StoreChild(show, "SettingsView").AddComponent<SpriteRenderer>();
		Button(show, "Save", "Save", felt, "SaveFeltColor");
		Button(show, "Cancel", "Cancel", felt, "Cancel");
		show.SetActive(false);
		Button(menu.gameObject, "FeltColour", "Felt colour", felt, "Show");
	}

	// Install and registration tracking, the push token, the analytics pause events, and the new
	// game button, where an online game caches an interstitial.
	static void StoreTracking(GameObject root)
	{
		GameViewManager lobby = Get<GameViewManager>(root);
		if (lobby.btnNewGame == null)
		{
			lobby.btnNewGame = StoreChild(lobby.gameObject, "btnNewGame").AddComponent<ButtonCombined>();
			GameObject click = Button(lobby.btnNewGame.gameObject, "ItemCollider", "New game", lobby, "OnNewGame");
			Set(lobby.btnNewGame, "ItemCollider", click.GetComponent<BoxCollider>());
		}

		IADemo ia = (IADemo)StoreEnsure(root, typeof(IADemo));
		ia.trackingLink = "http://" + Startup.ServerAddress + "/";
		if (ia.IAData.Count == 0)
			foreach (EIAPlatform platform in new[] { EIAPlatform.iOS, EIAPlatform.Android })
				ia.IAData.Add(new IADATA { Name = platform.ToString(), Data = new CIADATA() });
		Add(root, typeof(IAWrapper));
		Add(root, typeof(OFC_PushNotifications));
		Add(root, typeof(OFC.Logic.ApplicationPause));
	}

	// Facebook: the connect button of the left menu, the buddies object that links the account, and
	// the list of friends to invite.
	static void StoreFacebook(GameObject root, LeftMenuButtons menu)
	{
		if (menu.loginOrLogoutLabel == null)
		{
			GameObject connect = StoreChild(menu.gameObject, "Facebook");
			connect.AddComponent<BoxCollider>();
			connect.AddComponent<UIButtonEvent>().onClick.Add(new EventDelegate(menu, "ButtonFacebookLoginOrLogout"));
			menu.loginOrLogoutLabel = StoreText(connect, "Label", "");
		}
		if (Get<BuddiesMenuSetup>(root) == null)
			StoreChild(root, "BuddiesSetup").AddComponent<BuddiesMenuSetup>();
		menu.buddiesSetup = Get<BuddiesMenuSetup>(root).gameObject;

		// The screenshot to share: its preview, a message, and the post and cancel buttons.
		ScreenshotMaker shot = (ScreenshotMaker)StoreEnsure(root, typeof(ScreenshotMaker));
		if (shot.previewCamera == null)
		{
			shot.previewCamera = StoreChild(shot.gameObject, "Preview");
			shot.previewBackObject = StoreChild(shot.previewCamera, "Back");
			shot.previewObject = StoreChild(shot.previewCamera, "Picture");
			shot.postText = StoreChild(shot.previewCamera, "Message").AddComponent<UIInput>();
			shot.postText.gameObject.AddComponent<BoxCollider>();
			Button(shot.previewCamera, "Post", "Post", shot, "PostScreenshot");
			Button(shot.previewCamera, "Cancel", "Cancel", shot, "CancelScreenshot");
			shot.previewCamera.SetActive(false);
		}

		FBFriendsReciever friends = (FBFriendsReciever)StoreEnsure(root, typeof(FBFriendsReciever));
		friends.pleaseLogin = StoreText(friends.gameObject, "PleaseLogin", "Connect to Facebook to invite your friends").gameObject;
		friends.loading = StoreText(friends.gameObject, "Loading", "Loading...").gameObject;
		friends.inviteFBFriend = Button(friends.gameObject, "Invite", "Invite", friends, "UIAddToBuddies");
		friends.grid = StoreChild(friends.gameObject, "Grid").AddComponent<UIGrid>();

		GameObject row = new GameObject("RMFBItem");
		row.AddComponent<BoxCollider>();
		RMFBItem item = row.AddComponent<RMFBItem>();
		item.nativeLabel = row.AddComponent<TextMesh>();
		item.toggle = StoreText(row, "Chosen", "invite").gameObject;
		row.AddComponent<UIButtonEvent>().onClick.Add(new EventDelegate(item, "ChangeToggle"));
		friends.fbFriendPrebab = EngineHost.MakePrefab(row);

		GameObject letter = new GameObject("FBNavigateLabel");
		letter.AddComponent<BoxCollider>();
		FBNavigateLabel navigate = letter.AddComponent<FBNavigateLabel>();
		Set(navigate, "_label", letter.AddComponent<TextMesh>());
		letter.AddComponent<UIButtonEvent>().onClick.Add(new EventDelegate(navigate, "UIOnClick"));
		Set(friends, "_fbNavigateLabelPrefab", EngineHost.MakePrefab(letter));
	}
}

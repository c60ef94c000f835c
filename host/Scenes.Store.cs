/*
 * Builds the store's part of the main scene. StoreScene first fetches the shared managers and then
 * the left menu, and hands that menu to the deck, felt and Facebook steps, which each add their
 * own button to it. StoreLeftMenu must therefore run before them. Each step takes a component
 * already on the scene root and fills its serialized fields with child objects it creates. Rows
 * and items that components spawn later are built as plain objects and turned into prefabs through
 * EngineHost.MakePrefab. Screens are switched off once built, and AndroidButtonBack is given the
 * bank panel, deck screen and felt screen objects.
 */
using System.Collections.Generic;
using UnityEngine;

// The store, the deck screen, the felt colour picker, ads, install tracking, push tokens and
// Facebook: the parts of the main scene these jobs read. Objects other areas may also build (the
// left menu, the buddies object, the install tracker) are added only when not there yet.
public static partial class Scenes
{
	static partial void StoreScene(GameObject root)
	{
		// These three managers also come through Shared; its result is not needed here, so it is
		// ignored.
		foreach (System.Type type in new[] { typeof(ManagerVersion), typeof(ManagerFeatures), typeof(NGUI_OnHover_Workaround) })
			Shared(root, type);
		// The menu is built first and returned because StoreDeckScreen, StoreFeltScreen and
		// StoreFacebook all add buttons to it.
		LeftMenuButtons menu = StoreLeftMenu(root);
		StoreWindow(root);
		StoreDeckScreen(root, menu);
		StoreFeltScreen(root, menu);
		StoreTracking(root);
		StoreFacebook(root, menu);
	}

	static LeftMenuButtons StoreLeftMenu(GameObject root)
	{
		LeftMenuButtons menu = (LeftMenuButtons)Shared(root, typeof(LeftMenuButtons));
		// The label text and the Localize call use the same key. The click target ButtonShop is
		// passed as a string, so renaming that method on LeftMenuButtons is not caught by the
		// compiler.
		Localize(Button(menu.gameObject, "Shop", "POP_UP_TITLE_GAME_SHOP", menu, "ButtonShop"), "POP_UP_TITLE_GAME_SHOP");
		return menu;
	}

	// BankPanelManager's window prefab, the item button prefab, and the icons it hands them.
	static void StoreWindow(GameObject root)
	{
		BankPanelManager bank = Get<BankPanelManager>(root);
		// In this one assignment chain, the window parent and the back button's bankPanel both end
		// up as the bank manager's own object.
		bank.bankWindowParent = Get<AndroidButtonBack>(root).bankPanel = bank.gameObject;

		// The item is finished first because the window's buttonPrefab, set further down, is made
		// from it.
		GameObject item = new GameObject("BankItem");
		item.AddComponent<BoxCollider>();
		item.AddComponent<AlphaFaderNG>();
		item.AddComponent<UIDragPanelContents>();
		Bank_PurchaseButton purchase = item.AddComponent<Bank_PurchaseButton>();
		// NGUI's EventDelegate finds Work on Bank_PurchaseButton by name when the item is clicked.
		item.AddComponent<UIButtonEvent>().onClick.Add(new EventDelegate(purchase, "Work"));
		TextChild(item, "titleLabel", "");
		purchase.moneyPriceGObject = TextChild(item, "priceLabel", "").gameObject;
		purchase.diamondPriceGObject = TextChild(item, "dimeLabel", "").gameObject;
		purchase.extraTextA = TextChild(item, "extraTextA", "");
		purchase.extraTextB = TextChild(item, "extraTextB", "");
		// The AD child gets its own text and sprite and is then switched off, so each item starts
		// with the ad part hidden.
		purchase.ADGO = Child(item, "AD");
		purchase.ADText = TextChild(purchase.ADGO, "ADText", "");
		purchase.ADSprite = purchase.ADGO.AddComponent<SpriteRenderer>();
		purchase.ADGO.SetActive(false);

		GameObject window = new GameObject("BankWindow");
		window.AddComponent<AlphaFaderNG>();
		BankPanelWindow panel = window.AddComponent<BankPanelWindow>();
		// Text is used for labels that show a key. BankPanelWindow keeps the title's
		// MaskLocalization component rather than its text.
		panel.titleBank = Text(window, "Title", "STORE_TITLE").GetComponent<MaskLocalization>();
		Text(window, "DiamondsTitle", "STORE_DIAMONDS");
		panel.totalDiamondsLabel = TextChild(window, "Diamonds", "");
		panel.loadingLabel = Text(window, "Loading", "STORE_LOADING").gameObject;
		panel.buttonParent = Child(window, "Items");
		// Items are laid out four to a line in a draggable grid; ten items, for example, fill
		// lines of 4, 4 and 2.
		panel.buttonParent.AddComponent<UIGrid>().maxPerLine = 4;
		panel.buttonParent.AddComponent<UIDraggablePanel>();
		// MakePrefab is given the finished item, so every field wired above is part of each
		// spawned button.
		panel.buttonPrefab = EngineHost.MakePrefab(item);
		Localize(Button(window, "Close", "SETTINGS_CLOSE", panel, "close"), "SETTINGS_CLOSE");
		bank.bankWindowPrefab = Template(root, window);

		// Icons: a blank picture per product (the art is not here); the sold badge says so.
		foreach (string field in new[] { "pic10Dimes", "pic50Dimes", "pic200Dimes", "pic500Dimes", "pic2000Dimes", "pic10000Dimes",
			"picPineallpe", "picNoAds", "picCrissCross", "pic4ColDesc", "picPlayerStat", "picFanLand", "picFeltColor", "picAllinDeck", "pic34Handed" })
		{
			GameObject icon = new GameObject(field);
			icon.AddComponent<SpriteRenderer>();
			icon.AddComponent<SpriteSwitch>();
			// Set is given the field by name, so each string must match a BankPanelManager field
			// exactly. A fresh object per name keeps the fifteen icons from sharing one prefab.
			Set(bank, field, EngineHost.MakePrefab(icon));
		}
		GameObject sold = new GameObject("Sold");
		sold.AddComponent<TextMesh>().text = "Sold";
		// The badge is a TextMesh reading Sold, made into its own prefab for picSold.
		bank.picSold = EngineHost.MakePrefab(sold);
	}

	// The deck screen, listing whatever decks HandlerDeckControl holds.
	static void StoreDeckScreen(GameObject root, LeftMenuButtons menu)
	{
		HandlerDeckScreenControl screen = Get<HandlerDeckScreenControl>(root);
		// The preview is the prefab for each deck tile. Its parts are handed to DeckPreview with
		// Set, using the field names as they stand on DeckPreview.
		GameObject preview = new GameObject("DeckPreview");
		preview.AddComponent<BoxCollider>();
		DeckPreview dp = preview.AddComponent<DeckPreview>();
		Set(dp, "Title", TextChild(preview, "Title", ""));
		Set(dp, "SmallTitle", TextChild(preview, "SmallTitle", ""));
		Set(dp, "Icon", Child(preview, "Icon").AddComponent<SpriteRenderer>());
		Set(dp, "Bk", preview.AddComponent<SpriteRenderer>());
		// Selected and Purchased are stored as GameObjects rather than as text.
		Set(dp, "Selected", TextChild(preview, "Selected", "Selected").gameObject);
		Set(dp, "Purchased", TextChild(preview, "Purchased", "Owned").gameObject);
		// The Coast object groups the price text and a fixed diamonds caption under one parent,
		// which is stored on DeckPreview.
		GameObject coast = Child(preview, "Coast");
		Set(dp, "Coast", coast);
		Set(dp, "CoastText", TextChild(coast, "CoastText", ""));
		TextChild(coast, "Diamonds", "diamonds");
		screen.Preview = EngineHost.MakePrefab(preview);

		// One child serves as GOCamera, GOScreen and the back button's selectDeck, so all three
		// refer to the same object.
		GameObject show = Child(screen.gameObject, "GOCamera");
		screen.GOCamera = Get<AndroidButtonBack>(root).selectDeck = show;
		screen.GOScreen = show;
		TextChild(show, "Title", "Card decks");
		screen.SelectedName = TextChild(show, "SelectedName", "");
		screen.ToCenterDrag = Child(show, "ToCenterDrag");
		// The drag object carries the UIPanel and the grid is its child, so the deck tiles are
		// laid out inside that panel.
		screen.ToCenterPanel = screen.ToCenterDrag.AddComponent<UIPanel>();
		screen.Grid = Child(screen.ToCenterDrag, "Grid").AddComponent<UIGrid>();
		Button(show, "Change", "Use this deck", screen, "ChangeDeckScreen");
		Button(show, "Back", "Back", screen, "HideScreen");
		// The screen is built visible and then hidden. The Decks button added to the left menu
		// calls ShowScreen, and Back calls HideScreen.
		show.SetActive(false);
		Localize(Button(menu.gameObject, "Decks", "MENU_DECKS", screen, "ShowScreen"), "MENU_DECKS");
	}

	// The felt colour picker: the free default colour, the paid swatches, and the unlock button.
	static void StoreFeltScreen(GameObject root, LeftMenuButtons menu)
	{
		HandlerFeltColor felt = Get<HandlerFeltColor>(root);
		// These are the four paid colours; the names array below pairs with them by index.
		felt.ColorForWatch = new List<Color> { new Color(0.45f, 0.05f, 0.05f), new Color(0.1f, 0.1f, 0.1f),
			new Color(0.3f, 0.1f, 0.4f), new Color(0.5f, 0.3f, 0.1f) };
		string[] names = { "Red", "Black", "Purple", "Brown" };

		GameObject show = Child(felt.gameObject, "GOCamera");
		felt.GOCamera = Get<AndroidButtonBack>(root).feltColor = show;
		TextChild(show, "Title", "Felt colour");
		GameObject byDefault = Child(show, "Default");
		byDefault.AddComponent<BoxCollider>();
		felt.ShowDefaultColor = byDefault.AddComponent<SpriteRenderer>();
		// The default element shares the SpriteRenderer kept as ShowDefaultColor; no colour is set
		// on it here.
		FeltColorElement defaultElement = byDefault.AddComponent<FeltColorElement>();
		defaultElement.SpriteForColor = felt.ShowDefaultColor;
		byDefault.AddComponent<UIButtonEvent>().onClick.Add(new EventDelegate(defaultElement, "Select"));
		TextChild(byDefault, "Label", "Default");

		felt.Grid = Child(show, "Grid").AddComponent<UIGrid>();
		felt.Elements = new List<FeltColorElement>();
		// The loop runs over ColorForWatch.Count but reads names[i], so a fifth colour without a
		// fifth name would throw IndexOutOfRangeException. For example, i = 2 makes the Purple
		// swatch, tinted (0.3, 0.1, 0.4).
		for (int i = 0; i < felt.ColorForWatch.Count; i++)
		{
			GameObject swatch = Child(felt.Grid.gameObject, names[i]);
			swatch.AddComponent<BoxCollider>();
			FeltColorElement element = swatch.AddComponent<FeltColorElement>();
			element.SpriteForColor = swatch.AddComponent<SpriteRenderer>();
			element.SpriteForColor.color = felt.ColorForWatch[i];
			swatch.AddComponent<UIButtonEvent>().onClick.Add(new EventDelegate(element, "Select"));
			TextChild(swatch, "Label", names[i]);
			felt.Elements.Add(element);
		}

		felt.PurchaseItem = Child(show, "Unlock");
		felt.PurchaseItem.AddComponent<BoxCollider>();
		// Tapping the Unlock object calls FeltBunkingCheck on HandlerFeltColor.
		felt.PurchaseItem.AddComponent<UIButtonEvent>().onClick.Add(new EventDelegate(felt, "FeltBunkingCheck"));
		TextChild(felt.PurchaseItem, "Label", "Unlock all colours, diamonds:");
		// The cost text is read from felt.Cost once, when this runs, and shows whatever Cost holds
		// at that moment.
		felt.CoastLabel = TextChild(felt.PurchaseItem, "Cost", felt.Cost.ToString());

		felt.SettingsVie = Child(show, "SettingsView").AddComponent<SpriteRenderer>();
		Button(show, "Save", "Save", felt, "SaveFeltColor");
		Button(show, "Cancel", "Cancel", felt, "Cancel");
		// The screen stays hidden until the MENU_FELT_COLOUR button calls Show. Save and Cancel
		// call SaveFeltColor and Cancel.
		show.SetActive(false);
		Localize(Button(menu.gameObject, "FeltColour", "MENU_FELT_COLOUR", felt, "Show"), "MENU_FELT_COLOUR");
	}

	// Install and registration tracking (the tracker itself is the account part's), the push token
	// and the analytics pause events.
	static void StoreTracking(GameObject root)
	{
		// These three go on the root through Add, not Shared.
		Add(root, typeof(IAWrapper));
		Add(root, typeof(OFC_PushNotifications));
		Add(root, typeof(OFC.Logic.ApplicationPause));
	}

	// Facebook: the buddies object that links the account for the left menu's connect button, the
	// screenshot to share, and the list of friends to invite.
	static void StoreFacebook(GameObject root, LeftMenuButtons menu)
	{
		// buddiesSetup takes the BuddiesMenuSetup component's GameObject, not the component
		// itself.
		menu.buddiesSetup = Get<BuddiesMenuSetup>(root).gameObject;

		// The screenshot to share: its preview, a message, and the post and cancel buttons.
		ScreenshotMaker shot = (ScreenshotMaker)Shared(root, typeof(ScreenshotMaker));
		// ScreenshotMaker comes through Shared, so its preview may already exist; the null check
		// keeps the preview children from being added a second time.
		if (shot.previewCamera == null)
		{
			shot.previewCamera = Child(shot.gameObject, "Preview");
			shot.previewBackObject = Child(shot.previewCamera, "Back");
			shot.previewObject = Child(shot.previewCamera, "Picture");
			// The message field is a UIInput with its own collider, since NGUI widgets receive
			// clicks through a collider.
			shot.postText = Child(shot.previewCamera, "Message").AddComponent<UIInput>();
			shot.postText.gameObject.AddComponent<BoxCollider>();
			Button(shot.previewCamera, "Post", "Post", shot, "PostScreenshot");
			Button(shot.previewCamera, "Cancel", "Cancel", shot, "CancelScreenshot");
			shot.previewCamera.SetActive(false);
		}

		FBFriendsReciever friends = (FBFriendsReciever)Shared(root, typeof(FBFriendsReciever));
		// Unlike the screenshot part, the friends list has no guard, so its fields are set to the
		// objects created here whenever this runs.
		friends.pleaseLogin = Text(friends.gameObject, "PleaseLogin", "FB_PLEASE_LOGIN").gameObject;
		friends.loading = TextChild(friends.gameObject, "Loading", "Loading...").gameObject;
		friends.inviteFBFriend = Button(friends.gameObject, "Invite", "Invite", friends, "UIAddToBuddies");
		friends.grid = Child(friends.gameObject, "Grid").AddComponent<UIGrid>();

		// Each friend row shows its name through a TextMesh on the row itself, plus a Chosen
		// marker reading invite. A click calls ChangeToggle on RMFBItem.
		GameObject row = new GameObject("RMFBItem");
		row.AddComponent<BoxCollider>();
		RMFBItem item = row.AddComponent<RMFBItem>();
		item.nativeLabel = row.AddComponent<TextMesh>();
		item.toggle = TextChild(row, "Chosen", "invite").gameObject;
		row.AddComponent<UIButtonEvent>().onClick.Add(new EventDelegate(item, "ChangeToggle"));
		friends.fbFriendPrebab = EngineHost.MakePrefab(row);

		GameObject letter = new GameObject("FBNavigateLabel");
		letter.AddComponent<BoxCollider>();
		FBNavigateLabel navigate = letter.AddComponent<FBNavigateLabel>();
		Set(navigate, "_label", letter.AddComponent<TextMesh>());
		letter.AddComponent<UIButtonEvent>().onClick.Add(new EventDelegate(navigate, "UIOnClick"));
		// Both _fbNavigateLabelPrefab and _label are given to Set by name as they stand.
		Set(friends, "_fbNavigateLabelPrefab", EngineHost.MakePrefab(letter));
	}
}

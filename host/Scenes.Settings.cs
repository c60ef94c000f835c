/*
 * Builds the settings area of the main scene onto a given root object, and registers the test
 * scenes. SettingsScene creates the screen layouts before the areas that use them, because later
 * layout entries refer to aspect-ratio, resolution, dpi and diagonal ranges by their index in
 * LayoutManager's lists. It then builds the rules screen, settings screen, hint and side menus,
 * and hands those objects to the top bar, the LocalizationManager and the back key. Unset fills
 * references that Unity reports as null, and Localize pairs a TextMesh with the key the language
 * file fills. RegisterTestScenes binds levels 2 to 6 to builders that each make a camera root with
 * one test component.
 */
using System.Collections.Generic;
using OFC.View;
using UnityEngine;

// The settings area of the main scene: the language, the layouts that follow the screen and their
// animations, the side menus, the settings and rules screens, tutorial hints, popups, the asset
// store, chip and card skins, the game-rules editor, the back key; and the test scenes (levels 2..).
public static partial class Scenes
{
	// Where LocalStorage downloads what neither the resources nor its cache hold: this machine.
	public const string AssetServerAddress = "http://" + Startup.ServerAddress + ":9934/cards/";

	// The test scenes, loaded as levels 2.. in this order.
	public static readonly string[] TestScenes = { "MainScene1", "MainScene2", "AN_Demo", "CurrencyDemo", "PlaceholderTest" };

	/// <summary>
	/// The order of steps matters. RulesScreen runs before SettingsScreen and LeftMenu, which both
	/// ask Get for a CallGameRules, and before BackKey and the LocalizationManager, which take its
	/// panel. Tutorial runs before LeftMenu, and both menus exist before the top-bar buttons and
	/// BackKey refer to them.
	/// </summary>
	static partial void SettingsScene(GameObject root)
	{
		// The Localization object is created as a new scene-level object, not as a child of root.
		Localization localization = new GameObject("Localization").AddComponent<Localization>();
		localization.actionChangeLocalization = true;
		Shared<ManagerVersion>(root);
		// The hover workaround's drag and hit references both start out as Unity-null objects.
		NGUI_OnHover_Workaround hover = Shared<NGUI_OnHover_Workaround>(root);
		hover.currentDrag = Unset();
		hover.hit = Unset();

		// Add returns a plain Component, so the result is cast to the type that was asked for.
		LayoutManager layouts = (LayoutManager)Add(root, typeof(LayoutManager));
		// ScreenLayouts fills the range lists whose positions the aspectRatio, resolutionRange,
		// dpiRange and diagonalRange numbers in later layout entries refer to.
		ScreenLayouts(layouts, root.GetComponent<Camera>());
		LayoutAnimationList animations = Get<LayoutAnimationList>(root);
		// These names must match the strings SideMenu stores. menu.open moves the left menu's
		// offset toward Vector3.right, rmenu.open moves the right menu's toward Vector3.left, and
		// menu.close returns either menu to zero.
		animations.animations.AddRange(new[]
		{
			Slide("menu.open", Vector3.right), Slide("menu.close", Vector3.zero), Slide("rmenu.open", Vector3.left),
		});
		animations.DropToAdd = Unset<LayoutAnimation>();
		((LocalStorage)Add(root, typeof(LocalStorage))).serverURL = AssetServerAddress;
		// The menu sizes are attached to root, so their SetupByAspect notifications come from the
		// layout on root's MenuParameters.
		MenuSizes(root);

		GameObject rules = RulesScreen(root);
		SettingsViewer settings = SettingsScreen(root, Get<CallGameRules>(root));
		TutorialItem hint = Tutorial(root);
		OpenSideMenu left = LeftMenu(root, hint);
		OpenSideMenu right = RightMenu(root);
		// The top-bar buttons each call ToggleMenu on their own side menu, so both menus must
		// already exist here.
		GameObject bar = Child(root, "TopBar");
		Localize(Button(bar, "MenuButton", "MENU_BUTTON", left, "ToggleMenu"), "MENU_BUTTON");
		Localize(Button(bar, "BuddiesButton", "MENU_BUDDIES", right, "ToggleMenu"), "MENU_BUDDIES");

		LocalizationManager lm = (LocalizationManager)Add(root, typeof(LocalizationManager));
		lm.parentTransform = root.transform;
		lm.rulesDragg = rules.transform;
		// Three wrapping widths are given, one entry per rules column in the order set here.
		lm.rulesWrappingLines = new[] { 40, 20, 40 };
		lm.maskDotBy = Unset<MaskDotByLable>();
		lm.maskUIInput = Unset<MaskUIInputStartValue>();
		lm.buddiesList = Unset<UIGrid>();
		lm.invitesList = Unset<Transform>();
		// A BuddiesMenuSetup is added only when Get finds none. It goes under the right menu's
		// first tab content, which RightMenu builds as Buddies.
		if (Get<BuddiesMenuSetup>(root) == null)
		{
			GameObject buddies = Child(right.offset.GetComponent<RightMenuTabController>().contents[0], "BuddiesSetup");
			buddies.AddComponent<BuddiesMenuSetup>().MenuWithBuddy = right;
		}

		Popups(root);
		SoundManager sound = (SoundManager)Add(root, typeof(SoundManager));
		// The lobby sound is a one-second mono clip: 44100 samples at 44100 Hz. It is set to loop.
		sound.gameAudio = new[] { new CSoundItem { name = "lobby", audio = new[] { AudioClip.Create("lobby", 44100, 1, 44100, false, false) }, loopAll = true } };
		Get<TimeElapsedConverter>(root).Configurate = TimesAgo();
		BackKey(root, settings, rules, left, right);
		MobileKeyboard keyboard = (MobileKeyboard)Add(root, typeof(MobileKeyboard));
		// Get must find a LoginScreen here, because its gameObject is read directly.
		keyboard.disableAutoDeselectIfActive1 = Get<LoginScreen>(root).gameObject;
		keyboard.disableAutoDeselectIfActive2 = Unset();
		keyboard.inputTextMesh = Unset<TextMesh>();
		keyboard.caret = Unset<NGUI_Caret>();
		// Chip skins, the card preset and the rules editor come last; each builds its own objects
		// and relies on no earlier step except root.
		ChipSkins(root);
		CardSkinPreset(root);
		RulesEditor(root);
	}

	// ---------------------------------------------------------------- helpers

	// The scene's one component of a type that several areas need: the one already built, else a new one.
	static T Shared<T>(GameObject root) where T : Component
	{
		// The typed version only casts the result of the non-generic Shared for the same type.
		return (T)Shared(root, typeof(T));
	}

	// A reference the scene leaves empty (Unity's "None"): the code sees null, and the linker leaves it.
	static GameObject Unset()
	{
		// DestroyImmediate removes the object before the method returns. Unity's overloaded ==
		// then treats the reference as null, although the C# reference itself is not null.
		GameObject go = new GameObject("None");
		Object.DestroyImmediate(go);
		return go;
	}

	static T Unset<T>() where T : Component
	{
		GameObject go = new GameObject("None");
		// A Transform cannot be added with AddComponent, so the object's own transform is taken
		// for that type. Every other type is added to the object and then destroyed along with it.
		T c = typeof(T) == typeof(Transform) ? go.transform as T : go.AddComponent<T>();
		Object.DestroyImmediate(go);
		return c;
	}

	// A text the language file fills: a TextMesh with its MaskLocalization.
	static TextMesh Text(GameObject parent, string name, string mask)
	{
		GameObject go = Child(parent, name);
		TextMesh mesh = go.AddComponent<TextMesh>();
		// Until the language file replaces it, the mesh shows its key, for example
		// "SETTINGS_TITLE".
		mesh.text = mask;
		Localize(go, mask);
		return mesh;
	}

	// A check box mark: its sprite, and a text that shows while the sprite does.
	static SpriteRenderer Mark(GameObject parent, string name, string mask)
	{
		GameObject go = Child(parent, name);
		SpriteRenderer sprite = go.AddComponent<SpriteRenderer>();
		go.AddComponent<TextMesh>().text = mask;
		// A null mask gives a mark with no MaskLocalization. RuleRow uses this and writes its own
		// "[x]" and "[ ]" texts instead.
		if (mask != null)
			Localize(go, mask);
		return sprite;
	}

	static MaskLocalization Localize(GameObject go, string mask)
	{
		MaskLocalization m = go.AddComponent<MaskLocalization>();
		m.mask = mask;
		m.textMesh = go.GetComponent<TextMesh>();
		// The wrapping line starts out empty. RulesScreen replaces it with a real WrappingLine on
		// each rule text.
		m.wrapingLine = Unset<WrappingLine>();
		return m;
	}

	// An object the code copies: the scene holds it under the hidden Templates, where the language
	// switch reaches its labels as it reaches the rest of the scene's.
	static GameObject Template(GameObject root, GameObject go)
	{
		Transform templates = root.transform.Find("Templates");
		// The first call creates an inactive Templates child of root, and later calls reuse it.
		// Everything placed there stays hidden with its parent.
		go.transform.parent = templates != null ? templates : Inactive(root, "Templates").transform;
		return go;
	}

	static UILabel Label(GameObject parent, string name)
	{
		return Child(parent, name).AddComponent<UILabel>();
	}

	static GameObject Inactive(GameObject parent, string name)
	{
		GameObject go = Child(parent, name);
		go.SetActive(false);
		return go;
	}

	static AnimationCurve Linear()
	{
		Keyframe a = new Keyframe(0f, 0f);
		Keyframe b = new Keyframe(1f, 1f);
		// A Keyframe built from time and value has flat tangents. Setting both tangents to 1 makes
		// the curve a straight line from (0, 0) to (1, 1) instead of an ease in and out.
		a.outTangent = b.inTangent = 1f;
		return new AnimationCurve(a, b);
	}

	// Layouts the scene holds were edited in the inspector: initialised, so that Init does not take
	// the transform's values over theirs.
	static CLayoutAdvanced At(Vector3 position)
	{
		return new CLayoutAdvanced { hasBeenInitialized = true, overridePosition = true, position = position };
	}

	// A side-menu slide: from where the menu is to b, b scaled by the slide distance.
	static CLayoutAnimation Slide(string name, Vector3 b)
	{
		// Each slide runs for 0.3 seconds on the linear curve, does not loop, and starts from the
		// menu's resting position at zero.
		return new CLayoutAnimation { name = name, a = At(Vector3.zero), b = At(b), time = 0.3f, loop = false, curve = Linear() };
	}

	// ---------------------------------------------------------------- layouts

	// Screens told apart: 4:3 (iPad), 16:9 (iPhone 5), 3:2 (iPhone 4), 16:10 and 5:3; resolution, dpi
	// and diagonal steps, each list from the largest down as the first fitting entry wins.
	static void ScreenLayouts(LayoutManager lm, Camera camera)
	{
		lm.defaultCamera = camera;
		// The simulated screen size is 1024 by 768.
		lm.simulateResW = 1024f;
		lm.simulateResH = 768f;
		// Indexes 0 to 4 stand for 4:3, 16:9, 3:2, 16:10 and 5:3. MenuSizes and SideMenu use these
		// numbers in their aspectRatio fields.
		lm.aspectRatios = new List<CLayoutAspectRatioParam>
		{
			new CLayoutAspectRatioParam { w = 4, h = 3, dpi = 132 }, new CLayoutAspectRatioParam { w = 16, h = 9, dpi = 326 },
			new CLayoutAspectRatioParam { w = 3, h = 2, dpi = 326 }, new CLayoutAspectRatioParam { w = 16, h = 10, dpi = 160 },
			new CLayoutAspectRatioParam { w = 5, h = 3, dpi = 160 },
		};
		// Index 0 is 2048x1536, 1 is 1024x768, 2 is 960x640, and 3 is an entry with default
		// values. SettingsScreen's scales of 2, 1, 0.9 and 0.8 line up with these four by
		// position.
		lm.resolutionRanges = new List<CLayoutResolutionRangeParam>
		{
			new CLayoutResolutionRangeParam { w = 2048, h = 1536 }, new CLayoutResolutionRangeParam { w = 1024, h = 768 },
			new CLayoutResolutionRangeParam { w = 960, h = 640 }, new CLayoutResolutionRangeParam(),
		};
		// DPI index 0 is 264, 1 is 163, and 2 keeps defaults. Popups scales by 2, 1.5 and 1 at
		// these positions.
		lm.dpiRanges = new List<CLayoutDpiRangeParam> { new CLayoutDpiRangeParam { dpi = 264 }, new CLayoutDpiRangeParam { dpi = 163 }, new CLayoutDpiRangeParam() };
		// Diagonal index 0 is 9, 1 is 6, and 2 keeps defaults. The left menu's entries pair these
		// with DPI indexes.
		lm.diagonalRanges = new List<CLayoutDiagonalRangeParam> { new CLayoutDiagonalRangeParam { diagonal = 9 }, new CLayoutDiagonalRangeParam { diagonal = 6 }, new CLayoutDiagonalRangeParam() };
	}

	// MenuParameters takes the menu sizes of the screen's aspect ratio, told by its layouts' onNotify.
	static void MenuSizes(GameObject root)
	{
		MenuParameters mp = (MenuParameters)Add(root, typeof(MenuParameters));
		mp.layout_iPad = new Parameters { leftMenuWidth = 256, rightMenuWidth = 440, buttonHeight = 58, tabsButtonHeight = 40, gridItemHeight = 66 };
		mp.layout_iPhone5 = new Parameters { leftMenuWidth = 220, rightMenuWidth = 400, buttonHeight = 48, tabsButtonHeight = 36, gridItemHeight = 56 };
		mp.layout_iPhone4 = new Parameters { leftMenuWidth = 200, rightMenuWidth = 380, buttonHeight = 48, tabsButtonHeight = 36, gridItemHeight = 56 };
		mp.layout_16_10 = new Parameters { leftMenuWidth = 240, rightMenuWidth = 420, buttonHeight = 52, tabsButtonHeight = 38, gridItemHeight = 60 };
		mp.layout_5_3 = new Parameters { leftMenuWidth = 230, rightMenuWidth = 410, buttonHeight = 50, tabsButtonHeight = 38, gridItemHeight = 58 };
		LayoutByAspectRatioAdvanced byAspect = mp.gameObject.AddComponent<LayoutByAspectRatioAdvanced>();
		byAspect.update = true;
		byAspect.DisableAfterApply = true;
		// The setup names follow the order of the aspectRatios list, so the loop index doubles as
		// the aspect-ratio index. For example, i = 1 pairs aspect 16:9 with
		// "SetupByAspect_iPhone5".
		string[] setups = { "SetupByAspect_iPad", "SetupByAspect_iPhone5", "SetupByAspect_iPhone4", "SetupByAspect_16_10", "SetupByAspect_5_3" };
		byAspect.aspectRatioLayouts = new List<CLayoutAspectRatioAdvanced>();
		for (int i = 0; i < setups.Length; i++)
			byAspect.aspectRatioLayouts.Add(new CLayoutAspectRatioAdvanced { aspectRatio = i, onNotify = setups[i] });
	}

	// ---------------------------------------------------------------- side menus

	static OpenSideMenu SideMenu(GameObject root, string name, bool leftSide, string open)
	{
		// There are three levels. The anchor carries the screen-edge layout, the menu object holds
		// the menu component, and the Offset child is what the slide animations move.
		GameObject anchor = Child(root, name + "Anchor");
		OpenSideMenu menu = Child(anchor, name).AddComponent<OpenSideMenu>();
		// The side is stored twice, through the field set by name and through itIsLeftMenu, and
		// both get the same value.
		Set(menu, "leftSide", leftSide);
		menu.itIsLeftMenu = leftSide;
		menu.animMenuOpen = open;
		menu.animMenuClose = "menu.close";
		// Empty layer animation names and an empty layers array leave the menu with no layers.
		menu.animLayerOpen = menu.animLayerClose = string.Empty;
		menu.layers = new CSideMenuLayer[0];
		menu.toggleButton = Unset<UIButton>();
		menu.buttonArrow = Unset();
		menu.layoutToDisable = Unset<LayoutAdvanced>();
		menu.layersOpenObject = Unset<BaseObject>();
		menu.topBarMenuLabel = Unset<UILabel>();
		menu.onCloseTutorial = Unset<TutorialItem>();
		LayoutAdvanced offset = Child(menu.gameObject, "Offset").AddComponent<LayoutAdvanced>();
		// The offset lays itself out, starting at zero, which is also where menu.close returns it.
		offset.target = offset;
		offset.layout = At(Vector3.zero);
		menu.offset = offset;

		// The menu's edge of the screen: each aspect ratio its own side, and a narrower one on wide screens.
		LayoutByAspectRatio edge = anchor.AddComponent<LayoutByAspectRatio>();
		edge.update = true;
		edge.DisableAfterApply = true;
		UIWidget.Pivot pivot = leftSide ? UIWidget.Pivot.Left : UIWidget.Pivot.Right;
		// Only aspect indexes 1 (16:9, scaled by 0.9) and 0 (4:3, full size) have entries. The
		// pivot puts the anchor on the menu's own side of the screen.
		edge.aspectRatioLayouts = new List<CLayoutAspectRatio>
		{
			new CLayoutAspectRatio { hasBeenInitialized = true, aspectRatio = 1, overridePosition = true, pivot = pivot, overrideScale = true, scale = new Vector3(0.9f, 0.9f, 1f) },
			new CLayoutAspectRatio { hasBeenInitialized = true, aspectRatio = 0, overridePosition = true, pivot = pivot, overrideScale = true, scale = Vector3.one },
		};
		return menu;
	}

	static OpenSideMenu LeftMenu(GameObject root, TutorialItem hint)
	{
		OpenSideMenu menu = SideMenu(root, "LeftMenu", true, "menu.open");
		menu.onCloseTutorial = hint;
		// The stored name is the hint's GameObject name, which Tutorial sets to "BuddiesHint".
		menu.onCloseTutorialName = hint.name;
		GameObject items = menu.offset.gameObject;
		LeftMenuButtons buttons = items.AddComponent<LeftMenuButtons>();
		buttons.buddiesSetup = Unset();
		Localize(Button(items, "Options", "MENU_OPTIONS", buttons, "ButtonOptions"), "MENU_OPTIONS");
		GameObject rulesButton = Button(items, "Rules", "MENU_RULES", buttons, "ButtonRules");
		// GetComponent expects Button to have added a UIButtonEvent. A second delegate, calling
		// callGameRules, is appended to its onClick after the one for ButtonRules.
		rulesButton.GetComponent<UIButtonEvent>().onClick.Add(new EventDelegate(Get<CallGameRules>(root), "callGameRules"));
		Localize(rulesButton, "MENU_RULES");
		Localize(Button(items, "Share", "MENU_SHARE", buttons, "ButtonShare"), "MENU_SHARE");
		// The menu hides the Facebook button (its label's parent) while logged in to Facebook.
		GameObject facebook = Child(items, "FacebookConnect");
		facebook.AddComponent<BoxCollider>();
		facebook.AddComponent<UIButtonEvent>().onClick.Add(new EventDelegate(buttons, "ButtonFacebookLoginOrLogout"));
		buttons.loginOrLogoutLabel = Child(facebook, "Label").AddComponent<TextMesh>();
		// The label reads "Connect" before the menu changes it.
		buttons.loginOrLogoutLabel.text = "Connect";
		Localize(Button(items, "Logout", "POP_UP_TITLE_LOGOUT", buttons, "ButtonLogout"), "POP_UP_TITLE_LOGOUT");

		// The diagonal sets the size of the menu's text: large tablets, small tablets, phones.
		LayoutByDiagonalRange byDiagonal = items.AddComponent<LayoutByDiagonalRange>();
		byDiagonal.update = true;
		// Each entry pairs a diagonal index with a DPI index. For example, the first pairs
		// diagonal 0 (9) with DPI 2 and scales the items by 1.2, and the second pairs diagonal 2
		// with DPI 0 (264) and scales them by 0.8.
		byDiagonal.diagonalRangeLayouts = new List<CLayoutDiagonalRange>
		{
			new CLayoutDiagonalRange { hasBeenInitialized = true, diagonalRange = 0, dpiRange = 2, overrideScale = true, scale = new Vector3(1.2f, 1.2f, 1f) },
			new CLayoutDiagonalRange { hasBeenInitialized = true, diagonalRange = 2, dpiRange = 0, overrideScale = true, scale = new Vector3(0.8f, 0.8f, 1f) },
			new CLayoutDiagonalRange { hasBeenInitialized = true, diagonalRange = 1, dpiRange = 1, overrideScale = true, scale = Vector3.one },
		};
		return menu;
	}

	// The right menu: its tabs (buddies, invites, search), one content each.
	static OpenSideMenu RightMenu(GameObject root)
	{
		OpenSideMenu menu = SideMenu(root, "RightMenu", false, "rmenu.open");
		GameObject items = menu.offset.gameObject;
		RightMenuTabController tabs = items.AddComponent<RightMenuTabController>();
		string[] names = { "Buddies", "Invites", "Search" };
		// The three arrays run in parallel by tab: 0 is Buddies, 1 is Invites and 2 is Search.
		// SettingsScene reads contents[0] for the buddies setup.
		tabs.buttons = new GameObject[names.Length];
		tabs.contents = new GameObject[names.Length];
		tabs.dragPanels = new UIDraggablePanel[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			GameObject button = Child(items, names[i] + "Tab");
			button.AddComponent<TextMesh>().text = names[i];
			// The localisation key is built from the upper-cased tab name, for example
			// "TAB_INVITES".
			Localize(button, "TAB_" + names[i].ToUpperInvariant());
			button.AddComponent<BoxCollider>();
			RMTabButton tab = button.AddComponent<RMTabButton>();
			tab.label = button;
			// The sprite and the icon share a single Unity-null object.
			tab.sprite = tab.icon = Unset();
			tab.activatedLabel = Color.white;
			tab.deactivatedLabel = Color.grey;
			// The handler name is built from the tab name, for example "PressedSearch". Renaming a
			// tab therefore also changes which RMTabButton method the click calls.
			button.AddComponent<UIButtonEvent>().onClick.Add(new EventDelegate(tab, "Pressed" + names[i]));
			tabs.buttons[i] = button;

			GameObject content = Child(items, names[i]);
			tabs.dragPanels[i] = content.AddComponent<UIDraggablePanel>();
			// Only the invites tab's empty text is read by the code (RoomInvitesInMenu.noInvitesGO).
			if (i == 1)
				Text(content, "Empty", "TAB_INVITES_EMPTY");
			tabs.contents[i] = content;
		}
		// The shared Back object drags panels for all three tabs.
		tabs.commonBack = Child(items, "Back").AddComponent<UIDragPanelContents>();
		tabs.MenuContainTabs = items;
		return menu;
	}

	// ---------------------------------------------------------------- settings, rules, hints

	static SettingsViewer SettingsScreen(GameObject root, CallGameRules rules)
	{
		SettingsViewer viewer = Child(root, "Settings").AddComponent<SettingsViewer>();
		// BackKey finds this panel by the name "Panel", so renaming it here breaks the back key's
		// settings entry. The panel starts hidden.
		GameObject panel = Inactive(viewer.gameObject, "Panel");
		Set(viewer, "settingsPanel", panel);
		Set(viewer, "rateGame", Unset<NGUI_BaseButton>());
		viewer.callGameRules = rules;
		Text(panel, "Title", "SETTINGS_TITLE");

		GameObject sound = Child(panel, "Sound");
		sound.AddComponent<BoxCollider>();
		Text(sound, "Label", "SETTINGS_SOUND");
		CheckBoxSwitch toggle = sound.AddComponent<CheckBoxSwitch>();
		toggle.nameKey = "ofc_setting_sound_mute";
		toggle.addingButton = Unset();
		toggle.spCheck = Mark(sound, "On", "SETTINGS_ON");
		toggle.spCross = Mark(sound, "Off", "SETTINGS_OFF");
		// The settings viewer gets the sound check box through its soundEffect field, set by name
		// like settingsPanel and rateGame.
		Set(viewer, "soundEffect", toggle);

		// Localize returns the MaskLocalization on the button itself, so its gameObject is the
		// Language button, and the Current text becomes its child.
		GameObject language = Localize(Button(panel, "Language", "SETTINGS_LANGUAGE", viewer, "OnLanguageClick"), "SETTINGS_LANGUAGE").gameObject;
		Text(language, "Current", "LANGUAGE_NAME");
		Localize(Button(panel, "Help", "SETTINGS_HELP", viewer, "OnHelpArrowClick"), "SETTINGS_HELP");
		Localize(Button(panel, "Rate", "SETTINGS_RATE", viewer, "OnRateGameArrowClick"), "SETTINGS_RATE");
		Localize(Button(panel, "Close", "SETTINGS_CLOSE", viewer, "OnOkButtonClick"), "SETTINGS_CLOSE");

		// The panel's size follows the screen's resolution.
		LayoutByResolutionRange byResolution = panel.AddComponent<LayoutByResolutionRange>();
		byResolution.update = true;
		byResolution.resolutionRangeLayouts = new List<CLayoutResolutionRange>();
		// The scale at each position applies to the resolution range of the same index. For
		// example, at 960x640 (index 2) the panel is drawn at 0.9.
		float[] scales = { 2f, 1f, 0.9f, 0.8f };
		for (int i = 0; i < scales.Length; i++)
			byResolution.resolutionRangeLayouts.Add(new CLayoutResolutionRange { hasBeenInitialized = true, resolutionRange = i, overrideScale = true, scale = new Vector3(scales[i], scales[i], 1f) });
		return viewer;
	}

	// The game rules: a text per rule, wrapped to the language's line width, laid out per language.
	static GameObject RulesScreen(GameObject root)
	{
		CallGameRules call = Child(root, "CallGameRules").AddComponent<CallGameRules>();
		GameObject panel = Inactive(call.gameObject, "Rules");
		call.objectRules = panel;
		Text(panel, "Title", "RULES_TITLE");
		GameObject text = Child(panel, "Text");
		// The five rules use the keys RULES_TEXT_1 to RULES_TEXT_5. Each TextMesh gets a
		// WrappingLine that replaces the empty one Localize gave its MaskLocalization.
		for (int i = 1; i <= 5; i++)
		{
			TextMesh line = Text(text, "Rule" + i, "RULES_TEXT_" + i);
			WrappingLine wrap = line.gameObject.AddComponent<WrappingLine>();
			wrap.textMesh = line;
			line.GetComponent<MaskLocalization>().wrapingLine = wrap;
		}
		LayoutRulesUnderLocalization byLanguage = text.AddComponent<LayoutRulesUnderLocalization>();
		float[] sizes = { 1f, 1.2f, 0.9f };
		// Three layouts are placed on the same Text object, each scaling it at aspect index 0
		// only, by 1, 1.2 and 0.9 in that order.
		byLanguage.layouts = new LayoutByAspectRatioAdvanced[sizes.Length];
		for (int i = 0; i < sizes.Length; i++)
		{
			LayoutByAspectRatioAdvanced l = text.AddComponent<LayoutByAspectRatioAdvanced>();
			l.update = true;
			l.aspectRatioLayouts = new List<CLayoutAspectRatioAdvanced> { new CLayoutAspectRatioAdvanced { hasBeenInitialized = true, aspectRatio = 0, overrideScale = true, scale = new Vector3(sizes[i], sizes[i], 1f) } };
			byLanguage.layouts[i] = l;
		}
		Localize(Button(panel, "Back", "RULES_CLOSE", call, "Hide"), "RULES_CLOSE");
		// The method returns the inactive Rules panel, not the CallGameRules object. The
		// LocalizationManager and the back key both take this panel.
		return panel;
	}

	// A hint shown when the left menu first closes, pointing at the buddies button.
	static TutorialItem Tutorial(GameObject root)
	{
		GameObject go = Child(Child(root, "Tutorials"), "BuddiesHint");
		TutorialItem hint = go.AddComponent<TutorialItem>();
		hint.tutorialPrefName = "tutorial_buddies";
		hint.tutorialObject = go.transform;
		GameObject background = Inactive(go, "Background");
		hint.background = background;
		// The background's collider is the tutorial event. The background, arrow and caption all
		// start inactive.
		hint.tutorialEvent = background.AddComponent<BoxCollider>();
		background.AddComponent<TextMesh>().text = "TUTORIAL_OK";
		Localize(background, "TUTORIAL_OK");
		hint.arrow = Inactive(go, "Arrow");
		hint.arrow.AddComponent<TextMesh>().text = "^";
		hint.caption = Text(go, "Caption", "TUTORIAL_BUDDIES");
		hint.caption.gameObject.SetActive(false);
		return hint;
	}

	// ---------------------------------------------------------------- popups

	static void Popups(GameObject root)
	{
		NGUI_CreatePopup creator = Get<NGUI_CreatePopup>(root);
		GameObject parent = Child(root, "Popups");
		creator.parentTo = parent;
		creator.popupWindows = new List<NGUI_PopupWindow>();
		// Three pooled windows are built with one, two and three buttons. Each is parented under
		// Popups and hidden before it joins the list.
		for (int n = 1; n <= 3; n++)
		{
			NGUI_PopupWindow window = PopupWindow("Popup" + n, n);
			window.transform.parent = parent.transform;
			window.gameObject.SetActive(false);
			creator.popupWindows.Add(window);
		}
		// The prefab window is built with no buttons, so only its own button prefab supplies any.
		creator.prefabPopupWindow = EngineHost.MakePrefab(PopupWindow("PopupWindow", 0).gameObject);

		// Popups grow with the screen's pixel density.
		LayoutByDpiRange byDpi = parent.AddComponent<LayoutByDpiRange>();
		byDpi.update = true;
		// Popups are drawn at twice their size at DPI index 0 (264), 1.5 times at index 1 (163),
		// and unscaled otherwise.
		byDpi.dpiRangeLayouts = new List<CLayoutDpiRange>
		{
			new CLayoutDpiRange { hasBeenInitialized = true, dpiRange = 0, overrideScale = true, scale = new Vector3(2f, 2f, 1f) },
			new CLayoutDpiRange { hasBeenInitialized = true, dpiRange = 1, overrideScale = true, scale = new Vector3(1.5f, 1.5f, 1f) },
			new CLayoutDpiRange { hasBeenInitialized = true, dpiRange = 2, overrideScale = true, scale = Vector3.one },
		};
	}

	// A pooled window: title, text, background, image and its buttons, each part with its NGUI layout.
	static NGUI_PopupWindow PopupWindow(string name, int buttons)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<UIPanel>();
		NGUI_PopupWindow window = go.AddComponent<NGUI_PopupWindow>();
		// An open popup dims what lies under it.
		Cover.Mark(go, 2, true);
		window.background = Part<UISprite>(go, "Background");
		window.title = Part<UILabel>(go, "Title");
		window.image = Part<UITexture>(go, "Image");
		window.label = Part<UILabel>(go, "Text");
		// Each window gets its own button prefab, built the same way as the buttons below.
		window.prefabButton = EngineHost.MakePrefab(PopupButton("Button").gameObject);
		window.buttons = new List<NGUI_BaseButton>();
		for (int i = 0; i < buttons; i++)
		{
			NGUI_BaseButton button = PopupButton("Button" + i);
			button.transform.parent = go.transform;
			// Buttons sit 200 units apart, centred on x = 0, at y = -120. With three buttons, i -
			// 1 gives x positions -200, 0 and 200; with two, they are -100 and 100.
			button.transform.localPosition = new Vector3((i - (buttons - 1) / 2f) * 200f, -120f, 0f);
			window.buttons.Add(button);
		}
		return window;
	}

	static T Part<T>(GameObject parent, string name) where T : UIWidget
	{
		T widget = Child(parent, name).AddComponent<T>();
		NGUI_Layout layout = widget.gameObject.AddComponent<NGUI_Layout>();
		layout.target = widget;
		// The NGUI layout records the widget's local position as it stands when the part is
		// created.
		layout.layout = new CNGUI_Layout { hasBeenInitialized = true, overridePosition = true, position = widget.transform.localPosition };
		// Its colour, full alpha, is laid on again whenever the part is shown after a fade.
		LayoutAdvanced shade = widget.gameObject.AddComponent<LayoutAdvanced>();
		shade.target = shade;
		shade.update = shade.notifyOnAspectRatioChange = true;
		shade.layout = new CLayoutAdvanced { hasBeenInitialized = true, overrideColor = true, color = Color.white };
		return widget;
	}

	// A popup button: its label, its background, and a click that runs its callbacks.
	static NGUI_BaseButton PopupButton(string name)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<BoxCollider>();
		NGUI_BaseButton button = go.AddComponent<NGUI_BaseButton>();
		button.background = Part<UISprite>(go, "Background");
		button.label = Part<UILabel>(go, "Label");
		button.textMesh = Unset<TextMesh>();
		// The click calls the button's own Work method.
		go.AddComponent<UIButtonEvent>().onClick.Add(new EventDelegate(button, "Work"));
		return button;
	}

	// ---------------------------------------------------------------- back key, times

	static void BackKey(GameObject root, SettingsViewer settings, GameObject rules, OpenSideMenu left, OpenSideMenu right)
	{
		AndroidButtonBack back = (AndroidButtonBack)Add(root, typeof(AndroidButtonBack));
		ChatScreen chat = Get<ChatScreen>(root);
		// If Get finds no ChatScreen, an inactive child with a new ChatScreen fills the field, so
		// chatScreen is never left empty.
		back.chatScreen = chat != null ? chat : Inactive(back.gameObject, "chatScreen").AddComponent<ChatScreen>();
		back.gameRules = rules;
		// This depends on SettingsScreen naming its panel "Panel".
		back.gameSettings = settings.transform.Find("Panel").gameObject;
		back.menuLeft = left;
		back.menuRight = right;
	}

	// "N min ago": the largest unit below its next step; under a minute reads "just now".
	static List<Diapazon> TimesAgo()
	{
		List<Diapazon> list = new List<Diapazon>();
		// Each entry's Point is the step that ends it, and the entries run from seconds up to
		// months. Under that rule, 90 minutes passes the 60-minute step but not the 24-hour one,
		// so it reads in hours.
		list.Add(new Diapazon { UseSpeciallText = true, name = "just now", Point = new DateConfigurator { count = 60, type = DateConfigurator.ETime.Second } });
		list.Add(new Diapazon { Point = new DateConfigurator { count = 60, type = DateConfigurator.ETime.Minute } });
		list.Add(new Diapazon { Point = new DateConfigurator { count = 24, type = DateConfigurator.ETime.Hour } });
		list.Add(new Diapazon { Point = new DateConfigurator { count = 7, type = DateConfigurator.ETime.Day } });
		list.Add(new Diapazon { Point = new DateConfigurator { count = 5, type = DateConfigurator.ETime.Week } });
		list.Add(new Diapazon { Point = new DateConfigurator { count = 12, type = DateConfigurator.ETime.Month } });
		return list;
	}

	// ---------------------------------------------------------------- chips and cards

	// The chips InstallerChips builds: the base chip, its back coloured by type (won or lost) and
	// sized by colour, its score text sized by type, and a shadow part.
	static void ChipSkins(GameObject root)
	{
		PlayingChipSetup setup = (PlayingChipSetup)Add(root, typeof(PlayingChipSetup));
		setup.basePrefab = EngineHost.MakePrefab(ChipBase());
		setup.label = Unset<UILabel>();
		// The skins run in this order: back by type (earn green, lose red), back by colour, score
		// font size by type (32 for earn, 28 for lose), and shadow.
		setup.chipSkins = new[]
		{
			ChipSkin("back | type", EChipSkinApplyCondition.findName_ifTypeEquals,
				new[] { new CChipTypeSkin { chipType = EChipType.earn, overrideColor = true, color = new Color(0.2f, 0.7f, 0.3f) },
					new CChipTypeSkin { chipType = EChipType.lose, overrideColor = true, color = new Color(0.8f, 0.2f, 0.2f) } }, new CChipColorSkin[0]),
			ChipSkin("back | colour", EChipSkinApplyCondition.findName_ifColorEquals, new CChipTypeSkin[0], new[]
			{
				ChipColor(EChipColor.blue, 1f), ChipColor(EChipColor.green, 1.1f), ChipColor(EChipColor.red, 1.2f), ChipColor(EChipColor.black, 1.3f),
			}),
			ChipSkin("score | type", EChipSkinApplyCondition.findName_ifTypeEquals,
				new[] { new CChipTypeSkin { chipType = EChipType.earn, overrideMeshTextFontSize = true, meshTextFontSize = 32 },
					new CChipTypeSkin { chipType = EChipType.lose, overrideMeshTextFontSize = true, meshTextFontSize = 28 } }, new CChipColorSkin[0]),
			ChipSkin("shadow", EChipSkinApplyCondition.none, new CChipTypeSkin[0], new CChipColorSkin[0]),
		};
		// Index 3 is the shadow entry, so this position depends on the array order above. Only the
		// shadow gets an offset, (3, -3, 1).
		setup.chipSkins[3].transformSkin = At(new Vector3(3f, -3f, 1f));
	}

	static CPlayingChipSkin ChipSkin(string name, EChipSkinApplyCondition condition, CChipTypeSkin[] types, CChipColorSkin[] colours)
	{
		// Each skin starts with an empty layout. ChipSkins changes only the shadow's.
		return new CPlayingChipSkin { name = name, applyCondition = condition, transformSkin = new CLayoutAdvanced(), chipTypeSkin = types, chipColorSkin = colours };
	}

	static CChipColorSkin ChipColor(EChipColor colour, float size)
	{
		return new CChipColorSkin { chipColor = colour, overrideScale = true, scale = new Vector3(size, size, 1f) };
	}

	static Sprite Art(string name)
	{
		// Each sprite uses a 2x2 blank texture with a centred pivot; the sprites differ only in
		// name.
		Sprite sprite = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
		sprite.name = name;
		return sprite;
	}

	static GameObject ChipBase()
	{
		GameObject go = new GameObject("Chip");
		PokerChip chip = go.AddComponent<PokerChip>();
		chip.backSprite_non_ngui = Child(go, "back").AddComponent<SpriteRenderer>();
		chip.signLabel_non_ngui = Child(go, "sign").AddComponent<TextMesh>();
		chip.chipLabel_non_ngui = Child(go, "score").AddComponent<TextMesh>();
		EChipColor[] colours = { EChipColor.blue, EChipColor.green, EChipColor.red, EChipColor.black };
		chip.SpritesIPAD = new CPokerChipStrite[colours.Length];
		chip.SpritesIPhone = new CPokerChipStrite[colours.Length];
		for (int i = 0; i < colours.Length; i++)
		{
			// The iPad list uses names ending in "_hd", for example "chip_red_hd", while the
			// iPhone list uses "chip_red". Both follow the same colour order as ChipSkins.
			chip.SpritesIPAD[i] = new CPokerChipStrite { name = colours[i].ToString(), color = colours[i], sprite = Art("chip_" + colours[i] + "_hd") };
			chip.SpritesIPhone[i] = new CPokerChipStrite { name = colours[i].ToString(), color = colours[i], sprite = Art("chip_" + colours[i]) };
		}
		chip.LocationOfElements = new CTextLocation[0];
		return go;
	}

	// A card skin preset (it builds no deck of its own): the face, the rank picture coloured by
	// suit, the suit picture, and the back; exported and imported with its BaseJSONExporter.
	static void CardSkinPreset(GameObject root)
	{
		GameObject go = Child(root, "CardSkins");
		PlayingCardSetup preset = go.AddComponent<PlayingCardSetup>();
		// The preset component is disabled, with optimize off, and holds skin data only.
		preset.enabled = false;
		preset.optimize = false;
		preset.basePrefab = EngineHost.MakePrefab(CardBase());
		preset.label = Unset<UILabel>();
		Color red = new Color(0.8f, 0.1f, 0.1f), black = new Color(0.1f, 0.1f, 0.1f);
		CPlayingCardSuitSkin[] colours = new CPlayingCardSuitSkin[4];
		CPlayingCardSuitSkin[] suits = new CPlayingCardSuitSkin[4];
		for (int s = 0; s < 4; s++)
		{
			// Suits are taken as enum values 1 to 4, and ranks below as 1 to 13, so value 0 is
			// never used.
			ECardSuit suit = (ECardSuit)(s + 1);
			// Hearts and diamonds are coloured red, and every other suit black.
			Color c = suit == ECardSuit.heart || suit == ECardSuit.diamond ? red : black;
			colours[s] = new CPlayingCardSuitSkin { cardSuitFilter = suit, overrideColor = true, color = c };
			suits[s] = new CPlayingCardSuitSkin { cardSuitFilter = suit, overrideColor = true, color = c, overrideSprite = true, sprite = Art("suit_" + suit.Name()) };
		}
		CPlayingCardRankSkin[] ranks = new CPlayingCardRankSkin[13];
		for (int r = 0; r < 13; r++)
		{
			ECardRank rank = (ECardRank)(r + 1);
			// Every rank picture uses the same offset, (-20, 30, -0.1). Its sprite name comes from
			// the rank, for example "rank_" followed by that rank's Name().
			ranks[r] = new CPlayingCardRankSkin { cardRankFilter = rank, overrideSprite = true, sprite = Art("rank_" + rank.Name()), overridePosition = true, position = new Vector3(-20f, 30f, -0.1f) };
		}
		preset.cardSkins = new[]
		{
			CardSkin("face", ECardSkinApplyCondition.none, new CLayoutAdvanced { overrideSprite = true, sprite = Art("card_face"), overrideColor = true, color = Color.white }, new CPlayingCardRankSkin[0], new CPlayingCardSuitSkin[0]),
			CardSkin("rank", ECardSkinApplyCondition.ifRankExists, new CLayoutAdvanced(), ranks, colours),
			CardSkin("suit", ECardSkinApplyCondition.ifSuitExists, At(new Vector3(10f, -10f, -0.1f)), new CPlayingCardRankSkin[0], suits),
			CardSkin("back", ECardSkinApplyCondition.none, new CLayoutAdvanced { overrideSprite = true, sprite = Art("card_back"), overrideColor = true, color = new Color(0.2f, 0.3f, 0.7f) }, new CPlayingCardRankSkin[0], new CPlayingCardSuitSkin[0]),
		};
		go.AddComponent<BaseJSONExporter>();
	}

	static CPlayingCardSkin CardSkin(string name, ECardSkinApplyCondition condition, CLayoutAdvanced transform, CPlayingCardRankSkin[] ranks, CPlayingCardSuitSkin[] suits)
	{
		return new CPlayingCardSkin { name = name, applyCondition = condition, transformSkin = transform, rankSkin = ranks, suitSkin = suits };
	}

	static GameObject CardBase()
	{
		GameObject go = new GameObject("Card");
		go.AddComponent<PokerCard>().cardRender = go.AddComponent<CardRenderer>();
		return go;
	}

	// ---------------------------------------------------------------- game-rules editor

	// The rules pages of the create-game wizard: the profile's rows (window 2) and the royalty and
	// Fantasyland table its arrows open (window 3), each row built from the row prefab.
	static void RulesEditor(GameObject root)
	{
		// Get must find the wizard, because its gameObject and Windows list are used directly.
		CreateGame_set_controller wizard = Get<CreateGame_set_controller>(root);
		// The profile rows and the royalty table share one row prefab.
		GameObject row = EngineHost.MakePrefab(RuleRow());

		GameProfileController profile = Child(wizard.gameObject, "GameProfile").AddComponent<GameProfileController>();
		profile.GridObject = Child(profile.gameObject, "Grid").AddComponent<UIGrid>();
		profile.GridObject.arrangement = UIGrid.Arrangement.Vertical;
		profile.GridObject.cellHeight = 100f;
		profile.GameModeName = Child(profile.gameObject, "Name").AddComponent<UIInput>();
		profile.GameModeName.label = Label(profile.GameModeName.gameObject, "Label");
		NGUI_Caret caret = profile.GameModeName.gameObject.AddComponent<NGUI_Caret>();
		caret.input = profile.GameModeName;
		caret.textMesh = Unset<TextMesh>();
		caret.caret = Child(caret.gameObject, "Caret");
		caret.caret.AddComponent<TextMesh>().text = "|";
		profile.GridItemPrefab = row;
		profile.ListItemsWidth = 780;
		// There are fifteen label strings, and "Fantasyland" appears twice.
		profile.LabelStrings = new List<string>
		{
			"Hands set face up", "High card only", "Fantasyland", "Criss-cross", "Only the higher royalty", "Rounds", "Points per line",
			"Top royalties", "Middle royalties", "Royalties", "Top: enter Fantasyland", "Fantasyland", "Top: stay in Fantasyland",
			"Middle: stay in Fantasyland", "Bottom: stay in Fantasyland",
		};

		RoyaltyFantasylandController table = Child(wizard.gameObject, "Royalties").AddComponent<RoyaltyFantasylandController>();
		table.LinePrefab = row;
		table.GridObject = Child(table.gameObject, "Grid").AddComponent<UIGrid>();
		table.GridObject.arrangement = UIGrid.Arrangement.Vertical;
		table.GridObject.cellHeight = 100f;
		GameObject save = Child(table.gameObject, "Save");
		save.AddComponent<BoxCollider>();
		NGUI_BaseButton saveButton = save.AddComponent<NGUI_BaseButton>();
		saveButton.label = Unset<UILabel>();
		saveButton.background = Unset<UISprite>();
		saveButton.textMesh = Text(save, "Label", "CREATE_GAME_SAVE");
		UIButtonEvent click = save.AddComponent<UIButtonEvent>();
		// A Save click runs the profile's OnSaveInput first and then the button's Work, in the
		// order they are added.
		click.onClick.Add(new EventDelegate(profile, "OnSaveInput"));
		click.onClick.Add(new EventDelegate(saveButton, "Work"));

		// Windows is padded to two entries with new children named Window0 and Window1. The
		// profile page is then appended at index 2 and the table at index 3, each only if the list
		// has exactly that length. For an empty list, the result is Window0, Window1, profile,
		// table.
		while (wizard.Windows.Count < 2)
			wizard.Windows.Add(Child(wizard.gameObject, "Window" + wizard.Windows.Count).transform);
		if (wizard.Windows.Count == 2)
			wizard.Windows.Add(profile.transform);
		if (wizard.Windows.Count == 3)
			wizard.Windows.Add(table.transform);
		// This line sets index 3 to the table whatever the list held. When Windows already had
		// four or more entries, nothing is appended, the profile page is not placed, and only
		// index 3 is replaced.
		wizard.Windows[3] = table.transform;
	}

	// One row of the editor: left texts, a right text, a toggle, an input, an arrow and a line.
	static GameObject RuleRow()
	{
		GameObject go = new GameObject("Row");
		CreateGameItem item = go.AddComponent<CreateGameItem>();
		// The row's own collider and button are Unity-null; only the toggle and the arrow can be
		// clicked.
		item.boxCollider = Unset<BoxCollider>();
		item.selfButton = Unset<NGUI_BaseButton>();
		item.leftLabel = Label(go, "Left");
		item.leftSmallLabel = Label(go, "LeftSmall");
		item.leftTitle = Label(go, "Title");
		item.rightLabel = Label(go, "Right");

		GameObject toggle = Child(go, "Toggle");
		toggle.AddComponent<BoxCollider>();
		item.toggle = toggle.AddComponent<CheckBoxSwitch>();
		item.toggle.addingButton = Unset();
		// Passing a null mask leaves the marks unlocalised, so they keep the literal texts "[x]"
		// and "[ ]".
		item.toggle.spCheck = Mark(toggle, "On", null);
		item.toggle.spCheck.GetComponent<TextMesh>().text = "[x]";
		item.toggle.spCross = Mark(toggle, "Off", null);
		item.toggle.spCross.GetComponent<TextMesh>().text = "[ ]";

		item.input = Child(go, "Input").AddComponent<UIInput>();
		item.input.label = Label(item.input.gameObject, "Label");
		GameObject arrow = Child(go, "Arrow");
		arrow.AddComponent<BoxCollider>();
		item.arrow = arrow.AddComponent<UISprite>();
		item.arrowButton = arrow.AddComponent<NGUI_BaseButton>();
		item.arrowButton.label = Label(arrow, "Label");
		item.arrowButton.label.text = ">";
		item.arrowButton.background = item.arrow as UISprite;
		item.arrowButton.textMesh = Unset<TextMesh>();
		// A click on the arrow calls its button's Work method.
		arrow.AddComponent<UIButtonEvent>().onClick.Add(new EventDelegate(item.arrowButton, "Work"));
		item.line = Child(go, "Line").AddComponent<UISprite>();
		item.selected = Child(go, "Selected").AddComponent<UISprite>();
		return go;
	}

	// ---------------------------------------------------------------- test scenes

	static partial void RegisterTestScenes();

	static partial void RegisterTestScenes()
	{
		// Levels 2 to 6 take the TestScenes entries 0 to 4 in order. Three levels use TestScene
		// directly, and two use builders that add more components.
		EngineHost.RegisterScene(2, TestScenes[0], () => TestScene(TestScenes[0], typeof(MainScene1)));
		EngineHost.RegisterScene(3, TestScenes[1], BuildMainScene2);
		EngineHost.RegisterScene(4, TestScenes[2], () => TestScene(TestScenes[2], typeof(AN_Demo)));
		EngineHost.RegisterScene(5, TestScenes[3], () => TestScene(TestScenes[3], typeof(CurrencyDemo)));
		EngineHost.RegisterScene(6, TestScenes[4], BuildPlaceholderTest);
	}

	static GameObject TestScene(string name, System.Type test)
	{
		// Each test scene is a new root object carrying a Camera and the given test component.
		GameObject root = new GameObject(name);
		root.AddComponent<Camera>();
		root.AddComponent(test);
		return root;
	}

	// The install and registration requests read the Android entry of IADemo's data.
	static void BuildMainScene2()
	{
		GameObject root = TestScene(TestScenes[1], typeof(MainScene2));
		IADemo ia = root.AddComponent<IADemo>();
		// The tracking link points at the server's root path.
		ia.trackingLink = "http://" + Startup.ServerAddress + "/";
		CIADATA data = new CIADATA { TrackingAppID = "ofc", ClientDB = "ofc", Merchantid = "ofc", Description = "OpenFace", AppType = "game", PackageName = "com.poker.openface", EndUserKey = "ofc" };
		// The iOS and Android entries are given the same data.
		ia.IAData = new List<IADATA> { new IADATA { Name = "iOS", Data = data }, new IADATA { Name = "Android", Data = data } };
	}

	// PlaceholderTest sits on a table and draws its zones while that table is the current one.
	static void BuildPlaceholderTest()
	{
		// The root carries an AldeMexTable as its test component, and PlaceholderTest is added
		// next to it.
		GameObject root = TestScene(TestScenes[4], typeof(AldeMexTable));
		root.AddComponent<PlaceholderTest>();
	}
}

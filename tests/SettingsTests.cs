/*
 * These facts drive the game through the test harness the way a user would, by clicking, typing
 * and waiting, and then check either the text dump from Harness.Screen or component state
 * directly. Each fact begins with Harness.Start, and most then pass the mode screen with Offline.
 * The helpers share the Menu and Panel path prefixes, and FromMenu opens the left menu before
 * clicking, because a closed side menu is out of reach. Some facts pass the same temporary prefs
 * directory to Harness.Start twice, so that a restart has to read back what the first run saved.
 * Screen size and AudioListener.volume are global, so the facts that change them put them back.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Engine.Wrapper;
using UnityEngine;
using Xunit;

// The settings area driven through the start: settings, hints, menus, layouts, export and import,
// the asset store, skins, popups, the rules editor, times, the back key and the test scenes.
public class SettingsTests
{
	/// <summary>
	/// Both prefixes end in a slash so a child name can be appended; TrimEnd('/') gives the path of
	/// the Offset or Panel object itself.
	/// </summary>
	const string Menu = "Main/LeftMenuAnchor/LeftMenu/Offset/";
	const string Panel = "Main/Settings/Panel/";

	// Past the mode screen, which covers all else: Play against the computer.
	static void Offline()
	{
		// The mode screen covers everything beneath it, so until this click any other click
		// reports "nothing at", as StartTests shows.
		Harness.Do("click Main/AISelectGameMode/OfflineAI");
	}

	// A button of the left menu, as a user reaches it: the menu opened first.
	static void FromMenu(string button)
	{
		Harness.OpenMenu();
		Harness.Do("click " + Menu + button);
	}

	// A click on one object where several share a path (the rows of a list).
	static void Tap(GameObject go)
	{
		// Clicks the object itself rather than a path, since a path lookup would resolve only one
		// of several same-named rows. Running the engine for SettleSeconds lets the click's
		// effects land before the next assertion.
		UICamera.Click(go);
		EngineHost.Run(ConsoleDevice.SettleSeconds);
	}

	/// <summary>
	/// Sets size and dpi before Start so the layouts picked at start see them. The finally block
	/// restores 1024x768 at 132 dpi even if Start throws, so later facts start on that default
	/// size.
	/// </summary>
	static void StartOn(int width, int height, float dpi)
	{
		Screen.width = width;
		Screen.height = height;
		Screen.dpi = dpi;
		try
		{
			Harness.Start();
		}
		finally
		{
			Screen.width = 1024;
			Screen.height = 768;
			Screen.dpi = 132f;
		}
	}

	[Fact]
	public void SoundIsSwitchedAndSavedForTheUser()
	{
		// A fresh prefs directory keeps other facts' saved values out and lets the restart further
		// down read only what this run stored.
		string prefs = Directory.CreateTempSubdirectory("ofc-sound").FullName;
		Harness.Start(prefs);
		StoreTests.Register("sam");
		// The mute flag is stored per user, under the current user's name followed by the setting
		// key, so registering the user has to come first.
		string key = Wrapper.currentUser.Name + "ofc_setting_sound_mute";
		FromMenu("Options");
		Assert.Contains(Panel + "Sound/On: On", Harness.Screen());

		// One click flips the label from On to Off and sets the listener volume to 0.
		Harness.Do("click " + Panel + "Sound");
		Assert.Contains(Panel + "Sound/Off: Off", Harness.Screen());
		Assert.Equal(0f, AudioListener.volume);
		Harness.Do("click " + Panel + "Close");
		FromMenu("Options");
		Assert.Contains(Panel + "Sound/Off: Off", Harness.Screen());
		// Two more clicks turn sound back on and off again, so it ends muted and the volume is
		// again 0.
		Harness.Do("click " + Panel + "Sound");
		Harness.Do("click " + Panel + "Sound");
		Assert.Equal(0f, AudioListener.volume);

		Harness.Start(prefs);
		// The default of 1 makes this pass only if a 0 was actually written to the prefs the
		// restart loaded.
		Assert.Equal(0, PlayerPrefs.GetInt(key, 1));
		// The volume is process-wide, so it is reset here so that later facts do not start muted.
		AudioListener.volume = 1f;
	}

	[Fact]
	public void LanguageSwitchReloadsTheTextsAndHelpShowsTheRules()
	{
		Harness.Start();
		Offline();
		FromMenu("Options");
		// Each click on Language advances a cycle: one click from English gives the Chinese texts,
		// two clicks give the third language, and a third click returns to English at index 0.
		Harness.Do("click " + Panel + "Language");
		string screen = Harness.Screen();
		Assert.Contains(Panel + "Language/Current: 中文", screen);
		Assert.Contains(Menu + "Options: 设置", screen);

		Harness.Do("click " + Panel + "Help");
		screen = Harness.Screen();
		Assert.Contains("Main/CallGameRules/Rules/Title: 游戏规则", screen);
		Assert.Contains("Rule2: 下行必须大于中行，中行必须大于上行，否则犯 | 规。", screen);
		// The rules text is expected at a scale of 1.2 on the default 1024x768 start.
		Assert.Equal(new Vector3(1.2f, 1.2f, 1f), GameObject.Find("Main/CallGameRules/Rules/Text").transform.localScale);

		Harness.Do("click Main/CallGameRules/Rules/Back");
		Harness.Do("click " + Panel + "Language");
		Harness.Do("click " + Panel + "Language");
		Assert.Contains(Panel + "Language/Current: English", Harness.Screen());
		Assert.Equal(0, LocalizationManager.instance.getIndexLang());
	}

	// Issues 15 and 19: after the switch, reached as a user would, the create-game window, the lobby,
	// the left menu, the table, the mode screen and the login screen show no text of the English file.
	[Fact]
	public void LanguageSwitchReachesTheModeScreenLobbyLeftMenuTableAndLogin()
	{
		Harness.Start();
		Offline();
		FromMenu("Options");
		Harness.Do("click " + Panel + "Language");
		Harness.Do("click " + Panel + "Language");
		Harness.Do("click " + Panel + "Close");
		// Collects every English value: for each line containing " = " it keeps the trimmed text
		// after it, so a line "Options = Settings" yields "Settings".
		string[] english = ((TextAsset)Resources.Load("English", typeof(TextAsset))).text.Split('\n')
			.Where(l => l.Contains(" = ")).Select(l => l.Substring(l.IndexOf(" = ") + 3).Trim()).ToArray();
		string[] screens = { "Main/AISelectGameMode/", "Main/GameViewManager/", Menu, "Main/FBFriendsReciever/",
			"Main/CreateGame_set_controller/", "Main/Table2D/", "Main/LoginScreen/" };
		// Each step must show its expected line, which proves the screen is really up, and must
		// show no text whose value appears in the English list. The value is the part after ": ",
		// cut at any " (" suffix, so "MainText: Games (0/3)" is compared as "Games".
		void Check(string command, string shown)
		{
			Harness.Do(command);
			string[] texts = ConsoleDevice.Texts().Where(t => screens.Any(t.StartsWith)).ToArray();
			Assert.Contains(texts, t => t.StartsWith(shown));
			Assert.DoesNotContain(texts, t => english.Contains(t.Substring(t.IndexOf(": ") + 2).Split(" (")[0]));
		}
		Check("wait 0.1", Menu + "Options: Настройки");
		// This is the second menu click of the session, which brings up the buddies hint; clicking
		// its background dismisses it so it does not cover the screens checked next.
		Harness.Do("click Main/TopBar/MenuButton");
		Harness.Do("click Main/Tutorials/BuddiesHint/Background");
		Check("wait 0.1", "Main/CreateGame_set_controller/CreateGame/Create: Создать игру");
		Check("click Main/CreateGame_set_controller/CreateGame/Create", "Main/GameViewManager/MainText: Игры");
		Check("click Main/GameViewManager/Page1/Place0/Tile(Clone)", "Main/Table2D/Player1/Name: Я");
		Check("click Main/Table2D/Games", "Main/GameViewManager/GameMode: Режим игры");
		Check("click Main/GameViewManager/GameMode", "Main/AISelectGameMode/Online: Играть онлайн");
		Check("click Main/AISelectGameMode/Online", "Main/LoginScreen/userPass/Text: Пароль");
	}

	[Fact]
	public void TutorialHintShowsOnceAndAClickDismissesItForGood()
	{
		string prefs = Directory.CreateTempSubdirectory("ofc-hint").FullName;
		Harness.Start(prefs);
		Offline();
		Harness.Do("click Main/TopBar/MenuButton");
		// The first menu click shows no hint; it appears only on the second.
		Assert.DoesNotContain("BuddiesHint", Harness.Screen());
		Harness.Do("click Main/TopBar/MenuButton");
		Assert.Contains("Main/Tutorials/BuddiesHint/Caption: Tap Buddies to see your friends", Harness.Screen());

		Harness.Do("click Main/Tutorials/BuddiesHint/Background");
		Assert.DoesNotContain("BuddiesHint", Harness.Screen());

		// The restart reuses the same prefs, so the stored dismissal keeps the hint hidden even on
		// the second click.
		Harness.Start(prefs);
		Offline();
		Harness.Do("click Main/TopBar/MenuButton");
		Harness.Do("click Main/TopBar/MenuButton");
		Assert.DoesNotContain("BuddiesHint", Harness.Screen());
	}

	[Fact]
	public void SideMenusSlideOpenAndClosedAndTheRightMenuTabsSwitch()
	{
		Harness.Start();
		Offline();
		OpenSideMenu left = GameObject.Find("Main/LeftMenuAnchor/LeftMenu").GetComponent<OpenSideMenu>();
		OpenSideMenu right = GameObject.Find("Main/RightMenuAnchor/RightMenu").GetComponent<OpenSideMenu>();

		Harness.Do("click Main/TopBar/MenuButton");
		Assert.True(left.menuOpened);
		// The open left menu sits at x 256, the same as sLeftMenuWidth for the default 1024x768
		// start.
		Assert.Equal(256f, left.transform.localPosition.x, 3);

		// Opening the right menu closes the left one, so only one side menu is open at a time; the
		// left one returns to x 0 and the right one moves to -870.
		Harness.Do("click Main/TopBar/BuddiesButton");
		Assert.False(left.menuOpened);
		Assert.True(right.menuOpened);
		Assert.Equal(0f, left.transform.localPosition.x, 3);
		Assert.Equal(-870f, right.transform.localPosition.x, 3);

		string tabs = "Main/RightMenuAnchor/RightMenu/Offset/";
		Assert.DoesNotContain(tabs + "Invites/Empty", Harness.Screen());
		Harness.Do("click " + tabs + "InvitesTab");
		Assert.Contains(tabs + "Invites/Empty: No invitations yet", Harness.Screen());
		// The Invites tab is tab index 1, and its empty state appears only once the tab is chosen.
		Assert.Equal(1, RightMenuTabController.instance.activeTab);

		Harness.Do("click Main/TopBar/BuddiesButton");
		Assert.False(right.menuOpened);
		Assert.Equal(0f, right.transform.localPosition.x, 3);
	}

	[Fact]
	public void LayoutsFollowTheScreenSizeTheStartSets()
	{
		// At 1024x768 the menu width is 256 and the anchor sits at -512, half the screen width. At
		// 1136x640 and 326 dpi the width is 220, the anchor is at -568, and the scales change as
		// shown.
		StartOn(1024, 768, 132f);
		Assert.Equal(256, MenuParameters.sLeftMenuWidth);
		Assert.Equal(-512f, GameObject.Find("Main/LeftMenuAnchor").transform.localPosition.x, 3);
		Assert.Equal(Vector3.one, GameObject.Find("Main/Settings").transform.Find("Panel").localScale);
		Assert.Equal(Vector3.one, GameObject.Find("Main/Popups").transform.localScale);
		Assert.Equal(new Vector3(1.2f, 1.2f, 1f), GameObject.Find(Menu.TrimEnd('/')).transform.localScale);

		StartOn(1136, 640, 326f);
		Assert.Equal(220, MenuParameters.sLeftMenuWidth);
		Assert.Equal(-568f, GameObject.Find("Main/LeftMenuAnchor").transform.localPosition.x, 3);
		Assert.Equal(new Vector3(0.9f, 0.9f, 1f), GameObject.Find("Main/LeftMenuAnchor").transform.localScale);
		Offline();
		FromMenu("Options");
		Assert.Equal(new Vector3(0.9f, 0.9f, 1f), GameObject.Find(Panel.TrimEnd('/')).transform.localScale);
		Assert.Equal(new Vector3(2f, 2f, 1f), GameObject.Find("Main/Popups").transform.localScale);
		Assert.Equal(new Vector3(0.8f, 0.8f, 1f), GameObject.Find(Menu.TrimEnd('/')).transform.localScale);
	}

	[Fact]
	public void LayoutsAnimationsAndPopupsExportToJsonAndImportBack()
	{
		Harness.Start();
		GameObject anchor = GameObject.Find("Main/LeftMenuAnchor");
		// The exporter is added at run time; raising its export or import flag takes effect on a
		// later update, which is why each flag is followed by a short wait.
		BaseJSONExporter exporter = anchor.AddComponent<BaseJSONExporter>();
		exporter.export = true;
		Harness.Do("wait 0.1");
		string file = File.ReadAllText(Path.Combine(Application.persistentDataPath, "LeftMenuAnchor.txt"));
		Assert.Contains("16*9 @ 326dpi", file);
		LayoutByAspectRatio layouts = anchor.GetComponent<LayoutByAspectRatio>();
		// The layouts are cleared so that only the import can restore them, in file order: aspect
		// ratio 1, then 0.
		layouts.aspectRatioLayouts.Clear();
		exporter.import = true;
		Harness.Do("wait 0.1");
		Assert.Equal(new[] { 1, 0 }, layouts.aspectRatioLayouts.Select(l => l.aspectRatio));
		Assert.Equal(UIWidget.Pivot.Left, layouts.aspectRatioLayouts[0].pivot);

		LayoutAnimationList list = LayoutAnimationList.instance;
		// The menu.open animation is exported under a file name and then loaded back through
		// loadFileName and the loadFile flag, leaving 7 animations, the last one from the file.
		list.Find("menu.open").DebugExport("anim.menu.open");
		list.loadFileName = "anim.menu.open";
		list.loadFile = true;
		Harness.Do("wait 0.1");
		Assert.Equal(7, list.animations.Count);
		Assert.Equal(Vector3.right, list.animations[6].b.position);
		Assert.Equal(0.3f, list.animations[6].time);

		// Popup2 is exported and imported as "popup.Wide"; it becomes the window at index 3, named
		// after the file and parented under Main/Popups.
		GameObject.Find("Main/Popups").transform.Find("Popup2").GetComponent<NGUI_PopupWindow>().DebugExport("popup.Wide");
		NGUI_CreatePopup.instance.loadFileName = "popup.Wide";
		NGUI_CreatePopup.instance.loadFile = true;
		Harness.Do("wait 0.1");
		NGUI_PopupWindow imported = NGUI_CreatePopup.instance.popupWindows[3];
		Assert.Equal("popup.Wide", imported.name);
		Assert.Equal(2, imported.buttons.Count);
		Assert.Equal("Main/Popups/popup.Wide", EngineHost.GetPath(imported.gameObject));
	}

	[Fact]
	public void LocalStorageLoadsFromResourcesItsCacheAndItsServerOnThisMachine()
	{
		Harness.Start();
		// There are three sources: the temporary directory stands in as the resources root and
		// holds an empty felt.png, chips.png sits in the persistent cache, and cards.png is served
		// only by the local HttpListener.
		string resources = Directory.CreateTempSubdirectory("ofc-res").FullName;
		File.WriteAllBytes(Path.Combine(resources, "felt.png"), new byte[0]);
		File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "chips.png"), new byte[] { 1, 2, 3 });
		string root = Resources.rootPath;
		CLocalStorageItem fromResources = null, fromCache = null, fromServer = null;
		HttpListener server = new HttpListener();
		server.Prefixes.Add(Scenes.AssetServerAddress);
		server.Start();
		// BeginGetContext is called once, so this callback answers a single request, with four
		// bytes of 9 for cards.png and an empty body otherwise. The catches absorb the exceptions
		// that server.Stop raises if the listener closes first.
		server.BeginGetContext(r =>
		{
			try
			{
				HttpListenerContext c = server.EndGetContext(r);
				byte[] body = c.Request.Url.AbsolutePath.EndsWith("/cards.png") ? new byte[] { 9, 9, 9, 9 } : new byte[0];
				c.Response.OutputStream.Write(body, 0, body.Length);
				c.Response.Close();
			}
			catch (HttpListenerException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
		}, null);
		try
		{
			// The root is swapped inside try so the finally block restores it even when a load
			// throws.
			Resources.rootPath = resources;
			LocalStorage.instance.LoadTexture("felt.png", i => fromResources = i);
			LocalStorage.instance.LoadTexture("chips.png", i => fromCache = i);
			LocalStorage.instance.LoadTexture("cards.png", i => fromServer = i);
			// Polls for up to 500 rounds; each real 10 ms sleep lets the listener thread answer,
			// and each engine wait lets the download callback run.
			for (int n = 0; n < 500 && fromServer == null; n++)
			{
				Thread.Sleep(10);
				Harness.Do("wait 0.1");
			}
		}
		finally
		{
			Resources.rootPath = root;
			server.Stop();
		}
		Assert.NotNull(((CInternalTexture)fromResources).GetData());
		Assert.Equal("chips.png", fromCache.name);
		Assert.Equal("cards.png", fromServer.name);
		// The downloaded bytes are written into the persistent cache, and the runtime cache then
		// returns that same texture object.
		Assert.Equal(new byte[] { 9, 9, 9, 9 }, File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "cards.png")));
		Assert.Same(fromServer, LocalStorage.instance.CheckRuntimeCache("cards.png"));
	}

	[Fact]
	public void ChipsAndCardsAreBuiltFromTheirSkins()
	{
		Harness.Start();
		Offline();
		PlayingChipSetup chips = PlayingChipSetup.intstance;
		// Each chip is built from the base prefab for a type and color, and the object takes a
		// name such as Chip_earn_green. Setting the score and then waiting lets "42" and the "+"
		// sign render.
		GameObject won = chips.CreateSkinnedChip(chips.basePrefab, EChipType.earn, EChipColor.green);
		GameObject lost = chips.CreateSkinnedChip(chips.basePrefab, EChipType.lose, EChipColor.black);
		won.GetComponent<PokerChip>().SetChip(EChipType.earn, EChipColor.green);
		won.GetComponent<PokerChip>().SetScore(42);
		Harness.Do("wait 0.1");
		Assert.Contains("Chip_earn_green/score: 42", Harness.Screen());
		Assert.Contains("Chip_earn_green/sign: +", Harness.Screen());
		Assert.Equal(new Color(0.2f, 0.7f, 0.3f), won.transform.Find("back").GetComponent<SpriteRenderer>().color);
		Assert.Equal("chip_green", won.transform.Find("back").GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal(new Color(0.8f, 0.2f, 0.2f), lost.transform.Find("back").GetComponent<SpriteRenderer>().color);
		Assert.Equal(new Vector3(1.3f, 1.3f, 1f), lost.transform.Find("back").localScale);
		Assert.Equal(32, won.transform.Find("score").GetComponent<TextMesh>().fontSize);
		Assert.Equal(new Vector3(3f, -3f, 1f), won.transform.Find("chip_part_shadow_earn_green").localPosition);

		PlayingCardSetup preset = GameObject.Find("Main/CardSkins").GetComponent<PlayingCardSetup>();
		// A heart queen from the card skins gets a red rank color; the club two further down gets
		// a dark one.
		GameObject card = preset.CreateSkinnedCard(preset.basePrefab, ECardRank.rQ, ECardSuit.heart);
		PokerCard pc = card.GetComponent<PokerCard>();
		SpriteRenderer rank = card.transform.Find("Part_rank_rQ_heart").GetComponent<SpriteRenderer>();
		SpriteRenderer suit = card.transform.Find("Part_suit_rQ_heart").GetComponent<SpriteRenderer>();
		Assert.Equal("card_face", pc.face.sprite.name);
		Assert.Equal("rank_rQ", rank.sprite.name);
		Assert.Equal(new Color(0.8f, 0.1f, 0.1f), rank.color);
		Assert.Equal("suit_heart", suit.sprite.name);
		Assert.Equal("card_back", pc.cardRender.toHide.Single().sprite.name);
		Assert.Equal(3, pc.cardRender.toShow.Count);
		SpriteRenderer clubs = preset.CreateSkinnedCard(preset.basePrefab, ECardRank.r2, ECardSuit.club).transform.Find("Part_rank_r2_club").GetComponent<SpriteRenderer>();
		Assert.Equal(new Color(0.1f, 0.1f, 0.1f), clubs.color);
	}

	[Fact]
	public void PopupsQueueShowTheirButtonsRunTheClickedCallbackAndCountDown()
	{
		Harness.Start();
		Offline();
		string clicked = string.Empty;
		// A single button with a 3 second timer and a callback: its label counts down, showing
		// OK(3) and then OK(2) one second later.
		NGUI_CreatePopup.instance.CreatePopup("Wait", "Closing soon", new[] { "OK" }, new[] { 3f }, new Action[] { () => clicked += "auto " });
		Harness.Do("wait 0.1");
		Assert.Contains("Main/Popups/Popup1/Button0/Label: OK(3)", Harness.Screen());
		Harness.Do("wait 1");
		Assert.Contains("Main/Popups/Popup1/Button0/Label: OK(2)", Harness.Screen());
		// This popup is queued while the first is still up. After the 3 second wait the first has
		// timed out and run its callback, and the queued one shows as Popup2.
		NGUI_CreatePopup.instance.CreatePopup("Leave", "Leave this game?", new[] { "Yes", "No" }, new float[0], new Action[] { () => clicked += "yes ", () => clicked += "no " });
		Harness.Do("wait 3");
		Assert.Equal("auto ", clicked);
		string screen = Harness.Screen();
		Assert.DoesNotContain("Popup1", screen);
		Assert.Contains("Main/Popups/Popup2/Title: Leave", screen);
		Assert.Contains("Main/Popups/Popup2/Button1/Label: No", screen);

		// Button1 runs the second callback, the one for "No".
		Harness.Do("click Main/Popups/Popup2/Button1");
		Assert.Equal("auto no ", clicked);
		// Sharing while not logged in to Facebook brings up a single-button popup, and its button
		// closes it.
		FromMenu("Share");
		Assert.Contains("Main/Popups/Popup1/Text: Log in with Facebook to share.", Harness.Screen());
		Harness.Do("click Main/Popups/Popup1/Button0");
		Assert.DoesNotContain("Popup", Harness.Screen());
	}

	[Fact]
	public void RulesEditorSavesRoyaltiesAndFantasylandThresholdsIntoTheProfile()
	{
		Harness.Start();
		Offline();
		GameSettings profile = Logic.Instance.GamePlayerSettings.gameProfiles[0];
		CreateGame_set_controller.instance.gameObject.SetActive(true);
		GameProfileController editor = CreateGame_set_controller.instance.GetComponentInChildren<GameProfileController>(true);
		// Only active grid rows are returned, in order, so each index counts visible rows only.
		Func<string, Transform[]> rows = page => GameObject.Find("Main/CreateGame_set_controller/" + page + "/Grid").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();
		editor.gameSettings = profile;
		Harness.Do("wait 0.1");
		// Row 11 shows the top-line Fantasyland entry hand, which starts as QQ.
		Assert.Equal("QQ", rows("GameProfile")[11].Find("Right").GetComponent<UILabel>().text);

		// The arrow opens the Royalties page with 26 rows. Toggling row 10 (QQ) and then row 11
		// and saving stores 21, and row 11 then reads KK.
		Tap(rows("GameProfile")[11].Find("Arrow").gameObject);
		Transform[] top = rows("Royalties");
		Assert.Equal(26, top.Length);
		Assert.Equal("QQ", top[10].Find("Left").GetComponent<UILabel>().text);
		Tap(top[10].Find("Toggle").gameObject);
		Tap(top[11].Find("Toggle").gameObject);
		Harness.Do("click Main/CreateGame_set_controller/Royalties/Save");
		Assert.Equal(21, profile.TOP_LINE_ROYALTIES.ENTER_FANTASYLAND);

		// Row 14 opens the middle line's rows, where row 3 starts checked. Toggling row 3 and then
		// row 2 and saving stores 2, and row 14 then reads "Four of Kind".
		Tap(rows("GameProfile")[14].Find("Arrow").gameObject);
		Transform[] middle = rows("Royalties");
		Assert.True(middle[3].Find("Toggle").gameObject.activeSelf);
		Assert.Contains("[x]", middle[3].Find("Toggle/On").GetComponent<TextMesh>().text);
		Tap(middle[3].Find("Toggle").gameObject);
		Tap(middle[2].Find("Toggle").gameObject);
		Harness.Do("click Main/CreateGame_set_controller/Royalties/Save");
		Assert.Equal(2, profile.MIDDLE_LINE_ROYALTIES.REMAIN_FANTASYLAND);

		Tap(rows("GameProfile")[8].Find("Arrow").gameObject);
		// Typing into an input row and saving stores the typed value, 12, as the KK royalty.
		UICamera.Type(rows("Royalties")[11].Find("Input").gameObject, "12");
		Harness.Do("click Main/CreateGame_set_controller/Royalties/Save");
		Assert.Equal(12, profile.TOP_LINE_ROYALTIES.ROYALTY_KK);

		// Set again, the list is laid out afresh where it stood.
		float firstRow = rows("GameProfile")[0].localPosition.y;
		editor.gameSettings = profile;
		Harness.Do("wait 0.1");
		Assert.Equal(firstRow, rows("GameProfile")[0].localPosition.y);
		Assert.Equal("KK", rows("GameProfile")[11].Find("Right").GetComponent<UILabel>().text);
		Assert.Equal("Four of Kind", rows("GameProfile")[14].Find("Right").GetComponent<UILabel>().text);
	}

	[Fact]
	public void TimesAgoReadInTheLanguage()
	{
		Harness.Start();
		Offline();
		TimeElapsedConverter times = TimeElapsedConverter.Instance;
		// The thresholds checked here: 20 seconds reads "just now", 15 days reads "2 wk ago", and
		// 400 days reads "long ago".
		Assert.Equal("just now", times.GetTextTime(DateTime.Now.AddSeconds(-20)));
		Assert.Equal("17 min ago", times.GetTextTime(DateTime.Now.AddMinutes(-17)));
		Assert.Equal("3 h ago", times.GetTextTime(DateTime.Now.AddHours(-3)));
		Assert.Equal("2 wk ago", times.GetTextTime(DateTime.Now.AddDays(-15)));
		Assert.Equal("long ago", times.GetTextTime(DateTime.Now.AddDays(-400)));
		FromMenu("Options");
		Harness.Do("click " + Panel + "Language");
		// One Language click switches to Chinese, and the same converter instance now returns the
		// Chinese text.
		Assert.Equal("17 分钟 前", times.GetTextTime(DateTime.Now.AddMinutes(-17)));
	}

	[Fact]
	public void BackKeyClosesTheTopmostScreenFirst()
	{
		Harness.Start();
		Offline();
		// The lobby's state: the table and the friends search closed, the create-game set hidden
		// with CreateGame inside it (the base scene builds CreateGame beside its set).
		Table2D.Instance.Hide();
		FindFriends.Instance.gameObject.SetActive(false);
		CreateGame.Instance.transform.parent = CreateGame_set_controller.instance.transform;
		CreateGame_set_controller.instance.HideSet();
		// Options and then Rules leave the rules on top of the settings panel on top of the open
		// left menu.
		FromMenu("Options");
		FromMenu("Rules");
		Assert.Contains("Main/CallGameRules/Rules/Title", Harness.Screen());

		// Each Escape closes only the topmost screen, first the rules, then the settings, then the
		// menu, and Main stays active throughout.
		Harness.Do("key Escape");
		Assert.DoesNotContain("Main/CallGameRules/Rules/Title", Harness.Screen());
		Assert.Contains(Panel + "Title", Harness.Screen());
		Harness.Do("key Escape");
		Assert.DoesNotContain(Panel + "Title", Harness.Screen());
		Assert.True(GameObject.Find("Main/LeftMenuAnchor/LeftMenu").GetComponent<OpenSideMenu>().menuOpened);
		Harness.Do("key Escape");
		Assert.False(GameObject.Find("Main/LeftMenuAnchor/LeftMenu").GetComponent<OpenSideMenu>().menuOpened);
		Assert.True(GameObject.Find("Main").activeSelf);
	}

	[Fact]
	public void KeyboardHelpersBlinkTheCaretAndKeepTheLoginInputSelected()
	{
		Harness.Start();
		Offline();
		CreateGame_set_controller.instance.gameObject.SetActive(true);
		string name = "Main/CreateGame_set_controller/GameProfile/Name";
		Harness.Do("type " + name + " Pineapple rules");
		Assert.Contains(name + ": [Pineapple rules]", Harness.Screen());
		string blink = string.Empty;
		for (int i = 0; i < 4; i++)
		{
			Harness.Do("wait 0.25");
			// Samples the caret four times at 0.25 second intervals.
			blink += Harness.Screen().Contains(name + "/Caret: |") ? "|" : ".";
		}
		// Doubling the string lets the check wrap around, so both the on-to-off and off-to-on
		// changes are found whatever the phase of the first sample.
		Assert.Contains("|.", blink + blink);
		Assert.Contains(".|", blink + blink);

		Assert.True(UIInput.useAutoDeselect);
		Harness.Do("click Main/GameViewManager/GameMode");
		Harness.Do("click Main/AISelectGameMode/Online");
		// Reaching the login screen turns off auto deselect so its input stays selected.
		Assert.False(UIInput.useAutoDeselect);
	}

	[Fact]
	public void TestScenesLoadAsFurtherLevelsAndTheirButtonsClick()
	{
		// Starting at level "2" opens a test scene whose buttons appear in the dump with the
		// "gui:" prefix.
		Harness.Start(level: "2");
		Assert.Contains("gui:SDK_INT", Harness.Screen());
		Harness.Do("click gui:SDK_INT");
		Assert.Contains("gui: VERSION: 0", Harness.Screen());

		Application.LoadLevel("MainScene2");
		Harness.Do("wait 0.1");
		Harness.Do("click gui:2. Install Request");
		Assert.Contains("gui:2. DONE", Harness.Screen());
		Assert.Contains("gui:3. Register Request", Harness.Screen());

		// Levels are loaded by name and by index; by the end Main is gone and no engine errors
		// have been logged.
		Application.LoadLevel(4);
		Harness.Do("click gui:Notification");
		Assert.Contains("gui:Notification", Harness.Screen());
		Application.LoadLevel(5);
		Harness.Do("wait 0.1");
		Assert.NotNull(GameObject.Find("CurrencyDemo"));
		Application.LoadLevel(6);
		Harness.Do("wait 0.1");
		Assert.NotNull(GameObject.Find("PlaceholderTest").GetComponent<PlaceholderTest>());
		Assert.Null(GameObject.Find("Main"));
		Assert.Empty(EngineHost.errors);
	}
}

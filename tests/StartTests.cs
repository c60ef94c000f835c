/*
 * These facts check what the start leaves up and what a click can reach. Harness.Start loads to
 * level 1 with the mode screen active and the server connected. Clickable reads the list of
 * reachable paths from the screen dump, and a click on anything covered, dimmed or off screen
 * returns "nothing at".
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void BothScenesLoadAndTheModeScreenIsUp()
	{
		Harness.Start();

		Assert.Equal(1, Application.loadedLevel);
		Assert.True(AISelectGameMode.Instance.gameObject.activeInHierarchy);
		Assert.True(WindowMaster.Instance.Screens.SCSelectMode);
		string screen = Harness.Screen();
		Assert.Contains("Main/AISelectGameMode/Online", screen);
		Assert.Contains("Main/AISelectGameMode/OfflineAI", screen);
		Assert.Contains("Main/AISelectGameMode/PassAndPlay", screen);
		Assert.True(NetworkEngine.Instance.SFServer.IsConnected);
	}

	static string[] Clickable()
	{
		string screen = Harness.Screen();
		// Takes the text after the "clickable:" marker, skips the marker's own line, then trims
		// each line and drops the blank ones. If the marker is missing, IndexOf returns -1 and
		// Substring throws.
		return screen.Substring(screen.IndexOf("clickable:")).Split('\n').Skip(1).Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
	}

	// The finger reaches only what the screen shows: the mode and account screens cover
	// what lies under them, a popup dims it, and a closed side menu is off the screen.
	[Fact]
	public void ScreensCoverWhatLiesUnderThemAndClosedMenusAreOutOfReach()
	{
		Harness.Start();
		Assert.Equal(new[] { "Main/AISelectGameMode/Online", "Main/AISelectGameMode/OfflineAI", "Main/AISelectGameMode/PassAndPlay" }, Clickable());
		Assert.StartsWith("nothing at", Harness.Do("click Main/GameViewManager/btnNewGame"));

		Harness.Do("click Main/AISelectGameMode/Online");
		// OrderBy on a boolean key puts the login paths (false) first and keeps their order, since
		// OrderBy is stable.
		Assert.Equal(new[] { "userLogin", "userPass", "Login", "SignUp", "ForgotPassword" }.Select(b => "Main/LoginScreen/" + b).Append("Main/GameViewManager/GameMode"), Clickable().OrderBy(p => p.StartsWith("Main/GameViewManager")));
		Assert.DoesNotContain("Main/TopBar/MenuButton", Harness.Screen());
		Assert.StartsWith("nothing at", Harness.Do("click Main/GameViewManager/MyProfile"));
		Assert.StartsWith("nothing at", Harness.Do("click Main/LeftMenuAnchor/LeftMenu/Offset/Options"));
		Harness.Do("click Main/GameViewManager/GameMode");
		Assert.Equal(3, Clickable().Length);
		Assert.True(AISelectGameMode.Instance.gameObject.activeInHierarchy);

		StoreTests.Register("zoe");
		NGUI_CreatePopup.instance.CreatePopup("Hello", "A popup", new[] { "OK" }, new float[0], new System.Action[] { () => { } });
		Harness.Do("wait 0.1");
		// The popup dims the lobby: only its button is reachable, though the lobby text is still
		// in the dump.
		Assert.Equal(new[] { "Main/Popups/Popup1/Button0" }, Clickable());
		Assert.Contains("Main/GameViewManager/MainText: Games (0/3)", Harness.Screen());
		Harness.Do("click Main/Popups/Popup1/Button0");
		Assert.StartsWith("nothing at", Harness.Do("click Main/LeftMenuAnchor/LeftMenu/Offset/Options"));
		Harness.Do("click Main/TopBar/MenuButton");
		// An empty reply means the click landed on something, now that the menu is open.
		Assert.Equal(string.Empty, Harness.Do("click Main/LeftMenuAnchor/LeftMenu/Offset/Options"));
		Assert.Contains("Main/Settings/Panel/Title: Settings", Harness.Screen());
		Assert.Empty(EngineHost.errors);
	}
}

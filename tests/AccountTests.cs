/*
 * Drives the game end to end, both through Harness commands (type, click, key, wait) and through
 * direct Wrapper requests, then checks screen text, login state and which screens are active. Each
 * test calls Harness.Start first. Run sends commands and returns the screen afterwards. Call and
 * RunUntil advance EngineHost frames until an asynchronous callback has arrived. SignUp and
 * Register build on Run to reach a logged-in account through the registration form. The state
 * being checked lives in shared singletons such as Wrapper.Instance, WindowMaster.Instance and
 * NetworkEngine.Instance, which are read only after the commands or frames that change them have
 * run.
 */
using System;
using Engine.Wrapper;
using OFC.View;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

public class AccountTests
{
	// Sends the device commands and returns the screen after them.
	static string Run(params string[] commands)
	{
		// Any command that Harness.Do answers with a non-empty string fails the test at that
		// command. The screen is read once, only after every command has run.
		foreach (string command in commands)
			Assert.Equal(string.Empty, Harness.Do(command));
		return Harness.Screen();
	}

	// Fills the registration form and presses Create.
	static string SignUp(string login, string name, string mail, string pass, string confirm)
	{
		// Input1 to Input5 take the login, display name, mail, password and confirmation, in that
		// order. The trailing wait lets the answer to Create arrive before Run reads the screen.
		return Run("type Main/RegistrationAccount/Input1/Field " + login, "type Main/RegistrationAccount/Input2/Field " + name,
			"type Main/RegistrationAccount/Input3/Field " + mail, "type Main/RegistrationAccount/Input4/Field " + pass,
			"type Main/RegistrationAccount/Input5/Field " + confirm, "click Main/RegistrationAccount/Create", "wait 1");
	}

	// Online, the registration form, the thank-you popup's OK: the new account is logged in.
	static void Register(string login, string mail)
	{
		Run("click Main/AISelectGameMode/Online", "click Main/LoginScreen/SignUp");
		// The password is fixed at secret1, so a later login after logout must type secret1 to
		// succeed.
		SignUp(login, "Player " + login, mail, "secret1", "secret1");
		Run("click Main/Popups/Popup1/Button0", "wait 1");
		Assert.Equal(login, Wrapper.currentUser.Name);
	}

	static string Popup(string title)
	{
		// The expected title comes from the localization key, so these assertions follow whatever
		// text the localization table holds.
		return "Main/Popups/Popup1/Title: " + Localization.instance.Get(title);
	}

	// Runs frames until the condition holds (at most ten seconds of game time).
	static void RunUntil(Func<bool> done)
	{
		// The condition is checked before each frame, so a condition that already holds runs no
		// frame. The assert after the loop turns a timeout into a failure instead of a silent
		// return.
		for (int i = 0; i < 300 && !done(); i++)
			EngineHost.Step();
		Assert.True(done());
	}

	// Calls a Wrapper request and runs frames until its callback comes.
	static ErrorWrapper Call(Action<CallbackWrapper.DelNoParam> request)
	{
		ErrorWrapper result = null;
		// The result stays null until the callback stores its ErrorWrapper. A callback that passes
		// null therefore looks like no answer, and RunUntil fails after its 300 frames.
		request(e => result = e);
		RunUntil(() => result != null);
		return result;
	}

	[Fact]
	public void WrapperConnectsSignsUpLogsOutAndInAndReadsItsProfile()
	{
		Harness.Start();
		IWrapperManager manager = WrapperManager.Instance;
		// Dropping the connection that Harness.Start opened, and running a second of frames, makes
		// the Connect below start from a disconnected state. A connect made while connected
		// reports failure, as the next test shows.
		NetworkEngine.Instance.SFServer.Disconnect();
		EngineHost.Run(1f);

		Assert.True(Call(cb => manager.Connect(Startup.ServerAddress, Startup.ServerPort, cb)).IsSuccess);
		Assert.True(Call(cb => Wrapper.Instance.LoginGuest(cb)).IsSuccess);
		Assert.True(Call(cb => manager.SignUp("bob_w", "Bob W", "pw1234", "bob@example.com", cb)).IsSuccess);
		Assert.True(Call(cb => manager.Logout(cb)).IsSuccess);
		Assert.False(Wrapper.Instance.LOGGED);

		// A wrong password is reported through ERROR_CODE on the callback's ErrorWrapper, and it
		// leaves the account able to log in with the right password next.
		Assert.Equal(ErrorWrapper.ErrCode.WRONG_PASSWORD, Call(cb => manager.Login("bob_w", "pw9999", "OFC", cb)).ERROR_CODE);
		Assert.True(Call(cb => manager.Login("bob_w", "pw1234", "OFC", cb)).IsSuccess);
		Assert.True(Wrapper.Instance.LOGGED);
		Assert.Equal("bob_w", Wrapper.currentUser.Name);

		UserProfileShort profile = null;
		// The profile callback gives an error and a profile. Waiting on the profile alone means an
		// error that comes with a null profile ends in a RunUntil timeout.
		manager.BUDDY_MANAGER.GetProfileShort("bob_w", (e, p) => profile = p);
		RunUntil(() => profile != null);
		Assert.Equal("Bob W", profile.dname);
	}

	// A connect while connected answers at once and queues nothing, so the next login still goes out.
	[Fact]
	public void ConnectWhileConnectedLeavesTheQueueFree()
	{
		Harness.Start();
		Assert.False(Call(cb => WrapperManager.Instance.Connect(Startup.ServerAddress, Startup.ServerPort, cb)).IsSuccess);
		Assert.True(Call(cb => Wrapper.Instance.LoginGuest(cb)).IsSuccess);
	}

	[Fact]
	public void StartConnectsAndOnlineShowsTheLoginScreen()
	{
		Harness.Start();
		// Harness.Start leaves the server connected before any click, so Online goes straight to
		// the login screen.
		Assert.True(NetworkEngine.Instance.SFServer.IsConnected);

		string screen = Run("click Main/AISelectGameMode/Online");
		Assert.True(WindowMaster.Instance.Screens.SCLogin);
		Assert.Contains("Main/LoginScreen/userLogin/Text: Login name", screen);
		Assert.Contains("Main/LoginScreen/Login: Log in", screen);
		Assert.Contains("Main/LoginScreen/SignUp: Create an account", screen);
	}

	[Fact]
	public void RegistrationChecksEachFieldThenCreatesTheAccountAndLogsIn()
	{
		Harness.Start();
		Run("click Main/AISelectGameMode/Online", "click Main/LoginScreen/SignUp");

		// Three fields are wrong at once: a login that starts with a digit, a mail without a dot
		// in its domain, and a confirmation that differs. Each produces its own line under Errors,
		// and no account is logged in.
		string screen = SignUp("9lives", "Carol C", "carol@mail", "secret1", "secret2");
		Assert.Contains("Errors/UserName: A letter, then 2 to 14 letters, digits or _", screen);
		Assert.Contains("Errors/Email: Not a valid e-mail address", screen);
		Assert.Contains("Errors/ConfimPassword: The passwords do not match", screen);
		Assert.False(Wrapper.Instance.LOGGED);

		screen = SignUp("carol", "Carol C", "carol@example.com", "secret1", "secret1");
		// Checking for the Errors prefix as a whole covers every field error at once.
		Assert.DoesNotContain("Errors/", screen);
		Assert.Contains("Main/Popups/Popup1/Title: Thanks for signing up, carol", screen);
		screen = Run("click Main/Popups/Popup1/Button0", "wait 1");
		Assert.True(Wrapper.Instance.LOGGED);
		Assert.Equal("carol", Wrapper.currentUser.Name);
		Assert.True(WindowMaster.Instance.Screens.SCGameManager);
		Assert.Contains("Main/GameViewManager/MyName: Carol C", screen);
	}

	[Fact]
	public void WrongPasswordShowsItsErrorThenTheRightOneLogsInAndLogoutLeaves()
	{
		Harness.Start();
		Register("dave", "dave@example.com");
		Harness.OpenMenu();
		Run("click Main/LeftMenuAnchor/LeftMenu/Offset/Logout", "wait 1");
		Assert.False(Wrapper.Instance.LOGGED);
		Assert.True(WindowMaster.Instance.Screens.SCSelectMode);

		// On the login screen, text is typed straight into userLogin and userPass, not into
		// Input/Field children as on the registration form.
		string screen = Run("click Main/AISelectGameMode/Online", "type Main/LoginScreen/userLogin dave",
			"type Main/LoginScreen/userPass secret9", "click Main/LoginScreen/Login");
		Assert.Contains("Main/LoginScreen/Errors/Password: Wrong password", screen);
		GameObject effects = GameObject.Find("Main/LoginScreen/Effects");
		// A wrong password also sets the shake flag on the animator under Effects and starts its
		// audio source.
		Assert.True(effects.GetComponentInChildren<Animator>().GetBool("shake"));
		Assert.True(effects.GetComponent<AudioSource>().isPlaying);

		Run("type Main/LoginScreen/userPass secret1", "click Main/LoginScreen/Login", "wait 1");
		Assert.Equal("dave", Wrapper.currentUser.Name);
		Assert.False(WindowMaster.Instance.Screens.SCLogin);
		Assert.True(WindowMaster.Instance.Screens.SCGameManager);
	}

	[Fact]
	public void TheNextStartLogsInWithTheSavedLogin()
	{
		Harness.Start();
		Register("erin", "erin@example.com");

		// A new process on the same folder, with a newly opened server that reads its file there.
		Harness.Start(Application.persistentDataPath);
		// After the restart the saved login is not used until Online is pressed. Pressing it then
		// logs in without showing the login screen.
		Assert.False(Wrapper.Instance.LOGGED);
		Run("click Main/AISelectGameMode/Online", "wait 1");
		Assert.Equal("erin", Wrapper.currentUser.Name);
		Assert.False(WindowMaster.Instance.Screens.SCLogin);
		Assert.True(WindowMaster.Instance.Screens.SCGameManager);
	}

	[Fact]
	public void PasswordRecoveryChecksTheEmailThenAsksTheServer()
	{
		Harness.Start();
		Register("fay", "fay@example.com");
		Harness.OpenMenu();
		Run("click Main/LeftMenuAnchor/LeftMenu/Offset/Logout", "wait 1", "click Main/AISelectGameMode/Online", "click Main/LoginScreen/ForgotPassword");
		ISFSObject reply = null;
		// The listener captures the raw server reply to user.rpwd, so the test can check that the
		// server itself returned no error key.
		NetworkEngine.Instance.SFServer.AddEventListener(SFSEvent.EXTENSION_RESPONSE, e =>
		{
			if ((string)e.Params["cmd"] == "user.rpwd")
				reply = (ISFSObject)e.Params["params"];
		});

		string screen = Run("type Main/ForgotPassword/Input1/Field fay@example", "click Main/ForgotPassword/Send");
		Assert.Contains("Main/ForgotPassword/Errors/UserName: Not a valid e-mail address", screen);

		// The first address lacks a dot in its domain and is refused on the form. Only this
		// corrected address leads to the recovery popup.
		screen = Run("type Main/ForgotPassword/Input1/Field fay@example.com", "click Main/ForgotPassword/Send", "wait 1");
		Assert.Contains(Popup("POP_UP_TITLE_PASS_RECOVERY"), screen);
		Assert.NotNull(reply);
		Assert.False(reply.ContainsKey("error"));

		Run("click Main/Popups/Popup1/Button0", "wait 1");
		// Closing the recovery popup returns to the login screen and does not log anyone in.
		Assert.True(WindowMaster.Instance.Screens.SCLogin);
		Assert.False(Wrapper.Instance.LOGGED);
	}

	[Fact]
	public void AfterTheConnectionDropsThePopupReconnectsAndLogsInAgain()
	{
		Harness.Start();
		Register("gus", "gus@example.com");
		Run("click Main/GameViewManager/GameMode", "wait 1");
		Assert.True(WindowMaster.Instance.Screens.SCSelectMode);

		// After F9 the connection is down, and the mode screen shows its no-connection label.
		string screen = Run("key F9", "wait 1");
		Assert.False(NetworkEngine.Instance.SFServer.IsConnected);
		Assert.Contains("Main/AISelectGameMode/NoConnect: No connection", screen);

		screen = Run("key F10", "click Main/AISelectGameMode/Online", "wait 1");
		// With no connection, Online opens a popup whose first button is labelled with the
		// localized connect text.
		Assert.Contains(Popup("POP_UP_TITLE_NO_CONNECT"), screen);
		Assert.Contains("Main/Popups/Popup1/Button0/Label: " + Localization.instance.Get("POP_UP_BUTTON_CONNECT"), screen);

		// That button reconnects and logs the registered user in again. It also brings up the game
		// manager with its games initiated.
		Run("click Main/Popups/Popup1/Button0", "wait 1");
		Assert.True(Wrapper.Instance.LOGGED);
		Assert.Equal("gus", Wrapper.currentUser.Name);
		Assert.True(WindowMaster.Instance.Screens.SCGameManager);
		Assert.True(HandlerGames.IsInitiatedGames);
	}

	// A reused popup window runs only the callback of the popup it shows now.
	[Fact]
	public void EachPopupRunsOnlyItsOwnCallback()
	{
		Harness.Start();
		int first = 0, second = 0;
		// Button labels and actions pair by index, so Button0 runs the first action. Both popups
		// reuse the window Popup1, so the counts of exactly one each show that the second click
		// did not also run the first popup's action.
		NGUI_CreatePopup.instance.CreatePopup("One", "first", new[] { "OK" }, new float[0], new Action[] { () => first++ });
		Assert.Contains("Main/Popups/Popup1/Title: One", Run("wait 1"));
		Run("click Main/Popups/Popup1/Button0");
		NGUI_CreatePopup.instance.CreatePopup("Two", "second", new[] { "OK" }, new float[0], new Action[] { () => second++ });
		Assert.Contains("Main/Popups/Popup1/Title: Two", Run("wait 1"));
		Run("click Main/Popups/Popup1/Button0");
		Assert.Equal(1, first);
		Assert.Equal(1, second);
	}
}

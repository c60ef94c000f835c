using System;
using System.Collections.Generic;
using OFC.Data;
using OFC.View;
using UnityEngine;

// The account screens: login, registration and password recovery with their inputs, buttons, error
// labels and error effects; the left menu with its logout button; the popup windows.
public static partial class Scenes
{
	static partial void AccountScene(GameObject root)
	{
		foreach (Type type in new[] { typeof(NGUI_OnHover_Workaround), typeof(ManagerVersion), typeof(IADemo) })
			Shared(root, type);
		Get<ManagerVersion>(root).CurrentVersion = 1;
		// The install tracker reports a sign-up at the next login, with one data entry per platform.
		IADemo tracker = Get<IADemo>(root);
		tracker.trackingLink = "http://" + Startup.ServerAddress + "/";
		foreach (string platform in Enum.GetNames(typeof(EIAPlatform)))
			tracker.IAData.Add(new IADATA { Name = platform, Data = new CIADATA() });

		LoginScreen login = Get<LoginScreen>(root);
		RegistrationAccount signup = (RegistrationAccount)Add(root, typeof(RegistrationAccount));
		ForgotPassword password = (ForgotPassword)Add(root, typeof(ForgotPassword));
		login.signup = signup;
		login.password = password;

		// Login: name and password, the buttons to log in, sign up or recover the password, and the
		// errors of the two fields. An input keeps as its hint the text it holds when first used, so
		// the hints start in words rather than keys; the language switch rewrites the text shown.
		login.userLogin = Input(login.gameObject, "userLogin", "Login name", false);
		Localize(login.userLogin.meshLabel.gameObject, "LOGIN_NAME");
		login.userPass = Input(login.gameObject, "userPass", "Password", true);
		Localize(login.userPass.meshLabel.gameObject, "LOGIN_PASSWORD");
		Localize(Button(login.gameObject, "Login", "LOGIN_BUTTON", login, "OnClickLogin"), "LOGIN_BUTTON");
		Localize(Button(login.gameObject, "SignUp", "LOGIN_SIGN_UP", login, "SignUp"), "LOGIN_SIGN_UP");
		Localize(Button(login.gameObject, "ForgotPassword", "LOGIN_FORGOT_PASSWORD", login, "ForgotPass"), "LOGIN_FORGOT_PASSWORD");
		Set(login, "errorLabels", Errors(login.gameObject, new TextMessages
		{
			USER_ALREDY_LOGGED = "LOGIN_ERR_ALREADY_LOGGED",
			USER_NAME_NOT_RECOGNIZED = "LOGIN_ERR_NO_ACCOUNT",
			USER_NAME_IS_EMPTY = "LOGIN_ERR_NAME_EMPTY",
			WRONG_PASSWORD = "LOGIN_ERR_WRONG_PASSWORD",
			PASSWORD_IS_EMPTY = "LOGIN_ERR_PASSWORD_EMPTY",
		}, "UserName", "Password"));
		Set(login, "errorEffects", Effects(login.gameObject));

		// Registration: login name, display name, e-mail, password and its confirmation.
		signup.Input1 = Field(signup.gameObject, "Input1", false);
		signup.Input2 = Field(signup.gameObject, "Input2", false);
		signup.Input3 = Field(signup.gameObject, "Input3", false);
		signup.Input4 = Field(signup.gameObject, "Input4", true);
		signup.Input5 = Field(signup.gameObject, "Input5", true);
		signup.defName = "LOGIN_NAME";
		signup.defUsername = "SIGN_UP_DISPLAY_NAME";
		signup.defEmail = "SIGN_UP_EMAIL";
		signup.defPassword = "LOGIN_PASSWORD";
		signup.defCPassword = "SIGN_UP_CONFIRM_PASSWORD";
		signup.Create = BaseButton(signup.gameObject, "Create");
		signup.Cancel = BaseButton(signup.gameObject, "Cancel");
		signup.FaceBook = BaseButton(signup.gameObject, "FaceBook");
		signup.textCreate = "Create";
		signup.textCancel = "Cancel";
		signup.textFaceBook = "Sign up with Facebook";
		Set(signup, "errorLabels", Errors(signup.gameObject, new TextMessages
		{
			USER_NAME_IS_EMPTY = "SIGN_UP_ERR_NAME_EMPTY",
			BAD_USER_NAME = "SIGN_UP_ERR_BAD_NAME",
			DUPLICATE_USER_NAME = "SIGN_UP_ERR_NAME_TAKEN",
			USER_IS_EMPTY = "SIGN_UP_ERR_USER_EMPTY",
			INCORECT_USER = "SIGN_UP_ERR_BAD_USER",
			EMAIL_IS_EMPTY = "SIGN_UP_ERR_EMAIL_EMPTY",
			BAD_USER_EMAIL = "SIGN_UP_ERR_BAD_EMAIL",
			DUPLICATE_USER_EMAIL = "SIGN_UP_ERR_EMAIL_TAKEN",
			PASSWORD_IS_EMPTY = "SIGN_UP_ERR_PASSWORD_EMPTY",
			WRONG_PASSWORD = "SIGN_UP_ERR_PASSWORD_LENGTH",
			CONFIRM_PASSWORD_IS_EMPTY = "SIGN_UP_ERR_CONFIRM_EMPTY",
			WRONG_CONFIRM_PASSWORD = "SIGN_UP_ERR_PASSWORD_LENGTH",
			CONFIRM_PASSWORD_IS_NOT_EQUALS_PASSWORD = "SIGN_UP_ERR_PASSWORDS_DIFFER",
		}, "UserName", "User", "Email", "Password", "ConfimPassword"));
		Set(signup, "errorEffects", Effects(signup.gameObject));

		// Password recovery: the e-mail, whose hint the screen writes as it is; its errors are written
		// to the UserName label.
		password.Input1 = Field(password.gameObject, "Input1", false);
		password.Send = BaseButton(password.gameObject, "Send");
		password.Cancel = BaseButton(password.gameObject, "Cancel");
		password.textSend = "Send";
		password.textCancel = "Cancel";
		password.defEmail = "E-mail";
		password.sc = password.gameObject.AddComponent<Sprite2D_Collect>();
		password.sc.rootObjectToSearch = password.gameObject;
		Set(password, "errorLabels", Errors(password.gameObject, new TextMessages
		{
			EMAIL_IS_EMPTY = "SIGN_UP_ERR_EMAIL_EMPTY",
			BAD_USER_EMAIL = "SIGN_UP_ERR_BAD_EMAIL",
		}, "UserName"));
		Set(password, "errorEffects", Effects(password.gameObject));
		signup.gameObject.SetActive(false);
		password.gameObject.SetActive(false);

		// The mode screen's no-connection item, shown while the client is not connected; the online
		// button is only dimmed then.
		AISelectGameMode mode = Get<AISelectGameMode>(root);
		GameObject noConnect = new GameObject("NoConnect");
		noConnect.transform.parent = mode.transform;
		noConnect.AddComponent<TextMesh>().text = "POP_UP_TITLE_NO_CONNECT";
		Localize(noConnect, "POP_UP_TITLE_NO_CONNECT");
		Set(mode, "NoConnectItem", noConnect);
		Set(mode, "NoConnectItemCollider", noConnect.AddComponent<BoxCollider>());

		// The lobby's way back to the mode screen (keeping the saved login).
		GameViewManager lobby = Get<GameViewManager>(root);
		GameObject gameMode = Localize(Button(lobby.gameObject, "GameMode", "POP_UP_BUTTON_SELECT_GMODE", lobby, "UIGamesModeChange"), "POP_UP_BUTTON_SELECT_GMODE").gameObject;
		// The account screens cover the lobby and the top bar, all but that way back.
		foreach (Component screen in new Component[] { login, signup, password })
			Cover.Mark(screen.gameObject, 1, false, gameMode);

		// The console's keys for the game-server stand-in.
		root.AddComponent<ServerSwitch>();
	}

	// An input: a collider to focus it, and a text that shows its value, or the hint while empty.
	static UIInput Input(GameObject parent, string name, string hint, bool password)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.AddComponent<BoxCollider>();
		UIInput input = go.AddComponent<UIInput>();
		GameObject text = new GameObject("Text");
		text.transform.parent = go.transform;
		input.meshLabel = text.AddComponent<TextMesh>();
		input.meshLabel.text = hint;
		if (password)
			input.inputType = UIInput.InputType.Password;
		return input;
	}

	// A form field: the screen sets its hint text.
	static FieldInput Field(GameObject parent, string name, bool password)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		FieldInput field = go.AddComponent<FieldInput>();
		Input(go, "Field", string.Empty, password);
		return field;
	}

	// A button the code labels and hands callbacks to; a click runs them.
	static NGUI_BaseButton BaseButton(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.AddComponent<BoxCollider>();
		NGUI_BaseButton button = go.AddComponent<NGUI_BaseButton>();
		button.label = go.AddComponent<UILabel>();
		button.textMesh = go.AddComponent<TextMesh>();
		button.background = go.AddComponent<UISprite>();
		go.AddComponent<UIButtonEvent>().onClick.Add(new EventDelegate(button, "Work"));
		return button;
	}

	// The field error labels of a screen, empty until an error is set.
	static ErrorLabels Errors(GameObject screen, TextMessages messages, params string[] labels)
	{
		GameObject go = new GameObject("Errors");
		go.transform.parent = screen.transform;
		ErrorLabels errors = go.AddComponent<ErrorLabels>();
		TextLabels texts = new TextLabels();
		foreach (string name in labels)
		{
			GameObject label = new GameObject(name);
			label.transform.parent = go.transform;
			typeof(TextLabels).GetField(name).SetValue(texts, label.AddComponent<TextMesh>());
		}
		Set(errors, "labels", texts);
		Set(errors, "messages", messages);
		return errors;
	}

	// An error sound, and a shake of the screen's camera through its animator flag.
	static ErrorEffects Effects(GameObject screen)
	{
		GameObject go = new GameObject("Effects");
		go.transform.parent = screen.transform;
		GameObject rig = new GameObject("Camera");
		rig.transform.parent = go.transform;
		new GameObject("View").transform.parent = rig.transform;
		ErrorEffects effects = go.AddComponent<ErrorEffects>();
		Set(effects, "errorSound", AudioClip.Create("error", 44100, 1, 44100, false, false));
		Set(effects, "cameraAnimator", rig.AddComponent<Animator>());
		Set(effects, "shakeCameraFlag", "shake");
		Set(effects, "shakeCameraTime", 1f);
		Set(effects, "delayOnMobile", 0.5f);
		return effects;
	}
}

// `key F9` closes the game-server stand-in, so every client loses its connection; `key F10` opens
// it again with the accounts it had.
public class ServerSwitch : MonoBehaviour
{
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.F9))
			Startup.Server.Close();
		if (Input.GetKeyDown(KeyCode.F10))
		{
			try
			{
				Sfs2X.Core.LocalNetwork.Listen(Startup.ServerAddress, Startup.ServerPort, Startup.Server);
			}
			catch (InvalidOperationException)
			{
				// Already open.
			}
		}
	}
}

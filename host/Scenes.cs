using System;
using UnityEngine;

// The scenes the code loads, built as far as the code reads them: level 0 the preloader, level 1
// the main scene with the project's controllers and screens.
public static partial class Scenes
{
	// Awake order: Preloader and Logic first (others subscribe to them), then WindowMaster, which
	// hands out the screens' Instance fields, then the rest.
	static readonly Type[] MainControllers =
	{
		typeof(Preloader), typeof(Logic), typeof(Messages), typeof(MsgText), typeof(WindowMaster), typeof(BankPanelManager),
		typeof(GameViewManager), typeof(CreateGame), typeof(CreateGame_set_controller), typeof(AISelectGameMode),
		typeof(LoginScreen), typeof(Table2D), typeof(T2D), typeof(FindFriends), typeof(UserProfileController),
		typeof(PlayingCardSetup), typeof(PreloaderScreen), typeof(StartGame), typeof(NetworkEngine_MB),
		typeof(ManagerConnection), typeof(HandlerGames), typeof(HandlerJoinGame), typeof(HandlerNextGame),
		typeof(HandlerCreateGames), typeof(HandlerBuddies), typeof(HandlerAI), typeof(HandlerDeckControl),
		typeof(HandlerFeltColor), typeof(Table3D), typeof(ScinControl), typeof(TimeElapsedConverter),
		typeof(NGUI_CreatePopup), typeof(HandlerDeckScreenControl),
	};

	// Parts of a screen, built under it: (part, screen).
	static readonly Type[,] Parts =
	{
		{ typeof(CreateGame_CameraControl), typeof(CreateGame) },
		{ typeof(CreateGame_SelectGameProfile), typeof(CreateGame) },
		{ typeof(CreateGame_MainWindow_c), typeof(CreateGame) },
	};

	// Screens that wait inactive until the code shows them; the create-game set holds CreateGame.
	static readonly Type[] HiddenAtStart = { typeof(CreateGame_set_controller) };

	public static void Register()
	{
		EngineHost.RegisterScene(0, "Preloader", BuildPreloader);
		EngineHost.RegisterScene(1, "Main", BuildMain);
		RegisterTestScenes();
	}

	static void BuildPreloader()
	{
		GameObject root = new GameObject("Preloader");
		root.AddComponent<UICamera>();
		root.AddComponent<Camera>();
		GameObject scene = Add(root, typeof(PreloaderScene)).gameObject;
		SceneLinker.Link(scene);
	}

	static void BuildMain()
	{
		GameObject root = new GameObject("Main");
		root.AddComponent<UICamera>();
		root.AddComponent<Camera>();
		foreach (Type type in MainControllers)
			Add(root, type);
		for (int i = 0; i < Parts.GetLength(0); i++)
			Add(root.transform.Find(Parts[i, 1].Name).gameObject, Parts[i, 0]);
		MainValues(root);
		MainLinks(root);
		TableScene(root);
		SettingsScene(root);
		AccountScene(root);
		OnlineScene(root);
		StoreScene(root);
		SceneLinker.Link(root);
		foreach (RegistrationAccount screen in root.GetComponentsInChildren<RegistrationAccount>(true))
			screen.gameObject.AddComponent<Sprite2D_Collect>();
		foreach (Type type in HiddenAtStart)
			root.transform.Find(type.Name).gameObject.SetActive(false);
	}

	static Component Add(GameObject parent, Type type)
	{
		GameObject go = new GameObject(type.Name);
		go.transform.parent = parent.transform;
		return go.AddComponent(type);
	}

	// A controller that more than one job's part needs: added once.
	static Component Shared(GameObject root, Type type)
	{
		Component[] found = root.GetComponentsInChildren(type, true);
		return found.Length > 0 ? found[0] : Add(root, type);
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	static TextMesh TextChild(GameObject parent, string name, string text = "")
	{
		TextMesh mesh = Child(parent, name).AddComponent<TextMesh>();
		mesh.text = text;
		return mesh;
	}

	static T Get<T>(GameObject root) where T : Component
	{
		return root.GetComponentInChildren<T>(true);
	}

	// Each job's part of the main scene, in its own file; the linker then fills what they leave null.
	static partial void TableScene(GameObject root);
	static partial void AccountScene(GameObject root);
	static partial void OnlineScene(GameObject root);
	static partial void StoreScene(GameObject root);
	static partial void SettingsScene(GameObject root);

	// Sets a field the inspector would have set, private ones included.
	public static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
	}

	// A button as the scene wires them: a collider, a label, and a Button Event calling method on target.
	public static GameObject Button(GameObject parent, string name, string label, MonoBehaviour target, string method)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.AddComponent<BoxCollider>();
		go.AddComponent<TextMesh>().text = label;
		go.AddComponent<UIButtonEvent>().onClick.Add(new EventDelegate(target, method));
		return go;
	}

	// What the scene linked beyond one field, one placeholder (before the linker fills the rest).
	static void MainLinks(GameObject root)
	{
		AISelectGameMode mode = Get<AISelectGameMode>(root);
		GameObject online = Localize(Button(mode.gameObject, "Online", "MODE_ONLINE", mode, "SelectOnlineFromUI"), "MODE_ONLINE").gameObject;
		Set(mode, "OnlineButton", online.AddComponent<SpriteRenderer>());
		Set(mode, "NoConnectItemCollider", online.GetComponent<BoxCollider>());
		Localize(Button(mode.gameObject, "OfflineAI", "MODE_OFFLINE_AI", mode, "SelectOfflineAIFromUI"), "MODE_OFFLINE_AI");
		Localize(Button(mode.gameObject, "PassAndPlay", "MODE_PASS_AND_PLAY", mode, "SelesctOfflinePAPFromUI"), "MODE_PASS_AND_PLAY");
		// The mode screen covers all else.
		Cover.Mark(mode.gameObject, 1, false);
		Get<CreateGame_set_controller>(root).MovingCamera = Get<CreateGame_CameraControl>(root).gameObject;
		Get<CreateGame>(root).transform.parent = Get<CreateGame_set_controller>(root).transform;
		Get<FindFriends>(root).gameObject.AddComponent<Sprite2D_Collect>();
	}

	// The inspector values the main scene's code requires.
	static void MainValues(GameObject root)
	{
		Get<PreloaderScreen>(root).m_serverAddrProd = Startup.ServerAddress;
		Get<ManagerConnection>(root).PingAddress = Startup.ServerAddress;

		Logic logic = Get<Logic>(root);
		logic.DbColor = new Logic.DebugColor();
		logic.DbColor.DebugColors = new System.Collections.Generic.List<Logic.DebugColor.ColorElement>();
		foreach (Color c in new[] { Color.white, Color.red, Color.green, Color.yellow })
			logic.DbColor.DebugColors.Add(new Logic.DebugColor.ColorElement { Name = c.ToString(), Color = c });
		logic.GamePlayerSettings = new Logic.PlayerSettings();
		logic.GamePlayerSettings.gameProfiles = GameProfiles();

		// A felt colour for each skin.
		Get<HandlerFeltColor>(root).DefaultColors = new[] { new Color(0.05f, 0.35f, 0.15f), new Color(0.1f, 0.2f, 0.4f) };
	}
}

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
		typeof(Preloader), typeof(Logic), typeof(Messages), typeof(MsgText), typeof(WindowMaster),
		typeof(GameViewManager), typeof(CreateGame), typeof(CreateGame_set_controller), typeof(AISelectGameMode),
		typeof(LoginScreen), typeof(Table2D), typeof(T2D), typeof(FindFriends), typeof(UserProfileController),
		typeof(PlayingCardSetup), typeof(PreloaderScreen), typeof(StartGame), typeof(NetworkEngine_MB),
		typeof(ManagerConnection), typeof(HandlerGames), typeof(HandlerJoinGame), typeof(HandlerNextGame),
		typeof(HandlerCreateGames), typeof(HandlerBuddies), typeof(HandlerAI), typeof(HandlerDeckControl),
		typeof(HandlerFeltColor), typeof(Table3D), typeof(ScinControl), typeof(TimeElapsedConverter),
		typeof(NGUI_CreatePopup), typeof(CreateGame_CameraControl), typeof(CreateGame_SelectGameProfile),
		typeof(CreateGame_MainWindow_c),
	};

	// Screens that wait inactive until the code shows them.
	static readonly Type[] HiddenAtStart = { typeof(CreateGame) };

	public static void Register()
	{
		EngineHost.RegisterScene(0, "Preloader", BuildPreloader);
		EngineHost.RegisterScene(1, "Main", BuildMain);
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
		MainValues(root);
		SceneLinker.Link(root);
		foreach (Type type in HiddenAtStart)
			root.transform.Find(type.Name).gameObject.SetActive(false);
	}

	static Component Add(GameObject parent, Type type)
	{
		GameObject go = new GameObject(type.Name);
		go.transform.parent = parent.transform;
		return go.AddComponent(type);
	}

	static T Get<T>(GameObject root) where T : Component
	{
		return root.transform.Find(typeof(T).Name).GetComponent<T>();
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
	}
}

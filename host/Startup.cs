using UnityEngine;

// The start: opens the game-server stand-in on this machine, registers the scenes and loads the
// preloader, as the engine does when the program opens.
public static class Startup
{
	public const string ServerAddress = "127.0.0.1";
	public const int ServerPort = 9933;

	public static GameServer.Server Server;

	public static void Open()
	{
		EngineHost.Reset();
		if (Server == null)
			Server = GameServer.Server.Open(ServerAddress, ServerPort);
		Scenes.Register();
		Application.LoadLevel(0);
	}

	public static void Close()
	{
		EngineHost.Reset();
		if (Server != null)
			Server.Close();
		Server = null;
	}
}

using UnityEngine;

// The start: opens the game-server stand-in on this machine, registers the scenes and loads the
// preloader, as the engine does when the program opens, or the level (number or scene name) asked for.
public static class Startup
{
	public const string ServerAddress = "127.0.0.1";
	public const int ServerPort = 9933;

	public static GameServer.Server Server;

	public static void Open(string level = "0")
	{
		EngineHost.Reset();
		if (Server == null)
			Server = GameServer.Server.Open(ServerAddress, ServerPort);
		Scenes.Register();
		int number;
		if (int.TryParse(level, out number))
			Application.LoadLevel(number);
		else
			Application.LoadLevel(level);
	}

	public static void Close()
	{
		EngineHost.Reset();
		if (Server != null)
			Server.Close();
		Server = null;
	}
}

using System.IO;
using UnityEngine;

// Starts the program as host/ does, with its own PlayerPrefs folder, and drives it with the
// console device's commands.
public static class Harness
{
	public static void Start(string prefsFolder = null)
	{
		Startup.Close();
		Application.persistentDataPath = prefsFolder ?? Directory.CreateTempSubdirectory("ofc-test").FullName;
		Startup.Open();
		EngineHost.Run(3f);
	}

	public static string Do(string command)
	{
		return ConsoleDevice.Execute(command);
	}

	public static string Screen()
	{
		return ConsoleDevice.Screen();
	}
}

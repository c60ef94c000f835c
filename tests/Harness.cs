using System.IO;
using System.Reflection;
using UnityEngine;

// Starts the program as host/ does, with its own PlayerPrefs folder, and drives it with the
// console device's commands.
public static class Harness
{
	public static void Start(string prefsFolder = null)
	{
		Startup.Close();
		// A new start is a new process: the code's lazily made singletons start empty too.
		const BindingFlags statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
		typeof(Engine.Wrapper.Wrapper).GetField("m_wrapperInstance", statics).SetValue(null, null);
		typeof(Engine.Wrapper.WrapperManager).GetField("m_wrapperManagerInstance", statics).SetValue(null, null);
		typeof(NetworkEngine).GetField("m_networkEngine", statics).SetValue(null, null);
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

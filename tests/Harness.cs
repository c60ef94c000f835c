using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

// Starts the program as host/ does, with its own PlayerPrefs folder, and drives it with the
// console device's commands.
public static class Harness
{
	public static void Start(string prefsFolder = null, string level = "0")
	{
		Fresh();
		Startup.Close();
		// A new start is a new process: the code's lazily made singletons start empty too.
		const BindingFlags statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
		typeof(Engine.Wrapper.Wrapper).GetField("m_wrapperInstance", statics).SetValue(null, null);
		typeof(Engine.Wrapper.WrapperManager).GetField("m_wrapperManagerInstance", statics).SetValue(null, null);
		typeof(NetworkEngine).GetField("m_networkEngine", statics).SetValue(null, null);
		Application.persistentDataPath = prefsFolder ?? Directory.CreateTempSubdirectory("ofc-test").FullName;
		Startup.Open(level);
		EngineHost.Run(3f);
	}

	// The program is started again on the same PlayerPrefs, while the server stand-in keeps running.
	public static void Restart()
	{
		Fresh();
		Startup.Open();
		EngineHost.Run(3f);
	}

	// As a new process would: the running program quits, and the project's static fields (the
	// network singletons, Instance fields, listener lists) go back to the values they started with.
	static void Fresh()
	{
		EngineHost.Quit();
		foreach (KeyValuePair<FieldInfo, object> start in Statics)
			start.Key.SetValue(null, Copy(start.Value));
	}

	static readonly Dictionary<FieldInfo, object> Statics = Snapshot();

	static Dictionary<FieldInfo, object> Snapshot()
	{
		Dictionary<FieldInfo, object> statics = new Dictionary<FieldInfo, object>();
		foreach (Type type in typeof(Logic).Assembly.GetTypes())
			if (!type.IsGenericTypeDefinition)
				foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly)
						statics[f] = Copy(f.GetValue(null));
		return statics;
	}

	// Lists and dictionaries are copied, so what the program adds to them is not kept.
	static object Copy(object value)
	{
		if (value is Array array)
			return array.Clone();
		if (value is IList list)
		{
			IList copy = (IList)Activator.CreateInstance(value.GetType());
			foreach (object item in list)
				copy.Add(item);
			return copy;
		}
		if (value is IDictionary map)
		{
			IDictionary copy = (IDictionary)Activator.CreateInstance(value.GetType());
			foreach (DictionaryEntry entry in map)
				copy.Add(entry.Key, entry.Value);
			return copy;
		}
		return value;
	}

	public static string Do(string command)
	{
		return ConsoleDevice.Execute(command);
	}

	// As a user would: a button in a closed side menu is reached by opening that menu from the top
	// bar first (Menu opens the left one, Buddies the right one).
	public static void OpenMenuOf(GameObject button)
	{
		OpenSideMenu menu = button.GetComponentInParent<OpenSideMenu>();
		if (menu != null && !menu.menuOpened)
			Do("click Main/TopBar/" + (menu.itIsLeftMenu ? "MenuButton" : "BuddiesButton"));
	}

	public static void OpenMenu()
	{
		OpenMenuOf(GameObject.Find("Main/LeftMenuAnchor/LeftMenu"));
	}

	public static string Screen()
	{
		return ConsoleDevice.Screen();
	}
}

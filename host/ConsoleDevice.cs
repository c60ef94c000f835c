using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

// Stands in for the touch screen and the display: one command a line, frames run after each.
public static class ConsoleDevice
{
	// Frames run after each command, so what it started shows on the next `screen`.
	public static float SettleSeconds = 0.5f;

	public static void Run(TextReader input, TextWriter output)
	{
		string line;
		while ((line = input.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0)
				continue;
			if (line == "quit")
				break;
			output.Write(Execute(line));
		}
		EngineHost.Quit();
	}

	public static string Execute(string line)
	{
		string[] words = line.Split(new[] { ' ' }, 2);
		string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
		string answer = string.Empty;
		switch (words[0])
		{
			case "screen":
				return Screen();
			case "click":
				answer = Click(rest);
				break;
			case "type":
				answer = Type(rest);
				break;
			case "drag":
				answer = Drag(rest);
				break;
			case "key":
				KeyCode key;
				if (Enum.TryParse(rest, true, out key))
					EngineHost.PressKey(key);
				else
					answer = "no key " + rest + "\n";
				break;
			case "wait":
				EngineHost.Run(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture));
				return answer;
			default:
				return "commands: screen, click PATH, type PATH TEXT, drag PATH TO-PATH, key NAME, wait SECONDS, quit\n";
		}
		EngineHost.Run(SettleSeconds);
		return answer;
	}

	// The visible texts and the clickable objects, each by its hierarchy path.
	public static string Screen()
	{
		StringBuilder clicks = new StringBuilder();
		Dictionary<string, int> seen = new Dictionary<string, int>();
		foreach (GameObject go in EngineHost.AllObjects())
		{
			if (!go.activeInHierarchy)
				continue;
			// Objects cloned from one prefab share a path; the second and later get #2, #3, ...
			string path = EngineHost.GetPath(go);
			int n;
			seen[path] = n = seen.TryGetValue(path, out n) ? n + 1 : 1;
			Collider collider = go.GetComponent<Collider>();
			if (collider != null && collider.enabled)
				clicks.AppendLine("  " + path + (n > 1 ? "#" + n : string.Empty));
		}
		foreach (GUIRecord r in EngineHost.guiRecords)
			if (r.kind == "Button")
				clicks.AppendLine("  gui:" + r.text);
		return "texts:\n  " + string.Join("\n  ", Texts()) + "\nclickable:\n" + clicks;
	}

	public static List<string> Texts()
	{
		List<string> texts = new List<string>();
		foreach (GameObject go in EngineHost.AllObjects())
		{
			string text = go.activeInHierarchy ? Text(go) : null;
			if (!string.IsNullOrEmpty(text))
				texts.Add(EngineHost.GetPath(go) + ": " + text.Replace("\n", " | "));
		}
		foreach (GUIRecord r in EngineHost.guiRecords)
			if (r.kind != "Button" && !string.IsNullOrEmpty(r.text))
				texts.Add("gui: " + r.text);
		return texts;
	}

	static string Text(GameObject go)
	{
		UIInput input = go.GetComponent<UIInput>();
		if (input != null)
			return "[" + input.value + "]";
		UILabel label = go.GetComponent<UILabel>();
		if (label != null && label.enabled && label.alpha > 0f)
			return label.text;
		TextMesh mesh = go.GetComponent<TextMesh>();
		if (mesh != null && (go.renderer == null || go.renderer.enabled))
			return mesh.text;
		return null;
	}

	static GameObject Find(string path)
	{
		int mark = path.LastIndexOf('#'), n;
		if (mark < 0 || !int.TryParse(path.Substring(mark + 1), out n))
			n = 1;
		else
			path = path.Substring(0, mark);
		foreach (GameObject go in EngineHost.AllObjects())
			if (go.activeInHierarchy && EngineHost.GetPath(go) == path && --n == 0)
				return go;
		return null;
	}

	// A finger reaches only what `screen` lists as clickable: an object with an enabled collider.
	static GameObject Touchable(string path)
	{
		GameObject go = Find(path);
		Collider collider = go == null ? null : go.GetComponent<Collider>();
		return collider != null && collider.enabled ? go : null;
	}

	static string Click(string path)
	{
		if (path.StartsWith("gui:"))
			return EngineHost.ClickGUI(path.Substring(4)) ? string.Empty : "no button " + path + "\n";
		GameObject go = Touchable(path);
		if (go == null)
			return "nothing at " + path + "\n";
		go.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
		UICamera.Click(go);
		go.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
		return string.Empty;
	}

	static string Type(string rest)
	{
		int space = rest.IndexOf(' ');
		string path = space < 0 ? rest : rest.Substring(0, space);
		GameObject go = Find(path);
		if (go == null)
			return "nothing at " + path + "\n";
		UICamera.Type(go, space < 0 ? string.Empty : rest.Substring(space + 1));
		return string.Empty;
	}

	static string Drag(string rest)
	{
		string[] paths = rest.Split(' ');
		GameObject from = paths.Length == 2 ? Touchable(paths[0]) : null;
		GameObject to = paths.Length == 2 ? Find(paths[1]) : null;
		// The drop target's collider is looked at mid-drag, as the code turns the rows on when a card is picked up.
		if (from == null || to == null || !UICamera.Drag(from, to))
			return "nothing at " + rest + "\n";
		return string.Empty;
	}
}

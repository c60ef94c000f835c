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
			if (collider != null && collider.enabled && Shade(go) == 0)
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
			string text = go.activeInHierarchy && Shade(go) < 2 ? Text(go) : null;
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

	// How the display shows an object: 0 shown; 1 dimmed by a popup over it (its texts stay listed,
	// the finger does not reach it); 2 hidden, in a closed side menu or under a screen that covers it.
	static int Shade(GameObject go)
	{
		OpenSideMenu menu = go.GetComponentInParent<OpenSideMenu>();
		if (menu != null && !menu.menuOpened)
			return 2;
		Cover own = go.GetComponentInParent<Cover>();
		int shade = 0;
		foreach (Cover cover in UnityEngine.Object.FindObjectsOfType<Cover>())
			if (cover.layer > (own == null ? 0 : own.layer) && !Array.Exists(cover.keeps, k => go.transform.IsChildOf(k.transform)))
				shade = Math.Max(shade, cover.dims ? 1 : 2);
		return shade;
	}

	// The object at a path that the finger reaches: shown, and neither dimmed nor covered.
	static GameObject Find(string path)
	{
		int mark = path.LastIndexOf('#'), n;
		if (mark < 0 || !int.TryParse(path.Substring(mark + 1), out n))
			n = 1;
		else
			path = path.Substring(0, mark);
		foreach (GameObject go in EngineHost.AllObjects())
			if (go.activeInHierarchy && EngineHost.GetPath(go) == path && --n == 0)
				return Shade(go) == 0 ? go : null;
		return null;
	}

	// A finger reaches only what `screen` lists as clickable: an object with an enabled collider, in sight.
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

// A builder's mark on a screen: while it is shown, what lies in a lower layer is out of the finger's
// reach, and out of `screen` too unless the screen only dims it; what lies under `keeps` stays.
public class Cover : MonoBehaviour
{
	public int layer;
	public bool dims;
	public GameObject[] keeps;

	public static void Mark(GameObject screen, int layer, bool dims, params GameObject[] keeps)
	{
		Cover cover = screen.AddComponent<Cover>();
		cover.layer = layer;
		cover.dims = dims;
		cover.keeps = keeps;
	}
}

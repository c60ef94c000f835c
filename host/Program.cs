using System;
using System.Collections.Generic;
using UnityEngine;

// `dotnet run --project host [-- LEVEL]`: starts the program (or the level asked for), shows each
// text that appears while it loads, then hands the console to the device.
public static class Program
{
	public static void Main(string[] args)
	{
		Startup.Open(args.Length > 0 ? args[0] : "0");
		HashSet<string> shown = new HashSet<string>();
		for (int frame = 0; frame < 90; frame++)
		{
			EngineHost.Step();
			foreach (string text in ConsoleDevice.Texts())
				if (shown.Add(text))
					Console.WriteLine(text);
		}
		Console.Write(ConsoleDevice.Screen());
		ConsoleDevice.Run(Console.In, Console.Out);
		Startup.Close();
	}
}

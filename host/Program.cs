using System;
using UnityEngine;

// `dotnet run --project host`: starts the program and hands the console to the device.
public static class Program
{
	public static void Main(string[] args)
	{
		Startup.Open();
		EngineHost.Run(3f);
		Console.Write(ConsoleDevice.Screen());
		ConsoleDevice.Run(Console.In, Console.Out);
		Startup.Close();
	}
}

using UnityEngine;

// The start: does the engine's part for the project's code.
public static class Program
{
	public static void Main(string[] args)
	{
		EngineHost.Run(1f);
	}
}

using System;
using UnityEngine;

/// <summary>
/// Starts the game on the stand-in engine: the logo, loading screen and menu play by themselves, then the
/// first chamber opens and a short scripted run plays it as a player would. "chamber" opens the chamber alone.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		bool chamberOnly = args.Length > 0 && args[0] == "chamber";
		Game.Open(chamberOnly ? Game.FirstChamber : Game.Logo);
		if (!chamberOnly) FrontEndRun();
		Host.OpenLevel(Game.FirstChamber);
		Console.WriteLine("Chamber: level " + Application.loadedLevel + " (" + Application.loadedLevelName + ")");
		Host.Seconds(0.5f);
		Console.WriteLine("Errors logged: " + Host.Errors.Count);
		return Host.Errors.Count == 0 ? 0 : 1;
	}

	static void FrontEndRun()
	{
		Console.WriteLine("Logo: level " + Application.loadedLevel);
		Host.Seconds(9.5f);
		Console.WriteLine("Logo played through, now level " + Application.loadedLevel + " (" + Application.loadedLevelName + ")");
		Host.Frames(2);
		Console.WriteLine("Loading screen passed, now level " + Application.loadedLevel + " (" + Application.loadedLevelName + ")");
		Host.Frames(2);
	}
}

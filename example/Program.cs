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
		if (!chamberOnly)
		{
			FrontEndRun();
			Host.OpenLevel(Game.FirstChamber);
		}
		Console.WriteLine("Chamber: level " + Application.loadedLevel + " (" + Application.loadedLevelName + ")");
		ChamberRun();
		Console.WriteLine("Errors logged: " + Host.Errors.Count);
		foreach (string e in Host.Errors) Console.WriteLine("  " + e);
		return Host.Errors.Count == 0 ? 0 : 1;
	}

	static void Report(string step)
	{
		GameObject p = Play.Player;
		Console.WriteLine(step + ": player at " + p.transform.position + " facing " + p.transform.forward + ", grounded " + p.GetComponent<CharacterController>().isGrounded);
	}

	static void ChamberRun()
	{
		Host.Seconds(1.2f);
		Report("Standing");
		Play.Hold(KeyCode.W, 1.2f);
		Host.Seconds(1.5f);
		Report("Walked to the gun");
		Console.WriteLine("  gun allowed: green " + Play.Walker.AllowGreenPortal + ", red " + Play.Walker.AllowRedPortal);
		Play.Face(new Vector3(10, 1.5f, 1));
		Report("Faced the east wall");
		Play.Click(1);
		Host.Seconds(0.5f);
		PortalColisionController pcc = GameObject.FindWithTag("PortalController").GetComponent<PortalColisionController>();
		Console.WriteLine("  portal 1: " + (pcc.portal1 ? pcc.portal1.position.ToString() : "none"));
		Play.Face(new Vector3(0, 1.5f, 10));
		Report("Faced the north wall");
		Play.Click(0);
		Host.Seconds(0.5f);
		Console.WriteLine("  portal 2: " + (pcc.portal2 ? pcc.portal2.position.ToString() : "none") + " on " + pcc.portal1isON + pcc.portal2isON + " collision " + pcc.Collision1isON + pcc.Collision2isON);
		Play.Face(pcc.portal1.position);
		Report("Faced portal 1");
		Host.Press(KeyCode.W);
		for (int i = 0; i < 250 && Play.Player.transform.position.z < 8; i++)
		{
			Host.Frame();
			if (i % 10 == 0) Console.WriteLine("   " + i + " " + Play.Player.transform.position + " v " + Play.Walker.Velocity + " tag " + Play.Player.tag + " mfs " + (Play.Player.GetComponent("ModifiedFpsScript") != null));
		}
		Host.Release(KeyCode.W);
		Report("Walked into portal 1");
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

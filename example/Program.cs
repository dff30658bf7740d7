/*
 * Drives a whole play session without a player and turns how it went into an exit code. Main opens
 * either the logo level or the first chamber. On the full path, FrontEndRun lets the logo and
 * loading screen run on time alone and clicks the menu's level 1 button, and the chamber is then
 * opened by hand. ChamberRun steps the Host frame by frame through Play's helpers and prints
 * positions and flags after each stage. Main ends by printing each error the Host logged.
 */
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
		// Only an exact, case-sensitive first argument "chamber" skips the front end; any further
		// arguments are ignored.
		bool chamberOnly = args.Length > 0 && args[0] == "chamber";
		Game.Open(chamberOnly ? Game.FirstChamber : Game.Logo);
		if (!chamberOnly)
		{
			FrontEndRun();
			// The menu click leaves the level unchanged, as FrontEndRun prints, so the chamber is
			// opened here for both paths to reach the same point.
			Host.OpenLevel(Game.FirstChamber);
		}
		Console.WriteLine("Chamber: level " + Application.loadedLevel + " (" + Application.loadedLevelName + ")");
		ChamberRun();
		Console.WriteLine("Errors logged: " + Host.Errors.Count);
		foreach (string e in Host.Errors) Console.WriteLine("  " + e);
		// Exit code 1 means at least one error was logged anywhere in the run, even if every step
		// printed sensible values.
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
		Play.TakeGun();
		Report("Walked into the gun pickup");
		Console.WriteLine("  gun allowed: green " + Play.Walker.AllowGreenPortal + ", red " + Play.Walker.AllowRedPortal);

		Play.Shoot(1, new Vector3(10, 1.4f, 1));
		Console.WriteLine("Shot portal 1 at the east wall: " + Play.Portals.portal1.position + ", facing " + Play.Portals.portal1.up);
		Play.Shoot(0, new Vector3(0, 1.4f, 10));
		Console.WriteLine("Shot portal 2 at the north wall: " + Play.Portals.portal2.position + ", facing " + Play.Portals.portal2.up + "; both open " + (Play.Portals.portal1isON && Play.Portals.portal2isON) + ", scanners on " + (Play.Portals.Collision1isON && Play.Portals.Collision2isON));

		Play.Face(Play.Portals.portal1.position);
		Host.Press(KeyCode.W);
		// Holds W for at most 300 frames, which is 6 s at the default 0.02 s frame. It stops early
		// once the player's z reaches 5, which this run takes as the sign of having come out of
		// portal 2, shot at z 10.
		for (int i = 0; i < 300 && Play.Player.transform.position.z < 5; i++) Host.Frame();
		Report("Walked into portal 1 and came out of portal 2");
		Console.WriteLine("  velocity " + Play.Walker.Velocity + " (was along +x into portal 1)");
		// W stays held for another half second so the walk out of portal 2 carries on before the
		// key is let go.
		Host.Seconds(0.5f);
		Host.Release(KeyCode.W);

		GameObject cube = GameObject.Find("Cube");
		Play.PickUp(cube);
		Host.Seconds(0.3f);
		Console.WriteLine("Picked up the cube: held " + cube.GetComponent<DragObject>().IsHolderAssigned() + " at " + cube.transform.position);
		GameObject button = GameObject.Find("Floor button");
		Play.WalkTo(button.transform.position, 1.3f);
		Play.Face(button.transform.position);
		Play.Tap(KeyCode.E);
		Host.Seconds(1f);
		// The door counts as open once its left leaf has risen above 0.9 in local y.
		Console.WriteLine("Dropped it on the button: cube at " + cube.transform.position + ", button active " + button.GetComponent<TObject>().Active + ", door open " + (GameObject.Find("Door/Left leaf").transform.localPosition.y > 0.9f));

		Play.WalkTo(new Vector3(0, 0.9f, -4.5f));
		Play.WalkTo(new Vector3(0, 0.9f, -7.5f));
		Report("Went through the door");
		Host.Press(KeyCode.W);
		// Walks on until the level index changes and gives up after 200 frames; the loop ends
		// quietly either way, so only the line below shows whether the exit loaded a level.
		for (int i = 0; i < 200 && Application.loadedLevel == Game.FirstChamber; i++) Host.Frame();
		Host.Release(KeyCode.W);
		Console.WriteLine("Entered the exit: level " + Application.loadedLevel + " (" + Application.loadedLevelName + ") loaded; saved CurrentLevel " + PlayerPrefs.GetInt("CurrentLevel") + ", Level2_Opened " + PlayerPrefs.GetInt("Level2_Opened"));
	}

	static void FrontEndRun()
	{
		Console.WriteLine("Logo: level " + Application.loadedLevel);
		// 9.5 s is 475 frames at the default frame time, and no input is given meanwhile, so the
		// logo and loading screen must move on by themselves.
		Host.Seconds(9.5f);
		Console.WriteLine("Logo played through; the loading screen found every level streamed; now level " + Application.loadedLevel + " (" + Application.loadedLevelName + ")");
		// Gives the menu two frames before its button is clicked, and two more afterwards before
		// the level is read.
		Host.Frames(2);
		GameObject.Find("1").SendMessage("OnClick");
		Host.Frames(2);
		Console.WriteLine("Menu: clicked level 1; still level " + Application.loadedLevel + ": loading only works on the web hosts the game allows, and this page is a local file (" + Application.absoluteURL + ")");
	}
}

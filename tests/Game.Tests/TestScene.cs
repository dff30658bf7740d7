using System;
using UnityEngine;

/// <summary>Opens a small scene of a test's own on a fresh stand-in engine; the lookups the tests share.</summary>
static class TestScene
{
	public static PortalColisionController Pcc { get { return Play.Portals; } }
	public static GameObject Find(string name) { return GameObject.Find(name); }

	public static void Open(Action build)
	{
		Host.Start();
		Host.RegisterLevel(0, "Test", build);
		Host.OpenLevel(0);
	}

	/// <summary>The example's first chamber, after the setup's saved settings, with the player holding the gun.</summary>
	public static void ChamberWithGun(Action setup = null)
	{
		Game.Open(Game.FirstChamber, setup);
		Host.Seconds(1.2f);
		Play.TakeGun();
	}
}

using System;
using UnityEngine;

/// <summary>Opens a small scene of a test's own on a fresh stand-in engine.</summary>
static class TestScene
{
	public static void Open(Action build)
	{
		Host.Start();
		Host.RegisterLevel(0, "Test", build);
		Host.OpenLevel(0);
	}
}

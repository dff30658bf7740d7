using UnityEngine;

/// <summary>The build's levels: 0 logo, 1 loading, 2 menu, 3 to 5 the test chambers, 6 the finish title.</summary>
public static class Game
{
	public const int Logo = 0, Loading = 1, Menu = 2, FirstChamber = 3, Finish = 6;

	public static void RegisterLevels()
	{
		Host.RegisterLevel(Logo, "Logo", FrontEnd.Logo);
		Host.RegisterLevel(Loading, "Loading", FrontEnd.Loading);
		Host.RegisterLevel(Menu, "Menu", FrontEnd.Menu);
		for (int i = 0; i < FrontEnd.LevelButtons; i++)
			Host.RegisterLevel(FirstChamber + i, "Level" + (i + 1), Chamber.Build);
		Host.RegisterLevel(Finish, "Finish", FrontEnd.Finish);
	}

	/// <summary>A fresh engine with the game's levels, opened at one of them after the saved settings the
	/// setup makes.</summary>
	public static void Open(int level, System.Action setup = null)
	{
		Host.Start();
		RegisterLevels();
		if (setup != null) setup();
		Host.OpenLevel(level);
	}
}

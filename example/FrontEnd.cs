/*
 * Builds the scenes outside the chambers. These are a logo camera with a fade, bloom, vignetting
 * and three sounds, and a loading camera with a progress text. There is also the menu, with music,
 * level buttons, display options and a cursor, and the finish title. Each scene starts from
 * MainCamera, which adds a tagged camera object.
 */
using UnityEngine;

/// <summary>The front end's scenes: 0 the logo, 1 the loading screen, 2 the menu, and the finish title.</summary>
public static class FrontEnd
{
	/// <summary>
	/// Number of level buttons on the menu. Game also uses it to register that many chamber levels.
	/// </summary>
	public const int LevelButtons = 3;

	public static GameObject MainCamera(Vector3 position)
	{
		GameObject cam = Build.Object("Main Camera", null, position, typeof(Camera));
		cam.tag = "MainCamera";
		return cam;
	}

	public static void Logo()
	{
		GameObject cam = MainCamera(Vector3.zero);
		cam.AddComponent<FadeInOut>().FadeTexture = new Texture2D(1, 1) { name = "black" };
		Build.Audio(cam, "logo-sound", 3f);
		LogoController logo = cam.AddComponent<LogoController>();
		logo.balf = cam.AddComponent<BloomAndLensFlares>();
		logo.vef = cam.AddComponent<Vignetting>();
		logo.Reverse = Build.Audio(cam, "reverse", 1.5f);
		logo.Boom = Build.Audio(cam, "boom", 2f);
	}

	public static void Loading()
	{
		MainCamera(Vector3.zero);
		Build.Object("Progress", null, Vector3.zero, typeof(GUIText), typeof(DownloadingProgress));
	}

	static GameObject Button(string name, Transform parent, Vector3 position, string label)
	{
		// Each button is a colour-tinted root with a sliced-sprite background and a label child,
		// plus a BoxCollider at its default size.
		GameObject button = Build.Object(name, parent, position, typeof(UIButtonColor));
		Build.Object("Background", button.transform, Vector3.zero, typeof(UISlicedSprite));
		Build.Object("Label", button.transform, Vector3.zero, typeof(UILabel)).GetComponent<UILabel>().text = label;
		button.AddComponent<BoxCollider>();
		return button;
	}

	public static void Menu()
	{
		MainCamera(new Vector3(0, 0, -10));
		Build.Object("MenuController", null, Vector3.zero, typeof(SwitchQualitySettings), typeof(AudioController));
		GameObject music = Build.Object("Music", null, Vector3.zero);
		Build.Audio(Build.Object("Theme", music.transform, Vector3.zero), "theme", 120f);
		Build.Audio(Build.Object("Ambience", music.transform, Vector3.zero), "ambience", 60f);
		GameObject ui = Build.Object("UI", null, Vector3.zero);
		// Buttons named 1 to 3 sit at x -1, 0 and 1 in a row at y 1, labelled Level 1 to Level 3.
		for (int i = 1; i <= LevelButtons; i++)
			Button(i.ToString(), ui.transform, new Vector3(-2 + i, 1, 0), "Level " + i).AddComponent<ClickLoadLevel>();
		// Named 01, the New game button carries both ContinuePlaying and ClickLoadLevel.
		GameObject next = Button("01", ui.transform, new Vector3(3, -1, 0), "New game");
		next.AddComponent<ContinuePlaying>();
		next.AddComponent<ClickLoadLevel>();
		Button("Fullscreen", ui.transform, new Vector3(-3, -2, 0), "Fullscreen").AddComponent<ClickFullscreen>();
		GameObject resolutions = Build.Object("Resolutions", ui.transform, new Vector3(-1, -2, 0), typeof(UIPopupList));
		resolutions.AddComponent<ResolutionController>();
		Button("Our site", ui.transform, new Vector3(1, -2, 0), "Our site").AddComponent<ClickOurSite>();
		Button("More games", ui.transform, new Vector3(3, -2, 0), "More games").AddComponent<ClickMoreGames>();
		Build.Object("Cursor", null, Vector3.zero, typeof(CursorController)).GetComponent<CursorController>().originalCursor = new Texture2D(32, 32) { name = "cursor" };
	}

	/// <summary>After the last chamber: a click opens the studio site, Tab goes back to the menu.</summary>
	public static void Finish()
	{
		MainCamera(new Vector3(0, 0, -10)).AddComponent<MouseProjectileSpawner>();
		// An 8 by 4 solid box on layer 0 at the origin, 10 m in front of the camera.
		GameObject title = Build.Box("Finish title", null, Vector3.zero, new Vector3(8, 4, 1), 0, false);
		title.AddComponent<FinishTitle>();
	}
}

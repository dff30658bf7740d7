/*
 * Checks the front end: the logo intro, the loading screen, the menu's level, continue and link
 * buttons, quality, resolution, audio, gun and mouse settings, the cursor and the in-game tips.
 * Most tests set PlayerPrefs or streaming progress in the callback passed to Game.Open, then run a
 * frame and read UI components, Screen, QualitySettings, audio volumes or Host's recorded GUI
 * draws, errors, opened URLs and evaluated scripts. The logo test runs on an absolute timeline
 * kept in a static start time that the At helper steps toward. Several tests expect an error
 * beginning with FormatException when a saved value or a button name cannot be read as a number.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J1-J10: the front end's jobs, in the example's scenes.</summary>
public class FrontEndTests
{
	/// <summary>
	/// The scene time of the logo test's first frame; At measures elapsed time against it, so it
	/// must be set before At is called.
	/// </summary>
	static float s_Start;

	/// <summary>Runs frames until that much scene time has passed since the first frame.</summary>
	static void At(float seconds)
	{
		while (Time.time - s_Start < seconds - 1e-4f) Host.Frame();
	}

	/// <summary>
	/// Black means some GUI draw is fully opaque and as wide as the screen.
	/// </summary>
	static bool ScreenBlack() { return Host.GuiDrawn.Any(d => d.color.a == 1f && d.rect.width == Screen.width); }
	/// <summary>
	/// Clear means no GUI draw is as wide as the screen.
	/// </summary>
	static bool ScreenClear() { return !Host.GuiDrawn.Any(d => d.rect.width == Screen.width); }

	[Fact]
	public void J1_LogoIntroFadesPlaysAndFlaresOnItsTimeline()
	{
		Game.Open(Game.Logo);
		Camera cam = Camera.main;
		AudioSource[] sources = cam.gameObject.GetComponentsInChildren<AudioSource>();
		Vignetting vignetting = cam.GetComponent<Vignetting>();
		BloomAndLensFlares bloom = cam.GetComponent<BloomAndLensFlares>();
		Host.Frame();
		// The timeline starts after one frame, so every At mark is relative to that frame.
		s_Start = Time.time;
		Assert.True(ScreenBlack());
		At(0.98f);
		Assert.True(ScreenBlack());
		At(1.9f);
		Assert.True(ScreenClear());
		Assert.False(sources[0].isPlaying);
		At(2.3f);
		Assert.True(sources[0].isPlaying);
		At(3f);
		// By 3 s the bloom's settings have reached 0.5 and 0.6.
		Assert.Equal(0.5f, bloom.lensflareThreshhold, 3);
		Assert.Equal(0.6f, bloom.sepBlurSpread, 3);
		At(3.9f);
		// Chromatic aberration peaks at 120 by 3.9 s and is strictly on its way down at 4.2 s.
		Assert.Equal(120f, vignetting.chromaticAberration);
		Assert.True(sources[2].isPlaying);
		At(4.2f);
		Assert.InRange(vignetting.chromaticAberration, 1f, 119f);
		At(8.4f);
		Assert.True(ScreenBlack());
		At(9.38f);
		// The switch to the loading scene falls between 9.38 s and 9.4 s.
		Assert.Equal(Game.Logo, Application.loadedLevel);
		At(9.4f);
		Assert.Equal(Game.Loading, Application.loadedLevel);
	}

	[Fact]
	public void J2_LoadingScreenGoesOnOnceStreamedElseShowsWeightedProgress()
	{
		Game.Open(Game.Loading);
		Host.Frame();
		// With nothing to wait for, one frame moves on to the menu.
		Assert.Equal(Game.Menu, Application.loadedLevel);

		// Scene 3 half streamed keeps the loading screen up; the figure shown is 55 %, not the raw
		// 50.
		Game.Open(Game.Loading, () => Host.SetStreamProgress(3, 0.5f));
		Host.Frames(3);
		Assert.Equal(Game.Loading, Application.loadedLevel);
		Assert.Equal("55 %", GameObject.Find("Progress").guiText.text);
	}

	static void Click(string name) { GameObject.Find(name).SendMessage("OnClick"); }

	[Fact]
	public void J3_LevelButtonsShowOpenedStreamingAndLockedLevelsAndTheClickStaysLockedHere()
	{
		Game.Open(Game.Menu, () =>
		{
			PlayerPrefs.SetInt("Level2_Opened", 1);
			Host.SetStreamProgress(4, 0.4f);
		});
		Host.Frame();
		Color gold = new Color(1f, 0.8f, 0f, 1f);
		// Opened levels get a gold background; a level still streaming hovers blue and shows its
		// percentage.
		Assert.Equal(gold, GameObject.Find("UI/1/Background").GetComponent<UISlicedSprite>().color);
		Assert.Equal(Color.blue, GameObject.Find("2").GetComponent<UIButtonColor>().hover);
		Assert.Equal("Level 2 (40%)", GameObject.Find("2/Label").GetComponent<UILabel>().text);
		// "More games" opens levels 1 to 19 when it wakes, so a level past them is still locked.
		GameObject locked = new GameObject("20", typeof(UIButtonColor), typeof(ClickLoadLevel));
		new GameObject("Label", typeof(UILabel)).transform.parent = locked.transform;
		Host.Frame();
		Assert.Equal(Color.red, locked.GetComponent<UIButtonColor>().pressed);

		// Once scene 4 is fully streamed, level 2's button turns gold and drops the percentage.
		Host.SetStreamProgress(4, 1f);
		Host.Frames(2);
		Assert.Equal(gold, GameObject.Find("2").GetComponent<UIButtonColor>().hover);
		Assert.Equal("Level 2", GameObject.Find("2/Label").GetComponent<UILabel>().text);

		// The page runs from a local file, not one of the hosts the check allows: nothing loads.
		Click("1");
		Host.Frames(2);
		Assert.Equal(Game.Menu, Application.loadedLevel);
		// The click loads nothing and records no error.
		Assert.Empty(Host.Errors);

		// A ClickLoadLevel button named Back is expected to record an error beginning with
		// FormatException.
		GameObject back = new GameObject("Back", typeof(UIButtonColor), typeof(ClickLoadLevel));
		Host.Frame();
		Assert.Contains(Host.Errors, e => e.StartsWith("FormatException"));
	}

	[Fact]
	public void J4_ContinueButtonTakesTheSavedLevelOrStaysAsItIs()
	{
		Game.Open(Game.Menu, () =>
		{
			PlayerPrefs.SetInt("CurrentLevel", 3);
			Host.SetStreamProgress(5, 0.3f);
		});
		Host.Frame();
		// Continue is found as UI/03 from the saved level 3 and sits at x 0.
		GameObject button = GameObject.Find("UI/03");
		Assert.NotNull(button);
		Assert.Equal(0f, button.transform.localPosition.x);
		// ClickLoadLevel reads level 3 from the name: it shows scene 5's streaming.
		Assert.Equal("Continue (30%)", button.GetComponentInChildren<UILabel>().text);

		// With no saved level, the button is UI/01, labelled New game, at x 3.
		Game.Open(Game.Menu);
		Host.Frame();
		button = GameObject.Find("UI/01");
		Assert.Equal("New game", button.GetComponentInChildren<UILabel>().text);
		Assert.Equal(3f, button.transform.localPosition.x);
	}

	[Fact]
	public void J5_LinksOpenTheStudioPagesUnlockLevelsAndTheFinishTitleGoesBack()
	{
		Game.Open(Game.Menu);
		// Opening the menu marks levels up to 19 opened but not 20.
		Assert.Equal(1, PlayerPrefs.GetInt("Level19_Opened"));
		Assert.Equal(0, PlayerPrefs.GetInt("Level20_Opened"));
		Host.Frame();
		Click("Our site");
		Click("More games");
		// Our site is opened as a URL; More games is run as a script that opens a new window.
		Assert.Equal(new[] { "http://www.studio-games.example/" }, Host.OpenedUrls);
		Assert.Equal(new[] { "window.open('http://www.studio-games.example/games/','_blank')" }, Host.EvaluatedScripts);

		Game.Open(Game.Finish);
		Host.Frame();
		Host.MoveMouse(new Vector3(400, 300, 0));
		Host.PressMouse(0);
		Host.Frame();
		// The click on the Finish title opens no further URL; Tab goes back to the menu.
		Assert.Equal(new[] { "http://www.studio-games.example/" }, Host.OpenedUrls);
		Host.Press(KeyCode.Tab);
		Host.Frame();
		Assert.Equal(Game.Menu, Application.loadedLevel);
	}

	[Fact]
	public void J6_QualityNamesCountFromTheEndOfTheEnginesList()
	{
		string[] saved = { "Fast", "Normal", "High", "Ultra", "Other" };
		// Each name maps to a count from the end of the quality list; for example, with six names,
		// Fast gives level 6 - 4 = 2, and an unknown name gives the same as Normal.
		int[] fromEnd = { 4, 3, 2, 1, 3 };
		for (int i = 0; i < saved.Length; i++)
		{
			// The lambda captures the loop variable i, so it must run during Game.Open, before i
			// changes.
			Game.Open(Game.Menu, () => PlayerPrefs.SetString("QualitySettings", saved[i]));
			Host.Frame();
			Assert.Equal(QualitySettings.names.Length - fromEnd[i], QualitySettings.GetQualityLevel());
		}
	}

	[Fact]
	public void J6_FullscreenTogglesAtTheSavedResolutionAndTheListKeepsLargeOnes()
	{
		Game.Open(Game.Menu, () =>
		{
			PlayerPrefs.SetString("ResolutionSettings", "1280x1024");
			Host.SetResolutions(new Resolution { width = 640, height = 480 }, new Resolution { width = 1024, height = 768 }, new Resolution { width = 1280, height = 1024 });
		});
		Host.Frame();
		// 640x480 is left out of the list; 1024x768 and above are kept.
		Assert.Equal(new[] { "1024x768", "1280x1024" }, GameObject.Find("Resolutions").GetComponent<UIPopupList>().items);
		Click("Fullscreen");
		Assert.True(Screen.fullScreen);
		// Fullscreen uses the saved 1280x1024; toggled back, the width returns to 800.
		Assert.Equal(1280, Screen.width);
		Assert.Equal(1024, Screen.height);
		Click("Fullscreen");
		Assert.False(Screen.fullScreen);
		Assert.Equal(800, Screen.width);

		// A saved resolution of full is expected to record an error beginning with FormatException
		// when toggled.
		Game.Open(Game.Menu, () => PlayerPrefs.SetString("ResolutionSettings", "full"));
		Host.Frame();
		Click("Fullscreen");
		Assert.Contains(Host.Errors, e => e.StartsWith("FormatException"));
	}

	[Fact]
	public void J7_AudioSettingsSetMusicPortalsAndPlayerVolumes()
	{
		Action saved = () =>
		{
			PlayerPrefs.SetFloat("MusicVolume", 0.8f);
			PlayerPrefs.SetFloat("MasterVolume", 0.25f);
			PlayerPrefs.SetInt("Mute", 1);
		};
		Game.Open(Game.Menu, saved);
		Host.Frame();
		foreach (AudioSource music in GameObject.Find("Music").GetComponentsInChildren<AudioSource>())
		{
			// Music volume is 0.2 × 4 × 0.8 × 0.25 = 0.16, and mute is applied too.
			Assert.Equal(0.2f * 4 * 0.8f * 0.25f, music.volume, 5);
			Assert.True(music.mute);
		}

		Game.Open(Game.FirstChamber, saved);
		Host.Seconds(1.1f);
		GameObject player = GameObject.Find("Player");
		// The player is 1.6 × 0.25 = 0.4 and the gun sound 0.4 × 0.25 = 0.1.
		Assert.Equal(1.6f * 0.25f, player.audio.volume, 5);
		Assert.Equal(0.4f * 0.25f, player.GetComponent<FpsWalker>().GunSound.audio.volume, 5);
		PortalColisionController pcc = Play.Portals;
		// Registers portal 1 by hand with its prefab, hit wave and rotation so CreatePortals makes
		// it at once.
		pcc.PortalRegister1.PortalPrefab = player.GetComponent<PortalShoot>().Portal1;
		pcc.PortalRegister1.HitWave = player.GetComponent<PortalShoot>().HitWaveIn;
		pcc.PortalRegister1.Rotation = Quaternion.FromToRotation(Vector3.up, -Vector3.right);
		pcc.PortalRegister1.Prepared = true;
		pcc.CreatePortals(true, new Vector3(9.99f, 2, 0), Vector3.zero);
		Host.Frame();
		// The portal sound uses music volume as well: 1.2 × 0.8 × 0.25 = 0.24; the portal itself
		// is 2 × 0.25 = 0.5 and muted.
		Assert.Equal(1.2f * 0.8f * 0.25f, GameObject.Find("Portal sound(Clone)").audio.volume, 5);
		Assert.Equal(2 * 0.25f, GameObject.Find("Portal1(Clone)").audio.volume, 5);
		Assert.True(GameObject.Find("Portal1(Clone)").audio.mute);
	}

	[Fact]
	public void J8_PortalGunAndMouseSettingsAreReadBySettingsPlayerAndGun()
	{
		Game.Open(Game.FirstChamber, () =>
		{
			PlayerPrefs.SetString("PortalQualitySettings", "Fast");
			PlayerPrefs.SetInt("InvertAxis", 1);
			PlayerPrefs.SetFloat("MouseSensitivity", 0.9f);
		});
		Host.Seconds(1.1f);
		GunPortalMouseController settings = GameObject.FindWithTag("PortalController").GetComponent<GunPortalMouseController>();
		// Fast gives quality 0, the gun reflection off, and the saved axis and sensitivity are
		// passed to the walker too.
		Assert.Equal(0, settings.PortalQualitySettings);
		Assert.False(settings.GunReflection);
		Assert.True(settings.InvertAxis);
		Assert.Equal(0.9f, settings.MouseSensitivity);
		FpsWalker walker = GameObject.Find("Player").GetComponent<FpsWalker>();
		Assert.True(walker.InvertAxis);
		Assert.Equal(0.9f, walker.MouseSensitivity);
		// The gun's reflection is on unless saved off; "High" and other names give 2 and 1.
		Assert.NotNull(walker.GunModel.renderer.sharedMaterial.GetTexture("_Cube"));

		Game.Open(Game.FirstChamber, () =>
		{
			PlayerPrefs.SetString("PortalQualitySettings", "High");
			PlayerPrefs.SetInt("GunReflection", 0);
		});
		Host.Seconds(0.1f);
		settings = GameObject.FindWithTag("PortalController").GetComponent<GunPortalMouseController>();
		// High gives 2, and GunReflection saved as 0 leaves the gun without a cubemap.
		Assert.Equal(2, settings.PortalQualitySettings);
		Assert.Null(GameObject.Find("Player").GetComponent<FpsWalker>().GunModel.renderer.sharedMaterial.GetTexture("_Cube"));
	}

	[Fact]
	public void J9_CursorIsHiddenAndItsTextureDrawnAtThePointer()
	{
		Game.Open(Game.Menu);
		Host.MoveMouse(new Vector3(100, 200, 0));
		Host.Frame();
		Assert.False(Screen.showCursor);
		GuiDraw cursor = Host.GuiDrawn.Single(d => d.texture && d.texture.name == "cursor");
		// With the pointer at y 200, the expected rect y of 400 follows from GUI coordinates
		// counting from the top; the texture is drawn 32 by 32.
		Assert.Equal(new Rect(100, 400, 32, 32).ToString(), cursor.rect.ToString());
	}

	[Fact]
	public void J10_ControlTipsFollowThePlayersActions()
	{
		Game.Open(Game.FirstChamber);
		GameObject player = GameObject.Find("Player");
		GUITexture[] tips = player.GetComponent<TipController>().tips;
		Host.Seconds(0.9f);
		// The first tip is hidden at 0.9 s and at 0.33 alpha by 1.9 s.
		Assert.Equal(0f, tips[0].color.a);
		Host.Seconds(1f);
		Assert.Equal(0.33f, tips[0].color.a, 3);

		Host.Press(KeyCode.W);
		Host.Frame();
		Host.Release(KeyCode.W);
		// Moving hides the first tip and shows the second.
		Host.Seconds(1f);
		Assert.Equal(0f, tips[0].color.a);
		Assert.True(tips[1].color.a > 0f);

		Host.Press(KeyCode.E);
		Host.Frame();
		Host.Release(KeyCode.E);
		Host.Seconds(1f);
		Assert.Equal(0f, tips[1].color.a);
		Assert.Equal(0f, tips[2].color.a);
		// After E both tips are hidden until the player enters the carry zone.
		player.transform.position = GameObject.Find("Tip zone carry").transform.position;
		Host.Seconds(0.5f);
		Assert.True(tips[2].color.a > 0f);

		// Q also toggles slow motion; the second press sets the time back.
		for (int i = 0; i < 2; i++)
		{
			Host.Press(KeyCode.Q);
			Host.Frame();
			Host.Release(KeyCode.Q);
			Host.Frame();
		}
		// Two presses of Q leave the time scale at 1.
		Assert.Equal(1f, Time.timeScale);
		player.transform.position = GameObject.Find("Tip zone slow motion").transform.position;
		Host.Seconds(2f);
		Assert.Equal(0f, tips[2].color.a);
		// The slow-motion zone hides the carry tip and shows the next; R then hides it.
		Assert.True(tips[3].color.a > 0f);

		Host.Press(KeyCode.R);
		Host.Frame();
		Host.Release(KeyCode.R);
		Host.Seconds(2f);
		Assert.Equal(0f, tips[3].color.a);
	}
}

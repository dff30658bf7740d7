// Stand-in for the engine's Input, Time, Screen, QualitySettings, PlayerPrefs, Application and Resources:
// they read what the host pressed, moved, registered and ran.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Tab = 9, Escape = 27, Space = 32,
		A = 97, D = 100, E = 101, F = 102, P = 112, Q = 113, R = 114, S = 115, T = 116, W = 119, Y = 121,
		World0 = 160, World1 = 161, World2 = 162, World3 = 163, World11 = 171, World12 = 172, World13 = 173,
		World14 = 174, World15 = 175, World16 = 176, World22 = 182,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276
	}

	public enum QualityLevel { }

	public static class Input
	{
		internal static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>();
		internal static readonly bool[] s_MouseHeld = new bool[3], s_MouseDown = new bool[3];
		internal static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
		internal static Vector3 s_MousePosition;

		public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
		/// <summary>True in the frame the host pressed it.</summary>
		public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
		/// <summary>"Jump" is the space bar.</summary>
		public static bool GetButton(string buttonName) { return buttonName == "Jump" && s_Held.Contains(KeyCode.Space); }
		public static bool GetMouseButton(int button) { return s_MouseHeld[button]; }
		public static bool GetMouseButtonDown(int button) { return s_MouseDown[button]; }
		/// <summary>"Mouse X", "Mouse Y" and "Mouse ScrollWheel" as the host moved them.</summary>
		public static float GetAxis(string axisName) { float v; return s_Axes.TryGetValue(axisName, out v) ? v : 0f; }
		public static Vector3 mousePosition { get { return s_MousePosition; } }

		internal static bool AnyMouseDown { get { return s_MouseDown[0] || s_MouseDown[1] || s_MouseDown[2]; } }

		internal static void EndFrame()
		{
			s_Down.Clear();
			Array.Clear(s_MouseDown, 0, 3);
		}

		internal static void Reset()
		{
			s_Held.Clear();
			s_Down.Clear();
			Array.Clear(s_MouseHeld, 0, 3);
			Array.Clear(s_MouseDown, 0, 3);
			s_Axes.Clear();
			s_MousePosition = Vector3.zero;
		}
	}

	public static class Time
	{
		internal static float s_DeltaTime;
		internal static int s_FrameCount;

		/// <summary>Scaled time since the host started.</summary>
		public static float time { get { return (float)World.Now; } }
		public static float deltaTime { get { return s_DeltaTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get { return s_FrameCount; } }
	}

	public static class Screen
	{
		internal static Resolution[] s_Resolutions;

		public static int width { get; private set; } = 800;
		public static int height { get; private set; } = 600;
		public static bool fullScreen { get; set; }
		public static bool showCursor { get; set; } = true;
		public static bool lockCursor { get; set; }
		/// <summary>The host's list of the screen's resolutions.</summary>
		public static Resolution[] resolutions { get { return (Resolution[])s_Resolutions.Clone(); } }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}

		internal static void Reset()
		{
			SetResolution(800, 600, false);
			showCursor = true;
			lockCursor = false;
			s_Resolutions = new[] { new Resolution { width = 800, height = 600 } };
		}
	}

	public static class QualitySettings
	{
		static int s_Level = 3;
		static readonly string[] s_Names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };

		/// <summary>The engine's six levels.</summary>
		public static string[] names { get { return (string[])s_Names.Clone(); } }
		public static int GetQualityLevel() { return s_Level; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_Level = Mathf.Clamp(index, 0, s_Names.Length - 1); }
		internal static void Reset() { s_Level = 3; }
	}

	/// <summary>A real key-value store for the run.</summary>
	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();

		static T Get<T>(string key, T defaultValue) { object v; return s_Values.TryGetValue(key, out v) && v is T t ? t : defaultValue; }

		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { s_Values[key] = value; }
		public static void SetFloat(string key, float value) { s_Values[key] = value; }
		public static void SetString(string key, string value) { s_Values[key] = value; }
		internal static void DeleteAll() { s_Values.Clear(); }
	}

	public static class Application
	{
		internal static int s_LoadedLevel;
		internal static string s_LoadedLevelName = string.Empty;
		internal static readonly Dictionary<int, float> s_Streaming = new Dictionary<int, float>();

		public static int loadedLevel { get { return s_LoadedLevel; } }
		public static string loadedLevelName { get { return s_LoadedLevelName; } }

		/// <summary>The local page the player runs from; nothing sets it.</summary>
		public static string absoluteURL { get { return "file:///home/player/game/index.html"; } }

		/// <summary>At the end of the frame the scene goes and this level is built.</summary>
		public static void LoadLevel(int index) { World.RequestLevel(index); }

		public static void LoadLevel(string name)
		{
			foreach (KeyValuePair<int, KeyValuePair<string, Action>> level in World.Levels)
				if (level.Value.Key == name) { World.RequestLevel(level.Key); return; }
			Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
		}

		/// <summary>1 for a level the host has, unless the host says it is still streaming.</summary>
		public static float GetStreamProgressForLevel(int levelIndex)
		{
			float p;
			if (s_Streaming.TryGetValue(levelIndex, out p)) return p;
			return World.Levels.ContainsKey(levelIndex) ? 1f : 0f;
		}

		public static void OpenURL(string url)
		{
			// Nothing is opened: the address is kept in Host.s_Opened and printed, whereas Unity
			// hands it to the system to open.
			Host.s_Opened.Add(url);
			Console.WriteLine("OpenURL: " + url);
		}

		public static void ExternalEval(string script)
		{
			// The script is kept in Host.s_Evaluated and printed but never run, whereas Unity's
			// web player runs it in the page that hosts the player.
			Host.s_Evaluated.Add(script);
			Console.WriteLine("ExternalEval: " + script);
		}
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> s_Registered = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		/// <summary>What the host registered under that path; a texture nobody registered is a blank
		/// placeholder named after its path.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o;
			if (s_Registered.TryGetValue(path, out o) && systemTypeInstance.IsInstanceOfType(o)) return o;
			// A path with nothing registered, asked for as Object or as a type Texture2D can fill,
			// gives a 1x1 texture named after the path, and later loads return that same texture;
			// Unity returns null when nothing is at the path.
			if (o == null && (systemTypeInstance == typeof(Object) || systemTypeInstance.IsAssignableFrom(typeof(Texture2D))))
			{
				o = new Texture2D(1, 1) { name = path };
				s_Registered[path] = o;
				return o;
			}
			return null;
		}
	}
}

// Host-side calls of the stand-in engine: what the engine's player and editor do around the scripts
// (start afresh, register levels and resources, run frames, feed input) and what they show.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<string> s_Errors = new List<string>();
		internal static readonly List<string> s_Opened = new List<string>();
		internal static readonly List<string> s_Evaluated = new List<string>();

		/// <summary>Real time one frame lasts.</summary>
		public static float FrameTime = 0.02f;

		/// <summary>Errors and exceptions the engine logged.</summary>
		public static IList<string> Errors { get { return s_Errors.AsReadOnly(); } }
		public static IList<string> OpenedUrls { get { return s_Opened.AsReadOnly(); } }
		public static IList<string> EvaluatedScripts { get { return s_Evaluated.AsReadOnly(); } }
		/// <summary>GUI.DrawTexture calls of the last frame.</summary>
		public static IList<GuiDraw> GuiDrawn { get { return GUI.s_Drawn.AsReadOnly(); } }

		/// <summary>Start afresh: empty scene, no levels, prefs, input, time, screen and settings as new.</summary>
		public static void Start()
		{
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			World.Reset();
			PlayerPrefs.DeleteAll();
			Input.Reset();
			Screen.Reset();
			QualitySettings.Reset();
			Physics.ResetLayers();
			Resources.s_Registered.Clear();
			Application.s_Streaming.Clear();
			Application.s_LoadedLevel = 0;
			Application.s_LoadedLevelName = string.Empty;
			Shader.s_Globals.Clear();
			GUI.s_Drawn.Clear();
			Gizmos.s_Icons.Clear();
			Time.timeScale = 1f;
			Time.fixedDeltaTime = 0.02f;
			Time.s_FrameCount = 0;
			Time.s_DeltaTime = 0f;
			Random.Generator = new System.Random(0);
			FrameTime = 0.02f;
			s_Errors.Clear();
			s_Opened.Clear();
			s_Evaluated.Clear();
		}

		/// <summary>A level of the build: its index, name and the code that builds its scene.</summary>
		public static void RegisterLevel(int index, string name, Action build)
		{
			World.Levels[index] = new KeyValuePair<string, Action>(name, build);
		}

		/// <summary>Opens a level now, as the player does at start or the editor when it plays a scene.</summary>
		public static void OpenLevel(int index) { World.LoadLevelNow(index); }

		/// <summary>Builds a prefab or other asset: objects made inside are not in the scene and do not wake.</summary>
		public static GameObject Asset(Func<GameObject> build)
		{
			bool outer = World.BuildingAsset;
			World.BuildingAsset = true;
			try { return build(); }
			finally { World.BuildingAsset = outer; }
		}

		public static void RegisterResource(string path, Object asset) { Resources.s_Registered[path] = asset; }

		/// <summary>Says a level is still streaming, at that progress (0..1).</summary>
		public static void SetStreamProgress(int level, float progress) { Application.s_Streaming[level] = progress; }

		public static void SetResolutions(params Resolution[] resolutions) { Screen.s_Resolutions = (Resolution[])resolutions.Clone(); }

		public static void Frame() { World.Frame(FrameTime); }

		public static void Frames(int count)
		{
			for (int i = 0; i < count; i++) Frame();
		}

		/// <summary>Runs frames until that much real time has passed.</summary>
		public static void Seconds(float seconds) { Frames((int)Math.Round(seconds / FrameTime)); }

		public static void Press(KeyCode key)
		{
			if (Input.s_Held.Add(key)) Input.s_Down.Add(key);
		}

		public static void Release(KeyCode key) { Input.s_Held.Remove(key); }

		public static void PressMouse(int button)
		{
			if (!Input.s_MouseHeld[button]) Input.s_MouseDown[button] = true;
			Input.s_MouseHeld[button] = true;
		}

		public static void ReleaseMouse(int button) { Input.s_MouseHeld[button] = false; }

		public static void MoveMouse(Vector3 screenPosition) { Input.s_MousePosition = screenPosition; }

		/// <summary>Holds an axis ("Mouse X", "Mouse Y", "Mouse ScrollWheel") at a value until set again.</summary>
		public static void SetAxis(string axisName, float value) { Input.s_Axes[axisName] = value; }

		/// <summary>The editor's gizmo pass; returns the icons drawn, with where.</summary>
		public static IList<KeyValuePair<Vector3, string>> DrawGizmos()
		{
			Gizmos.s_Icons.Clear();
			World.DrawGizmos();
			return Gizmos.s_Icons.AsReadOnly();
		}

		/// <summary>A value set with Shader.SetGlobal*.</summary>
		public static object ShaderGlobal(string propertyName)
		{
			object v;
			return Shader.s_Globals.TryGetValue(propertyName, out v) ? v : null;
		}

		/// <summary>The scene's live components of a type, as the editor's hierarchy lists them.</summary>
		public static T[] All<T>() where T : Component { return new List<T>(World.SceneComponents<T>()).ToArray(); }

		public static Vector3 LinePosition(LineRenderer line, int index) { return line.m_Positions[index]; }

		/// <summary>The cubemap faces cameras rendered into a texture, one bit each.</summary>
		public static int RenderedFaces(RenderTexture texture) { return texture.m_RenderedFaces; }
	}
}

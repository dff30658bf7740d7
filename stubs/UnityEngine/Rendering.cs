// Stand-in for the engine's rendering, audio and animation: records of what the scripts set, no pixels or
// sound (Renderer, Material, Shader, textures, Mesh, Camera, lights, GUI, Gizmos, AudioSource, Animation).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { }

	public enum RenderTextureFormat { ARGB32 = 0 }

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
		internal static readonly Dictionary<string, object> s_Globals = new Dictionary<string, object>();

		/// <summary>A shader of that name; the same one every time.</summary>
		public static Shader Find(string name)
		{
			Shader s;
			// Every name gives a shader here, made on first request and reused after; Unity's
			// Shader.Find returns null for a name it has no shader for.
			if (!s_Shaders.TryGetValue(name, out s)) s_Shaders[name] = s = new Shader { name = name };
			return s;
		}

		public static void SetGlobalTexture(string propertyName, Texture tex) { s_Globals[propertyName] = tex; }
		public static void SetGlobalMatrix(string propertyName, Matrix4x4 mat) { s_Globals[propertyName] = mat; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

		/// <summary>From a shader's source: the shader is the one the source names.</summary>
		public Material(string contents)
		{
			// The source is not compiled: the text between the first two double quotes is taken as
			// the shader name, or the whole string if there is no such pair, and the result goes
			// through Shader.Find; Unity compiles the source it is given.
			int open = contents.IndexOf('"'), close = open < 0 ? -1 : contents.IndexOf('"', open + 1);
			shader = Shader.Find(close > open ? contents.Substring(open + 1, close - open - 1) : contents);
			name = shader.name;
		}

		/// <summary>Host-side: a material of the scene's assets.</summary>
		public Material(Shader shader) { this.shader = shader; name = shader.name; }

		internal Material(Material source)
		{
			shader = source.shader;
			name = source.name + " (Instance)";
			foreach (KeyValuePair<string, object> v in source.m_Values) m_Values[v.Key] = v.Value;
		}

		public Shader shader { get; set; }

		T Get<T>(string key, T fallback) { object v; return m_Values.TryGetValue(key, out v) ? (T)v : fallback; }

		public Color color { get { return Get("_Color", Color.white); } set { m_Values["_Color"] = value; } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		public void SetFloat(string propertyName, float value) { m_Values["f:" + propertyName] = value; }
		public float GetFloat(string propertyName) { return Get("f:" + propertyName, 0f); }
		public void SetTexture(string propertyName, Texture texture) { m_Values["t:" + propertyName] = texture; }
		public Texture GetTexture(string propertyName) { return Get<Texture>("t:" + propertyName, null); }
		public void SetTextureOffset(string propertyName, Vector2 offset) { m_Values["o:" + propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { return Get("o:" + propertyName, Vector2.zero); }
		public void SetTextureScale(string propertyName, Vector2 scale) { m_Values["s:" + propertyName] = scale; }
		public Vector2 GetTextureScale(string propertyName) { return Get("s:" + propertyName, new Vector2(1, 1)); }
	}

	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public class Texture2D : Texture
	{
		/// <summary>Host-side: a blank texture of the scene's assets.</summary>
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }

		public int depth { get; set; }
		public RenderTextureFormat format { get; private set; }
		public bool isPowerOfTwo { get; set; }
		public bool isCubemap { get; set; }
		/// <summary>The faces a camera rendered into it, one bit each; host-side record.</summary>
		internal int m_RenderedFaces;

		public void SetGlobalShaderProperty(string propertyName) { Shader.s_Globals[propertyName] = this; }
	}

	public class Mesh : Object
	{
		internal Vector3[] m_Vertices = new Vector3[0];
		internal int[] m_Triangles = new int[0];

		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); } }
		public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = (int[])value.Clone(); } }
	}

	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];
		[NonSerialized] bool m_Instanced;

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
		}

		/// <summary>Host-side: the materials a renderer is given in the scene.</summary>
		public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])value.Clone(); m_Instanced = false; } }

		/// <summary>The first read replaces the shared materials with copies named "name (Instance)".</summary>
		public Material[] materials
		{
			get
			{
				if (!m_Instanced)
				{
					for (int i = 0; i < m_Materials.Length; i++)
						if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]);
					m_Instanced = true;
				}
				return (Material[])m_Materials.Clone();
			}
		}

		public Material material { get { Material[] all = materials; return all.Length > 0 ? all[0] : null; } }

		public Matrix4x4 worldToLocalMatrix { get { return transform.worldToLocalMatrix; } }
	}

	public class LineRenderer : Renderer
	{
		internal Vector3[] m_Positions = new Vector3[2];
		internal float m_StartWidth = 1f, m_EndWidth = 1f;

		public void SetPosition(int index, Vector3 position)
		{
			// An index past the end grows the array to index + 1 (for example, index 5 on two
			// positions gives six), where Unity reports an index past its position count as an
			// error.
			if (index >= m_Positions.Length) Array.Resize(ref m_Positions, index + 1);
			m_Positions[index] = position;
		}

		public void SetWidth(float start, float end) { m_StartWidth = start; m_EndWidth = end; }
	}

	public class Camera : Behaviour
	{
		float m_Aspect = -1f;
		[NonSerialized] RenderTexture m_Source, m_Destination;

		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; }
		public Color backgroundColor { get; set; }
		public RenderTexture targetTexture { get; set; }

		float Width { get { return targetTexture ? targetTexture.width : Screen.width; } }
		float Height { get { return targetTexture ? targetTexture.height : Screen.height; } }

		/// <summary>Width over height of what it renders to, unless set.</summary>
		public float aspect { get { return m_Aspect > 0 ? m_Aspect : Width / Height; } set { m_Aspect = value; } }

		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in World.SceneComponents<Camera>())
					if (c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }

		/// <summary>From the near plane through the screen point, with the camera's perspective.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			// The ray is always built from fieldOfView; orthographic and orthographicSize are
			// ignored here, whereas Unity gives an orthographic camera parallel rays along its
			// forward axis.
			float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 local = new Vector3((position.x / Width * 2f - 1f) * tan * aspect, (position.y / Height * 2f - 1f) * tan, 1f);
			Vector3 direction = transform.rotation * local;
			return new Ray(transform.position + direction * nearClipPlane, direction);
		}

		/// <summary>Records the faces rendered into the cubemap.</summary>
		public bool RenderToCubemap(RenderTexture cubemap, int faceMask)
		{
			// Only the face bits are or-ed into the texture and true is returned; no image is
			// produced, unlike Unity, which renders the scene into those faces.
			cubemap.m_RenderedFaces |= faceMask;
			return true;
		}

		internal object[] FrameTextures()
		{
			if (!m_Source) { m_Source = new RenderTexture((int)Width, (int)Height, 24); m_Destination = new RenderTexture((int)Width, (int)Height, 24); }
			return new object[] { m_Source, m_Destination };
		}
	}

	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
	}

	public class LensFlare : Behaviour
	{
		public float brightness { get; set; } = 1f;
	}

	public class GUITexture : Behaviour
	{
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}

	public class GUIText : Behaviour
	{
		public string text { get; set; } = string.Empty;
	}

	public class ParticleEmitter : Component
	{
		public bool emit { get; set; } = true;
	}

	public static class GUI
	{
		internal static readonly List<GuiDraw> s_Drawn = new List<GuiDraw>();

		/// <summary>Tints what is drawn after it; the frame starts white.</summary>
		public static Color color { get; set; } = Color.white;

		/// <summary>Recorded for the frame, with the tint.</summary>
		public static void DrawTexture(Rect position, Texture image) { s_Drawn.Add(new GuiDraw { rect = position, texture = image, color = color }); }
	}

	/// <summary>Host-side record of one GUI.DrawTexture call.</summary>
	public struct GuiDraw
	{
		public Rect rect;
		public Texture texture;
		public Color color;
	}

	public static class Gizmos
	{
		internal static readonly List<KeyValuePair<Vector3, string>> s_Icons = new List<KeyValuePair<Vector3, string>>();

		public static void DrawIcon(Vector3 center, string name) { s_Icons.Add(new KeyValuePair<Vector3, string>(center, name)); }
	}

	public static class Graphics
	{
		/// <summary>
		/// Empty here: dest is left as it was, while Unity draws source into dest through the
		/// material.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	public static class Debug
	{
		internal static void Log(object message) { Console.WriteLine(message); }

		internal static void LogError(object message)
		{
			Host.s_Errors.Add(message == null ? "null" : message.ToString());
			Console.Error.WriteLine("Error: " + message);
		}

		internal static void LogException(Exception exception) { LogError(exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace); }

		/// <summary>
		/// Empty here; Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public class AudioClip : Object
	{
		/// <summary>Host-side: a clip of that length in seconds.</summary>
		public AudioClip(string name, float length) { this.name = name; this.length = length; }

		public float length { get; private set; }
	}

	public class AudioSource : Behaviour
	{
		[NonSerialized] float m_PlayedFor = -1f;

		public float volume { get; set; } = 1f;
		public bool mute { get; set; }
		public AudioClip clip { get; set; }
		public bool isPlaying { get { return m_PlayedFor >= 0f; } }

		/// <summary>Plays the clip for its length; with no clip nothing plays.</summary>
		public void Play() { m_PlayedFor = clip ? 0f : -1f; }
		public void Stop() { m_PlayedFor = -1f; }

		internal void Advance(float dt)
		{
			if (m_PlayedFor < 0f) return;
			m_PlayedFor += dt;
			if (!clip || m_PlayedFor >= clip.length) m_PlayedFor = -1f;
		}
	}

	public class AnimationClip : Object
	{
		/// <summary>Host-side: a clip of that length in seconds.</summary>
		public AnimationClip(float length) { this.length = length; }

		public float length { get; private set; }
	}

	public class Animation : Behaviour
	{
		AnimationClip[] m_Clips = new AnimationClip[0];
		string[] m_Names = new string[0];
		[NonSerialized] string m_Playing;
		[NonSerialized] float m_Time;

		/// <summary>Host-side: gives the animation a clip under that name.</summary>
		public void AddClip(AnimationClip clip, string newName)
		{
			Array.Resize(ref m_Clips, m_Clips.Length + 1);
			Array.Resize(ref m_Names, m_Names.Length + 1);
			m_Clips[m_Clips.Length - 1] = clip;
			m_Names[m_Names.Length - 1] = newName;
		}

		AnimationClip Clip(string name)
		{
			int i = Array.IndexOf(m_Names, name);
			return i < 0 ? null : m_Clips[i];
		}

		/// <summary>Plays the clip for its length; an unknown clip does not play.</summary>
		public bool Play(string animation)
		{
			if (!Clip(animation)) return false;
			m_Playing = animation;
			m_Time = 0f;
			return true;
		}

		/// <summary>
		/// Starts the clip at once, with no blend from the clip that was playing, unlike Unity,
		/// which fades between the two.
		/// </summary>
		public void CrossFade(string animation) { Play(animation); }
		public void Stop() { m_Playing = null; }
		public bool IsPlaying(string name) { return m_Playing == name; }
		public bool isPlaying { get { return m_Playing != null; } }

		internal void Advance(float dt)
		{
			if (m_Playing == null) return;
			m_Time += dt;
			AnimationClip clip = Clip(m_Playing);
			if (!clip || m_Time >= clip.length) m_Playing = null;
		}
	}
}

// Stand-in for the engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	[Flags]
	public enum HideFlags { DontSave = 4, HideAndDontSave = 13 }

	public enum PrimitiveType { Sphere = 0, Cube = 3 }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	public class Object
	{
		static int s_NextId;
		readonly int m_Id = ++s_NextId;
		string m_Name = string.Empty;
		internal bool m_Destroyed;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() { return m_Id; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.m_Destroyed; }

		/// <summary>A destroyed object reads as null.</summary>
		public static implicit operator bool(Object exists) { return Alive(exists); }

		/// <summary>
		/// Two different destroyed objects compare equal here, because both read as dead; Unity
		/// compares their instance IDs and finds them unequal.
		/// </summary>
		public static bool operator ==(Object x, Object y)
		{
			bool xAlive = Alive(x), yAlive = Alive(y);
			if (!xAlive || !yAlive) return xAlive == yAlive;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static void Destroy(Object obj) { World.ScheduleDestroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { World.ScheduleDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { World.DestroyNow(obj); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return World.Instantiate(original, position, rotation); }
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
		public string tag { get { return m_GameObject.tag; } }

		public Rigidbody rigidbody { get { return m_GameObject.rigidbody; } }
		public Collider collider { get { return m_GameObject.collider; } }
		public Renderer renderer { get { return m_GameObject.renderer; } }
		public Camera camera { get { return m_GameObject.camera; } }
		public Light light { get { return m_GameObject.light; } }
		public AudioSource audio { get { return m_GameObject.audio; } }
		public Animation animation { get { return m_GameObject.animation; } }
		public GUIText guiText { get { return m_GameObject.guiText; } }

		public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }
		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public Component GetComponent(string type) { return m_GameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return m_GameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return m_GameObject.GetComponentInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type type) { return m_GameObject.GetComponentsInChildren(type); }

		public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessageUpwards(methodName, value, options); }
		public void BroadcastMessage(string methodName) { m_GameObject.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object value) { m_GameObject.BroadcastMessage(methodName, value); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;

		/// <summary>Turning a script on or off on a live object calls its OnEnable or OnDisable.</summary>
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				World.EnabledChanged(this);
			}
		}

		internal void SetEnabledSilently(bool value) { m_Enabled = value; }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_Started;

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return World.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return World.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string methodName) { return World.StartCoroutine(this, methodName, null, false); }
		public Coroutine StartCoroutine(string methodName, object value) { return World.StartCoroutine(this, methodName, value, true); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal bool m_Done;
		internal double m_ResumeAt;
		internal Coroutine m_WaitFor;
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_Active = true;
		internal bool m_IsAsset;
		string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			m_IsAsset = World.BuildingAsset;
			Transform t = new Transform();
			t.m_GameObject = this;
			m_Components.Add(t);
			transform = t;
			World.Register(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type type in components) AddComponent(type);
		}

		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		public string tag { get { return m_Tag; } set { m_Tag = value; } }
		public bool CompareTag(string tag) { return m_Tag == tag; }

		/// <summary>False turns the object and its children off: no updates, messages or physics.</summary>
		public bool active
		{
			get { return m_Active; }
			set
			{
				if (m_Active == value) return;
				bool was = activeInHierarchy;
				m_Active = value;
				World.ActivationChanged(this, was);
			}
		}

		internal bool activeInHierarchy
		{
			get { return m_Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (Alive(c) && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		/// <summary>By class name, as scripts ask for each other.</summary>
		public Component GetComponent(string type)
		{
			Type t = World.FindType(type);
			return t == null ? null : GetComponent(t);
		}

		public Component GetComponentInChildren(Type type)
		{
			if (activeInHierarchy)
			{
				Component c = GetComponent(type);
				if (c) return c;
			}
			foreach (Transform child in transform)
			{
				Component c = child.gameObject.GetComponentInChildren(type);
				if (c) return c;
			}
			return null;
		}

		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }

		/// <summary>This object's and its active descendants' components of that type.</summary>
		public Component[] GetComponentsInChildren(Type type)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(type, found);
			return found.ToArray();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return Array.ConvertAll(GetComponentsInChildren(typeof(T)), c => (T)c);
		}

		void CollectInChildren(Type type, List<Component> found)
		{
			if (!activeInHierarchy) return;
			foreach (Component c in m_Components)
				if (Alive(c) && type.IsInstanceOfType(c)) found.Add(c);
			foreach (Transform child in transform) child.gameObject.CollectInChildren(type, found);
		}

		public Component AddComponent(Type componentType) { return World.AddComponent(this, componentType); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(string className)
		{
			Type t = World.FindType(className);
			if (t == null) throw new ArgumentException("AddComponent: no script class named " + className);
			return AddComponent(t);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { World.Message(new[] { this }, methodName, value, options); }

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			List<GameObject> chain = new List<GameObject>();
			for (Transform t = transform; t != null; t = t.parent) chain.Add(t.gameObject);
			World.Message(chain, methodName, value, options);
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			List<GameObject> all = new List<GameObject>();
			CollectTree(all);
			World.Message(all, methodName, value, options);
		}

		internal void CollectTree(List<GameObject> all)
		{
			all.Add(this);
			foreach (Transform child in transform) child.gameObject.CollectTree(all);
		}

		/// <summary>By name, or by a path "a/b" from a root object; active objects only.</summary>
		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/');
			foreach (GameObject go in World.SceneObjects())
			{
				if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				Transform t = go.transform;
				bool match = true;
				for (int i = parts.Length - 2; i >= 0 && match; i--)
				{
					t = t.parent;
					match = t != null && t.name == parts[i];
				}
				if (match) return go;
			}
			return null;
		}

		/// <summary>
		/// A tag that no object carries, or one that is not defined at all, gives null in this
		/// stub, unlike Unity, which throws for an undefined tag.
		/// </summary>
		public static GameObject FindWithTag(string tag)
		{
			foreach (GameObject go in World.SceneObjects())
				if (go.activeInHierarchy && go.CompareTag(tag)) return go;
			return null;
		}

		/// <summary>A cube or sphere of size 1 with its renderer and collider.</summary>
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			// Unity also gives a primitive a MeshFilter holding its mesh; this stub adds only a
			// Renderer with a fresh material and the collider.
			Renderer r = go.AddComponent<Renderer>();
			r.sharedMaterial = new Material("Default-Diffuse");
			if (type == PrimitiveType.Sphere) go.AddComponent<SphereCollider>();
			else go.AddComponent<BoxCollider>();
			return go;
		}
	}
}

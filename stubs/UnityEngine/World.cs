// Stand-in for the engine's runtime: the scene's objects, script callbacks found by name, messages,
// coroutines, Instantiate and Destroy, level loading and the frame loop the host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class World
	{
		internal static bool BuildingAsset;
		static bool s_Loading;
		static readonly List<Component> s_PendingAwake = new List<Component>();
		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, double>> s_DestroyQueue = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
		static readonly Dictionary<(Type, string), MethodInfo[]> s_Methods = new Dictionary<(Type, string), MethodInfo[]>();
		internal static readonly Dictionary<int, KeyValuePair<string, Action>> Levels = new Dictionary<int, KeyValuePair<string, Action>>();
		static int s_PendingLevel = -1;
		internal static double Now;
		static double s_FixedAccumulator;

		internal static void Reset()
		{
			UnloadScene();
			s_PendingLevel = -1;
			Levels.Clear();
			Now = 0;
			s_FixedAccumulator = 0;
		}

		// ---- registration -------------------------------------------------------------------

		internal static void Register(GameObject go)
		{
			if (!go.m_IsAsset) s_Objects.Add(go);
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			foreach (GameObject go in s_Objects.ToArray())
				if (Object.Alive(go)) yield return go;
		}

		internal static IEnumerable<T> SceneComponents<T>() where T : Component
		{
			foreach (GameObject go in SceneObjects())
				foreach (Component c in go.m_Components.ToArray())
					if (c is T t && Object.Alive(c)) yield return t;
		}

		/// <summary>An object placed under an asset becomes part of that asset and leaves the scene.</summary>
		internal static void MarkAsset(GameObject go)
		{
			List<GameObject> tree = new List<GameObject>();
			go.CollectTree(tree);
			foreach (GameObject g in tree)
			{
				g.m_IsAsset = true;
				s_Objects.Remove(g);
				foreach (Component c in g.m_Components)
				{
					s_PendingAwake.Remove(c);
					if (c is MonoBehaviour mb) s_Behaviours.Remove(mb);
				}
			}
		}

		internal static Type FindType(string name)
		{
			Type found;
			if (s_Types.TryGetValue(name, out found)) return found;
			// A type that is not there now never will be, so misses are kept too.
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				found = a.GetType(name, false);
				if (found == null) found = a.GetType("UnityEngine." + name, false);
				if (found != null && typeof(Component).IsAssignableFrom(found)) break;
				found = null;
			}
			s_Types[name] = found;
			return found;
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (go.GetComponent(req.m_Type0) == null) AddComponent(go, req.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = go;
			if (c is MonoBehaviour) InitSerialized(c);
			go.m_Components.Add(c);
			if (c is MonoBehaviour mb && !go.m_IsAsset) s_Behaviours.Add(mb);
			if (!go.m_IsAsset) Wake(c);
			return c;
		}

		/// <summary>As the engine's serializer does: a script's serialized arrays, lists and strings are never
		/// null.</summary>
		static void InitSerialized(object script)
		{
			for (Type t = script.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly || f.GetValue(script) != null) continue;
					Type ft = f.FieldType;
					if (ft == typeof(string)) f.SetValue(script, string.Empty);
					else if (ft.IsArray && ft.GetArrayRank() == 1 && IsSerializable(ft.GetElementType())) f.SetValue(script, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(ft.GetGenericArguments()[0])) f.SetValue(script, Activator.CreateInstance(ft));
				}
		}

		static bool IsSerializable(Type t)
		{
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsValueType && t.Namespace == "UnityEngine");
		}

		/// <summary>Awake, then OnEnable; while a scene is being built they wait until it is complete.</summary>
		static void Wake(Component c)
		{
			if (s_Loading) { s_PendingAwake.Add(c); return; }
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.m_Awoken || !Object.Alive(mb) || !mb.gameObject.activeInHierarchy) return;
			mb.m_Awoken = true;
			Call(mb, "Main", null, false);
			Call(mb, "Awake", null, false);
			if (mb.enabled && Object.Alive(mb)) Call(mb, "OnEnable", null, false);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !mb.m_Awoken || !b.gameObject.activeInHierarchy) return;
			Call(mb, b.enabled ? "OnEnable" : "OnDisable", null, false);
		}

		internal static void ActivationChanged(GameObject go, bool wasActive)
		{
			bool isActive = go.activeInHierarchy;
			if (wasActive == isActive || go.m_IsAsset) return;
			List<GameObject> tree = new List<GameObject>();
			go.CollectTree(tree);
			foreach (GameObject g in tree)
			{
				if (!g.activeInHierarchy && isActive) continue;
				foreach (Component c in g.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || !Object.Alive(mb)) continue;
					if (isActive)
					{
						if (!mb.m_Awoken) Wake(mb);
						else if (mb.enabled) Call(mb, "OnEnable", null, false);
					}
					else
					{
						if (mb.m_Awoken && mb.enabled) Call(mb, "OnDisable", null, false);
						StopCoroutines(mb);
					}
				}
			}
		}

		// ---- callbacks and messages -----------------------------------------------------------

		static MethodInfo[] Methods(Type type, string name)
		{
			MethodInfo[] found;
			if (s_Methods.TryGetValue((type, name), out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 2 && !m.IsAbstract && !list.Exists(x => SameSlot(x, m)))
						list.Add(m);
			found = list.ToArray();
			s_Methods[(type, name)] = found;
			return found;
		}

		static bool SameSlot(MethodInfo a, MethodInfo b)
		{
			MethodInfo x = a.GetBaseDefinition(), y = b.GetBaseDefinition();
			return x.MetadataToken == y.MetadataToken && x.Module == y.Module;
		}

		internal static bool HasMethod(MonoBehaviour mb, string name) { return Methods(mb.GetType(), name).Length > 0; }

		/// <summary>Calls the script's method of that name, with the argument where it takes one. Exceptions are
		/// logged and the engine goes on, as the engine does.</summary>
		internal static bool Call(MonoBehaviour mb, string name, object arg, bool hasArg)
		{
			MethodInfo[] methods = Methods(mb.GetType(), name);
			if (methods.Length == 0) return false;
			MethodInfo chosen = null;
			object[] args2 = null;
			foreach (MethodInfo m in methods)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 2) { chosen = m; args2 = arg as object[]; break; }
				if (hasArg && ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) { chosen = m; break; }
				if (!hasArg && ps.Length == 0) { chosen = m; break; }
			}
			if (chosen == null)
				foreach (MethodInfo m in methods)
					if (m.GetParameters().Length == 0 || (!hasArg && m.GetParameters().Length == 1)) { chosen = m; break; }
			if (chosen == null)
			{
				Debug.LogError(name + " on " + mb.GetType().Name + " takes no argument of type " + (arg == null ? "null" : arg.GetType().Name));
				return true;
			}
			object[] args = args2;
			if (chosen.GetParameters().Length == 1)
			{
				Type pt = chosen.GetParameters()[0].ParameterType;
				args = new[] { hasArg && arg != null ? arg : (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
			}
			try
			{
				object result = chosen.Invoke(mb, args);
				if (result is IEnumerator routine) StartCoroutine(mb, routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			return true;
		}

		/// <summary>SendMessage, BroadcastMessage and SendMessageUpwards: every script on the active objects given.</summary>
		internal static void Message(IList<GameObject> objects, string name, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (GameObject go in objects)
			{
				if (!Object.Alive(go) || !go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components.ToArray())
					if (c is MonoBehaviour mb && Object.Alive(mb) && Call(mb, name, value, value != null))
						received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		static void ForEachBehaviour(string name, bool needStarted)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (Object.Alive(mb) && mb.enabled && mb.m_Awoken && (mb.m_Started || !needStarted) && mb.gameObject.activeInHierarchy && HasMethod(mb, name))
					Call(mb, name, null, false);
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (!Object.Alive(mb) || mb.m_Started || !mb.m_Awoken || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
				mb.m_Started = true;
				Call(mb, "Start", null, false);
			}
		}

		/// <summary>The editor's gizmo pass: OnDrawGizmos on every script that has it.</summary>
		internal static void DrawGizmos() { ForEachBehaviour("OnDrawGizmos", false); }

		// ---- coroutines ------------------------------------------------------------------------

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			// Starts even when the owner's object is inactive, running the first step at once and
			// ending at the next coroutine pass, where Unity refuses to start it and logs an
			// error.
			Coroutine co = new Coroutine { m_Owner = owner, m_Routine = routine };
			Step(co);
			if (!co.m_Done) s_Coroutines.Add(co);
			return co;
		}

		/// <summary>By name: a method that returns no IEnumerator has simply run.</summary>
		internal static Coroutine StartCoroutine(MonoBehaviour owner, string name, object value, bool hasArg)
		{
			foreach (MethodInfo m in Methods(owner.GetType(), name))
			{
				if (m.GetParameters().Length != (hasArg ? 1 : 0)) continue;
				object result;
				try { result = m.Invoke(owner, hasArg ? new[] { value } : null); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return new Coroutine { m_Done = true }; }
				if (result is IEnumerator routine) return StartCoroutine(owner, routine);
				return new Coroutine { m_Owner = owner, m_Done = true };
			}
			Debug.LogError("Coroutine '" + name + "' couldn't be started!");
			return new Coroutine { m_Done = true };
		}

		static void Step(Coroutine co)
		{
			bool more;
			try { more = co.m_Routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more) { co.m_Done = true; return; }
			object current = co.m_Routine.Current;
			co.m_WaitFor = current as Coroutine;
			// Any yielded value other than a Coroutine or WaitForSeconds, null included, resumes
			// at the next frame's coroutine pass after Update; Unity instead resumes
			// WaitForFixedUpdate after the physics step and WaitForEndOfFrame after rendering.
			co.m_ResumeAt = current is WaitForSeconds wait ? Now + wait.m_Seconds - 1e-6 : Now;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Done) continue;
				if (!Object.Alive(co.m_Owner) || !co.m_Owner.gameObject.activeInHierarchy) { co.m_Done = true; continue; }
				if (co.m_WaitFor != null && !co.m_WaitFor.m_Done) continue;
				if (co.m_WaitFor == null && Now < co.m_ResumeAt) continue;
				Step(co);
			}
			s_Coroutines.RemoveAll(c => c.m_Done);
		}

		static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_Coroutines)
				if (co.m_Owner == (object)owner) co.m_Done = true;
		}

		// ---- destroy -------------------------------------------------------------------------

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if (!Object.Alive(obj)) return;
			s_DestroyQueue.Add(new KeyValuePair<Object, double>(obj, Now + delay - 1e-6));
		}

		internal static void DestroyNow(Object obj)
		{
			if (!Object.Alive(obj)) return;
			if (obj is GameObject go) { DestroyTree(go); return; }
			if (obj is Transform) { Debug.LogError("Can't destroy Transform component of " + obj.name); return; }
			if (obj is Component c)
			{
				if (c is MonoBehaviour mb) Retire(mb);
				c.m_Destroyed = true;
				c.gameObject.m_Components.Remove(c);
				return;
			}
			obj.m_Destroyed = true;
		}

		static void Retire(MonoBehaviour mb)
		{
			if (mb.m_Awoken && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable", null, false);
			if (mb.m_Awoken) Call(mb, "OnDestroy", null, false);
			StopCoroutines(mb);
			s_Behaviours.Remove(mb);
		}

		static void DestroyTree(GameObject root)
		{
			List<GameObject> tree = new List<GameObject>();
			root.CollectTree(tree);
			foreach (GameObject g in tree)
				foreach (Component c in g.m_Components.ToArray())
					if (c is MonoBehaviour mb && Object.Alive(mb)) Retire(mb);
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.m_Components) c.m_Destroyed = true;
				g.m_Destroyed = true;
				s_Objects.Remove(g);
			}
			root.transform.DetachFromParent();
		}

		static void RunDestroyQueue()
		{
			List<KeyValuePair<Object, double>> due = s_DestroyQueue.FindAll(e => e.Value <= Now);
			s_DestroyQueue.RemoveAll(e => e.Value <= Now);
			foreach (KeyValuePair<Object, double> e in due) DestroyNow(e.Key);
		}

		// ---- instantiate ---------------------------------------------------------------------

		/// <summary>Copies the whole hierarchy; scripts get the fields the engine serializes, references into the
		/// copied hierarchy point at their copies. Then Awake and OnEnable run on the copy.</summary>
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) throw new ArgumentException("Instantiate: the object to copy is null or not a game object or component");
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			bool wasLoading = s_Loading;
			s_Loading = true;
			GameObject copy = CloneTree(source, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = position ?? source.transform.position;
			copy.transform.localRotation = rotation ?? source.transform.rotation;
			copy.transform.localScale = source.transform.localScale;
			s_Loading = wasLoading;
			if (!s_Loading) WakePending();
			Object result;
			return map.TryGetValue(original, out result) ? result : copy;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.m_Active = source.m_Active;
			map[source] = copy;
			map[source.transform] = copy.transform;
			if (parent != null) copy.transform.AttachLocal(parent);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.m_Components)
			{
				if (c is Transform || !Object.Alive(c)) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.m_GameObject = copy;
				copy.m_Components.Add(cc);
				if (cc is MonoBehaviour mb) s_Behaviours.Add(mb);
				s_PendingAwake.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform) CloneTree(child.gameObject, copy.transform, map);
			return copy;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour b) ((Behaviour)to).SetEnabledSilently(b.enabled);
			bool script = from is MonoBehaviour;
			for (Type t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Only public script fields are copied, while Unity's serializer also copies
					// private fields marked with SerializeField.
					if (f.IsNotSerialized || f.IsInitOnly || (script && !f.IsPublic)) continue;
					object value;
					if (script ? TryCopySerialized(f.FieldType, f.GetValue(from), map, out value) : TryCopyEngineField(f.GetValue(from), map, out value))
						f.SetValue(to, value);
				}
		}

		/// <summary>Engine components keep their settings; arrays are copied, assets shared.</summary>
		static bool TryCopyEngineField(object value, Dictionary<Object, Object> map, out object copy)
		{
			copy = value;
			if (value is Object o) { copy = Remap(o, map); return true; }
			if (value is Array a) { copy = a.Clone(); return true; }
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList fresh = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) fresh.Add(item is Object io ? Remap(io, map) : item);
				copy = fresh;
			}
			return true;
		}

		static Object Remap(Object o, Dictionary<Object, Object> map)
		{
			Object mapped;
			return o != null && map.TryGetValue(o, out mapped) ? mapped : o;
		}

		/// <summary>Value types, strings, enums, engine objects, arrays and lists of those, and [Serializable]
		/// classes; Hashtables and UnityScript Arrays are left as the constructor made them.</summary>
		static bool TryCopySerialized(Type type, object value, Dictionary<Object, Object> map, out object copy)
		{
			copy = null;
			if (type.IsPrimitive || type.IsEnum || type == typeof(string)) { copy = value; return true; }
			if (typeof(Object).IsAssignableFrom(type)) { copy = value == null ? null : Remap((Object)value, map); return true; }
			if (type.IsValueType) { copy = value; return type.Namespace == "UnityEngine" || type.IsSerializable; }
			if (type.IsArray && type.GetArrayRank() == 1)
			{
				if (value == null) return true;
				Array source = (Array)value;
				Array fresh = Array.CreateInstance(type.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++)
				{
					object item;
					if (!TryCopySerialized(type.GetElementType(), source.GetValue(i), map, out item)) return false;
					fresh.SetValue(item, i);
				}
				copy = fresh;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				if (value == null) return true;
				IList fresh = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					object itemCopy;
					if (!TryCopySerialized(type.GetGenericArguments()[0], item, map, out itemCopy)) return false;
					fresh.Add(itemCopy);
				}
				copy = fresh;
				return true;
			}
			// Serializable classes count here only when they sit outside any namespace; Unity
			// serializes such classes inside namespaces as well.
			if (type.IsClass && type.IsSerializable && !type.IsAbstract && type.Namespace == null && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				if (value == null) return true;
				object fresh = Activator.CreateInstance(type, true);
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
				{
					object fieldCopy;
					if (!f.IsNotSerialized && TryCopySerialized(f.FieldType, f.GetValue(value), map, out fieldCopy)) f.SetValue(fresh, fieldCopy);
				}
				copy = fresh;
				return true;
			}
			return false;
		}

		static void WakePending()
		{
			List<Component> pending = new List<Component>(s_PendingAwake);
			s_PendingAwake.Clear();
			foreach (Component c in pending) Wake(c);
		}

		// ---- levels and frames -----------------------------------------------------------------

		internal static void RequestLevel(int index) { s_PendingLevel = index; }

		internal static void UnloadScene()
		{
			// Every root object is destroyed, with no exemption like the one Unity's
			// DontDestroyOnLoad gives.
			foreach (GameObject go in s_Objects.ToArray())
				if (Object.Alive(go) && go.transform.parent == null) DestroyTree(go);
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_DestroyQueue.Clear();
			s_PendingAwake.Clear();
			Physics.Clear();
		}

		/// <summary>The current scene's objects go, then the level's scene is built and woken.</summary>
		internal static void LoadLevelNow(int index)
		{
			// The scene is unloaded before the index is looked up, so an index with no registered
			// level leaves an empty scene; Unity logs an error for a level not in the build and
			// keeps the current scene.
			UnloadScene();
			KeyValuePair<string, Action> level;
			bool known = Levels.TryGetValue(index, out level);
			Application.s_LoadedLevel = index;
			Application.s_LoadedLevelName = known ? level.Key : string.Empty;
			if (known && level.Value != null) BuildScene(level.Value);
		}

		internal static void BuildScene(Action build)
		{
			s_Loading = true;
			try { build(); }
			finally { s_Loading = false; }
			WakePending();
		}

		internal static void Frame(float realDelta)
		{
			float delta = realDelta * Time.timeScale;
			Now += delta;
			Time.s_FrameCount++;
			s_FixedAccumulator += delta;
			// There is no cap on fixed steps per frame: with a realDelta of 0.1, a timeScale of 1
			// and a fixedDeltaTime of 0.02, five steps run, and a longer frame runs all the steps
			// it covers, while Unity bounds a frame's catch-up with Time.maximumDeltaTime.
			while (s_FixedAccumulator >= Time.fixedDeltaTime * (1 - 1e-5))
			{
				s_FixedAccumulator -= Time.fixedDeltaTime;
				Time.s_DeltaTime = Time.fixedDeltaTime;
				RunStarts();
				ForEachBehaviour("FixedUpdate", true);
				Physics.Step(Time.fixedDeltaTime);
			}
			Time.s_DeltaTime = delta;
			RunStarts();
			Physics.MouseDown();
			ForEachBehaviour("Update", true);
			RunCoroutines();
			foreach (Animation a in SceneComponents<Animation>()) a.Advance(delta);
			foreach (AudioSource a in SceneComponents<AudioSource>()) a.Advance(delta);
			ForEachBehaviour("LateUpdate", true);
			GUI.s_Drawn.Clear();
			GUI.color = Color.white;
			ForEachBehaviour("OnRenderObject", true);
			foreach (Camera cam in SceneComponents<Camera>())
				if (cam.enabled && cam.gameObject.activeInHierarchy)
					foreach (Component c in cam.gameObject.m_Components.ToArray())
						if (c is MonoBehaviour mb && Object.Alive(mb) && mb.enabled && mb.m_Started)
							Call(mb, "OnRenderImage", cam.FrameTextures(), true);
			ForEachBehaviour("OnGUI", true);
			// Queued destroys, a zero delay included, are carried out here after OnGUI, while
			// Unity carries out a Destroy after the current Update loop and before rendering.
			RunDestroyQueue();
			Input.EndFrame();
			if (s_PendingLevel >= 0)
			{
				int level = s_PendingLevel;
				s_PendingLevel = -1;
				LoadLevelNow(level);
			}
		}
	}
}

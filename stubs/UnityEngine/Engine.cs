// Engine stand-in (UnityEngine): the driver. It does the engine's part for the start program and the tests:
// it runs frames (Start, Update, coroutines, Invoke, LateUpdate, OnGUI), destroys objects, instantiates copies,
// loads levels (no scene file is read: LevelLoaded builds a level's objects) and holds Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static List<GameObject> s_all = new List<GameObject>();
		static List<Object> s_pendingDestroy = new List<Object>();
		static string s_pendingLevel;
		static bool s_inFrame, s_resetting;
		internal static bool s_makingPrefab;
		internal static Dictionary<string, Object> s_resources = new Dictionary<string, Object>();
		static Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();

		/// <summary>Seconds of game time a frame lasts.</summary>
		public static float Step = 1f / 30f;
		/// <summary>Builds the objects of a level as it is loaded (no scene file is read).</summary>
		public static Action<string> LevelLoaded;
		/// <summary>Level names by build index, for LoadLevelAsync(int) and OnLevelWasLoaded(int).</summary>
		public static List<string> LevelNames = new List<string>();
		/// <summary>Every level applied, in order.</summary>
		public static List<string> LoadedLevels = new List<string>();
		public static bool QuitRequested;
		/// <summary>Whether a WWW download is still running.</summary>
		public static bool Downloading { get { return WWW.s_pending > 0; } }
		public static string OpenedURL;
		/// <summary>Exceptions thrown by the game's code during frames and messages (logged, as the engine does).</summary>
		public static List<Exception> Exceptions = new List<Exception>();

		internal static void Register(GameObject go) { s_all.Add(go); }
		internal static GameObject[] SceneObjects() { return s_all.FindAll(g => g.InScene).ToArray(); }

		public static void Reset()
		{
			// The scene is destroyed as a level change would (OnDisable, OnDestroy), then what was kept, then the rest.
			s_inFrame = false; LevelLoaded = null; s_resetting = true;
			foreach (GameObject go in SceneObjects()) if (go.transform.m_parent == null && !go.m_keep) DoDestroy(go);
			foreach (GameObject go in SceneObjects()) if (go.transform.m_parent == null) DoDestroy(go);
			s_resetting = false;
			foreach (GameObject go in s_all) { go.m_destroyed = true; foreach (Component c in go.m_components) c.m_destroyed = true; }
			s_all.Clear(); s_pendingDestroy.Clear(); s_pendingLevel = null; s_inFrame = false; s_resources.Clear();
			LevelLoaded = null; LevelNames.Clear(); LoadedLevels.Clear(); QuitRequested = false; OpenedURL = null; Exceptions.Clear();
			Step = 1f / 30f;
			Time.Reset(); Input.Reset(); Screen.width = 960; Screen.height = 640; Random.seed = 0;
			Application.loadedLevelName = string.Empty;
			Application.persistentDataPath = Application.DefaultDataPath();
			Application.internetReachability = NetworkReachability.NotReachable;
			Camera.current = null;
		}

		/// <summary>A GameObject outside the scene (an asset), for Instantiate and Resources.</summary>
		public static GameObject Prefab(string name, GameObject parent = null)
		{
			s_makingPrefab = true;
			try
			{
				GameObject go = new GameObject(name);
				if (parent != null) go.transform.parent = parent.transform;
				return go;
			}
			finally { s_makingPrefab = false; }
		}

		public static void AddResource(string path, Object o) { s_resources[path] = o; }

		internal static void MarkAsset(GameObject go)
		{
			go.m_asset = true;
			foreach (Transform t in go.transform.m_children) MarkAsset(t.gameObject);
		}

		/// <summary>What the engine does when two colliders meet: OnTriggerEnter on both objects.</summary>
		public static void Trigger(Collider a, Collider b)
		{
			a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
			b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
		}

		#region life cycle

		static MethodInfo Find(Type t, string name, bool withArg)
		{
			string key = t.FullName + ":" + name + ":" + withArg;
			MethodInfo m;
			if (s_methods.TryGetValue(key, out m)) return m;
			for (Type tt = t; m == null && tt != null && tt != typeof(MonoBehaviour); tt = tt.BaseType)
				foreach (MethodInfo mi in tt.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
					if (mi.Name == name && (mi.GetParameters().Length == (withArg ? 1 : 0))) { m = mi; break; }
			if (m == null && !withArg) m = Find(t, name, true);
			s_methods[key] = m;
			return m;
		}

		/// <summary>Calls a method by name on a behaviour, public or private; false when it has none.</summary>
		internal static bool Call(MonoBehaviour mb, string name, object arg = null)
		{
			MethodInfo m = Find(mb.GetType(), name, arg != null);
			if (m == null) return false;
			try
			{
				object[] args = m.GetParameters().Length == 0 ? null : new object[] { arg };
				object r = m.Invoke(mb, args);
				if (r is IEnumerator) mb.StartCoroutine((IEnumerator)r);
			}
			catch (TargetInvocationException e) { Fail(e.InnerException); }
			return true;
		}

		static void Fail(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogError(e.ToString());
		}

		internal static void Activate(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.m_destroyed) return;
			if (!mb.m_awake)
			{
				mb.m_awake = true;
				Call(mb, "Awake");
			}
			if (mb.m_enabled && mb.gameObject.m_active && !mb.m_destroyed) Call(mb, "OnEnable");
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> l = new List<MonoBehaviour>();
			foreach (GameObject go in SceneObjects())
				if (go.m_active)
					foreach (Component c in go.m_components)
						if (c is MonoBehaviour) l.Add((MonoBehaviour)c);
			return l;
		}

		static bool Live(MonoBehaviour mb) { return !mb.m_destroyed && mb.gameObject.m_active && mb.gameObject.InScene; }

		public static void Frame()
		{
			s_inFrame = true;
			try
			{
				Time.Advance();
				Input.BeginFrame();
				// No physics step runs here, so FixedUpdate is never called; Unity calls it on its
				// fixed time step alongside Update.
				foreach (MonoBehaviour mb in Behaviours())
					if (Live(mb) && mb.m_enabled && mb.m_awake && !mb.m_started) { mb.m_started = true; Call(mb, "Start"); }
				foreach (MonoBehaviour mb in Behaviours())
					if (Live(mb) && mb.m_enabled && mb.m_started) Call(mb, "Update");
				foreach (MonoBehaviour mb in Behaviours())
				{
					foreach (Coroutine co in mb.m_coroutines.ToArray()) if (Live(mb) && co.m_frame != Time.frameCount) Resume(co);
					foreach (KeyValuePair<string, float> p in mb.m_invokes.ToArray())
						if (Live(mb) && p.Value <= Time.time) { mb.m_invokes.Remove(p); Call(mb, p.Key); }
				}
				foreach (MonoBehaviour mb in Behaviours())
					if (Live(mb) && mb.m_enabled && mb.m_started) Call(mb, "LateUpdate");
				// OnGUI runs once per frame with one blank Event, so no layout, repaint or input
				// events reach it; Unity calls OnGUI several times per frame, once for each GUI
				// event.
				Event.current = new Event();
				Camera.current = Camera.main;
				foreach (MonoBehaviour mb in Behaviours())
					if (Live(mb) && mb.m_enabled) Call(mb, "OnGUI");
				Camera.current = null;
			}
			finally { s_inFrame = false; }
			foreach (Object o in s_pendingDestroy.ToArray()) DoDestroy(o);
			s_pendingDestroy.Clear();
			if (s_pendingLevel != null) { string l = s_pendingLevel; s_pendingLevel = null; ApplyLevel(l); }
		}

		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

		public static bool RunUntil(Func<bool> cond, int maxFrames = 10000)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (cond()) return true;
				Frame();
			}
			return cond();
		}

		class WaitUntil { public float m_time; }

		static bool Ready(object wait)
		{
			if (wait is WaitUntil) return Time.time >= ((WaitUntil)wait).m_time;
			if (wait is WWW) return ((WWW)wait).isDone;
			if (wait is Coroutine) return ((Coroutine)wait).m_done;
			return true;
		}

		/// <summary>Runs a coroutine up to its next wait that is not over.</summary>
		internal static void Resume(Coroutine co)
		{
			co.m_frame = Time.frameCount;
			while (!co.m_done)
			{
				if (co.m_wait != null)
				{
					if (!Ready(co.m_wait)) return;
					co.m_wait = null;
				}
				IEnumerator top = co.m_stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Fail(e); more = false; co.m_stack.Clear(); }
				if (!more)
				{
					if (co.m_stack.Count > 0) co.m_stack.Pop();
					if (co.m_stack.Count == 0) co.m_done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) { co.m_stack.Push((IEnumerator)y); continue; }
				if (y is WaitForSeconds) co.m_wait = new WaitUntil { m_time = Time.time + ((WaitForSeconds)y).m_seconds };
				else co.m_wait = y ?? co.m_stack;
				return;
			}
			co.m_owner.m_coroutines.Remove(co);
		}

		#endregion

		#region destroy, instantiate, levels

		internal static void Destroy(Object o)
		{
			if ((object)o == null || o.m_destroyed) return;
			if (s_inFrame) s_pendingDestroy.Add(o);
			else DoDestroy(o);
		}

		static void DoDestroy(Object o)
		{
			if (o.m_destroyed) return;
			GameObject go = o as GameObject;
			if (go == null)
			{
				Component c = (Component)o;
				Kill(c);
				c.gameObject.m_components.Remove(c);
				return;
			}
			if (go.m_dying) return;
			go.m_dying = true;
			foreach (Transform t in go.transform.m_children.ToArray()) DoDestroy(t.gameObject);
			foreach (Component c in go.m_components.ToArray()) Kill(c);
			go.m_destroyed = true;
			if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
			s_all.Remove(go);
		}

		static void Kill(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.m_awake && c.gameObject.InScene)
			{
				if (mb.m_enabled && mb.gameObject.m_active) Call(mb, "OnDisable");
				Call(mb, "OnDestroy");
				mb.StopAllCoroutines();
			}
			c.m_destroyed = true;
		}

		internal static void LoadLevel(string name)
		{
			if (s_resetting) return;
			if (s_inFrame) s_pendingLevel = name;
			else ApplyLevel(name);
		}

		static void ApplyLevel(string name)
		{
			foreach (GameObject go in SceneObjects())
				if (go.transform.m_parent == null && !go.m_keep) DoDestroy(go);
			Application.loadedLevelName = name;
			LoadedLevels.Add(name);
			Time.LevelLoaded();
			if (LevelLoaded != null) LevelLoaded(name);
			// A name missing from LevelNames still loads and reports index 0; Unity refuses to
			// load a level that is not in the build settings and logs an error.
			int index = Math.Max(0, LevelNames.IndexOf(name));
			foreach (MonoBehaviour mb in Behaviours()) if (Live(mb)) Call(mb, "OnLevelWasLoaded", index);
		}

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject src = original is Component ? ((Component)original).gameObject : (GameObject)original;
			Dictionary<object, object> map = new Dictionary<object, object>();
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = Clone(src, null, map, pairs);
			root.name = src.name + "(Clone)";
			root.transform.position = position ?? src.transform.position;
			root.transform.rotation = rotation ?? src.transform.rotation;
			foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
			foreach (KeyValuePair<Component, Component> p in pairs)
				if (p.Value.gameObject.m_active) Activate(p.Value);
			return (Object)map[original];
		}

		static GameObject Clone(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject dst = new GameObject(src.name);
			dst.m_active = src.m_active; dst.layer = src.layer; dst.tag = src.tag;
			map[src] = dst; map[src.transform] = dst.transform;
			if (parent != null) { dst.transform.m_parent = parent; parent.m_children.Add(dst.transform); }
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localRotation = src.transform.localRotation;
			dst.transform.localScale = src.transform.localScale;
			foreach (Component c in src.m_components)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_gameObject = dst;
				if (c is Behaviour) ((Behaviour)n).m_enabled = ((Behaviour)c).m_enabled;
				dst.m_components.Add(n);
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform t in src.transform.m_children) Clone(t.gameObject, dst.transform, map, pairs);
			return dst;
		}

		// Copies what the engine serializes: public or [SerializeField] fields, deep for arrays, lists and
		// [Serializable] classes; references into the copied tree point at the copies.
		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly
						&& !typeof(Delegate).IsAssignableFrom(f.FieldType))
						f.SetValue(dst, CopyValue(f.GetValue(src), map));
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			object m;
			if (v is Object) return map.TryGetValue(v, out m) ? m : v;
			if (v is Array)
			{
				Array a = (Array)((Array)v).Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(CopyValue(a.GetValue(i), map), i);
				return a;
			}
			if (v is IList && v.GetType().IsGenericType)
			{
				IList l = (IList)Activator.CreateInstance(v.GetType());
				foreach (object o in (IList)v) l.Add(CopyValue(o, map));
				return l;
			}
			if (!v.GetType().IsValueType && v.GetType().IsSerializable)
			{
				object n = Activator.CreateInstance(v.GetType(), true);
				CopyFields(v, n, map);
				return n;
			}
			// Any other value, such as a Dictionary or an instance of a class without
			// [Serializable], is shared by reference with the original; Unity does not serialize
			// such fields, so its copy keeps what its own constructor and field initializers set.
			return v;
		}

		#endregion
	}
}

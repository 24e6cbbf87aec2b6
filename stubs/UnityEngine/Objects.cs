// Engine stand-in (UnityEngine): objects, components, the Transform tree and the MonoBehaviour life cycle.
// Plain but working: Engine (Engine.cs) drives the frames; nothing here renders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }

	public class Object
	{
		string m_name;
		internal bool m_destroyed;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		// Unity's null test: a destroyed object equals null.
		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.m_destroyed, bn = (object)b == null || b.m_destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && m_destroyed); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object o) { Engine.Destroy(o); }
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o is Component ? ((Component)o).gameObject : o as GameObject;
			if (go != null) go.transform.root.gameObject.m_keep = true;
		}
		public static Object Instantiate(Object o) { return Engine.Instantiate(o, null, null); }
		public static Object Instantiate(Object o, Vector3 position, Quaternion rotation) { return Engine.Instantiate(o, position, rotation); }
		public static Object FindObjectOfType(Type t)
		{
			Object[] all = FindObjectsOfType(t);
			return all.Length > 0 ? all[0] : null;
		}
		public static Object[] FindObjectsOfType(Type t)
		{
			List<Object> l = new List<Object>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.active) continue;
				if (t.IsAssignableFrom(typeof(GameObject))) l.Add(go);
				foreach (Component c in go.m_components) if (t.IsInstanceOfType(c)) l.Add(c);
			}
			return l.ToArray();
		}
	}

	public class ScriptableObject : Object { }

	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal bool m_active = true, m_keep, m_asset, m_dying;
		Transform m_transform;
		/// <summary>
		/// Any int is accepted as a layer and any string as a tag here; Unity logs an error for a
		/// layer outside 0..31 and throws for a tag that is not defined in its tag manager.
		/// </summary>
		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			m_asset = Engine.s_makingPrefab;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			Engine.Register(this);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		internal bool InScene { get { return !m_asset && !m_destroyed; } }

		public bool active
		{
			get { return m_active; }
			set
			{
				if (m_active == value) return;
				m_active = value;
				if (!InScene) return;
				foreach (Component c in m_components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (value) Engine.Activate(c);
					else if (mb != null)
					{
						if (mb.m_enabled && mb.m_awake) Engine.Call(mb, "OnDisable");
						mb.StopAllCoroutines();
					}
				}
			}
		}

		public void SetActiveRecursively(bool state)
		{
			foreach (Transform t in transform.m_children.ToArray()) t.gameObject.SetActiveRecursively(state);
			active = state;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t)
		{
			foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(rc.m_Type) == null) AddComponent(rc.m_Type);
			Component c = (Component)Activator.CreateInstance(t, true);
			c.m_gameObject = this;
			m_components.Add(c);
			if (InScene && m_active) Engine.Activate(c);
			return c;
		}

		public Component GetComponent(Type t)
		{
			foreach (Component c in m_components) if (t.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		internal void Collect(Type t, bool includeInactive, List<Component> l)
		{
			if (!includeInactive && !m_active) return;
			foreach (Component c in m_components) if (t.IsInstanceOfType(c)) l.Add(c);
			foreach (Transform ch in transform.m_children) ch.gameObject.Collect(t, includeInactive, l);
		}
		public Component GetComponentInChildren(Type t)
		{
			List<Component> l = new List<Component>();
			Collect(t, false, l);
			return l.Count > 0 ? l[0] : null;
		}
		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<Component> l = new List<Component>();
			Collect(typeof(T), false, l);
			return l.ConvertAll(c => (T)c).ToArray();
		}

		public void SendMessage(string method) { SendMessage(method, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, SendMessageOptions o) { SendMessage(method, null, o); }
		public void SendMessage(string method, object value, SendMessageOptions o = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			// Messages reach every behaviour even when this object is inactive; Unity sends no
			// messages to inactive objects.
			foreach (Component c in m_components.ToArray())
				if (c is MonoBehaviour) received |= Engine.Call((MonoBehaviour)c, method, value);
			if (!received && o == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver! (" + name + ")");
		}
		public void BroadcastMessage(string method, SendMessageOptions o)
		{
			// The option is passed on but never checked, so a broadcast that nobody receives logs
			// nothing; Unity logs an error when RequireReceiver finds no receiver.
			SendMessage(method, null, SendMessageOptions.DontRequireReceiver);
			foreach (Transform t in transform.m_children.ToArray())
				if (t.gameObject.m_active) t.gameObject.BroadcastMessage(method, o);
		}

		public static GameObject Find(string name)
		{
			// Only whole names are compared, so a path such as "A/B" finds nothing here; Unity's
			// GameObject.Find walks a name containing '/' down the hierarchy.
			foreach (GameObject go in Engine.SceneObjects()) if (go.m_active && go.name == name) return go;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;
		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
		public string tag { get { return m_gameObject.tag; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public T GetComponent<T>() where T : Component { return m_gameObject.GetComponent<T>(); }
		public Component GetComponent(Type t) { return m_gameObject.GetComponent(t); }
		public T GetComponentInChildren<T>() where T : Component { return m_gameObject.GetComponentInChildren<T>(); }
		public Component GetComponentInChildren(Type t) { return m_gameObject.GetComponentInChildren(t); }
		public T[] GetComponentsInChildren<T>() where T : Component { return m_gameObject.GetComponentsInChildren<T>(); }
		public void SendMessage(string method, SendMessageOptions o) { m_gameObject.SendMessage(method, o); }
		public void SendMessage(string method, object value, SendMessageOptions o = SendMessageOptions.RequireReceiver) { m_gameObject.SendMessage(method, value, o); }
		public void BroadcastMessage(string method, SendMessageOptions o) { m_gameObject.BroadcastMessage(method, o); }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;
		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null && mb.m_awake && m_gameObject.InScene && m_gameObject.m_active)
					Engine.Call(mb, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public sealed class Coroutine
	{
		internal Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal object m_wait;
		internal bool m_done;
		internal int m_frame;
		internal MonoBehaviour m_owner;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_awake, m_started;
		internal List<Coroutine> m_coroutines = new List<Coroutine>();
		internal List<KeyValuePair<string, float>> m_invokes = new List<KeyValuePair<string, float>>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			// A coroutine starts even when its object is inactive; Unity refuses in that case and
			// logs an error.
			Coroutine co = new Coroutine();
			co.m_owner = this;
			co.m_stack.Push(routine);
			m_coroutines.Add(co);
			Engine.Resume(co);
			return co;
		}
		public void StopAllCoroutines()
		{
			foreach (Coroutine co in m_coroutines) co.m_done = true;
			m_coroutines.Clear();
		}
		/// <summary>
		/// Engine.Frame calls the method by name once Time.time reaches the stored time, and a name
		/// with no such method is dropped silently; Unity logs an error when an Invoke target
		/// cannot be called.
		/// </summary>
		public void Invoke(string method, float time) { m_invokes.Add(new KeyValuePair<string, float>(method, Time.time + time)); }
		public void CancelInvoke(string method) { m_invokes.RemoveAll(p => p.Key == method); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();
		Vector3 m_localPosition;
		Quaternion m_localRotation = Quaternion.identity;
		Vector3 m_localScale = Vector3.one;

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
		public Vector3 lossyScale { get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); } }

		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}
		/// <summary>
		/// These Euler properties can only be set here; Unity's can also be read back as angles in
		/// degrees.
		/// </summary>
		public Vector3 eulerAngles { set { rotation = Quaternion.Euler(value.x, value.y, value.z); } }
		public Vector3 localEulerAngles { set { localRotation = Quaternion.Euler(value.x, value.y, value.z); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale, v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}
		public Matrix4x4 localToWorldMatrix { get { return Matrix4x4.TRS(position, rotation, lossyScale); } }

		public Transform parent
		{
			get { return m_parent; }
			set
			{
				Vector3 p = position; Quaternion r = rotation;
				if (m_parent != null) m_parent.m_children.Remove(this);
				m_parent = value;
				if (value != null)
				{
					value.m_children.Add(this);
					if (value.gameObject.m_asset) Engine.MarkAsset(gameObject);
				}
				position = p; rotation = r;
			}
		}
		public Transform root { get { return m_parent == null ? this : m_parent.root; } }
		public int GetChildCount() { return m_children.Count; }
		public Transform GetChild(int i) { return m_children[i]; }
		public void DetachChildren() { foreach (Transform t in m_children.ToArray()) t.parent = null; }
		public Transform FindChild(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform found = null;
				foreach (Transform c in t.m_children) if (c.name == part) { found = c; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}
		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }

		public void Translate(Vector3 v) { Translate(v, Space.Self); }
		public void Translate(Vector3 v, Space s) { position += s == Space.World ? v : rotation * v; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }
		public void LookAt(Vector3 target) { rotation = Quaternion.LookRotation(target - position, Vector3.up); }
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type;
		public RequireComponent(Type t) { m_Type = t; }
	}
}

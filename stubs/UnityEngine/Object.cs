// Stands in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour (UnityEngine).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Base of everything in the scene. Once destroyed it converts to false and equals null, as in Unity.</summary>
	public class Object
	{
		string m_Name = "";
		internal bool destroyed;

		public string name
		{
			get { Component c = this as Component; return c != null && c.gameObject != null ? c.gameObject.name : m_Name; }
			set { Component c = this as Component; if (c != null && c.gameObject != null) c.gameObject.name = value; else m_Name = value; }
		}

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || ReferenceEquals(o, null) && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>A GameObject or component is cloned with its hierarchy (see EngineHost.Clone); other objects are copied.</summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			if (original is GameObject) return (T)(Object)EngineHost.Clone((GameObject)(Object)original, null);
			Component c = original as Component;
			if (c != null)
			{
				var map = new Dictionary<Object, Object>();
				EngineHost.Clone(c.gameObject, map);
				return (T)map[c];
			}
			var copy = (T)original.MemberwiseClone();
			copy.destroyed = false;
			return copy;
		}

		/// <summary>Destroyed at the end of the current frame; immediately when no frame is running.</summary>
		public static void Destroy(Object obj) { EngineHost.Destroy(obj); }
		public static void DontDestroyOnLoad(Object target) { }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool blank;
		internal bool m_Active = true;

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool blank)
		{
			this.name = name;
			this.blank = blank;
			var t = blank ? new RectTransform() : new Transform();
			t.gameObject = this;
			components.Add(t);
			EngineHost.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_Active; } }
		public bool activeInHierarchy
		{
			get { return m_Active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public bool active { get { return activeSelf; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (m_Active == value) return;
			bool was = activeInHierarchy;
			m_Active = value;
			if (was != activeInHierarchy) EngineHost.Refresh(this, true);
		}

		/// <summary>A blank or cloned object asked for a component it lacks adds it (the scene would have had it).</summary>
		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T) return (T)(object)c;
			return blank && !destroyed ? (T)(object)EngineHost.AddBlank(this, typeof(T)) : default(T);
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in components)
				if (c is T) list.Add((T)(object)c);
			return list.ToArray();
		}

		/// <summary>Itself first, then active children depth first; a blank object lacking it adds it to itself.</summary>
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			var found = new List<T>();
			Collect(this, found, includeInactive, true, true);
			if (found.Count > 0) return found[0];
			return blank ? GetComponent<T>() : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var found = new List<T>();
			Collect(this, found, includeInactive, false, false);
			return found.ToArray();
		}

		// The object asked is searched even when inactive (GetComponentInChildren); children only when active unless includeInactive.
		static bool Collect<T>(GameObject go, List<T> found, bool includeInactive, bool first, bool self)
		{
			if (self || includeInactive || go.activeInHierarchy)
				foreach (Component c in go.components)
					if (c is T) { found.Add((T)(object)c); if (first) return true; }
			foreach (Transform child in go.transform.children.ToArray())
			{
				if (!includeInactive && !child.gameObject.activeInHierarchy) continue;
				if (Collect(child.gameObject, found, includeInactive, first, false) && first) return true;
			}
			return false;
		}

		public T AddComponent<T>() where T : Component { return (T)EngineHost.AddComponent(this, typeof(T), false); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		internal bool awoken, waking; // waking: inside its Awake, so no OnEnable yet
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		internal bool onState; // OnEnable sent and OnDisable not yet

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (gameObject != null) EngineHost.Refresh(gameObject, false);
			}
		}

		public bool isActiveAndEnabled { get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy; } }
	}

	/// <summary>Unity's messages (Awake, Start, Update, OnEnable...) are found by name, as Unity does; none is declared here.</summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		/// <summary>Runs to its first yield now; then it is stepped once a frame by the frame loop.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(this, routine);
			EngineHost.coroutines.Add(co);
			EngineHost.Run(co);
			return co;
		}
	}

	public sealed class WaitForEndOfFrame { }

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>A running coroutine: a stack of iterators (nested ones on top) and what it waits for.</summary>
	public sealed class Coroutine
	{
		internal readonly MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done, endOfFrame;
		internal int notBefore;
		internal double until = -1;
		internal Coroutine waitFor;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}
	}
}

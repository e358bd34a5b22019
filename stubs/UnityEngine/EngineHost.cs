// Stands in for Unity's player loop and scene loader (not Unity API): the blank scene, the frame loop, messages, coroutines, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> pending = new List<Object>();
		static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
		static readonly Dictionary<Type, Type> concrete = new Dictionary<Type, Type>();
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static int suppress; // while above 0 a scene or blank part is being built and no message is sent yet
		static bool inFrame;
		static int frame;
		const int MaxDepth = 64;

		/// <summary>Raised once per Step after Updates and coroutines.</summary>
		public static event Action Frame;
		/// <summary>Raised by Reset; stand-ins clear their static state here.</summary>
		public static event Action Resetting;

		/// <summary>
		/// Builds the blank scene from the root component type, applies settings.json (null for none),
		/// then sends Awake and OnEnable to every object in creation order, parents before children.
		/// </summary>
		public static T LoadScene<T>(string settingsPath) where T : MonoBehaviour
		{
			int first = objects.Count;
			T root;
			suppress++;
			try
			{
				var go = new GameObject(typeof(T).Name, true);
				root = (T)AddComponent(go, typeof(T), true);
				Fill(root, go, 0);
				if (settingsPath != null) ApplySettings(root, settingsPath);
			}
			finally { suppress--; }
			foreach (GameObject o in objects.GetRange(first, objects.Count - first).ToArray())
				Refresh(o, false);
			return root;
		}

		/// <summary>One frame: Time, Start, Update, coroutines (null and WaitForSeconds, then WaitForEndOfFrame), Frame, then pending Destroys.</summary>
		public static void Step(float deltaTime)
		{
			inFrame = true;
			try
			{
				frame++;
				Time.unscaledDeltaTime = deltaTime;
				Time.deltaTime = deltaTime * Time.timeScale;
				Time.m_Time += Time.deltaTime;
				foreach (MonoBehaviour b in behaviours.ToArray())
				{
					if (b.destroyed || !b.onState || b.started) continue;
					b.started = true;
					var routine = Send(b, "Start", null) as IEnumerator;
					if (routine != null) b.StartCoroutine(routine);
				}
				foreach (MonoBehaviour b in behaviours.ToArray())
					if (!b.destroyed && b.onState && b.started) Send(b, "Update", null);
				StepCoroutines(false);
				StepCoroutines(true);
				if (Frame != null) Frame();
			}
			finally { inFrame = false; }
			Flush();
		}

		/// <summary>OnApplicationPause(paused) to every behaviour on an active object.</summary>
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.destroyed && b.awoken && b.gameObject.activeInHierarchy) Send(b, "OnApplicationPause", paused);
		}

		/// <summary>Destroys everything without messages, resets Time, Random, Input and Screen, then raises Resetting.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			foreach (Coroutine co in coroutines) co.done = true;
			coroutines.Clear();
			pending.Clear();
			suppress = 0;
			inFrame = false;
			frame = 0;
			Time.Reset();
			Random.Reset();
			Input.multiTouchEnabled = true;
			Screen.fullScreen = true;
			if (Resetting != null) Resetting();
		}

		// ---- messages and activation ----

		/// <summary>Calls the Unity message of that name declared lowest in the class hierarchy (private or public); a virtual one dispatches as usual.</summary>
		internal static object Send(Component c, string name, object arg)
		{
			if (!(c is MonoBehaviour)) return null;
			Type t = c.GetType();
			string key = t.AssemblyQualifiedName + "|" + name;
			MethodInfo m;
			if (!messages.TryGetValue(key, out m))
			{
				Type[] args = arg == null ? Type.EmptyTypes : new[] { arg.GetType() };
				for (; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);
				messages[key] = m;
			}
			if (m == null) return null;
			try { return m.Invoke(c, arg == null ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		/// <summary>
		/// Brings each component of go (and of its active children when recursive) to the state its object's
		/// activity and its enabled flag call for: Awake once when first active, then OnEnable or OnDisable.
		/// </summary>
		internal static void Refresh(GameObject go, bool recursive)
		{
			if (suppress > 0 || go.destroyed) return;
			foreach (Component c in go.components.ToArray())
			{
				if (c.destroyed) continue;
				if (!c.awoken && go.activeInHierarchy)
				{
					c.awoken = c.waking = true;
					try { Send(c, "Awake", null); }
					finally { c.waking = false; }
				}
				var b = c as Behaviour;
				if (b == null || b.destroyed || b.waking) continue;
				bool on = b.m_Enabled && go.activeInHierarchy && b.awoken;
				if (on && !b.onState) { b.onState = true; Send(b, "OnEnable", null); }
				else if (!on && b.onState) { b.onState = false; Send(b, "OnDisable", null); }
				// An inactive object runs no coroutines, even on a disabled behaviour.
				if (!go.activeInHierarchy && b is MonoBehaviour) StopCoroutines((MonoBehaviour)b);
			}
			if (recursive)
				foreach (Transform t in go.transform.children.ToArray())
					if (t.gameObject.m_Active) Refresh(t.gameObject, true);
		}

		internal static Component AddComponent(GameObject go, Type type, bool raw)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(go.transform is RectTransform)) SwapToRect(go);
				return go.transform;
			}
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = go;
			go.components.Add(c);
			if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
			if (!raw) Refresh(go, false);
			return c;
		}

		static void SwapToRect(GameObject go)
		{
			Transform old = go.transform;
			var rt = new RectTransform();
			rt.gameObject = go;
			rt.CopyFrom(old);
			rt.m_Parent = old.m_Parent;
			if (old.m_Parent != null) old.m_Parent.children[old.m_Parent.children.IndexOf(old)] = rt;
			foreach (Transform child in old.children) { child.m_Parent = rt; rt.children.Add(child); }
			go.components[0] = rt;
			old.destroyed = true;
		}

		/// <summary>What GetComponent adds to a blank object: the component, with its fields filled like the blank scene.</summary>
		internal static Component AddBlank(GameObject go, Type type)
		{
			Type t = Concrete(type);
			if (t == null) return null;
			Component c;
			suppress++;
			try { c = AddComponent(go, t, true); Fill(c, go, 0); }
			finally { suppress--; }
			Refresh(go, true);
			return c;
		}

		/// <summary>The type itself if it is a concrete component; for an interface or abstract class the game's one implementing component class (else a stand-in one).</summary>
		static Type Concrete(Type type)
		{
			Type found;
			if (concrete.TryGetValue(type, out found)) return found;
			if (!type.IsAbstract && !type.IsInterface) found = typeof(Component).IsAssignableFrom(type) ? type : null;
			else
			{
				var list = new List<Type>();
				foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
				{
					if (asm.IsDynamic) continue;
					Type[] types;
					try { types = asm.GetTypes(); }
					catch (ReflectionTypeLoadException e) { types = e.Types; }
					foreach (Type t in types)
						if (t != null && !t.IsAbstract && !t.ContainsGenericParameters && type.IsAssignableFrom(t) && typeof(Component).IsAssignableFrom(t)) list.Add(t);
				}
				Assembly stubs = typeof(Object).Assembly;
				// Game classes first, then by name.
				list.Sort((a, b) => { int d = (a.Assembly == stubs ? 1 : 0) - (b.Assembly == stubs ? 1 : 0); return d != 0 ? d : string.CompareOrdinal(a.FullName, b.FullName); });
				found = list.Count > 0 && (type.IsClass || list[0].Assembly != stubs) ? list[0] : null;
			}
			concrete[type] = found;
			return found;
		}

		// ---- the blank scene ----

		static bool IsCore(Type t)
		{
			return t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(ValueType);
		}

		/// <summary>Instance fields declared below the engine's own base classes, inherited ones included.</summary>
		static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] fields;
			if (fieldCache.TryGetValue(type, out fields)) return fields;
			var list = new List<FieldInfo>();
			for (Type t = type; !IsCore(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType)) list.Add(f);
			fieldCache[type] = fields = list.ToArray();
			return fields;
		}

		static bool Serialized(FieldInfo f) { return f.IsPublic || f.IsDefined(typeof(SerializeField), false); }

		internal static Type ElementType(Type t)
		{
			if (t.IsArray) return t.GetElementType();
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
		}

		/// <summary>
		/// Gives each null public or [SerializeField] field of a UnityEngine.Object type a blank object, and
		/// each null list or array an empty one.
		/// </summary>
		static void Fill(object target, GameObject owner, int depth)
		{
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				if (!Serialized(f) || f.GetValue(target) != null) continue;
				Type e = ElementType(f.FieldType);
				if (e != null) f.SetValue(target, f.FieldType.IsArray ? Array.CreateInstance(e, 0) : Activator.CreateInstance(f.FieldType));
				else if (typeof(Object).IsAssignableFrom(f.FieldType)) f.SetValue(target, Blank(f.FieldType, f.Name, owner, depth, true));
			}
		}

		/// <summary>
		/// A blank object for a field: a component on a new child (its own fields filled), a new child GameObject,
		/// a blank Sprite; a component type already on owner or above it is that component (so nothing recurses).
		/// </summary>
		internal static Object Blank(Type type, string name, GameObject owner, int depth, bool reuse)
		{
			if (type == typeof(GameObject)) return NewChild(name, owner);
			if (typeof(Transform).IsAssignableFrom(type)) return NewChild(name, owner).transform;
			if (typeof(Component).IsAssignableFrom(type))
			{
				if (reuse)
					for (Transform t = owner.transform; t != null; t = t.m_Parent)
						foreach (Component c in t.gameObject.components)
							if (type.IsInstanceOfType(c) && !(c is Transform)) return c;
				Type ct = Concrete(type);
				if (ct == null || depth > MaxDepth) return null;
				GameObject child = NewChild(name, owner);
				Component comp = AddComponent(child, ct, true);
				Fill(comp, child, depth + 1);
				return comp;
			}
			if (type == typeof(TextAsset) || type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
			var o = (Object)Activator.CreateInstance(type);
			o.name = name;
			return o;
		}

		static GameObject NewChild(string name, GameObject owner)
		{
			var go = new GameObject(name, true);
			go.transform.SetParent(owner.transform, false);
			return go;
		}

		// ---- Instantiate ----

		/// <summary>
		/// A new hierarchy with objects of the same component types. Value and string fields are copied,
		/// UnityEngine.Object fields point into the clone where they pointed into the original, lists are
		/// copied likewise; whatever is still null is filled like the blank scene. Then Awake/OnEnable.
		/// </summary>
		internal static GameObject Clone(GameObject original, Dictionary<Object, Object> map)
		{
			if (map == null) map = new Dictionary<Object, Object>();
			GameObject root;
			suppress++;
			try
			{
				root = CloneTree(original, null, map);
				root.name = original.name + "(Clone)";
				root.transform.localPosition = original.transform.position;
				foreach (var kv in new List<KeyValuePair<Object, Object>>(map))
					if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map);
				foreach (Object o in new List<Object>(map.Values))
					if (o is Component && !(o is Transform)) Fill(o, ((Component)o).gameObject, 0);
			}
			finally { suppress--; }
			Refresh(root, true);
			return root;
		}

		static GameObject CloneTree(GameObject o, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(o.name, true);
			go.m_Active = o.m_Active;
			go.transform.CopyFrom(o.transform);
			map[o] = go;
			map[o.transform] = go.transform;
			if (parent != null) { go.transform.m_Parent = parent; parent.children.Add(go.transform); }
			foreach (Component c in o.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = AddComponent(go, c.GetType(), true);
				if (c is Behaviour) ((Behaviour)n).m_Enabled = ((Behaviour)c).m_Enabled;
				map[c] = n;
			}
			foreach (Transform child in o.transform.children) CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		static object MapRef(object v, Dictionary<Object, Object> map)
		{
			Object o = v as Object, m;
			return o != null && map.TryGetValue(o, out m) ? m : v;
		}

		static bool Plain(Type t) { return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t); }

		// Game fields: the serialized ones; stand-in fields: all their state.
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			Assembly stubs = typeof(Object).Assembly;
			foreach (FieldInfo f in Fields(src.GetType()))
			{
				if (f.DeclaringType.Assembly != stubs && !Serialized(f)) continue;
				object v = f.GetValue(src);
				Type e = ElementType(f.FieldType);
				if (Plain(f.FieldType)) f.SetValue(dst, MapRef(v, map));
				else if (e != null && v != null && Plain(e))
				{
					var items = new List<object>();
					foreach (object x in (IEnumerable)v) items.Add(MapRef(x, map));
					f.SetValue(dst, MakeList(f.FieldType, items));
				}
			}
		}

		internal static object MakeList(Type listType, List<object> items)
		{
			Type e = ElementType(listType);
			if (listType.IsArray)
			{
				Array a = Array.CreateInstance(e, items.Count);
				for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
				return a;
			}
			var list = (IList)Activator.CreateInstance(listType);
			foreach (object x in items) list.Add(x);
			return list;
		}

		// ---- Destroy ----

		internal static void Destroy(Object obj)
		{
			if (obj == null) return;
			if (!inFrame) DestroyNow(obj);
			else if (!pending.Contains(obj)) pending.Add(obj);
		}

		static void Flush()
		{
			while (pending.Count > 0)
			{
				Object[] list = pending.ToArray();
				pending.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			var go = obj as GameObject;
			var comp = obj as Component;
			if (go != null)
			{
				foreach (Transform t in go.transform.children.ToArray()) DestroyNow(t.gameObject);
				foreach (Component c in go.components.ToArray()) Kill(c);
				go.destroyed = true;
				if (go.transform.m_Parent != null) go.transform.m_Parent.children.Remove(go.transform);
			}
			else if (comp != null)
			{
				if (comp is Transform) return;
				Kill(comp);
				comp.gameObject.components.Remove(comp);
			}
			else obj.destroyed = true;
		}

		static void Kill(Component c)
		{
			var b = c as Behaviour;
			if (b != null && b.onState) { b.onState = false; Send(b, "OnDisable", null); }
			if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c);
			if (c.awoken) Send(c, "OnDestroy", null);
			c.destroyed = true;
		}

		// ---- coroutines ----

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == owner) co.done = true;
		}

		static void StepCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) co.done = true;
				if (co.done || co.endOfFrame != endOfFrame || frame < co.notBefore) continue;
				if (co.until >= 0 && Time.m_Time < co.until) continue;
				if (co.waitFor != null && !co.waitFor.done) continue;
				Run(co);
			}
			coroutines.RemoveAll(co => co.done);
		}

		/// <summary>Steps the coroutine to its next yield: null waits a frame, WaitForSeconds game time, WaitForEndOfFrame the frame's end, a Coroutine its end; an IEnumerator runs nested.</summary>
		internal static void Run(Coroutine co)
		{
			co.endOfFrame = false;
			co.until = -1;
			co.waitFor = null;
			while (!co.done)
			{
				IEnumerator it = co.stack.Peek();
				bool moved;
				try { moved = it.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.done = true; return; }
				if (co.done) return;
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) co.done = true;
					continue;
				}
				object y = it.Current;
				co.notBefore = frame + 1;
				if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				if (y is WaitForSeconds) co.until = Time.m_Time + ((WaitForSeconds)y).seconds;
				else if (y is WaitForEndOfFrame) { co.endOfFrame = true; co.notBefore = frame; }
				else if (y is Coroutine) co.waitFor = (Coroutine)y;
				return;
			}
		}
	}
}

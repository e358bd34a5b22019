// Stands in for the scene file's inspector values (not Unity API): applies settings.json to the blank scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		/// <summary>
		/// Each key is a field path from the root ("values.earthValues"); its value an object of field name to
		/// value for the object there. Data files are named relative to the settings file's folder.
		/// </summary>
		static Component settingsRoot;

		static void ApplySettings(Component root, string path)
		{
			settingsRoot = root;
			string dir = Path.GetDirectoryName(Path.GetFullPath(path));
			var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path), options))
			{
				foreach (JsonProperty p in doc.RootElement.EnumerateObject())
				{
					GameObject owner;
					object target = Find(p.Name, out owner);
					if (target != null) ApplyObject(target, p.Value, dir, owner);
				}
			}
		}

		/// <summary>
		/// The object at a field path from the root, each null field on the way made; a name that is no field or
		/// property of an object in the scene is its child of that name, made if missing, as the hierarchy held it.
		/// </summary>
		static object Find(string path, out GameObject owner)
		{
			object target = settingsRoot;
			owner = settingsRoot.gameObject;
			foreach (string name in path.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
			{
				FieldInfo f = FindField(target.GetType(), name);
				// A path may end on a component's gameObject, e.g. to set a panel inactive: {"active": false}.
				PropertyInfo pi = f == null ? target.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public) : null;
				object v;
				if (f != null || pi != null) v = f != null ? f.GetValue(target) : pi.GetValue(target);
				else if (target is GameObject || target is Component) v = owner.transform.children.Select(t => t.gameObject).FirstOrDefault(g => g.name == name) ?? NewChild(name, owner);
				else { Debug.LogWarning("settings: " + path + ": no field " + name + " on " + target.GetType().Name); return null; }
				if (v == null && f != null)
				{
					v = Make(f.FieldType, name, owner);
					f.SetValue(target, v);
				}
				target = v;
				if (target == null) { Debug.LogWarning("settings: " + path + ": " + name + " is null"); return null; }
				if (target is Component) owner = ((Component)target).gameObject;
				if (target is GameObject) owner = (GameObject)target;
			}
			return target;
		}

		static FieldInfo FindField(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f != null) return f;
			}
			return null;
		}

		static void ApplyObject(object target, JsonElement json, string dir, GameObject owner)
		{
			if (json.ValueKind != JsonValueKind.Object) { Debug.LogWarning("settings: expected an object for " + target.GetType().Name); return; }
			foreach (JsonProperty p in json.EnumerateObject())
			{
				try
				{
					// The hierarchy the scene held: "parent" moves an object under the one at that path; "children" makes
					// new children, each holding the component its "component" names, the other values that component's fields.
					GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
					if (go != null && p.Name == "parent")
					{
						GameObject parent;
						Find(p.Value.GetString(), out parent);
						go.transform.SetParent(parent.transform, false);
						continue;
					}
					if (go != null && p.Name == "children")
					{
						foreach (JsonElement child in p.Value.EnumerateArray())
						{
							JsonElement type;
							GameObject made = NewChild("child", go);
							object at = child.TryGetProperty("component", out type) ? AddBlank(made, ComponentType(type.GetString())) : (object)made;
							ApplyObject(at, child, dir, made);
						}
						continue;
					}
					if (p.Name == "component") continue;
					FieldInfo f = FindField(target.GetType(), p.Name);
					// A stand-in may keep a value behind a property of that name.
					PropertyInfo pi = f == null ? target.GetType().GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) : null;
					if (f != null) f.SetValue(target, Value(f.FieldType, p.Value, f.GetValue(target), dir, owner, p.Name));
					else if (pi != null && pi.CanWrite) pi.SetValue(target, Value(pi.PropertyType, p.Value, pi.CanRead ? pi.GetValue(target) : null, dir, owner, p.Name));
					else Debug.LogWarning("settings: no field " + p.Name + " on " + target.GetType().Name);
				}
				catch (Exception e) when (e is FormatException || e is InvalidCastException || e is ArgumentException || e is OverflowException || e is IOException || e is AmbiguousMatchException)
				{
					Debug.LogWarning("settings: " + target.GetType().Name + "." + p.Name + ": " + e.Message);
				}
			}
		}

		/// <summary>A new object for a field: a blank one for UnityEngine.Object types, else a plain instance (its own null Object fields filled).</summary>
		static object Make(Type type, string name, GameObject owner)
		{
			if (typeof(Object).IsAssignableFrom(type)) return Blank(type, name, owner, 0, false);
			if (type == typeof(string) || type.IsAbstract || type.IsInterface || !type.IsValueType && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
			object o = Activator.CreateInstance(type, true);
			Fill(o, owner, 0);
			return o;
		}

		static Type ComponentType(string name)
		{
			Type c = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
			if (c == null) throw new ArgumentException("no component type " + name);
			return c;
		}

		static object Value(Type type, JsonElement v, object current, string dir, GameObject owner, string name)
		{
			Type e = ElementType(type);
			switch (v.ValueKind)
			{
				case JsonValueKind.Null:
					return type.IsValueType ? current : null;
				case JsonValueKind.True:
				case JsonValueKind.False:
					return v.GetBoolean();
				case JsonValueKind.String:
					string s = v.GetString();
					if (type.IsEnum) return Enum.Parse(type, s, true);
					if (type == typeof(TextAsset)) return new TextAsset(File.ReadAllText(Path.Combine(dir, s))) { name = Path.GetFileNameWithoutExtension(s) };
					// A prefab's component: a type name for a GameObject field puts that component on it, e.g. a list's row template.
					if (type == typeof(GameObject))
					{
						var go = (GameObject)(current ?? Make(type, name, owner));
						AddBlank(go, ComponentType(s));
						return go;
					}
					// A scene reference: a component field given a field path from the root gets that object's component.
					if (typeof(Component).IsAssignableFrom(type))
					{
						GameObject scene;
						Find(s, out scene);
						return scene.components.FirstOrDefault(type.IsInstanceOfType) ?? AddBlank(scene, type);
					}
					return type == typeof(string) ? s : Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
				case JsonValueKind.Number:
					if (e != null)
					{
						// A count makes that many blank elements.
						var made = new List<object>();
						for (int i = 0; i < v.GetInt32(); i++) made.Add(Make(e, name + i, owner));
						return MakeList(type, made);
					}
					if (type.IsEnum) return Enum.ToObject(type, v.GetInt64());
					long l;
					if (v.TryGetInt64(out l) && type != typeof(float) && type != typeof(double) && type != typeof(decimal)) return Convert.ChangeType(l, type, CultureInfo.InvariantCulture);
					return Convert.ChangeType(v.GetDouble(), type, CultureInfo.InvariantCulture);
				case JsonValueKind.Array:
					if (e == null) throw new ArgumentException("not a list or array");
					var old = current as IList;
					var items = new List<object>();
					int n = 0;
					foreach (JsonElement item in v.EnumerateArray())
					{
						items.Add(Value(e, item, old != null && n < old.Count ? old[n] : null, dir, owner, name + n));
						n++;
					}
					return MakeList(type, items);
				default:
					// An object sets the fields of the object there, made if missing.
					object target = current ?? Make(type, name, owner);
					if (target == null) throw new ArgumentException("cannot make a " + type.Name);
					ApplyObject(target, v, dir, target is Component ? ((Component)target).gameObject : owner);
					return target;
			}
		}
	}
}

// Stands in for Unity's scene components and assets: Camera, SpriteRenderer, Sprite, Animator, ParticleSystem, BoxCollider2D, TextAsset (UnityEngine), and for Unity Analytics (UnityEngine.Analytics).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Orthographic: the screen's height spans twice orthographicSize world units, centred on the camera.</summary>
	public sealed class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;

		/// <summary>The first enabled camera; the scene would have had one, so one is made when there is none.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineHost.objects)
					if (!go.destroyed && go.activeInHierarchy)
						foreach (Component c in go.components)
							if (c is Camera && ((Camera)c).enabled) return (Camera)c;
				return new GameObject("Main Camera").AddComponent<Camera>();
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float unit = 2f * orthographicSize / Screen.height;
			Vector3 c = transform.position;
			return new Vector3(c.x + (position.x - Screen.width / 2f) * unit, c.y + (position.y - Screen.height / 2f) * unit, c.z + position.z);
		}
	}

	public sealed class SpriteRenderer : Component
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	/// <summary>Art is a blank placeholder.</summary>
	public sealed class Sprite : Object { }

	public sealed class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
	}

	/// <summary>Keeps its parameters, state and speed; nothing animates.</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public string state { get; private set; }
		public float speed { get; set; } = 1f;

		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
		public void Play(string stateName, int layer, float normalizedTime) { state = stateName; }
	}

	public sealed class ParticleSystem : Component
	{
		public void Play() { }
		public void Stop() { }
	}

	/// <summary>An axis-aligned box of size times the lossy scale, centred on the position plus offset.</summary>
	public sealed class BoxCollider2D : Behaviour
	{
		public Vector2 size { get; set; } = new Vector2(1, 1);
		public Vector2 offset { get; set; }

		public bool OverlapPoint(Vector2 point)
		{
			Vector3 s = transform.lossyScale, p = transform.position;
			float w = Mathf.Abs(size.x * s.x), h = Mathf.Abs(size.y * s.y);
			float cx = p.x + offset.x * s.x, cy = p.y + offset.y * s.y;
			return isActiveAndEnabled && Mathf.Abs(point.x - cx) <= w / 2 && Mathf.Abs(point.y - cy) <= h / 2;
		}
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok }

	/// <summary>Events are accepted and logged; nothing is sent.</summary>
	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName)
		{
			Debug.Log("Analytics.CustomEvent: " + customEventName);
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult CustomEvent(string customEventName, System.Collections.Generic.IDictionary<string, object> eventData)
		{
			var parts = new List<string>();
			if (eventData != null) foreach (var kv in eventData) parts.Add(kv.Key + "=" + kv.Value);
			Debug.Log("Analytics.CustomEvent: " + customEventName + " {" + string.Join(", ", parts) + "}");
			return AnalyticsResult.Ok;
		}
	}
}

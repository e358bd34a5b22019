// Stands in for Unity's Transform and RectTransform (UnityEngine): parent, ordered children, positions and scale.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>World position is the parents' positions plus the scaled local offsets (rotation plays no part: nothing is drawn).</summary>
	public class Transform : Component
	{
		internal Transform m_Parent;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 m_LocalScale = Vector3.one;

		public Vector3 localPosition { get; set; }
		public Quaternion rotation { get; set; } = Quaternion.identity;

		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		public Vector3 lossyScale
		{
			get
			{
				Vector3 s = m_LocalScale;
				for (Transform p = m_Parent; p != null; p = p.m_Parent) s = new Vector3(s.x * p.m_LocalScale.x, s.y * p.m_LocalScale.y, s.z * p.m_LocalScale.z);
				return s;
			}
		}

		public Vector3 position
		{
			get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
			set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale;
			return position + new Vector3(p.x * s.x, p.y * s.y, p.z * s.z);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale, o = p - position;
			return new Vector3(s.x == 0 ? 0 : o.x / s.x, s.y == 0 ? 0 : o.y / s.y, s.z == 0 ? 0 : o.z / s.z);
		}

		public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }

		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == m_Parent) return;
			Vector3 world = position;
			bool was = gameObject.activeInHierarchy;
			if (m_Parent != null) m_Parent.children.Remove(this);
			m_Parent = parent;
			if (parent != null) parent.children.Add(this);
			if (worldPositionStays) position = world;
			if (was != gameObject.activeInHierarchy) EngineHost.Refresh(gameObject, true);
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		/// <summary>
		/// A root transform always gives 0 here, whereas Unity gives its index among the scene's
		/// root objects.
		/// </summary>
		public int GetSiblingIndex() { return m_Parent == null ? 0 : m_Parent.children.IndexOf(this); }

		public void SetSiblingIndex(int index)
		{
			if (m_Parent == null) return;
			List<Transform> list = m_Parent.children;
			list.Remove(this);
			list.Insert(Mathf.Clamp(index, 0, list.Count), this);
		}

		/// <summary>True for itself and for any transform below parent, as in Unity.</summary>
		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t.m_Parent)
				if (t == parent) return true;
			return false;
		}

		internal void CopyFrom(Transform other)
		{
			localPosition = other.localPosition;
			rotation = other.rotation;
			m_LocalScale = other.m_LocalScale;
			RectTransform a = this as RectTransform, b = other as RectTransform;
			if (a != null && b != null) { a.anchoredPosition = b.anchoredPosition; a.pivot = b.pivot; a.sizeDelta = b.sizeDelta; }
		}
	}

	/// <summary>Holds the UI layout values; the anchored position is the local position in x and y.</summary>
	public sealed class RectTransform : Transform
	{
		public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
	}
}

// Stands in for Unity's object model: Object, GameObject, Component, Transform, RectTransform, Behaviour, MonoBehaviour (UnityEngine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public string name { get; set; }
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null); }
		public static bool operator ==(Object a, Object b) { return ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public static T Instantiate<T>(T original) where T : Object { return original; }
		public static void Destroy(Object obj) { }
		public static void DontDestroyOnLoad(Object target) { }
	}

	public sealed class GameObject : Object
	{
		public GameObject() { }
		public GameObject(string name) { this.name = name; }
		public Transform transform { get; }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get; }
		public bool activeInHierarchy { get; }
		public void SetActive(bool value) { }
		public T GetComponent<T>() { return default(T); }
		public T GetComponentInChildren<T>() { return default(T); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return new T[0]; }
		public T AddComponent<T>() where T : Component { return null; }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Transform : Component
	{
		public Transform parent { get; set; }
		public Vector3 position { get; set; }
		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; }
		public Quaternion rotation { get; set; }
		public int childCount { get { return 0; } }
		public void SetParent(Transform parent) { }
		public void SetParent(Transform parent, bool worldPositionStays) { }
		public Transform GetChild(int index) { return null; }
		public int GetSiblingIndex() { return 0; }
		public void SetSiblingIndex(int index) { }
		public void SetAsFirstSibling() { }
		public void SetAsLastSibling() { }
		public bool IsChildOf(Transform parent) { return false; }
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 anchoredPosition { get; set; }
		public Vector2 pivot { get; set; }
		public Vector2 sizeDelta { get; set; }
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; }
		public bool isActiveAndEnabled { get { return enabled; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return null; }
		public void StopCoroutine(Coroutine routine) { }
		public void StopAllCoroutines() { }
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Sprite : Object { }
	public struct Quaternion
	{
		public float x, y, z, w;
	}
}

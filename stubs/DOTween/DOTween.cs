// Stand-in for DOTween (DG.Tweening): delayed calls and tweens stepped on the engine's frames in game time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate void TweenCallback<in T>(T value);

	public enum Ease { Unset, Linear, OutQuad, OutBounce }
	public enum RotateMode { Fast, FastBeyond360 }

	/// <summary>A running tween or delayed call; it ends once its elapsed game time reaches its duration.</summary>
	public abstract class Tween
	{
		internal object target;
		internal float duration, elapsed;
		internal Ease ease = Ease.OutQuad;
		internal TweenCallback onComplete;
		internal bool killed, unscaled;
		internal virtual void Begin() { }
		internal virtual void Apply(float eased) { }
	}

	public abstract class Tweener : Tween
	{
		internal abstract void Flip();
	}

	/// <summary>Moves a value from where it is when the tween begins (or from the end, after From) to its end value.</summary>
	sealed class ValueTweener<T> : Tweener
	{
		readonly Func<T> get;
		readonly Action<T> set;
		readonly Func<T, T, float, T> lerp;
		T start, end;
		bool begun;

		internal ValueTweener(object target, Func<T> get, Action<T> set, Func<T, T, float, T> lerp, T end, float duration)
		{
			this.target = target; this.get = get; this.set = set; this.lerp = lerp; this.end = end; this.duration = duration;
		}

		internal override void Begin()
		{
			if (!begun) { begun = true; start = get(); }
		}

		internal override void Flip()
		{
			T now = get();
			start = end; end = now; begun = true;
			set(start);
		}

		internal override void Apply(float eased) { set(lerp(start, end, eased)); }
	}

	public static class DOTween
	{
		static readonly List<Tween> tweens = new List<Tween>();

		internal static T Add<T>(T tween) where T : Tween
		{
			EngineHost.Frame -= Update;
			EngineHost.Frame += Update;
			EngineHost.Resetting -= Reset;
			EngineHost.Resetting += Reset;
			tweens.Add(tween);
			return tween;
		}

		static void Reset() { tweens.Clear(); }

		/// <summary>Steps every tween that existed when the frame began; a finished one is removed before its OnComplete runs.</summary>
		static void Update()
		{
			foreach (Tween t in tweens.ToArray())
			{
				if (t.killed) continue;
				float dt = t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
				if (t.target is UnityEngine.Object o && !o) { Remove(t); continue; }
				t.Begin();
				t.elapsed += dt;
				float p = t.duration > 0f ? Math.Min(1f, t.elapsed / t.duration) : 1f;
				t.Apply(Evaluate(t.ease, p));
				if (p >= 1f)
				{
					Remove(t);
					Complete(t);
				}
			}
		}

		/// <summary>Runs OnComplete; an exception in it is logged, as an exception in a Unity message is, and the frame goes on.</summary>
		static void Complete(Tween t)
		{
			if (t.onComplete == null) return;
			try { t.onComplete(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		static void Remove(Tween t)
		{
			t.killed = true;
			tweens.Remove(t);
		}

		/// <summary>Kills the tweens on the target; with complete, each first jumps to its end and calls OnComplete.</summary>
		public static int Kill(object targetOrId, bool complete = false)
		{
			if (targetOrId == null) return 0;
			List<Tween> found = tweens.FindAll(t => !t.killed && targetOrId.Equals(t.target));
			foreach (Tween t in found)
			{
				Remove(t);
				if (complete)
				{
					t.Begin();
					t.Apply(1f);
					Complete(t);
				}
			}
			return found.Count;
		}

		internal static float Evaluate(Ease ease, float t)
		{
			switch (ease)
			{
			case Ease.Linear:
				return t;
			case Ease.OutBounce:
				if (t < 1f / 2.75f) return 7.5625f * t * t;
				if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
				if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
				t -= 2.625f / 2.75f;
				return 7.5625f * t * t + 0.984375f;
			default:
				return t * (2f - t);
			}
		}

		internal static float Lerp(float a, float b, float t) { return a + (b - a) * t; }
		internal static Vector2 Lerp(Vector2 a, Vector2 b, float t) { return new Vector2(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t)); }
		internal static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t)); }
	}

	public static class DOVirtual
	{
		/// <summary>Calls back once after the delay in game time (unscaled by Time.timeScale when ignoreTimeScale).</summary>
		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
		{
			return DOTween.Add(new DelayedTween { duration = delay, ease = Ease.Linear, onComplete = callback, unscaled = ignoreTimeScale });
		}

		public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
		{
			float value = from;
			return DOTween.Add(new ValueTweener<float>(null, () => value, v => { value = v; onVirtualUpdate(v); }, DOTween.Lerp, to, duration));
		}

		sealed class DelayedTween : Tween { }
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

		/// <summary>Jumps the target to the given end value now and tweens it back to where it was.</summary>
		public static T From<T>(this T t) where T : Tweener { t.Flip(); return t; }
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return DOTween.Add(new ValueTweener<Vector3>(target, () => target.position, v => target.position = v,
				snapping ? (a, b, t) => Snap(DOTween.Lerp(a, b, t)) : DOTween.Lerp, endValue, duration));
		}

		/// <summary>Turns the Euler angles from the current rotation; FastBeyond360 keeps full turns, Fast takes the shortest way.</summary>
		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return DOTween.Add(new ValueTweener<Vector3>(target, () => EulerOf(target.rotation), v => target.rotation = Quaternion.Euler(v.x, v.y, v.z),
				(a, b, t) => DOTween.Lerp(a, mode == RotateMode.Fast ? Shortest(a, b) : b, t), endValue, duration));
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return DOTween.Add(new ValueTweener<Vector3>(target, () => target.localScale, v => target.localScale = v,
				DOTween.Lerp, new Vector3(endValue, endValue, endValue), duration));
		}

		/// <summary>Euler angles in degrees of a rotation made in Z, X, Y order; the zero quaternion reads as no rotation.</summary>
		static Vector3 EulerOf(Quaternion q)
		{
			const double deg = 180.0 / Math.PI;
			double x = Math.Asin(Math.Max(-1.0, Math.Min(1.0, 2.0 * (q.w * q.x - q.y * q.z))));
			double y = Math.Atan2(2.0 * (q.w * q.y + q.x * q.z), 1.0 - 2.0 * (q.x * q.x + q.y * q.y));
			double z = Math.Atan2(2.0 * (q.w * q.z + q.x * q.y), 1.0 - 2.0 * (q.x * q.x + q.z * q.z));
			return new Vector3((float)(x * deg), (float)(y * deg), (float)(z * deg));
		}

		static Vector3 Shortest(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + Wrap(b.x - a.x), a.y + Wrap(b.y - a.y), a.z + Wrap(b.z - a.z));
		}

		static float Wrap(float a)
		{
			a %= 360f;
			return a > 180f ? a - 360f : a < -180f ? a + 360f : a;
		}

		internal static Vector3 Snap(Vector3 v) { return new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)); }
		internal static Vector2 Snap(Vector2 v) { return new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y)); }
	}

	public static class DOTweenModuleUI
	{
		public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
		{
			return DOTween.Add(new ValueTweener<Vector2>(target, () => target.anchoredPosition, v => target.anchoredPosition = v,
				snapping ? (a, b, t) => ShortcutExtensions.Snap(DOTween.Lerp(a, b, t)) : DOTween.Lerp, endValue, duration));
		}

		public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
		{
			return DOTween.Add(new ValueTweener<float>(target, () => target.anchoredPosition.y,
				v => target.anchoredPosition = new Vector2(target.anchoredPosition.x, v),
				snapping ? (a, b, t) => (float)Math.Round(DOTween.Lerp(a, b, t)) : DOTween.Lerp, endValue, duration));
		}
	}
}

// Stands in for Unity's static services: Mathf, Random, Debug, Time, Input, Screen, Application (UnityEngine).
using System;
using System.Diagnostics;
using System.IO;

namespace UnityEngine
{
	public static class Mathf
	{
		public static int Abs(int value) { return Math.Abs(value); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
	}

	/// <summary>Unity's Random: value in [0, 1] inclusive, Range(int) with exclusive max, Range(float) inclusive.</summary>
	public static class Random
	{
		static System.Random rng = new System.Random();

		internal static void Reset() { rng = new System.Random(); }

		public static float value { get { return rng.Next(0, 0x1000001) / (float)0x1000000; } }

		public static int Range(int minInclusive, int maxExclusive)
		{
			if (maxExclusive == minInclusive) return minInclusive;
			if (maxExclusive < minInclusive) return maxExclusive + 1 + (int)(rng.NextInt64((long)minInclusive - maxExclusive));
			return minInclusive + (int)rng.NextInt64((long)maxExclusive - minInclusive);
		}

		public static float Range(float minInclusive, float maxInclusive) { return minInclusive + (maxInclusive - minInclusive) * value; }
	}

	/// <summary>Log to standard output; warnings and errors to standard error.</summary>
	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine(message); }
		public static void LogException(Exception exception) { Console.Error.WriteLine(exception); }
	}

	/// <summary>Game time as stepped by EngineHost.Step; realtimeSinceStartup is the wall clock.</summary>
	public static class Time
	{
		internal static double m_Time;
		internal static Stopwatch clock = Stopwatch.StartNew();

		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get { return (float)m_Time; } }
		public static float timeScale { get; set; } = 1f;
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }

		internal static void Reset()
		{
			m_Time = 0;
			deltaTime = unscaledDeltaTime = 0;
			timeScale = 1f;
			clock.Restart();
		}
	}

	public enum KeyCode { Escape = 27 }

	public struct Touch
	{
		public int fingerId { get; set; }
	}

	/// <summary>No input device here: nothing is ever pressed or touched.</summary>
	public static class Input
	{
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds.", "index"); }
	}

	/// <summary>A fixed phone screen in portrait.</summary>
	public static class Screen
	{
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
		public static bool fullScreen { get; set; } = true;
	}

	public enum RuntimePlatform { Android = 11, WebGLPlayer = 17 }

	public static class Application
	{
		/// <summary>
		/// This always reports Android, whereas Unity reports the platform the game actually runs
		/// on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		/// <summary>GAME_DATA_PATH, read each time, else a folder in the user's home; the folder is made if missing.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".gamedata");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>
		/// The URL is only logged here; Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
	}
}

// Stand-in for CodeStage AntiCheat's speed-hack detector (CodeStage.AntiCheat.Detectors): compares two system clocks.
using System;
using System.Diagnostics;
using UnityEngine;

namespace CodeStage.AntiCheat.Detectors
{
	/// <summary>
	/// On each engine frame compares the time passed on a Stopwatch with the time passed on
	/// DateTime.UtcNow since detection started, and calls back once when they differ by more than
	/// MaxDrift seconds. Game time plays no part.
	/// </summary>
	public class SpeedHackDetector
	{
		const double MaxDrift = 5.0;
		static Action detected;
		static Stopwatch watch;
		static DateTime started;

		public static void StartDetection(Action callback)
		{
			detected = callback;
			watch = Stopwatch.StartNew();
			started = DateTime.UtcNow;
			EngineHost.Frame -= Check;
			EngineHost.Frame += Check;
			EngineHost.Resetting -= Stop;
			EngineHost.Resetting += Stop;
		}

		static void Check()
		{
			if (detected == null) return;
			double drift = (DateTime.UtcNow - started).TotalSeconds - watch.Elapsed.TotalSeconds;
			if (Math.Abs(drift) <= MaxDrift) return;
			Action callback = detected;
			Stop();
			callback();
		}

		static void Stop()
		{
			detected = null;
			EngineHost.Frame -= Check;
		}
	}
}

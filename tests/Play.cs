using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using meldenex.control;
using meldenex.data.location;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Drives the game as the host does: loads the scene from GameControl with settings.json and
    /// steps frames. Every test starts on a fresh data folder, like a new install.
    /// </summary>
    public static class Play
    {
        public static string DataPath { get; private set; }

        public static GameControl game { get { return GameControl.game; } }

        public static Map map { get { return GameControl.game.map; } }

        /// <summary>A new install: an empty data folder, then the start.</summary>
        public static GameControl NewInstall()
        {
            DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            return Restart();
        }

        /// <summary>The program stopped and started again on the same data folder.</summary>
        public static GameControl Restart()
        {
            EngineHost.Reset();
            // A new process starts with empty pools of pooled views and data.
            foreach (Type type in typeof(GameControl).Assembly.GetTypes())
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!field.IsLiteral && !field.IsInitOnly && !type.ContainsGenericParameters && field.GetValue(null) is IList pool && !(pool is Array))
                        pool.Clear();
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
            EngineHost.LoadScene<GameControl>(Path.Combine(AppContext.BaseDirectory, "assets", "data", "settings.json"));
            for (int i = 0; i < 20 && (GameControl.game == null || GameControl.game.map == null); i++)
                EngineHost.Step(0f);
            // Half a second in hand, so each Ticks step of one second runs exactly one tick.
            EngineHost.Step(0.5f);
            return GameControl.game;
        }

        /// <summary>Runs n economy ticks (one a second), each followed by a frame without a tick.</summary>
        public static void Ticks(int n)
        {
            for (int i = 0; i < n; i++)
            {
                EngineHost.Step(1f);
                EngineHost.Step(0f);
            }
        }

        /// <summary>Steps frames of dt seconds of game time, ticking the economy as time passes.</summary>
        public static void Frames(int n, float dt = 0.1f)
        {
            for (int i = 0; i < n; i++)
                EngineHost.Step(dt);
        }
    }
}

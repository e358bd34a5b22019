using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;
using meldenex.control;

namespace Host
{
    /// <summary>
    /// The start: Unity's part and no more. Loads the scene from GameControl with settings.json,
    /// then steps frames in real time, about 30 a second, until stopped (Ctrl+C).
    /// </summary>
    public static class Program
    {
        private const float FrameSeconds = 1f / 30f;

        public static int Main(string[] args)
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            bool running = true;
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; running = false; };

            EngineHost.LoadScene<GameControl>(Path.Combine(AppContext.BaseDirectory, "assets", "data", "settings.json"));
            Stopwatch clock = Stopwatch.StartNew();
            double last = 0;
            while (running)
            {
                double now = clock.Elapsed.TotalSeconds;
                EngineHost.Step((float)(now - last));
                last = now;
                int wait = (int)((FrameSeconds - (clock.Elapsed.TotalSeconds - now)) * 1000);
                if (wait > 0)
                {
                    Thread.Sleep(wait);
                }
            }
            EngineHost.Pause(true);
            return 0;
        }
    }
}

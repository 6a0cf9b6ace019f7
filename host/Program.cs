// Starts the game without the engine: `dotnet run --project host -- [Scene] [seconds]` (default StartScreen, until Application.Quit).
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string scene = args.Length > 0 ? args[0] : "StartScreen";
            float seconds = float.PositiveInfinity;
            if (args.Length > 1 && !float.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
            {
                Console.Error.WriteLine("usage: Host [Scene] [seconds]");
                return 2;
            }

            string dataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
            if (string.IsNullOrEmpty(dataPath))
                dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "casino-game");
            Directory.CreateDirectory(dataPath);
            Application.persistentDataPath = dataPath;

            Scenes.Boot(scene);
            if (float.IsPositiveInfinity(seconds))
            {
                // Played, not measured: frames are paced in real time until the game quits.
                var clock = System.Diagnostics.Stopwatch.StartNew();
                while (!Application.isQuitRequested)
                {
                    EngineLoop.Frame();
                    int ahead = (int)(Time.unscaledTime * 1000 - clock.ElapsedMilliseconds);
                    if (ahead > 0) System.Threading.Thread.Sleep(ahead);
                }
            }
            else
            {
                EngineLoop.Run(seconds);
            }
            // The time is up (or the game quit): the player stops.
            EngineLoop.Quit();
            Console.WriteLine($"Host: stopped after {Time.unscaledTime:0.##} s ({Time.frameCount} frames) in scene {UnityEngine.SceneManagement.SceneManager.GetActiveScene().name}");
            return 0;
        }
    }
}

// The host's part of the engine player: which root objects each scene has, and booting a scene (used by Program and tests).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// Engine scenes are not rebuilt: each scene the game loads is the short list of root components the code finds
    /// there. Names are looked up in the Game assembly when the scene loads.
    /// </summary>
    public static class Scenes
    {
        /// <summary>Build order (buildIndex) of the scenes.</summary>
        public static readonly List<string> BuildOrder = new List<string> { "StartScreen", "World", "Poker", "Blackjack", "Slots" };

        /// <summary>Scene name -> type names of its root components (or "@" and a prefab path), created in this order.</summary>
        public static readonly Dictionary<string, List<string>> Roots = new Dictionary<string, List<string>>
        {
            ["StartScreen"] = new List<string> { "@GameManager", "GoogleAnalyticsV4", "AnalyticsManager", "@GameServicesManager", "StartScreen" },
            ["World"] = new List<string> { "@World/CameraControl", "@World/WorldManager", "@World/HUD", "MapCanvas", "LineManager", "CometManager", "ConfettiManager", "@World/ClusterAnimationManager", "TMPFontManager" },
            ["Poker"] = new List<string> { "@GameManager", "UnityEngine.Camera", "@World/HUD", "PokerController", "@Poker/Poker", "IxdeTo.PokerEngine.Core.BotsManager", "PokerNotifications" },
            ["Blackjack"] = new List<string> { "@World/HUD", "@Blackjack/BlackjackController", "@Blackjack/BlackjackView" },
            ["Slots"] = new List<string> { "@World/HUD", "@Slots/Controller", "IxdeTo.PokerWorld.Slots.BackgroundView", "@Slots/View", "@Slots/TopBar", "@Slots/BottomBar", "@Slots/WinView", "@Slots/Fireworks", "@Slots/Bankruptcy" },
        };

        /// <summary>Registers the scenes with the SceneManager and loads that one.</summary>
        public static void Boot(string scene)
        {
            SceneManager.ScenesInBuild = new List<string>(BuildOrder);
            SceneManager.CreateSceneRoots = CreateRoots;
            SceneManager.LoadScene(scene);
        }

        /// <summary>Creates the scene's roots: a GameObject per component, blank parts filled, then Awake/OnEnable.</summary>
        public static void CreateRoots(string scene)
        {
            if (!Roots.TryGetValue(scene, out List<string> names)) return;
            foreach (string name in names)
            {
                // "@path": a root placed in the scene from a prefab asset (Resources/<path>.json).
                if (name.StartsWith("@"))
                {
                    UnityEngine.Object.Instantiate(Resources.Load(name.Substring(1)));
                    continue;
                }
                Type type = FindGameType(name);
                if (type == null)
                {
                    Debug.LogError("Host: scene " + scene + " root type '" + name + "' not found in the Game assembly");
                    continue;
                }
                EngineLoop.CreateSceneRoot(type);
            }
        }

        private static Type FindGameType(string name)
        {
            Assembly game;
            try
            {
                game = Assembly.Load("Game");
            }
            catch (Exception)
            {
                return null;
            }
            return game.GetType(name) ?? typeof(Component).Assembly.GetType(name) ?? game.GetTypes().FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
        }
    }
}

using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in keeps one world per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Starts the program as the host does: a fresh engine and save folder, GameManager from the start scene,
    /// then the frames that take the program on to the World scene.
    /// </summary>
    public static class Boot
    {
        public static string NewDataPath()
        {
            string path = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>Boots into the World scene; a data path given keeps the saves of an earlier run.</summary>
        public static void ToWorld(string dataPath = null)
        {
            LocalServer.Start();
            EngineLoop.Reset();
            ResetStatics();
            Application.persistentDataPath = dataPath ?? NewDataPath();
            Host.Scenes.Boot("StartScreen");
            Assert.True(EngineLoop.RunUntil(() => Active == SceneNames.WORLD_SCENE, 60), "the start screen never moved on to the World");
            EngineLoop.Run(1);
        }

        /// <summary>
        /// A new process starts with no subscribers on the program's static events (GameEvents, MapEvents ...), so
        /// handlers of objects from an earlier boot are dropped.
        /// </summary>
        private static void ResetStatics()
        {
            foreach (Type type in typeof(GameManager).Assembly.GetTypes())
            {
                if (type.ContainsGenericParameters) continue;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (typeof(Delegate).IsAssignableFrom(field.FieldType) && !field.IsInitOnly && !field.Name.StartsWith("<>"))
                        field.SetValue(null, null);
            }
        }

        /// <summary>Loads a scene through the program's own SceneLoader and runs until it is active.</summary>
        public static void Scene(string name)
        {
            SceneLoader.Instance.LoadScene(name);
            Assert.True(EngineLoop.RunUntil(() => Active == name, 10), "scene " + name + " did not load");
            EngineLoop.Run(0.5f);
        }

        public static string Active
        {
            get { return SceneManager.GetActiveScene().name; }
        }
    }
}

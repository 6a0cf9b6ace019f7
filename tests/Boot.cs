using System;
using System.Collections.Generic;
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
            ToWorld(dataPath, null);
        }

        private static void ToWorld(string dataPath, Action<string> placeInScene)
        {
            LocalServer.Start();
            EngineLoop.Reset();
            ResetStatics();
            Application.persistentDataPath = dataPath ?? NewDataPath();
            Host.Scenes.Boot("StartScreen");
            if (placeInScene != null)
                SceneManager.CreateSceneRoots = scene =>
                {
                    Host.Scenes.CreateRoots(scene);
                    placeInScene(scene);
                };
            Assert.True(EngineLoop.RunUntil(() => Active == SceneNames.WORLD_SCENE, 60), "the start screen never moved on to the World");
            EngineLoop.Run(1);
        }

        /// <summary>The static events' first values (an event may start as <c>delegate { }</c>), read before any boot.</summary>
        private static Dictionary<FieldInfo, object> s_firstEventValues;

        /// <summary>
        /// A new process starts with only the first values on the program's static events (GameEvents, MapEvents ...), so
        /// handlers of objects from an earlier boot are dropped; nor with the map's input locked by an intro cut short,
        /// nor with the materials an earlier boot's library shared.
        /// </summary>
        private static void ResetStatics()
        {
            WorldManager.UserInputLocked = false;
            ClusterAnimationManager.IsActive = false;
            ((Dictionary<string, Material>)typeof(MaterialLibrary).GetField("dict", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
            if (s_firstEventValues == null)
            {
                s_firstEventValues = new Dictionary<FieldInfo, object>();
                foreach (Type type in typeof(GameManager).Assembly.GetTypes())
                {
                    if (type.ContainsGenericParameters) continue;
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (typeof(Delegate).IsAssignableFrom(field.FieldType) && !field.IsInitOnly && !field.Name.StartsWith("<>"))
                            s_firstEventValues[field] = field.GetValue(null);
                }
            }
            foreach (KeyValuePair<FieldInfo, object> first in s_firstEventValues)
                first.Key.SetValue(null, first.Value);
        }

        /// <summary>
        /// Boots into the World with a small map placed in it, each time it loads, as the scene holds its spots:
        /// cluster 1 with MIAMI (open), DALLAS (level 5) and its main spot ATLANTICCITY, linked from MIAMI.
        /// The returned spots (by id) are those of the World last loaded.
        /// </summary>
        public static Dictionary<string, Spot> ToWorldWithMap(string dataPath = null, bool introDone = true)
        {
            Application.persistentDataPath = dataPath = dataPath ?? NewDataPath();
            if (introDone) PlayerPrefs.SetInt("IntroAnimationDone", 1);
            var spots = new Dictionary<string, Spot>();
            ToWorld(dataPath, scene =>
            {
                if (scene == SceneNames.WORLD_SCENE) PlaceMap(spots);
            });
            return spots;
        }

        private static void PlaceMap(Dictionary<string, Spot> spots)
        {
            var cluster = new GameObject("CLUSTER1").AddComponent<WorldCluster>();
            cluster.clusterId = ClusterID.CLUSTER1;
            Spot miami = NewSpot(cluster, "MIAMI", SpotType.Normal, 0, new Vector3(0, 0, 27));
            Spot dallas = NewSpot(cluster, "DALLAS", SpotType.Normal, 5, new Vector3(6, 0, 26));
            Spot main = NewSpot(cluster, "ATLANTICCITY", SpotType.MainSpot, 0, new Vector3(0, 6, 26), miami);
            cluster.AddSpot(miami);
            cluster.AddSpot(dallas);
            cluster.SetMainSpot(main);
            WorldManager.Instance.clusters = new[] { cluster };

            var lineObject = new GameObject("MIAMI_ATLANTICCITY");
            lineObject.SetActive(false);
            var line = lineObject.AddComponent<LinkedLine>();
            line.from = miami;
            line.to = main;
            line.materialInactive = Resources.Load<Material>("Materials/LineInactive");
            line.GetComponent<LineRenderer>().materials = new[] { line.materialInactive, Resources.Load<Material>("Materials/LineActive") };
            LineManager.Instance.lines.Add(line);

            spots.Clear();
            foreach (Spot s in new[] { miami, dallas, main })
            {
                s.gameObject.SetActive(true);
                spots[s.spotId] = s;
            }
            line.gameObject.SetActive(true);
        }

        private static Spot NewSpot(WorldCluster cluster, string id, SpotType type, int levelLock, Vector3 position, params Spot[] lockedBy)
        {
            var go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("World/Spot"), cluster.transform);
            go.name = id;
            go.transform.localPosition = position;
            Spot spot = go.GetComponent<Spot>();
            spot.spotId = id;
            spot.spotType = type;
            spot.lockedBySpots = new List<Spot>(lockedBy);
            spot.matchInfo = new MatchInfo { spotId = id, pokerType = PokerType.TEXAS_HOLDEM, userLevelLock = levelLock, buyinChips = 100, players = 8, tableSize = TableSize.EIGHT, chipsReward = 800, reputationReward = 100 };
            return spot;
        }

        /// <summary>Places the ten rivals' spots in the map's first cluster, as the World scene holds them; answers the last.</summary>
        public static Spot PlaceNotoriousSpots()
        {
            Spot spot = null;
            Transform holder = WorldManager.Instance.clusters[0].transform;
            for (int i = 1; i <= 10; i++)
            {
                spot = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("World/Spot"), holder)).GetComponent<Spot>();
                spot.spotId = "NOTORIOUS_" + i;
                spot.spotType = SpotType.NotoriousSpot;
                spot.matchInfo = new MatchInfo(spot.spotId, PokerType.TEXAS_HOLDEM, 0, 1000, 0, 2, 0, false, TableSize.FIVE, 2, 100, 5000);
                spot.data = new SpotData();
                WorldManager.Instance.notoriousSpots.Add(spot);
                spot.gameObject.SetActive(true);
            }
            return spot;
        }

        /// <summary>Loads the World through the program's SceneLoader and runs until its new WorldManager has started.</summary>
        public static void ReturnToWorld()
        {
            WorldManager old = WorldManager.Instance;
            SceneLoader.Instance.LoadScene(SceneNames.WORLD_SCENE);
            Assert.True(EngineLoop.RunUntil(() => WorldManager.Instance != null && WorldManager.Instance != old, 10), "the World did not load again");
            EngineLoop.Run(1);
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

        /// <summary>Boots into the World as a build for that platform: the build sets GameManager's buildPlatform in its prefab.</summary>
        public static void ToWorldOn(BuildPlatform platform)
        {
            LocalServer.Start();
            EngineLoop.Reset();
            ResetStatics();
            Application.persistentDataPath = NewDataPath();
            Resources.Load<GameManager>("GameManager").buildPlatform = platform;
            Host.Scenes.Boot("StartScreen");
            Assert.True(EngineLoop.RunUntil(() => Active == SceneNames.WORLD_SCENE, 60), "the start screen never moved on to the World");
            EngineLoop.Run(1);
        }

        /// <summary>
        /// ToWorldWithMap with a second cluster beside the first: its main spot RIODEJANEIRO, linked from ATLANTICCITY,
        /// and SAOPAULO, linked from RIODEJANEIRO, on the far side of the globe.
        /// </summary>
        public static Dictionary<string, Spot> ToWorldWithTwoClusters(string dataPath = null)
        {
            Application.persistentDataPath = dataPath = dataPath ?? NewDataPath();
            PlayerPrefs.SetInt("IntroAnimationDone", 1);
            var spots = new Dictionary<string, Spot>();
            ToWorld(dataPath, scene =>
            {
                if (scene != SceneNames.WORLD_SCENE) return;
                PlaceMap(spots);
                var cluster = new GameObject("CLUSTER2").AddComponent<WorldCluster>();
                cluster.clusterId = ClusterID.CLUSTER2;
                Spot main = NewSpot(cluster, "RIODEJANEIRO", SpotType.MainSpot, 0, new Vector3(0, 0, -27), spots["ATLANTICCITY"]);
                Spot saoPaulo = NewSpot(cluster, "SAOPAULO", SpotType.Normal, 0, new Vector3(6, 0, -26), main);
                cluster.AddSpot(saoPaulo);
                cluster.SetMainSpot(main);
                WorldManager.Instance.clusters = new[] { WorldManager.Instance.clusters[0], cluster };
                foreach (Spot[] link in new[] { new[] { spots["ATLANTICCITY"], main }, new[] { main, saoPaulo } })
                {
                    var lineObject = new GameObject(link[0].spotId + "_" + link[1].spotId);
                    lineObject.SetActive(false);
                    var line = lineObject.AddComponent<LinkedLine>();
                    line.from = link[0];
                    line.to = link[1];
                    line.materialInactive = Resources.Load<Material>("Materials/LineInactive");
                    line.GetComponent<LineRenderer>().materials = new[] { line.materialInactive, Resources.Load<Material>("Materials/LineActive") };
                    LineManager.Instance.lines.Add(line);
                    lineObject.SetActive(true);
                }
                foreach (Spot s in new[] { main, saoPaulo })
                {
                    s.gameObject.SetActive(true);
                    spots[s.spotId] = s;
                }
            });
            return spots;
        }

        /// <summary>Boots with the saves of an earlier run and the tests' map, until the start has moved on to that scene.</summary>
        public static Dictionary<string, Spot> ToSceneWithMap(string dataPath, string scene)
        {
            LocalServer.Start();
            EngineLoop.Reset();
            ResetStatics();
            Application.persistentDataPath = dataPath;
            var spots = new Dictionary<string, Spot>();
            Host.Scenes.Boot("StartScreen");
            SceneManager.CreateSceneRoots = s =>
            {
                Host.Scenes.CreateRoots(s);
                if (s == SceneNames.WORLD_SCENE) PlaceMap(spots);
            };
            Assert.True(EngineLoop.RunUntil(() => Active == scene, 60), "the start never moved on to " + scene);
            return spots;
        }
    }

    /// <summary>
    /// The errors and exceptions the engine logs while a job runs, from its creation until it is disposed: the engine
    /// logs an exception thrown in a frame and goes on, so a job that broke may still seem to have done its work.
    /// </summary>
    public sealed class LoggedErrors : List<string>, IDisposable
    {
        public LoggedErrors()
        {
            Application.logMessageReceived += Keep;
        }

        private void Keep(string message, string stack, LogType type)
        {
            if (type == LogType.Error || type == LogType.Exception) Add(message);
        }

        public void Dispose()
        {
            Application.logMessageReceived -= Keep;
        }
    }
}

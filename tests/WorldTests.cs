using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class WorldTests
    {
        /// <summary>
        /// Boots a player who has seen the intro, then loads the World again with a small map placed in it as the
        /// scene holds its spots: cluster 1 with MIAMI (open), DALLAS (level 5) and its main spot ATLANTICCITY, linked from MIAMI.
        /// </summary>
        private static Dictionary<string, Spot> BootWithMap()
        {
            string data = Boot.NewDataPath();
            Application.persistentDataPath = data;
            PlayerPrefs.SetInt("IntroAnimationDone", 1);
            Boot.ToWorld(data);

            var spots = new Dictionary<string, Spot>();
            SceneManager.CreateSceneRoots = scene =>
            {
                Host.Scenes.CreateRoots(scene);
                if (scene == "World") PlaceMap(spots);
            };
            ReturnToWorld();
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

            foreach (Spot s in new[] { miami, dallas, main })
            {
                s.gameObject.SetActive(true);
                spots[s.spotId] = s;
            }
            line.gameObject.SetActive(true);
        }

        private static Spot NewSpot(WorldCluster cluster, string id, SpotType type, int levelLock, Vector3 position, params Spot[] lockedBy)
        {
            var go = (GameObject)Object.Instantiate(Resources.Load("World/Spot"), cluster.transform);
            go.name = id;
            go.transform.localPosition = position;
            Spot spot = go.GetComponent<Spot>();
            spot.spotId = id;
            spot.spotType = type;
            spot.lockedBySpots = new List<Spot>(lockedBy);
            spot.matchInfo = new MatchInfo { spotId = id, pokerType = PokerType.TEXAS_HOLDEM, userLevelLock = levelLock, buyinChips = 100, players = 8, tableSize = TableSize.EIGHT, chipsReward = 800, reputationReward = 100 };
            return spot;
        }

        /// <summary>Loads the World through the program's SceneLoader and runs until its new WorldManager has started.</summary>
        private static void ReturnToWorld()
        {
            WorldManager old = WorldManager.Instance;
            SceneLoader.Instance.LoadScene(SceneNames.WORLD_SCENE);
            Assert.True(EngineLoop.RunUntil(() => WorldManager.Instance != null && WorldManager.Instance != old, 10), "the World did not load again");
            EngineLoop.Run(1);
        }

        /// <summary>A tap on the map: the engine sends OnMouseDown to the object under the pointer.</summary>
        private static void Click(Component target)
        {
            target.GetType().GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, null);
            EngineLoop.Run(0.5f);
        }

        [Fact]
        public void PlayableSpotOpensItsInfoAndStartPlaysTheMatchOnlyFromItsLevelLock()
        {
            Dictionary<string, Spot> spots = BootWithMap();
            Spot miami = spots["MIAMI"];
            Assert.Equal(SpotState.Unlocked, miami.state);

            // A level lock above the user's level: the tournament is refused and the map stays.
            miami.matchInfo.userLevelLock = 5;
            Click(miami);
            var popup = Assert.IsType<SpotInfoPopup>(MapCanvas._openedPopup);
            Assert.Same(miami, popup.spot);
            popup.StartClicked();
            EngineLoop.Run(2);
            Assert.Equal(SceneNames.WORLD_SCENE, Boot.Active);
            Assert.Null(TournamentManager.Instance.LastPlayedTournament);

            // Open to the level but dearer than the user's chips: refused as well.
            miami.matchInfo.userLevelLock = 0;
            miami.matchInfo.buyinChips = PlayerManager.Instance.UserInfo.TotalChips + 1;
            Click(miami);
            ((SpotInfoPopup)MapCanvas._openedPopup).StartClicked();
            EngineLoop.Run(2);
            Assert.Equal(SceneNames.WORLD_SCENE, Boot.Active);

            miami.matchInfo.buyinChips = 100;
            Click(miami);
            ((SpotInfoPopup)MapCanvas._openedPopup).StartClicked();
            Assert.True(EngineLoop.RunUntil(() => Boot.Active == "Poker", 10), "the poker match did not start");
            Assert.Equal("MIAMI", TournamentManager.Instance.LastPlayedSpot);
            Assert.Same(miami, MatchManager.Instance.CurrentSpot);
        }

        [Fact]
        public void LockedSpotOpensThePopupOfItsLock()
        {
            Dictionary<string, Spot> spots = BootWithMap();

            Click(spots["DALLAS"]);
            Assert.Equal(SpotState.LockedByLevel, spots["DALLAS"].state);
            Assert.IsType<SpotLockedByLevelInfoPopup>(MapCanvas._openedPopup);

            Click(spots["ATLANTICCITY"]);
            Assert.Equal(SpotState.LockedByLinks, spots["ATLANTICCITY"].state);
            Assert.IsType<SpotLockedByLinkedInfoPopup>(MapCanvas._openedPopup);
            Assert.Same(spots["ATLANTICCITY"], MapCanvas._openedPopup.spot);
            Assert.Single(Object.FindObjectsOfType<InfoPopup>());
        }

        [Theory]
        [InlineData("BOAT_1", "Blackjack")]
        [InlineData("BOAT_2", "Slots")]
        public void BoatStartsItsGameThroughBoatPlayPopupFromItsLevel(string boatId, string scene)
        {
            BootWithMap();
            BoatSpot boat = WorldManager.Instance.GetBoatSpot(boatId);

            Click(boat);
            Assert.IsType<BoatLockedPopup>(MapCanvas._openedPopup);

            PlayerManager.Instance.UserReputation = 1000;
            Click(boat);
            var popup = Assert.IsType<BoatPlayPopup>(MapCanvas._openedPopup);
            popup.OnClick();
            Assert.True(EngineLoop.RunUntil(() => Boot.Active == scene, 10), scene + " did not start");
            Assert.Equal(boatId, TournamentManager.Instance.LastPlayedSpot);
        }

        [Fact]
        public void WonMatchRecordsTheTrophyAndCompletingTheSpotUnlocksItsLinks()
        {
            Dictionary<string, Spot> spots = BootWithMap();
            // As the end of a won poker match leaves it.
            MatchManager.Instance.LastResult = new MatchResult(1) { spotId = "MIAMI" };
            spots.Clear();
            ReturnToWorld();

            Spot miami = spots["MIAMI"], main = spots["ATLANTICCITY"];
            Assert.Equal(SpotState.Completed, miami.state);
            Assert.Equal(1, miami.data.finishedAtPosition);
            Assert.Equal(1, JsonUtility.FromJson<SpotData>(SaveAndLoadProxy.Instance.Load("MIAMI")).finishedAtPosition);
            Assert.Equal(SpotState.LockedByLinks, main.state);

            var overlay = Object.FindObjectOfType<TrophyAnimationOverlay>();
            Assert.NotNull(overlay);
            overlay.Clicked();
            EngineLoop.Run(4);

            Assert.Equal(SpotState.Unlocked, main.state);
            Assert.Null(MatchManager.Instance.LastResult);
        }

        /// <summary>An ordinary spot is won only in first place, a cluster's main spot in the top three; a loss leaves the map as it was.</summary>
        [Theory]
        [InlineData("MIAMI", 2, SpotState.Unlocked)]
        [InlineData("MIAMI", -1, SpotState.Unlocked)]
        [InlineData("ATLANTICCITY", 3, SpotState.Completed)]
        public void MatchResultCompletesASpotOnlyFromItsWinningPlace(string spotId, int place, SpotState expected)
        {
            Dictionary<string, Spot> spots = BootWithMap();
            MatchManager.Instance.LastResult = new MatchResult(place) { spotId = spotId };
            spots.Clear();
            ReturnToWorld();

            Assert.Equal(expected, spots[spotId].state);
            Assert.Equal(expected == SpotState.Completed, SaveAndLoadProxy.Instance.HasKey(spotId));
        }
    }
}

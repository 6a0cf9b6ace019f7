/*
 * Exercises the world map: spot taps and their info or lock popups, starting poker and boat games,
 * how a finished match's place changes a spot and its links, trophy and tip follow-ups, cluster
 * scrolling and colours, and the mini menu's boat buttons. Each test boots a prepared map through
 * Boot.ToWorldWithMap or ToWorldWithTwoClusters, which return spots keyed by id, and taps objects
 * by invoking OnMouseDown through Click. A finished match is simulated by setting
 * MatchManager.Instance.LastResult before Boot.ReturnToWorld, and the return then applies it. Most
 * tests record errors with LoggedErrors from some point on and require that none were logged.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class WorldTests
    {
        /// <summary>A tap on the map: the engine sends OnMouseDown to the object under the pointer.</summary>
        private static void Click(Component target)
        {
            // The method is looked up on the runtime type, public or not, because the engine calls
            // such message methods regardless of their access.
            target.GetType().GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, null);
            // Half a unit of engine time lets the popup open before the caller reads
            // MapCanvas._openedPopup.
            EngineLoop.Run(0.5f);
        }

        [Fact]
        public void PlayableSpotOpensItsInfoAndStartPlaysTheMatchOnlyFromItsLevelLock()
        {
            Dictionary<string, Spot> spots = Boot.ToWorldWithMap();
            Spot miami = spots["MIAMI"];
            Assert.Equal(SpotState.Unlocked, miami.state);

            // A level lock above the user's level: the tournament is refused and the map stays.
            miami.matchInfo.userLevelLock = 5;
            Click(miami);
            // The tap opens the info popup despite the lock; the refusal only happens at
            // StartClicked.
            var popup = Assert.IsType<SpotInfoPopup>(MapCanvas._openedPopup);
            Assert.Same(miami, popup.spot);
            popup.StartClicked();
            EngineLoop.Run(2);
            // The scene is still the world and no tournament is recorded, which shows the start
            // was refused.
            Assert.Equal(SceneNames.WORLD_SCENE, Boot.Active);
            Assert.Null(TournamentManager.Instance.LastPlayedTournament);

            // Open to the level but dearer than the user's chips: refused as well.
            miami.matchInfo.userLevelLock = 0;
            // One chip more than the user has, so the buy-in cannot be paid.
            miami.matchInfo.buyinChips = PlayerManager.Instance.UserInfo.TotalChips + 1;
            Click(miami);
            ((SpotInfoPopup)MapCanvas._openedPopup).StartClicked();
            EngineLoop.Run(2);
            Assert.Equal(SceneNames.WORLD_SCENE, Boot.Active);

            // A buy-in of 100 that the user can pay, so this start goes through.
            miami.matchInfo.buyinChips = 100;
            Click(miami);
            ((SpotInfoPopup)MapCanvas._openedPopup).StartClicked();
            // RunUntil polls for up to 10 units; if the Poker scene never becomes active it
            // returns false and the message is reported.
            Assert.True(EngineLoop.RunUntil(() => Boot.Active == "Poker", 10), "the poker match did not start");
            Assert.Equal("MIAMI", TournamentManager.Instance.LastPlayedSpot);
            // The match keeps the spot it was started from.
            Assert.Same(miami, MatchManager.Instance.CurrentSpot);
        }

        [Fact]
        public void LockedSpotOpensThePopupOfItsLock()
        {
            Dictionary<string, Spot> spots = Boot.ToWorldWithMap();

            // DALLAS is locked by level and ATLANTICCITY by links; each tap opens the popup type
            // that matches its state.
            Click(spots["DALLAS"]);
            Assert.Equal(SpotState.LockedByLevel, spots["DALLAS"].state);
            Assert.IsType<SpotLockedByLevelInfoPopup>(MapCanvas._openedPopup);

            Click(spots["ATLANTICCITY"]);
            Assert.Equal(SpotState.LockedByLinks, spots["ATLANTICCITY"].state);
            Assert.IsType<SpotLockedByLinkedInfoPopup>(MapCanvas._openedPopup);
            Assert.Same(spots["ATLANTICCITY"], MapCanvas._openedPopup.spot);
            // After the second tap there is a single InfoPopup in the scene, so the first popup
            // does not stay next to the new one.
            Assert.Single(Object.FindObjectsOfType<InfoPopup>());
        }

        /// <summary>
        /// Runs once per boat: BOAT_1 leads to the Blackjack scene and BOAT_2 to Slots.
        /// </summary>
        [Theory]
        [InlineData("BOAT_1", "Blackjack")]
        [InlineData("BOAT_2", "Slots")]
        public void BoatStartsItsGameThroughBoatPlayPopupFromItsLevel(string boatId, string scene)
        {
            Boot.ToWorldWithMap();
            BoatSpot boat = WorldManager.Instance.GetBoatSpot(boatId);

            Click(boat);
            // At the reputation the boot gives, the boat opens only its locked popup.
            Assert.IsType<BoatLockedPopup>(MapCanvas._openedPopup);

            // Reputation 1000 is enough for the boat to open its play popup.
            PlayerManager.Instance.UserReputation = 1000;
            Click(boat);
            var popup = Assert.IsType<BoatPlayPopup>(MapCanvas._openedPopup);
            popup.OnClick();
            Assert.True(EngineLoop.RunUntil(() => Boot.Active == scene, 10), scene + " did not start");
            // The boat id is recorded as the last played spot, just as a poker spot's id is.
            Assert.Equal(boatId, TournamentManager.Instance.LastPlayedSpot);
        }

        [Fact]
        public void WonMatchRecordsTheTrophyAndCompletingTheSpotUnlocksItsLinks()
        {
            Dictionary<string, Spot> spots = Boot.ToWorldWithMap();
            // As the end of a won poker match leaves it.
            MatchManager.Instance.LastResult = new MatchResult(1) { spotId = "MIAMI" };
            Boot.ReturnToWorld();

            Spot miami = spots["MIAMI"], main = spots["ATLANTICCITY"];
            Assert.Equal(SpotState.Completed, miami.state);
            Assert.Equal(1, miami.data.finishedAtPosition);
            // The finishing place is saved under the spot id as SpotData JSON and read back from
            // it here.
            Assert.Equal(1, JsonUtility.FromJson<SpotData>(SaveAndLoadProxy.Instance.Load("MIAMI")).finishedAtPosition);
            // The linked main spot stays locked until the trophy animation is dismissed.
            Assert.Equal(SpotState.LockedByLinks, main.state);

            var overlay = Object.FindObjectOfType<TrophyAnimationOverlay>();
            Assert.NotNull(overlay);
            overlay.Clicked();
            // Four units let the unlock sequence run to its end.
            EngineLoop.Run(4);

            Assert.Equal(SpotState.Unlocked, main.state);
            // LastResult is cleared once the sequence has applied it.
            Assert.Null(MatchManager.Instance.LastResult);
        }

        [Fact]
        public void BeatenRivalsSpotPlaysItsFireworksOnTheMap()
        {
            Boot.ToWorldWithMap();
            // As the end of a won rival match leaves it; the World holds the rival's spot on the globe.
            MatchManager.Instance.LastResult = new MatchResult(1) { spotId = "NOTORIOUS_10" };
            // Wraps the scene-root factory: once the normal roots of the world scene exist, a
            // notorious spot with the rival's id is added to the first cluster, so the returning
            // world finds a spot for NOTORIOUS_10.
            System.Action<string> roots = SceneManager.CreateSceneRoots;
            Spot rival = null;
            SceneManager.CreateSceneRoots = scene =>
            {
                roots(scene);
                // Scenes other than the world are left as the original factory builds them.
                if (scene != SceneNames.WORLD_SCENE) return;
                rival = ((GameObject)Object.Instantiate(Resources.Load("World/Spot"), WorldManager.Instance.clusters[0].transform)).GetComponent<Spot>();
                rival.transform.localPosition = new Vector3(0, -6, 26);
                rival.spotId = "NOTORIOUS_10";
                rival.spotType = SpotType.NotoriousSpot;
                rival.matchInfo = new MatchInfo(rival.spotId, PokerType.TEXAS_HOLDEM, 0, 1000, 0, 2, 0, false, TableSize.FIVE, 2, 100, 5000);
                rival.data = new SpotData();
                // Registering the spot lets WorldManager find the rival among its notorious spots.
                WorldManager.Instance.notoriousSpots.Add(rival);
                rival.gameObject.SetActive(true);
            };
            Boot.ReturnToWorld();

            using var errors = new LoggedErrors();
            EngineLoop.Run(10);
            // Children under the firework container show that the fireworks played within the ten
            // units.
            Assert.NotEqual(0, rival.avatarAnimation.fireworkContainer.childCount);
            Assert.Empty(errors);
        }

        /// <summary>An ordinary spot is won only in first place, a cluster's main spot in the top three; a loss leaves the map as it was.</summary>
        [Theory]
        [InlineData("MIAMI", 2, SpotState.Unlocked)]
        [InlineData("MIAMI", -1, SpotState.Unlocked)]
        [InlineData("ATLANTICCITY", 3, SpotState.Completed)]
        public void MatchResultCompletesASpotOnlyFromItsWinningPlace(string spotId, int place, SpotState expected)
        {
            Dictionary<string, Spot> spots = Boot.ToWorldWithMap();
            // Place 2 on MIAMI and place 3 on ATLANTICCITY test the two thresholds; -1 on MIAMI is
            // not a win either.
            MatchManager.Instance.LastResult = new MatchResult(place) { spotId = spotId };
            Boot.ReturnToWorld();

            Assert.Equal(expected, spots[spotId].state);
            // Only a completed spot is saved under its id; the other cases leave no key.
            Assert.Equal(expected == SpotState.Completed, SaveAndLoadProxy.Instance.HasKey(spotId));
        }

        [Fact]
        public void FirstWonMatchTrophyClickShowsTheNotoriousTipAndFreesTheQueue()
        {
            Boot.ToWorldWithMap();
            // As the end of the first won match leaves it.
            Statistics.Instance.data.totalMatchesWon = 1;
            MatchManager.Instance.LastResult = new MatchResult(1) { spotId = "MIAMI" };
            using var errors = new LoggedErrors();
            Boot.ReturnToWorld();
            EngineLoop.Run(2);

            Object.FindObjectOfType<TrophyAnimationOverlay>().Clicked();
            // Five units let the trophy sequence finish and show the tip.
            EngineLoop.Run(5);

            var tip = Object.FindObjectOfType<ButtonTip>();
            Assert.NotNull(tip);
            // The tip is attached to the notorious button.
            Assert.Equal("NotoriousButton", tip.transform.parent.name);
            Assert.Equal("WORLD TOP 10", tip.title.text);
            // Reads NotificationManager's private _locks list by reflection; an empty list means
            // nothing is still holding the notification queue.
            var locks = (List<string>)typeof(NotificationManager).GetField("_locks", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(NotificationManager.Instance);
            Assert.Empty(locks);
            Assert.Empty(errors);
        }

        [Fact]
        public void ScrollingOverAClusterRecoloursTheWorldAndTheHomeButtonScrollsBack()
        {
            Dictionary<string, Spot> spots = Boot.ToWorldWithTwoClusters();
            using var errors = new LoggedErrors();
            Material land = WorldManager.Instance.worldRenderers[0].material;
            // The colours are compared with ==, which for Unity's Color is an approximate
            // comparison, rather than the exact Equals that Assert.Equal would use.
            Assert.True(ClusterManager.Instance.GetLandColorOfCluster(ClusterID.CLUSTER1) == land.color);
            var home = HUD.Instance.homeButton.GetComponent<RectTransform>();

            // Scrolls to a spot in cluster 2 over 0.5; after 2 units the land shows cluster 2's
            // colour.
            CameraControl.Instance.ScrollTo(spots["SAOPAULO"].transform, 0.5f);
            EngineLoop.Run(2);
            Assert.True(ClusterManager.Instance.GetLandColorOfCluster(ClusterID.CLUSTER2) == land.color);
            ClusterSpine spine = System.Array.Find(ClusterAnimationManager.Instance.clusterSpines, c => c.clusterId == ClusterID.CLUSTER2);
            Assert.Equal("REGION 2", spine.clusterDisplayText.text);
            Assert.True(home.gameObject.activeInHierarchy);
            // Away from the last cluster, the home button is shown at y = -145.
            Assert.Equal(-145f, home.anchoredPosition.y);

            home.GetComponent<GoToLastClusterButton>().Clicked();
            EngineLoop.Run(2);
            Assert.True(ClusterManager.Instance.GetLandColorOfCluster(ClusterID.CLUSTER1) == land.color);
            // Back over cluster 1, the button moves below -300, out of its shown position.
            Assert.True(home.anchoredPosition.y < -300f);
            Assert.Empty(errors);
        }

        [Fact]
        public void MiniMenuBoatButtonsAndBoatLabelsOpenTheBoatPopups()
        {
            Boot.ToWorldWithMap();
            using var errors = new LoggedErrors();
            var menu = HUD.Instance.GetComponentInChildren<MiniMenuButton>();

            menu.OnClick();
            EngineLoop.Run(1);
            // The mini menu's background blocker is active while the menu is open.
            Assert.True(HUD.Instance.MiniMenuBgClick.activeSelf);
            menu.GetComponentInChildren<GoToSlotBoatSpotButton>().OnClick();
            EngineLoop.Run(1);
            // The slot boat button opens BOAT_2's popup and closes the mini menu's background.
            Assert.Same(WorldManager.Instance.GetBoatSpot("BOAT_2"), MapCanvas._openedPopup.boatSpot);
            Assert.False(HUD.Instance.MiniMenuBgClick.activeSelf);

            menu.OnClick();
            EngineLoop.Run(1);
            menu.GetComponentInChildren<GoToBlackjackBoatSpotButton>().OnClick();
            EngineLoop.Run(1);
            // The blackjack boat button opens BOAT_1's popup.
            Assert.Same(WorldManager.Instance.GetBoatSpot("BOAT_1"), MapCanvas._openedPopup.boatSpot);

            // The label on the boat takes taps as well and opens the same boat's popup.
            Click(WorldManager.Instance.GetBoatSpot("BOAT_2").GetComponentInChildren<BoatLabel>());
            Assert.Same(WorldManager.Instance.GetBoatSpot("BOAT_2"), MapCanvas._openedPopup.boatSpot);
            Assert.Empty(errors);
        }

        private static string TextOf(LanguageText part)
        {
            // The text is read from the Text component next to the LanguageText, which holds the
            // localized string.
            return part.GetComponent<UnityEngine.UI.Text>().text;
        }

        [Fact]
        public void SpotPopupsShowTheirTexts()
        {
            Dictionary<string, Spot> spots = Boot.ToWorldWithTwoClusters();
            using var errors = new LoggedErrors();

            Click(spots["MIAMI"]);
            var info = (SpotInfoPopup)MapCanvas._openedPopup;
            // The four texts are compared as one array, so any mismatch shows every value at once.
            Assert.Equal(new[] { "MIAMI", "8 PLAYERS", "TEXAS HOLD'EM", "BUY-IN $100" }, new[] { TextOf(info.topText), TextOf(info.numberOfPlayers), TextOf(info.pokerType), TextOf(info.buyIn) });

            Click(spots["ATLANTICCITY"]);
            var linked = (SpotLockedByLinkedInfoPopup)MapCanvas._openedPopup;
            Assert.Equal("Atlantic City", TextOf(linked.topText));
            Assert.Equal("Win the linked spot to unlock this spot.", TextOf(linked.bottomText));

            Click(spots["SAOPAULO"]);
            // SAOPAULO lies in the second cluster, which stays locked by cluster until cluster 1
            // is finished.
            Assert.Equal(SpotState.LockedByCluster, spots["SAOPAULO"].state);
            var byCluster = (SpotLockedByClusterInfoPopup)MapCanvas._openedPopup;
            Assert.Equal("Sao Paulo", TextOf(byCluster.topText));
            Assert.Equal("Region 1", TextOf(byCluster.clusterText));
            // The cluster name is tinted with that cluster's land colour.
            Assert.True(ClusterManager.Instance.GetLandColorOfCluster(ClusterID.CLUSTER1) == byCluster.clusterText.GetComponent<UnityEngine.UI.Text>().color);
            Assert.Empty(errors);
        }

        [Fact]
        public void CompletingTheMainSpotUnlocksTheNextCluster()
        {
            Dictionary<string, Spot> spots = Boot.ToWorldWithTwoClusters();
            MatchManager.Instance.LastResult = new MatchResult(1) { spotId = "ATLANTICCITY" };
            using var errors = new LoggedErrors();
            Boot.ReturnToWorld();
            // The next cluster's spot is not unlocked before the trophy is dismissed.
            Assert.NotEqual(SpotState.Unlocked, spots["RIODEJANEIRO"].state);

            Object.FindObjectOfType<TrophyAnimationOverlay>().Clicked();
            // Fifteen units cover the trophy and cluster unlock sequence.
            EngineLoop.Run(15);

            Assert.Equal(SpotState.Unlocked, spots["RIODEJANEIRO"].state);
            // Once region 2 opens, SAOPAULO changes from locked by cluster to locked by links.
            Assert.Equal(SpotState.LockedByLinks, spots["SAOPAULO"].state);
            Assert.Equal("REGION 2", System.Array.Find(ClusterAnimationManager.Instance.clusterSpines, c => c.clusterId == ClusterID.CLUSTER2).clusterDisplayText.text);
            // User input is unlocked again after the sequence ends.
            Assert.False(WorldManager.UserInputLocked);
            Assert.Empty(errors);
        }
    }
}

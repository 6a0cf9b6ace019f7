/*
 * Tests that drive the game's progress systems through their live singletons, menus and events,
 * booting a World with Boot and advancing frames with EngineLoop rather than calling internals.
 * xUnit makes a new instance of the class for each test and disposes it afterwards, so the
 * captured log and the error list belong to one test. Each test changes state, such as chips,
 * reputation, the clock or a cooldown, and then checks what the managers, saved data and open
 * menus show. The private helpers build what a scene would supply, such as a daily challenge slot
 * or a notorious spot, and end matches at a chosen place with ForceEndPokerGame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Progress: status symbols, sponsor deals, timed objectives, the daily challenge, the notorious ladder,
    /// achievements and leaderboards.
    /// </summary>
    public class ProgressTests : System.IDisposable
    {
        /// <summary>The log as a user reads it: each line, errors and exceptions marked "[Error]".</summary>
        private readonly List<string> _log = new List<string>();

        /// <summary>The errors logged since the job began (they are cleared when it begins).</summary>
        private readonly LoggedErrors _errors = new LoggedErrors();

        /// <summary>
        /// Hooks the log capture before any test code runs, so messages logged while booting also
        /// reach _log.
        /// </summary>
        public ProgressTests()
        {
            // Application.logMessageReceived is static, so this handler stays attached until
            // Dispose removes it.
            Application.logMessageReceived += Keep;
        }

        public void Dispose()
        {
            // Without this removal, each finished test would leave a handler that keeps adding to
            // a list nobody reads.
            Application.logMessageReceived -= Keep;
            _errors.Dispose();
        }

        /// <summary>
        /// Gets the Unity log callback; the stack text is dropped and only the message is kept.
        /// </summary>
        private void Keep(string message, string stack, LogType type)
        {
            // Only Error and Exception get the prefix: an exception logged as "boom" is stored as
            // "[Error] boom", while a warning "boom" is stored as "boom".
            _log.Add((type == LogType.Error || type == LogType.Exception ? "[Error] " : "") + message);
        }

        [Fact]
        public void BuyingAStatusSymbolTakesItsChipsAddsItsReputationAndOneTooDearIsRefused()
        {
            // The same path is passed to the second Boot.ToWorld at the end, so that boot loads
            // what this one saved.
            string data = Boot.NewDataPath();
            Boot.ToWorld(data);
            PlayerManager player = PlayerManager.Instance;
            List<StatusSymbolInfo> watches = StatusSymbolManager.Instance.GetStatusSymbolListByType(StatusSymbolType.WATCH);
            // Assumes at least two watches, with the second priced above the 1000 chips that are
            // left after buying the first.
            StatusSymbolInfo first = watches[0], second = watches[1];
            // Gives the price plus 1000, so the purchase leaves exactly 1000; for a price of 5000
            // the player starts with 6000 and ends with 1000.
            player.UserChips = first.chips + 1000;
            float reputation = player.UserReputation;

            MenuManager.Instance.Show<StatusSymbolConfirmationMenu>(first).OnYesClicked();

            Assert.Equal(1000, player.UserChips);
            Assert.Equal(reputation + first.reputation, player.UserReputation);
            Assert.Equal(StatusSymbolState.OWNED, first.state);
            Assert.Equal(StatusSymbolState.AVAILABLE, second.state);

            // The next one costs more than the player has: nothing changes.
            MenuManager.Instance.Show<StatusSymbolConfirmationMenu>(second).OnYesClicked();
            Assert.Equal(1000, player.UserChips);
            // Ownership is checked here through the info object and at the reload through its id
            // string; both overloads are used.
            Assert.False(StatusSymbolManager.Instance.UserOwnsItem(second));

            // Ownership is saved.
            Boot.ToWorld(data);
            // After the reboot the old info objects belong to the previous world, so the check
            // goes by id and the list is fetched again.
            Assert.True(StatusSymbolManager.Instance.UserOwnsItem(first.id));
            Assert.Equal(StatusSymbolState.OWNED, StatusSymbolManager.Instance.GetStatusSymbolListByType(StatusSymbolType.WATCH)[0].state);
        }

        [Fact]
        public void AnActiveSponsorDealPaysWhenItsTriggerIsMetAndExpiresAtItsTime()
        {
            // Errors logged during the intro are cleared, so the Assert.Empty at the end covers
            // only the sponsor flow.
            ToWorldPastTheIntro();
            PlayerManager player = PlayerManager.Instance;
            SponsorManager sponsors = SponsorManager.Instance;

            // Reputation 2600 offers deals "1" (a bust pays each time) and "2" (win 6 tournaments); past 5 won
            // matches each offer pops up, and the popup's click opens the sponsor menu with the offers.
            Statistics.Instance.data.totalMatchesWon = 6;
            // No frame runs between this change and the popup check below, so the offers and the
            // popup must come straight from these two values.
            player.UserReputation = 2600;
            SponsorDeal winDeal = sponsors.GetOfferedSponsors().Find(d => d.id == "2");
            SponsorDeal bustDeal = sponsors.GetOfferedSponsors().Find(d => d.id == "1");
            Assert.NotNull(winDeal);
            Assert.NotNull(bustDeal);
            // Load reads the deal's stored state, so OFFERED is kept in saved data and not only in
            // the object returned by the offer list.
            Assert.Equal(SponsorState.OFFERED, sponsors.Load("2").state);
            SponsorNotificationMenu popup = MenuManager.Instance.GetMenu<SponsorNotificationMenu>();
            Assert.True(popup.gameObject.activeSelf);
            popup.Click();
            SponsorMenu menu = MenuManager.Instance.GetMenu<SponsorMenu>();
            Assert.True(menu.gameObject.activeSelf);
            SponsorMenuItemsOffered[] offers = menu.OfferedHolder.GetComponentsInChildren<SponsorMenuItemsOffered>();
            // The ids are sorted because the test does not depend on the order of the children.
            Assert.Equal(new[] { "1", "2" }, offers.Select(o => o.SponsorDeal.id).OrderBy(id => id));

            offers.Single(o => o.SponsorDeal == winDeal).Click();
            Assert.Equal(SponsorState.ACTIVE, winDeal.state);
            Assert.Equal(SponsorState.ACTIVE, sponsors.Load("2").state);
            // The active slot holds the same object that was offered, not a copy.
            Assert.Same(winDeal, menu.activeSlots[0].SponsorDeal);
            // One frame lets the menu update after the activation, which must log no error.
            EngineLoop.Run(1);
            Assert.Empty(_errors);

            var rewards = new List<SponsorDeal>();
            System.Action<SponsorDeal> onReward = d => rewards.Add(d);
            GameEvents.OnSponsorReward += onReward;
            try
            {
                long chips = player.UserChips;
                MatchInfo match = new MatchInfo { spotId = "MIAMI" };
                // Five completions raise the deal's count to 5 and pay nothing, so the trigger
                // needs a sixth.
                for (int i = 1; i <= 5; i++)
                {
                    GameEvents.TournamentCompleted(match, i);
                }
                Assert.Equal(5, winDeal.objectiveCurrentAmount);
                Assert.Equal(chips, player.UserChips);

                // The sixth completion pays rewardAmount once, removes the deal and raises
                // OnSponsorReward exactly once, for this deal only.
                GameEvents.TournamentCompleted(match, 6);
                Assert.Equal(chips + winDeal.rewardAmount, player.UserChips);
                Assert.Equal(SponsorState.REMOVED, winDeal.state);
                Assert.Equal(new[] { winDeal }, rewards);
            }
            finally
            {
                // Detached in finally so a failed assertion does not leave the handler on the
                // static event for later tests.
                GameEvents.OnSponsorReward -= onReward;
            }

            // The freed slot takes the bust deal; once its time has passed the expiry check removes it.
            offers.Single(o => o.SponsorDeal == bustDeal).Click();
            Assert.Equal(SponsorState.ACTIVE, bustDeal.state);
            // Two frames with a fresh start time show that the expiry check leaves a deal inside
            // its time alone.
            EngineLoop.Run(2);
            Assert.Equal(SponsorState.ACTIVE, bustDeal.state);
            // Moves the start back by the active duration plus one: a start of 10000 with a
            // duration of 3600 becomes 6399, and 6399 + 3600 is one less than the old start.
            bustDeal.startTime -= bustDeal.expireDurationActive + 1;
            EngineLoop.Run(2);
            Assert.Equal(SponsorState.REMOVED, bustDeal.state);
            Assert.Equal(SponsorState.REMOVED, sponsors.Load("1").state);
        }

        [Fact]
        public void AnActivatedObjectiveCountsItsEventsPaysWhenCompleteAndFailsWhenItsTimeRunsOut()
        {
            Boot.ToWorld();
            ObjectivesManager objectives = ObjectivesManager.Instance;
            // A freshly booted player is offered three objectives.
            Assert.Equal(3, objectives.GetNewObjectives().Count);

            ObjectiveData allins = ObjectivesConfig.objectDataList.Find(o => o.id == "5");
            objectives.ActivateObjective(allins);
            ObjectiveData active = objectives.GetActiveObjective();
            // The loop runs from 1 to targetAmount − 1, so a target of 5 gives 4 all-ins; the bust
            // after it must not add to this objective.
            for (int i = 1; i < allins.targetAmount; i++)
            {
                GameEvents.UserAllin();
            }
            GameEvents.UserBustedPlayer();
            Assert.Equal(allins.targetAmount - 1, active.currentAmount);
            Assert.False(objectives.IsCompleted(active));
            GameEvents.UserAllin();
            Assert.True(objectives.IsCompleted(active));

            // The menu shows the completed panel; its claim button pays once.
            long chips = PlayerManager.Instance.UserChips;
            ObjectiveMenu menu = MenuManager.Instance.Show<ObjectiveMenu>();
            ObjectiveCompletedPanel panel = menu.GetComponentInChildren<ObjectiveCompletedPanel>();
            // The second click must pay nothing, so the total gain is exactly one rewardAmount and
            // the objective is cleared.
            panel.OnClaimClicked();
            panel.OnClaimClicked();
            Assert.Equal(chips + allins.rewardAmount, PlayerManager.Instance.UserChips);
            Assert.Null(objectives.GetActiveObjective());

            // A second objective is reported failed once the clock passes its end time.
            var failed = new List<ObjectiveData>();
            System.Action<ObjectiveData> onFailed = o => failed.Add(o);
            GameEvents.OnObjectiveFailed += onFailed;
            try
            {
                // The same objective data is activated again, and the fresh count of 0 is checked
                // after it fails.
                objectives.ActivateObjective(allins);
                active = objectives.GetActiveObjective();
                // Setting the clock to endTime itself does not fail the objective; one past it
                // does, and the failure is raised during the setter, since no frame is run before
                // the check.
                TimeManager.Instance.RealTime = active.endTime;
                Assert.Empty(failed);
                TimeManager.Instance.RealTime = active.endTime + 1;
                Assert.Single(failed);
                Assert.True(objectives.IsFailed(active));
                GameEvents.UserAllin();
                // After the failure, further all-ins are not counted.
                Assert.Equal(0, active.currentAmount);
                // The menu shown earlier follows the failure by itself, without being shown again.
                Assert.Equal(ObjectiveMenu.ObjectiveMenuState.Failed, menu.GetCurrentState());
            }
            finally
            {
                GameEvents.OnObjectiveFailed -= onFailed;
            }
        }

        [Fact]
        public void TheStatusSymbolMenuShowsItsTilesSellsFromThemAndFollowsLaterReputation()
        {
            Boot.ToWorldWithMap();
            PlayerManager player = PlayerManager.Instance;
            // Clears the errors from booting, so only the menu's own work is checked.
            _errors.Clear();

            StatusSymbolMenu menu = MenuManager.Instance.Show<StatusSymbolMenu>();
            // The four children are the symbol groups, and child 0 holds the watch tiles.
            Assert.Equal(4, menu.contentHolder.childCount);
            StatusSymbolMenuItem[] watches = menu.contentHolder.GetChild(0).GetComponentsInChildren<StatusSymbolMenuItem>();
            Assert.Equal(new[] { "1_0", "1_1", "1_2", "1_3" }, watches.Select(t => t.info.id).OrderBy(id => id));
            StatusSymbolMenuItem first = watches.Single(t => t.info.id == "1_0");
            StatusSymbolMenuItem second = watches.Single(t => t.info.id == "1_1");
            // As in the first test, the price plus 1000 leaves exactly 1000 after the first
            // purchase.
            player.UserChips = first.info.chips + 1000;
            float reputation = player.UserReputation;

            first.Click();
            Assert.Equal(1000, player.UserChips);
            Assert.Equal(reputation + first.info.reputation, player.UserReputation);
            Assert.True(StatusSymbolManager.Instance.UserOwnsItem("1_0"));

            // The next one costs more than the player has: the tile says so and sells nothing.
            second.Click();
            // For a symbol the player can't afford, the tile opens the DecisionMenu instead of
            // buying.
            Assert.True(MenuManager.Instance.MenuOpen("DecisionMenu"));
            Assert.Equal(1000, player.UserChips);
            Assert.False(StatusSymbolManager.Instance.UserOwnsItem("1_1"));

            // Shown again, the same tiles are brought up to date; later reputation reaches the panels.
            menu.Hide();
            MenuManager.Instance.Show<StatusSymbolMenu>();
            // Still four children after showing the menu again, so the existing tiles are reused
            // and not added a second time.
            Assert.Equal(4, menu.contentHolder.childCount);
            // A reputation change after the menu is shown again must reach the panels without
            // logging an error.
            player.UserReputation += 10;
            Assert.Empty(_errors);
        }

        [Fact]
        public void ABoughtSymbolIsSavedOwnedBeforeItsReputationIsAnnounced()
        {
            Boot.ToWorld();
            StatusSymbolInfo watch = StatusSymbolManager.Instance.GetStatusSymbolListByType(StatusSymbolType.WATCH)[0];
            PlayerManager.Instance.UserChips = watch.chips;
            // This listener throws on any reputation change, so the purchase below fails at the
            // point where the reputation is announced.
            GameEvents.OnUserReputationChanged += (before, now) => { throw new System.InvalidOperationException("listener"); };

            // Assert.Throws shows that the listener's exception comes out of OnYesClicked, and is
            // not caught there.
            Assert.Throws<System.InvalidOperationException>(() => MenuManager.Instance.Show<StatusSymbolConfirmationMenu>(watch).OnYesClicked());
            // Even though the announcement threw, ownership was recorded before it.
            Assert.True(StatusSymbolManager.Instance.UserOwnsItem(watch));
        }

        [Fact]
        public void AnObjectiveIsChosenStartedCompletedAndClaimedFromTheMenuAndAFailedOneContinues()
        {
            ToWorldPastTheIntro();
            ObjectivesManager objectives = ObjectivesManager.Instance;
            ObjectiveMenu menu = MenuManager.Instance.Show<ObjectiveMenu>();
            IdleWithObjectivesPanel idle = menu.GetComponentInChildren<IdleWithObjectivesPanel>();
            Assert.NotNull(idle);
            // Three frames let the panel deal its cards before they are read.
            EngineLoop.Run(3);

            // The deck has dealt its three cards; the second is chosen and started.
            ObjectiveItemOffered[] cards = idle.GetComponentsInChildren<ObjectiveItemOffered>();
            Assert.Equal(3, cards.Length);
            // Card index 1 is the second card; the started objective must have the same id as that
            // card's data.
            idle.ObjectiveClicked(1);
            idle.OnStartClicked();
            ObjectiveData active = objectives.GetActiveObjective();
            Assert.Equal(cards[1].GetObjectiveData.id, active.id);
            Assert.Equal(ObjectiveMenu.ObjectiveMenuState.InProgress, menu.GetCurrentState());
            // One frame lets the in-progress panel settle before progress is added.
            EngineLoop.Run(1);

            // Ends only when the objective counts as completed; each pass adds progress through
            // the debug call.
            while (!objectives.IsCompleted(active))
            {
                objectives.DebugIncreaseProgress();
            }
            long chips = PlayerManager.Instance.UserChips;
            Assert.Equal(ObjectiveMenu.ObjectiveMenuState.Completed, menu.GetCurrentState());
            menu.GetComponentInChildren<ObjectiveCompletedPanel>().OnClaimClicked();
            Assert.Equal(chips + active.rewardAmount, PlayerManager.Instance.UserChips);
            // Two frames take the menu from the completed panel back to idle with offers.
            EngineLoop.Run(2);
            Assert.Equal(ObjectiveMenu.ObjectiveMenuState.IdleWithObjectives, menu.GetCurrentState());

            // The next one runs out; its failed panel's continue settles it and offers the rest.
            EngineLoop.Run(3);
            idle.ObjectiveClicked(0);
            idle.OnStartClicked();
            // Jumping the clock past the end time turns the menu to Failed at once, with no frame
            // run.
            TimeManager.Instance.RealTime = objectives.GetActiveObjective().endTime + 1;
            Assert.Equal(ObjectiveMenu.ObjectiveMenuState.Failed, menu.GetCurrentState());
            EngineLoop.Run(1);
            // Continue clears the active objective and returns the menu to idle.
            menu.GetComponentInChildren<ObjectiveFailedPanel>().OnContinueClicked();
            Assert.Null(objectives.GetActiveObjective());
            Assert.Equal(ObjectiveMenu.ObjectiveMenuState.IdleWithObjectives, menu.GetCurrentState());
            EngineLoop.Run(3);
            Assert.Empty(_errors);
        }

        [Fact]
        public void OneGameServicesManagerWithItsSettingsAndTheHudOpensAchievementsAndLeaderboards()
        {
            Boot.ToWorldWithMap();
            EngineLoop.Run(3);
            // Counts every loaded GameServicesManager; exactly one may exist after the World with
            // its map is loaded.
            GameServicesManager[] managers = UnityEngine.Object.FindObjectsOfType<GameServicesManager>();
            Assert.Single(managers);
            Assert.Equal("World", managers[0].sceneToCheckAutoSignIn);
            // Auto sign-in must have started exactly once, judged by the captured log.
            Assert.Single(_log, l => l.Contains("Signing in..."));
            Assert.DoesNotContain(_log, l => l.Contains("Coroutine couldn't be started"));

            // Signed out, the leaderboards button signs in first; then the achievements open.
            GameServicesUIManager buttons = HUD.Instance.GPGSButtons.GetComponent<GameServicesUIManager>();
            // Signing out first means ShowLeaderboards must authenticate before it opens anything.
            GameServicesManager.instance.SignOut();
            Assert.False(GooglePlayGames.PlayGamesPlatform.Instance.localUser.authenticated);
            buttons.ShowLeaderboards();
            Assert.True(GooglePlayGames.PlayGamesPlatform.Instance.localUser.authenticated);
            buttons.ShowAchievements();
            // Unlike the substring checks above, this needs one whole log line equal to the text.
            Assert.Contains("[GPGS] Showing Achievements", _log);
        }

        [Fact]
        public void TheDailyChallengeStartsItsMatchMovesOnAfterAWinResetsAfterALossAndNotDuringItsCooldown()
        {
            Boot.ToWorld();
            // The test writes to this returned data object to change the cooldown, so it is the
            // live data the manager uses.
            DailyChallengeData data = DailyChallengeManager.Instance.GetDailyChallengeData();

            // A new player waits out the first cooldown: the click starts nothing.
            DailyChallengeButton().OnClick();
            EngineLoop.Run(1);
            // Still in the World scene, so no match was loaded.
            Assert.Equal(SceneNames.WORLD_SCENE, Boot.Active);

            // Moves the cooldown end one step before the clock, so the challenge can start.
            data.cooldownEndTime = TimeManager.Instance.RealTime - 1;
            PlayDailyChallenge(1);
            Assert.Equal(1, data.challengeIndex);
            // After a win the cooldown ends between 14395 and 14400 ahead of the clock; the 5
            // allows for time that passes during the match.
            Assert.InRange(data.cooldownEndTime - TimeManager.Instance.RealTime, 14400 - 5, 14400);

            // Back in the World, the new cooldown blocks the next click.
            Boot.Scene(SceneNames.WORLD_SCENE);
            DailyChallengeButton().OnClick();
            EngineLoop.Run(1);
            Assert.Equal(SceneNames.WORLD_SCENE, Boot.Active);

            // A loss keeps the challenge and starts the short cooldown.
            data.cooldownEndTime = TimeManager.Instance.RealTime - 1;
            // Place 5 is a loss: the index stays at 1 and the cooldown is 600, within the same 5
            // of slack.
            PlayDailyChallenge(5);
            Assert.Equal(1, data.challengeIndex);
            Assert.InRange(data.cooldownEndTime - TimeManager.Instance.RealTime, 600 - 5, 600);
        }

        [Fact]
        public void BeatingTheNextNotoriousPlayerMovesThePlayerUpTheLadder()
        {
            Boot.ToWorld();
            NotoriousList ladder = NotoriousList.Instance;
            // A new player starts at position 10, so rival 9 is out of reach until rival 10 is
            // beaten.
            Assert.Equal(10, ladder.UserNotoriousPosition);
            Assert.Equal(NotoriousPlayerState.TOO_HIGH_ON_THE_LIST, ladder.GetPlayerState("NOTORIOUS_9"));

            WinNotoriousMatch("NOTORIOUS_10");

            Assert.Equal(9, ladder.UserNotoriousPosition);
            Assert.Equal(NotoriousPlayerState.BEATEN, ladder.GetPlayerState("NOTORIOUS_10"));
            // The next rival wants a watch first.
            Assert.Equal(NotoriousPlayerState.NEXT_ON_THE_LIST, ladder.GetPlayerState("NOTORIOUS_9"));
        }

        [Fact]
        public void OneBelowTheTopTheLadderOffersTheChallengeOfTheTopRival()
        {
            // The HUD shows the notorious button from the first match won.
            Boot.ToWorldWithMap();
            // The win count is set before returning to the World, so the rebuilt HUD shows the
            // notorious button.
            Statistics.Instance.data.totalMatchesWon = 1;
            Boot.ReturnToWorld();
            Boot.PlaceNotoriousSpots();
            // Puts the player directly below the top rival.
            NotoriousList.Instance.UserNotoriousPosition = 1;
            // The top rival wants four yachts.
            foreach (StatusSymbolInfo yacht in StatusSymbolManager.Instance.GetStatusSymbolListByType(StatusSymbolType.YACHT))
                Singleton<SaveAndLoadProxy>.Instance.SaveInt("StatusSymbolOwned_" + yacht.id, 1);

            Object.FindObjectOfType<NotoriousButton>().Clicked();
            EngineLoop.Run(1);

            // The bar with notoriousIndex 0 is the top rival; Single requires exactly one such
            // bar.
            NotoriousBar bar = Object.FindObjectOfType<NotoriousMenu>().GetComponentsInChildren<NotoriousBar>().Single(b => b.notoriousIndex == 0);
            Assert.True(bar.challengeButton.gameObject.activeSelf);
        }

        [Fact]
        public void AWonTournamentUnlocksItsAchievementAndSubmitsTheLeaderboardScore()
        {
            Boot.ToWorld();
            // Signs in through the menu, so the unlock and score report happen on an authenticated
            // user.
            MenuManager.Instance.Show<GooglePlayStoreSignInMenu>().OnClickSignIn();
            Assert.True(GooglePlayGames.PlayGamesPlatform.Instance.localUser.authenticated);

            WinNotoriousMatch("NOTORIOUS_10");

            Assert.True(GooglePlayGames.PlayGamesPlatform.Instance.GetAchievement("ACH_BEAT_NOTORIOUS_1").IsUnlocked);
            // The chips board holds the player's best chip count, the prize included.
            LeaderboardInfo chipsBoard = LeaderboardManager.instance.leaderboardInfo.Find(l => l.type == LeaderboardType.Chips);
            // Progress may be above the current chips, since the board keeps the best count and
            // not the latest one.
            Assert.True(chipsBoard.progress >= PlayerManager.Instance.UserChips);
            // The score reported for the board's GPGS id must equal the board's progress.
            Assert.Equal(chipsBoard.progress, GooglePlayGames.PlayGamesPlatform.Instance.ReportedScores[chipsBoard.GPGS_id]);
        }

        [Fact]
        public void ALostTournamentEndsTheWinStreakAlsoAfterARestart()
        {
            // The same path is used for the restart below, so the reload reads the saved streak.
            string dataPath = Boot.NewDataPath();
            Boot.ToWorldWithMap(dataPath);
            WinAndClickTrophy("MIAMI");
            // One won tournament gives a streak of 1.
            Assert.Equal(1, WinStreakBoard().progress);

            // A lost daily challenge ends the streak; the program is closed and started again.
            DailyChallengeManager.Instance.GetDailyChallengeData().cooldownEndTime = TimeManager.Instance.RealTime - 1;
            PlayDailyChallenge(5);
            // Restarts on the same data, so the lost streak must stay lost after loading.
            Boot.ToWorldWithMap(dataPath);

            // The next win starts a new streak of one.
            WinAndClickTrophy("DALLAS");
            // A streak of 1 and not 2 shows the earlier win was not carried past the loss.
            Assert.Equal(1, WinStreakBoard().progress);
        }

        private static LeaderboardInfo WinStreakBoard()
        {
            // List.Find returns null when there is no WinStreak board, and the caller's .progress
            // then throws.
            return LeaderboardManager.instance.leaderboardInfo.Find(l => l.type == LeaderboardType.WinStreak);
        }

        /// <summary>Returns to the World as a won match at the spot leaves it and clicks the trophy.</summary>
        private static void WinAndClickTrophy(string spotId)
        {
            // The result is built with 1, as in the won matches elsewhere in these tests, at the
            // given spot.
            MatchManager.Instance.LastResult = new MatchResult(1) { spotId = spotId };
            Boot.ReturnToWorld();
            // Two frames let the trophy overlay appear; five after the click let the result be
            // applied.
            EngineLoop.Run(2);
            Object.FindObjectOfType<TrophyAnimationOverlay>().Clicked();
            EngineLoop.Run(5);
        }

        /// <summary>Boots a new player into the World and lets the intro end; the errors are kept from after it.</summary>
        private void ToWorldPastTheIntro()
        {
            Boot.ToWorld();
            // The flag is set by OnIntroCompleted and polled by RunUntil, with 60 as its limit.
            bool ended = false;
            MapEvents.OnIntroCompleted += () => ended = true;
            Assert.True(EngineLoop.RunUntil(() => ended, 60), "the intro did not end");
            // One more frame after the intro ends, and then the errors logged until now are
            // cleared.
            EngineLoop.Run(1);
            _errors.Clear();
        }

        /// <summary>A daily challenge slot as the free chips menu holds it.</summary>
        private static DailyChallenge DailyChallengeButton()
        {
            // The object starts inactive, so Unity does not run the component's Awake and OnEnable
            // before its references are filled.
            GameObject go = new GameObject("DailyChallenge");
            go.SetActive(false);
            DailyChallenge challenge = go.AddComponent<DailyChallenge>();
            // Fills the component's unset references before activation, which then runs its
            // start-up code with them set.
            Object.FillBlankReferences(challenge);
            go.SetActive(true);
            return challenge;
        }

        /// <summary>Clicks the daily challenge, which loads its match, and ends the match at that place.</summary>
        private static void PlayDailyChallenge(int place)
        {
            DailyChallengeButton().OnClick();
            // Waits, up to 30, for the Poker scene to be active with players seated; otherwise it
            // fails with the message.
            Assert.True(EngineLoop.RunUntil(() => Boot.Active == "Poker" && PokerController.Instance.GetPlayers().Count > 0, 30), "the daily challenge did not start its match");
            // The loaded match must belong to a daily challenge spot.
            Assert.Equal(SpotType.DailyChallengeSpot, MatchManager.Instance.CurrentSpot.spotType);
            // The place decides the outcome that the tests check: 1 for a win and 5 for a loss.
            PokerController.Instance.ForceEndPokerGame(place);
        }

        /// <summary>
        /// Places the rival's spot on the map as the World scene would, accepts its challenge popup, wins the match
        /// and goes back to the World.
        /// </summary>
        private static void WinNotoriousMatch(string spotId)
        {
            // Instantiate returns an Object, so it is cast to GameObject before the Spot component
            // is taken from it.
            Spot spot = ((GameObject)Object.Instantiate(Resources.Load("World/Spot"))).GetComponent<Spot>();
            spot.spotId = spotId;
            spot.spotType = SpotType.NotoriousSpot;
            // A Texas Hold'em match at a five-seat table, named after the spot.
            spot.matchInfo = new MatchInfo(spotId, PokerType.TEXAS_HOLDEM, 0, 1000, 0, 2, 0, false, TableSize.FIVE, 0, 100, 5000);
            spot.data = new SpotData();
            // Registers the spot in the World's notorious list.
            WorldManager.Instance.notoriousSpots.Add(spot);
            spot.gameObject.SetActive(true);
            // Adds 1000 chips before the click.
            PlayerManager.Instance.UserChips += 1000;

            // Raises the map click with the rival's current state; the popup that opens must be a
            // NotoriousChallengePopup.
            MapEvents.NotoriousSpotClicked(spot, NotoriousList.Instance.GetPlayerState(spotId));
            NotoriousChallengePopup popup = Assert.IsType<NotoriousChallengePopup>(MapCanvas._openedPopup);
            popup.AcceptPressed();
            Assert.True(EngineLoop.RunUntil(() => Boot.Active == "Poker" && PokerController.Instance.GetPlayers().Count > 0, 30), "the notorious match did not start");
            // Ends the match at place 1, a win, and then loads the World scene directly.
            PokerController.Instance.ForceEndPokerGame(1);
            Boot.Scene(SceneNames.WORLD_SCENE);
        }
    }
}

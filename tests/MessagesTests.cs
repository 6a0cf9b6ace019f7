/*
 * Exercises the game's personal messages, wheel notifications, store review, interstitial ads,
 * analytics, language choice, version lock and cheat menu by booting scenes through Boot,
 * advancing frames with EngineLoop and reading what the managers and menus expose afterwards. Each
 * test that subscribes to a static event (MapEvents.OnClickedSpot, BaseMenu.OnMenuOpened,
 * AdManager.OnInterstitialFinished) removes its handler in a finally block, so a failed assertion
 * does not leave a handler behind for later tests. Key input goes through Press, which queues the
 * key and runs one frame. Tests that need saved state take a fresh path from Boot.NewDataPath,
 * write saves after a first boot and boot again on the same path, so the second start reads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DeltaDNA;
using GameAnalyticsSDK;
using Prime31;
using UnityEngine;
using UnityEngine.iOS;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class MessagesTests
    {
        /// <summary>
        /// Queues the key in Input.keysDown and then runs a single EngineLoop.Frame, so the key is
        /// there for that frame; the tests assert right after the call without running more frames.
        /// </summary>
        private static void Press(KeyCode key)
        {
            Input.keysDown.Add(key);
            EngineLoop.Frame();
        }

        [Fact]
        public void BuddyIntroMessageShowsAfterTheIntroAndItsPlayButtonOpensMiami()
        {
            // With introDone: false the boot leaves the intro to play first, so the test waits up
            // to 30 seconds of frames for the buddy message instead of expecting it at once.
            Boot.ToWorldWithMap(introDone: false);
            PersonalMessageMenu menu = MenuManager.Instance.GetMenu<PersonalMessageMenu>();
            Assert.True(EngineLoop.RunUntil(() => menu.gameObject.activeSelf, 30), "no buddy message after the intro");
            // Finishes the typewriter so the assertion reads the whole message rather than only
            // what has been typed so far.
            menu.ForceFinishTypewriter();
            // All Text children, inactive ones included (the true argument), are joined with '|',
            // so one Contains finds the sender's name and the localized line whichever component
            // holds them.
            Assert.Contains("Buddy</b></color> - " + LanguageManager.GetText("BUDDYINTRO_1"), string.Join("|", menu.GetComponentsInChildren<Text>(true).Select(t => t.text)));

            string clicked = null;
            // The handler keeps the spotId of the clicked spot; if the button never raises
            // OnClickedSpot, clicked stays null and the MIAMI assertion fails.
            System.Action<Spot> onClicked = s => clicked = s.spotId;
            MapEvents.OnClickedSpot += onClicked;
            try
            {
                // The right button is the play button; one second of frames lets the click reach
                // MapEvents and the menu close.
                menu.RightButtonClicked();
                EngineLoop.Run(1);
            }
            finally
            {
                MapEvents.OnClickedSpot -= onClicked;
            }
            Assert.Equal("MIAMI", clicked);
            Assert.False(menu.gameObject.activeSelf);
        }

        [Fact]
        public void MessagesWaitWhileOneShowsAndTheSameKeyIsQueuedOnce()
        {
            Boot.ToWorld();
            PersonalMessageMenu menu = MenuManager.Instance.GetMenu<PersonalMessageMenu>();
            // The buddy message is waited for first so the chips message is queued while another
            // message is already showing.
            Assert.True(EngineLoop.RunUntil(() => menu.gameObject.activeSelf, 30), "no buddy message after the intro");
            int shown = 0;
            // Only openings named PersonalMessageMenu count; any other menu opening adds 0.
            System.Action<string> onOpened = name => shown += name == "PersonalMessageMenu" ? 1 : 0;
            BaseMenu.OnMenuOpened += onOpened;
            try
            {
                PersonalMessageManager messages = PersonalMessageManager.Instance;
                PersonalMessageParams chips = new PersonalMessageParams(PersonalMessageType.Buddy, "NOT_ENOUGH_CHIPS_MESSAGE", null,
                    "OK", messages.ButtonActions[PersonalMessageButtonAction.CloseMessage]);
                // The same params object is queued twice; shown staying at 1 after the first copy
                // closes shows the second was not kept.
                messages.EnqueueMessage(chips);
                messages.EnqueueMessage(chips);
                EngineLoop.Run(1);
                // No opening after a frame: while the buddy message shows, the queued message
                // waits.
                Assert.Equal(0, shown);

                // Invoking the CloseMessage action closes the buddy message, and one frame later
                // the waiting message opens, bringing shown to 1.
                messages.ButtonActions[PersonalMessageButtonAction.CloseMessage]();
                EngineLoop.Run(1);
                Assert.Equal(1, shown);
                menu.ForceFinishTypewriter();
                Assert.Contains(LanguageManager.GetText("NOT_ENOUGH_CHIPS_MESSAGE"), string.Join("|", menu.GetComponentsInChildren<Text>(true).Select(t => t.text)));

                menu.RightButtonClicked();
                // Two frames after closing must neither reopen the menu nor open a duplicate, so
                // shown stays 1.
                EngineLoop.Run(2);
                Assert.False(menu.gameObject.activeSelf);
                Assert.Equal(1, shown);
            }
            finally
            {
                BaseMenu.OnMenuOpened -= onOpened;
            }
        }

        [Fact]
        public void AMessageQueuedDuringTheClusterUnlockShowsWhenTheUnlockEnds()
        {
            Boot.ToWorldWithTwoClusters();
            // Setting LastResult for ATLANTICCITY before ReturnToWorld gives the return a finished
            // match at that spot, the case whose messages and unlock the test steps through.
            MatchManager.Instance.LastResult = new MatchResult(1) { spotId = "ATLANTICCITY" };
            Boot.ReturnToWorld();
            PersonalMessageMenu menu = MenuManager.Instance.GetMenu<PersonalMessageMenu>();
            // The rival's challenge message that greets the won match is closed first.
            menu.LeftButtonClicked();
            Assert.True(EngineLoop.RunUntil(() => !menu.gameObject.activeSelf, 10), "the rival's message did not close");

            // The trophy overlay's click moves on into the cluster unlock; the message queued a
            // frame later falls inside that unlock and must stay hidden.
            UnityEngine.Object.FindObjectOfType<TrophyAnimationOverlay>().Clicked();
            EngineLoop.Run(1);
            PersonalMessageManager messages = PersonalMessageManager.Instance;
            messages.EnqueueMessage(new PersonalMessageParams(PersonalMessageType.Buddy, "NOT_ENOUGH_CHIPS_MESSAGE", null,
                "OK", messages.ButtonActions[PersonalMessageButtonAction.CloseMessage]));
            EngineLoop.Run(1);
            Assert.False(menu.gameObject.activeSelf);

            // Up to 30 seconds of frames for the unlock to end and the queued message to appear on
            // its own.
            Assert.True(EngineLoop.RunUntil(() => menu.gameObject.activeSelf, 30), "the queued message did not show after the unlock");
            menu.ForceFinishTypewriter();
            Assert.Contains(LanguageManager.GetText("NOT_ENOUGH_CHIPS_MESSAGE"), string.Join("|", menu.GetComponentsInChildren<Text>(true).Select(t => t.text)));
        }

        [Fact]
        public void WheelCooldownSchedulesItsNotificationOnTheAndroidProxy()
        {
            Boot.ToWorld();
            // The pending count is read first so the check is relative; notifications from earlier
            // tests may still be pending.
            int before = EtceteraAndroid.pending.Count;
            Assert.Equal(SpinState.Active, SpinnerManager.Instance.spinButtonState);
            SpinnerManager.Instance.ShowFreeSpinner();
            EngineLoop.Run(1);

            Assert.Equal(SpinState.Cooldown, SpinnerManager.Instance.spinButtonState);
            // Exactly one notification is added by the spin, and Values.Last is taken as that one.
            Assert.Equal(before + 1, EtceteraAndroid.pending.Count);
            AndroidNotificationConfiguration note = EtceteraAndroid.pending.Values.Last();
            Assert.Equal(LanguageManager.GetText("POKER_WORLD"), note.title);
            Assert.Equal(LanguageManager.GetText("SPIN_NOTIFICATION"), note.subtitle);
            // Four hours is 14400 seconds; the lower bound of 14395 allows up to five seconds to
            // pass between scheduling and this read.
            Assert.InRange(note.secondsFromNow, 4 * 60 * 60 - 5, 4 * 60 * 60);
        }

        [Fact]
        public void OnIOSTheWheelNotificationIsScheduledReplacedAndClearedThroughTheIOSProxy()
        {
            Boot.ToWorldOn(BuildPlatform.iOS);
            NotificationServices.CancelAllLocalNotifications(); // none left from an earlier test on this device
            // Keeps only the scheduled notifications whose userInfo id equals BONUS_SPIN;
            // Convert.ToInt32 reads the id whatever numeric type it was stored as.
            Func<LocalNotification[]> bonusSpin = () => NotificationServices.scheduledLocalNotifications
                .Where(n => Convert.ToInt32(n.userInfo["id"]) == (int)LocalNotificationType.BONUS_SPIN).ToArray();
            HUD.Instance.spinNowButton.GetComponent<SpinButton>().OnClick();
            EngineLoop.Run(1);

            LocalNotification spin = Assert.Single(bonusSpin());
            Assert.Equal(LanguageManager.GetText("POKER_WORLD"), spin.alertTitle);
            Assert.Equal(LanguageManager.GetText("SPIN_NOTIFICATION"), spin.alertBody);
            // The fire date must lie 14395 to 14400 seconds ahead, the same four-hour window as
            // the Android test.
            Assert.InRange((spin.fireDate - DateTime.Now).TotalSeconds, 4 * 60 * 60 - 5, 4 * 60 * 60);

            // Going to the background schedules the running wheel reminder again: it replaces the first.
            GameEvents.GameDeactivated();
            // Assert.Single shows there is still one reminder and NotSame shows it is a different
            // object, so the first was replaced rather than a second added.
            Assert.NotSame(spin, Assert.Single(bonusSpin()));

            // Read before the manager's own handler, which schedules the active reminders again.
            int left = -1;
            // left starts at -1, so if the clear is never reported the assertion fails instead of
            // passing on a default of 0.
            APIManager.ApiActionCompleteDelegate onCleared = (action, api, message, args) =>
            {
                if (action == APIActionList.LN_CLEAR_ALL_NOTIFICATIONS) left = NotificationServices.scheduledLocalNotifications.Length;
            };
            // Putting onCleared first in the combined delegate makes it run before the handlers
            // already there, since a multicast delegate calls them in order.
            APIManager.OnAPIActionComplete = onCleared + APIManager.OnAPIActionComplete;
            // No frames run between the report and the check, so the completion delegates are
            // expected to fire inside ReportAPIAction.
            APIManager.Instance.ReportAPIAction(APIActionList.LN_CLEAR_ALL_NOTIFICATIONS, new List<LocalNotificationData>());
            Assert.Equal(0, left);
        }

        [Fact]
        public void OnIOSTheRateUsActionAsksTheStoreReviewPrompt()
        {
            Boot.ToWorldOn(BuildPlatform.iOS);
            // The count is read before the call and no frames run after it, so the review request
            // must be made inside ShowiOSReviewPopup(true).
            int asked = Device.storeReviewRequests;
            CheatMenu.Instance.ShowiOSReviewPopup(true);
            Assert.Equal(asked + 1, Device.storeReviewRequests);
        }

        /// <summary>
        /// Five matches played with no blocking save shows the ad; four played does not; five with
        /// a CouponData save marking removeAdsUsed, or a ShopSaveData save with money spent, does
        /// not.
        /// </summary>
        [Theory]
        [InlineData(5, "", true)]
        [InlineData(4, "", false)]
        [InlineData(5, "CouponData", false)]
        [InlineData(5, "ShopSaveData", false)]
        public void PokerStartShowsAnInterstitialOnlyWhenTheAdRulesAllow(int matchesPlayed, string blockingSave, bool shown)
        {
            string data = Boot.NewDataPath();
            Boot.ToWorld(data);
            // The saves are raw JSON written after the first boot; the second boot on the same
            // path reads them, and blockingSave adds at most one more.
            SaveAndLoadProxy.Instance.Save("StatisticsData", "{\"totalMatchesPlayed\":" + matchesPlayed + "}");
            if (blockingSave == "CouponData") SaveAndLoadProxy.Instance.Save("CouponData", "{\"removeAdsUsed\":true}");
            if (blockingSave == "ShopSaveData") SaveAndLoadProxy.Instance.Save("ShopSaveData", "{\"totalMoneySpend\":0.99}");
            Boot.ToWorldWithMap(data);

            // Nullable so that no OnInterstitialFinished at all leaves null, which fails the rows
            // expecting false as well as true.
            bool? showedAd = null;
            AdManager.InterstitialFinishedDelegate onFinished = showed => showedAd = showed;
            AdManager.OnInterstitialFinished += onFinished;
            try
            {
                Spot spot = WorldManager.Instance.GetSpot("MIAMI");
                // The buy-in plus 1000 chips, so the tournament request is not turned down for
                // lack of chips.
                PlayerManager.Instance.UserChips = spot.matchInfo.buyinChips + 1000;
                MapEvents.RequestTournament(spot.matchInfo);
                Assert.True(EngineLoop.RunUntil(() => Boot.Active == "Poker", 10));
                // One more second after the Poker scene is active lets the interstitial decision
                // come in before the handler is removed.
                EngineLoop.Run(1);
            }
            finally
            {
                AdManager.OnInterstitialFinished -= onFinished;
            }
            Assert.Equal(shown, showedAd);
            // The shown count must move by one exactly when an ad was shown, so one start counts
            // at most one interstitial.
            Assert.Equal(shown ? 1 : 0, AdManager.Instance.InterstitialShownCount);
        }

        [Fact]
        public void TournamentStartReachesGameAnalyticsAndDeltaDNA()
        {
            Boot.ToWorldWithMap();
            // Both event logs are cleared after the boot, so the Contains checks see only events
            // from this tournament start.
            GameAnalytics.designEvents.Clear();
            DDNA.Instance.recordedEvents.Clear();
            Spot spot = WorldManager.Instance.GetSpot("MIAMI");
            PlayerManager.Instance.UserChips = spot.matchInfo.buyinChips + 1000;
            MapEvents.RequestTournament(spot.matchInfo);
            EngineLoop.Run(1);

            // The design event is built as C_, the spot's cluster id, then :MIAMI:start:1; a
            // cluster id of 3 would give C_3:MIAMI:start:1.
            Assert.Contains("C_" + spot.matchInfo.clusterId + ":MIAMI:start:1", GameAnalytics.designEvents);
            Assert.Contains("tournamentStarted", DDNA.Instance.recordedEvents);
        }

        [Fact]
        public void ChoosingGermanInTheSettingsChangesTheTextsAndIsRemembered()
        {
            string data = Boot.NewDataPath();
            Boot.ToWorld(data);
            HUD.Instance.SettingsClicked();
            // Half a second of frames lets the settings menu open before it is looked up.
            EngineLoop.Run(0.5f);
            SettingsMenu menu = MenuManager.Instance.GetMenu<SettingsMenu>();
            Text title = menu.GetComponentInChildren<LanguageText>().GetComponent<Text>();
            Dropdown dropdown = menu.GetComponentInChildren<LanguageSelector>().dropdown;
            // On the English start the title reads Settings and the dropdown names the languages
            // in English.
            Assert.Equal("Settings", title.text);
            Assert.Equal(new[] { "English", "German" }, dropdown.options.Select(o => o.text));

            // German is picked by its index in AvailableLanguages; the title and the option names
            // are read without running frames, so they change as the value is set.
            dropdown.value = LanguageManager.AvailableLanguages.IndexOf(SystemLanguage.German);
            Assert.Equal("Einstellungen", title.text);
            Assert.Equal(new[] { "Englisch", "Deutsch" }, dropdown.options.Select(o => o.text));

            // Started again in German: every text the start shows is in the German file.
            using (var errors = new LoggedErrors())
            {
                Boot.ToWorld(data);
                Assert.Empty(errors);
            }
            // Read after the restart on the same path, so the choice was stored in the save, not
            // only held in memory.
            Assert.Equal(SystemLanguage.German, LanguageManager.SelectedLanguage);
        }

        /// <summary>
        /// A minimum of 1.0.1 or 1.10 locks and one of 1.0 or 0.9.9 does not, so the rows need a
        /// running version of at least 1.0 and below 1.0.1.
        /// </summary>
        [Theory]
        [InlineData("1.0.1", true)]
        [InlineData("1.10", true)]
        [InlineData("1.0", false)]
        [InlineData("0.9.9", false)]
        public void VersionBelowTheSavedMinimumLocksTheGameAndNothingPassesTheLock(string minimum, bool locked)
        {
            // RemoteSettings answers nothing here, so the minimum it sent on an earlier run is read from the save.
            string data = Boot.NewDataPath();
            Boot.ToWorld(data);
            SaveAndLoadProxy.Instance.Save("MINIMUM_VERSION", minimum);
            // The second boot on the same path reads MINIMUM_VERSION from the save.
            Boot.ToWorld(data);
            VersionLockMenu menu = MenuManager.Instance.GetMenu<VersionLockMenu>();
            Assert.Equal(locked, menu.gameObject.activeSelf);
            if (!locked) return;

            Assert.Equal(LanguageManager.GetText("NEW_VERSION").ToUpper(), menu.titleText.text);
            Press(KeyCode.Escape);
            // Escape leaves the lock menu up.
            Assert.True(menu.gameObject.activeSelf);
            menu.OnClickedButton();
            // The button opens the store address from GameConfig, read back through
            // Application.lastOpenedURL.
            Assert.Equal(GameConfig.PLAY_STORE_URL, Application.lastOpenedURL);
            Boot.Scene(SceneNames.WORLD_SCENE);
            // After the World scene loads again the menu is still active, so reloading the scene
            // does not get past the lock.
            Assert.True(menu.gameObject.activeSelf);
        }

        /// <summary>
        /// Only a non-release build with cheats enabled opens the menu; each other row has one of
        /// the two conditions fail.
        /// </summary>
        [Theory]
        [InlineData(false, true, true)]
        [InlineData(false, false, false)]
        [InlineData(true, true, false)]
        public void CheatMenuOpensOnlyWithCheatsInANonReleaseBuildAndItsArrowsMoveChips(bool releaseBuild, bool cheatsEnabled, bool opens)
        {
            Boot.ToWorld();
            GameManager.Instance.releaseBuild = releaseBuild;
            GameManager.Instance.cheatsEnabled = cheatsEnabled;
            // The flags are set after the boot and the World scene is loaded again before C is
            // pressed.
            Boot.Scene(SceneNames.WORLD_SCENE);
            Press(KeyCode.C);
            Assert.Equal(opens, CheatMenu.Instance.cheats.gameObject.activeInHierarchy);
            if (!opens) return;

            long chips = PlayerManager.Instance.UserChips;
            Press(KeyCode.UpArrow);
            Assert.Equal(chips + 1000, PlayerManager.Instance.UserChips);
            Press(KeyCode.DownArrow);
            Press(KeyCode.DownArrow);
            // Up adds 1000 and each Down takes 1000, so after two Downs the chips are 1000 under
            // the first value, for example 5000, then 6000, then 4000.
            Assert.Equal(chips - 1000, PlayerManager.Instance.UserChips);
        }
    }
}

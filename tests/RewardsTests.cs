/*
 * Checks end-to-end reward flows in the game world: level-ups from reputation, the free and paid
 * spin wheel, chest opening, the free-chips menu sections, session tracking, push-token
 * registration on login, and the remote-configured calendar. Each test starts from `Boot.ToWorld`
 * or a variant, records the chip and ticket totals, drives the real UI handlers, and advances
 * frames with `EngineLoop.Run` so coroutines and animations can finish. Static event hooks and
 * injected remote settings are removed in `finally` blocks, because they outlive a single test and
 * would leak into later ones.
 */
using System.Collections.Generic;
using IxdeTo.PokerWorld;
using IxdeTo.PokerWorld.Chests.Spines;
using IxdeTo.PokerWorld.Items;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each fact boots a fresh world. The managers are reached through their static `Instance`
    /// properties, so every assertion reads global game state, not objects the test owns.
    /// </summary>
    public class RewardsTests
    {
        /// <summary>
        /// Proves that `OnUserLevelUp` fires exactly once when reputation crosses a level boundary,
        /// and not for raises that stay inside a level.
        /// </summary>
        [Fact]
        public void ReputationPastAThresholdRaisesLevelUpOnce()
        {
            Boot.ToWorld();
            var levels = new List<int>();
            System.Action<int> onLevelUp = level => levels.Add(level);
            // The handler is detached in `finally`; a subscription left behind would keep adding
            // to this test's list during later tests.
            GameEvents.OnUserLevelUp += onLevelUp;
            try
            {
                Assert.Equal(1, LevelManager.Instance.GetUserLevel());
                // From level 1, adding 150 reputation must not reach level 2. Adding 100 more (250
                // in total) must. So the level-2 threshold lies above start+150 and at or below
                // start+250.
                PlayerManager.Instance.UserReputation += 150;
                Assert.Empty(levels);
                PlayerManager.Instance.UserReputation += 100;
                // Exactly one event with level 2 proves the setter raised it once, at the moment
                // of crossing, with the new level as its argument.
                Assert.Equal(new[] { 2 }, levels);
                Assert.Equal(2, LevelManager.Instance.GetUserLevel());
                // Advances one frame so any level-up reactions scheduled for the next update run
                // while the handler is still attached.
                EngineLoop.Run(1);
            }
            finally
            {
                GameEvents.OnUserLevelUp -= onLevelUp;
            }
        }

        /// <summary>
        /// Follows one free spin from the HUD button through the wheel and payout to the cooldown,
        /// then checks that a spin during the cooldown pays nothing.
        /// </summary>
        [Fact]
        public void FreeSpinPaysTheLandedPrizeStartsTheCooldownAndASecondSpinIsRefused()
        {
            Boot.ToWorld();
            // The HUD's spin button goes through `SpinButton.OnClick`, which picks its action from
            // `SpinnerManager.spinButtonState`. `Active` opens the wheel, and `Cooldown` opens the
            // progress menu further down.
            SpinButton button = HUD.Instance.spinNowButton.GetComponent<SpinButton>();
            SpinnerManager spinner = SpinnerManager.Instance;
            Assert.Equal(SpinState.Active, spinner.spinButtonState);
            long chips = PlayerManager.Instance.UserChips;
            int tickets = PlayerManager.Instance.UserTickets;

            button.OnClick();
            var menu = MenuManager.Instance.GetMenu<SpinMenu>();
            Assert.True(menu.gameObject.activeSelf);
            // Two frames let the spin menu build its wheel items before they are read.
            EngineLoop.Run(2);
            // In the first region the free wheel shows its listed prizes x1.
            Assert.Equal(1, GameProgressInfo.Instance.Region);
            // A `SortedSet` drops duplicate amounts and orders the rest, so the comparison checks
            // which values appear regardless of slot order or repeats.
            var shown = new SortedSet<long>();
            foreach (SpinnerItem item in menu.transform.Find("Spinner/Content").GetComponentsInChildren<SpinnerItem>())
                shown.Add(item.data.amount);
            Assert.Equal(new long[] { 1, 100, 200, 300, 400, 500, 600, 800, 1100, 2000 }, shown);
            menu.GetComponentInChildren<Spinner>().OnClick();
            // Twelve frames cover the wheel spin, the stop, the payout and the particle count-up
            // that the HUD checks below rely on.
            EngineLoop.Run(12);

            // The wheel shows the item it stopped on; that prize, and only it, was paid.
            SpinnerItemData landed = menu.transform.Find("Spinner/FakeWinnerItem").GetComponent<SpinnerItem>().data;
            // `FakeWinnerItem` carries the data of the slot the wheel stopped on. Its type picks
            // whether chips or tickets must have grown by its amount, and the other total is left
            // unchecked.
            Assert.NotNull(landed);
            if (landed.type == SpinnerPrizeType.Chips)
                Assert.Equal(chips + landed.amount, PlayerManager.Instance.UserChips);
            else
                Assert.Equal(tickets + landed.amount, PlayerManager.Instance.UserTickets);
            // The HUD counts up to the new total once the reward particles reach it.
            Assert.Equal(UITools.StringFormatCurrency(PlayerManager.Instance.UserInfo.TotalChips), HUD.Instance.chipsLabel.text);
            // The labels are compared with the formatted `UserInfo` totals, so the HUD must have
            // finished counting up within the twelve frames.
            Assert.Equal(PlayerManager.Instance.UserInfo.TotalTickets.ToString(), HUD.Instance.ticketsLabel.text);
            // The spin moved the progress track from entry 0 to entry 1.
            Assert.Equal(1, spinner.progressData.index);
            Assert.Equal(SpinState.Cooldown, spinner.spinButtonState);
            // A cooldown ending more than 3 * 3600 = 10800 seconds after `RealTime` means the next
            // free spin is over three hours away.
            Assert.True(spinner.progressData.cooldownEndTime > TimeManager.Instance.RealTime + 3 * 3600);

            // During the cooldown the button opens the progress menu and its spin-now is refused.
            chips = PlayerManager.Instance.UserChips;
            // The totals are captured again so the refused spin is measured from the post-payout
            // balance.
            tickets = PlayerManager.Instance.UserTickets;
            button.OnClick();
            Assert.True(MenuManager.Instance.MenuOpen("SpinProgressMenu"));
            Assert.Equal(SpinState.Cooldown, MenuManager.Instance.GetMenu<SpinProgressMenu>().spinProgress.progressEntries[1].State);
            // Spin-now during a cooldown opens `SpinShopMenu` to buy a spin. The unchanged index
            // and totals show no spin was taken.
            MenuManager.Instance.GetMenu<SpinProgressMenu>().OnClickSpinNow();
            EngineLoop.Run(1);
            Assert.True(MenuManager.Instance.MenuOpen("SpinShopMenu"));
            Assert.Equal(1, spinner.progressData.index);
            Assert.Equal(chips, PlayerManager.Instance.UserChips);
            Assert.Equal(tickets, PlayerManager.Instance.UserTickets);
        }

        /// <summary>
        /// Without a spin token, the super spin goes through a store purchase. The purchase is
        /// never approved in this test, so it fails and nothing is credited.
        /// </summary>
        [Fact]
        public void PaidSpinWithoutATokenGoesToTheShopAndPaysNothingUnpaid()
        {
            Boot.ToWorld();
            long chips = PlayerManager.Instance.UserChips;
            int tickets = PlayerManager.Instance.UserTickets;
            var failed = new List<string>();
            // Only the product id is recorded. The reason is ignored here, because the test checks
            // which product was attempted.
            System.Action<ShopProduct, PurchaseFailedReason> onFailed = (product, reason) => failed.Add(product.id);
            ShopManager.OnShopProductPurchaseFailed += onFailed;
            try
            {
                // Three frames let the shop menu finish showing before its button is pressed.
                var shop = MenuManager.Instance.Show<SpinShopMenu>();
                EngineLoop.Run(3);
                shop.OnClickSuperSpin();
                EngineLoop.Run(2);
            }
            finally
            {
                ShopManager.OnShopProductPurchaseFailed -= onFailed;
            }

            // A single failure for `SPINPACK_01` shows the super spin went to that store product
            // and was attempted once.
            Assert.Equal(new[] { ShopProductId.SPINPACK_01 }, failed);
            Assert.Equal(chips, PlayerManager.Instance.UserChips);
            Assert.Equal(tickets, PlayerManager.Instance.UserTickets);
            // The wheel must not open after a failed purchase.
            Assert.False(MenuManager.Instance.MenuOpen("SpinMenu"));
        }

        /// <summary>
        /// Opens a chest holding currencies, a token and two avatars, one of them already owned,
        /// and checks what is shown and what is credited.
        /// </summary>
        [Fact]
        public void OpenChestCreditsChipsTicketsAndItemsAndDropsOwnedAvatars()
        {
            Boot.ToWorld();
            // `custom_avatar_1` is owned before the chest opens, so its copy in the chest must be
            // dropped rather than stacked.
            Inventory.Instance.AddItem(ItemLibrary.GetItem("custom_avatar_1"));
            long chips = PlayerManager.Instance.UserChips;
            int tickets = PlayerManager.Instance.UserTickets;
            var items = new List<Item>
            {
                ItemLibrary.GetItem("currency_chips", 100),
                ItemLibrary.GetItem("currency_tickets", 3),
                ItemLibrary.GetItem("superSpinToken", 2),
                ItemLibrary.GetItem("custom_avatar_1"),
                ItemLibrary.GetItem("custom_avatar_2"),
            };

            var shown = new List<string>();
            // The handler records the chest's item list as `OnChestOpened` delivers it, so the
            // check below sees the list after owned items were removed.
            System.Action<IxdeTo.PokerWorld.Chests.Chest, string> onOpened = (chest, by) => chest.items.ForEach(i => shown.Add(i.id));
            GameEvents.OnChestOpened += onOpened;
            try
            {
                // Region 2 doubles the chips.
                ChestManager.Instance.OpenChest(1, items, SkinName.black_ribbon, "test", 2);
                // The last argument of `OpenChest` is the region. Per the test, region 2 doubles
                // the chip items: 100 in the chest becomes 200 credited, while the 3 tickets are
                // credited unchanged.
                EngineLoop.Run(1);
            }
            finally
            {
                GameEvents.OnChestOpened -= onOpened;
            }

            // The list keeps the chest's order minus the owned `custom_avatar_1`.
            Assert.Equal(new[] { "currency_chips", "currency_tickets", "superSpinToken", "custom_avatar_2" }, shown);

            Assert.Equal(chips + 200, PlayerManager.Instance.UserChips);
            Assert.Equal(tickets + 3, PlayerManager.Instance.UserTickets);
            // The two super spin tokens go into the inventory, not into a currency total.
            Assert.Equal(2, Inventory.Instance.GetItem("superSpinToken").amount);
            // An amount of 1 for the owned avatar confirms the duplicate was not added.
            Assert.Equal(1, Inventory.Instance.GetItem("custom_avatar_1").amount);
            Assert.True(Inventory.Instance.ContainsItem("custom_avatar_2"));
            Assert.True(MenuManager.Instance.MenuOpen("ChestPopupMenu"));
        }

        /// <summary>
        /// Sets up a daily-bonus window that has fully run out and checks that its claim pays 1000
        /// chips once.
        /// </summary>
        [Fact]
        public void DailyBonusPaysOncePerPeriod()
        {
            // A new data path gives an empty save, so no earlier daily-bonus claim affects the
            // keys written below.
            Boot.ToWorld(Boot.NewDataPath());
            // A bonus window that started a day ago has filled up.
            int now = TimeManager.Instance.RealTime;
            // The window starts 86400 seconds (one day) before `now` and ends at `now`, which
            // makes it already complete when the menu reads it.
            SaveAndLoadProxy.Instance.SaveInt("DailyBonusStartTime", now - 86400);
            SaveAndLoadProxy.Instance.SaveInt("DailyBonusEndTime", now);
            var menu = MenuManager.Instance.Show<FreeChipsMenu>();
            EngineLoop.Run(1);

            long chips = PlayerManager.Instance.UserChips;
            // `Show` refreshes the section from the saved window before the click is handled.
            menu.sectionDailyBonus.Show();
            menu.sectionDailyBonus.OnClick();
            Assert.Equal(chips + 1000, PlayerManager.Instance.UserChips);
            // The second click in the same period leaves the total at +1000.
            menu.sectionDailyBonus.OnClick();
            Assert.Equal(chips + 1000, PlayerManager.Instance.UserChips);
        }

        /// <summary>
        /// Opens the free-chips menu from the HUD and watches two rewarded videos, each paying 200
        /// chips.
        /// </summary>
        [Fact]
        public void TheHudsFreeChipsButtonOpensTheMenuAndTwoVideosInItPayTwice()
        {
            Boot.ToWorld();
            HUD.Instance.freeChipsButton.GetComponent<FreeChipsButton>().OnClick();
            EngineLoop.Run(2);
            var menu = MenuManager.Instance.GetMenu<FreeChipsMenu>();
            Assert.True(menu.gameObject.activeSelf);

            long chips = PlayerManager.Instance.UserChips;
            // The video button must still be interactable for the second video. The totals go +200
            // after video 1 and +400 after video 2.
            for (int video = 1; video <= 2; video++)
            {
                Assert.True(menu.sectionWatchVideo.button.interactable);
                menu.sectionWatchVideo.OnClick();
                EngineLoop.Run(1);
                // One frame lets the ad's completion callback credit the reward.
                Assert.Equal(chips + video * 200, PlayerManager.Instance.UserChips);
            }
        }

        /// <summary>
        /// Rate-us pays 1000 chips once and opens the store URL. When the game regains focus, its
        /// section marks itself rewarded without paying again or logging errors.
        /// </summary>
        [Fact]
        public void RateUsPaysOnceAndOnTheReturnFromTheStoreItsSectionPlaysTheReward()
        {
            Boot.ToWorld();
            // `LoggedErrors` collects error logs inside the `using` block. The final
            // `Assert.Empty` fails if any activation listener logged an error.
            using (var errors = new LoggedErrors())
            {
                HUD.Instance.freeChipsButton.GetComponent<FreeChipsButton>().OnClick();
                EngineLoop.Run(2);
                var menu = MenuManager.Instance.GetMenu<FreeChipsMenu>();
                // The refer-a-friend section stays hidden on a fresh world, matching the note on
                // the same line.
                Assert.False(menu.sectionReferFriend.gameObject.activeSelf); // no three won matches yet
                long chips = PlayerManager.Instance.UserChips;
                menu.sectionRateUs.OnClick();
                // A second click must not pay again, so the balance is checked only after both
                // clicks.
                menu.sectionRateUs.OnClick();
                Assert.Equal(chips + 1000, PlayerManager.Instance.UserChips);
                // The first click opened `GameManager.StoreURL`, as recorded by
                // `Application.lastOpenedURL`.
                Assert.Equal(GameManager.Instance.StoreURL, Application.lastOpenedURL);

                // The store page sent the game away; back in it, every activation listener runs.
                EngineLoop.SetFocus(false);
                // The focus loss followed by the focus gain stands in for leaving to the store and
                // coming back. Three frames then let the listeners run.
                EngineLoop.SetFocus(true);
                EngineLoop.Run(3);
                // The save key set to "rewarded" is what marks the reward as already paid.
                Assert.Equal("rewarded", SaveAndLoadProxy.Instance.Load(FreeChipsMenu.SAVE_KEY_RATEUS));
                Assert.Equal(chips + 1000, PlayerManager.Instance.UserChips);
                Assert.Empty(errors);
            }
        }

        /// <summary>
        /// Checks the session count at start, that the session length is saved on focus loss, and
        /// that it is added to the total on quit. A second boot on the same data path then counts a
        /// new session.
        /// </summary>
        [Fact]
        public void TheFocusAtStartCountsOneSessionAndTheSessionLengthIsSavedWhenTheGameGoesAwayOrQuits()
        {
            // The data path is kept so the second `Boot.ToWorld` reads the saves written by the
            // first world.
            string data = Boot.NewDataPath();
            Boot.ToWorld(data);
            Assert.Equal(1, SessionInfo.Instance.SessionCount);
            // Sixty seconds of play; `played` is what the focus loss is expected to save.
            EngineLoop.Run(60);
            int played = SessionInfo.Instance.SessionTime;
            EngineLoop.SetFocus(false);
            Assert.Equal(played, SaveAndLoadProxy.Instance.LoadInt("SessionInfoTime"));

            // Back within the session timeout, the session goes on; the quit adds it to the total.
            EngineLoop.SetFocus(true);
            // Coming back within the session timeout keeps the same session, so the count stays 1
            // after ten more seconds.
            EngineLoop.Run(10);
            Assert.Equal(1, SessionInfo.Instance.SessionCount);
            Application.Quit();
            // The quit saves the total as the earlier length plus the ten seconds since
            // refocusing, e.g. 60 + 10 = 70 if `played` was 60.
            Assert.Equal(played + 10, SaveAndLoadProxy.Instance.LoadInt("SessionInfoTimeTotal"));

            // Booting again on the saved data starts a second session.
            Boot.ToWorld(data);
            Assert.Equal(2, SessionInfo.Instance.SessionCount);
        }

        /// <summary>
        /// Logs in from the free-chips menu's login section and checks, through the log, that the
        /// device's push token was registered with the backend.
        /// </summary>
        [Fact]
        public void ABackendLoginRegistersThisDevicesPushToken()
        {
            Boot.ToWorld();
            var log = new List<string>();
            // Every log message is captured; the callback is removed in `finally` so later tests
            // do not feed this list.
            Application.LogCallback keep = (message, stack, type) => log.Add(message);
            Application.logMessageReceived += keep;
            try
            {
                HUD.Instance.freeChipsButton.GetComponent<FreeChipsButton>().OnClick();
                EngineLoop.Run(2);
                // One frame after the click lets the login and the token registration complete.
                MenuManager.Instance.GetMenu<FreeChipsMenu>().sectionFBLogin.OnClick();
                EngineLoop.Run(1);
            }
            finally
            {
                Application.logMessageReceived -= keep;
            }
            Assert.True(SocialManager.Instance.HasAuthentication());
            // The token logged is "fcm-" followed by the device's unique identifier.
            Assert.Contains("GSRegisterPushAPIProxy; FCM try to register token: fcm-" + SystemInfo.deviceUniqueIdentifier, log);
            Assert.Contains("GSRegisterPushAPIProxy; setup FCM GameSparks push notifications", log);
        }

        /// <summary>
        /// Builds a calendar through remote settings, completes today's objective, claims today's
        /// reward once, and shows that a missed day and an already claimed day offer no claim.
        /// </summary>
        [Fact]
        public void TodaysCompletedCalendarDayIsClaimedOnceAndAMissedDayCannotBe()
        {
            // A three-day calendar that began yesterday: day 0 was missed, day 1 is today.
            string start = System.DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");
            // The window runs from yesterday to three days ahead, which makes yesterday index 0
            // and today index 1.
            string end = System.DateTime.Today.AddDays(3).ToString("yyyy-MM-dd");
            // Every day's chest holds 500 chips and one super spin token at 100 percent, which is
            // where the +500 and the single token asserted below come from.
            string chest = "{\"chests\":[{\"percentage\":100,\"level\":1,\"items\":[{\"id\":\"currency_chips\",\"amount\":500},{\"id\":\"superSpinToken\",\"amount\":1}]}]}";
            RemoteSettings.Set("CALENDAR", "{\"id\":7,\"title\":\"Calendar\",\"startTime\":\"" + start + "\",\"endTime\":\"" + end + "\",\"specialImages\":[\"cell\"],\"specialNames\":[],\"specialIndex\":[]}");
            // Three objectives, one per day of the calendar, each with a target of 1.
            RemoteSettings.Set("CALENDAR_OBJECTIVES", "{\"objectives\":[{\"type\":3,\"target\":1},{\"type\":3,\"target\":1},{\"type\":3,\"target\":1}]}");
            RemoteSettings.Set("CALENDAR_TRANSLATIONS", "{}");
            RemoteSettings.Set("CALENDAR_REWARDS_1", "{\"rewards\":[" + chest + "," + chest + "," + chest + "],\"endReward\":[{\"percentage\":100,\"level\":1,\"items\":[{\"id\":\"custom_avatar_1\",\"amount\":1}]},{\"percentage\":100,\"level\":2,\"items\":[{\"id\":\"custom_avatar_2\",\"amount\":1}]}],\"allClaimsReward\":\"custom_avatar_2\"}");
            // Created outside a `using` because it must wrap `Boot` and is disposed in the
            // `finally` together with the settings reset.
            var errors = new LoggedErrors();
            try
            {
                // The settings fetched at the start load the calendar, which opens on the map.
                Boot.ToWorldWithMap();
                // `ToWorldWithMap` fetched the settings set above at start, so the calendar is
                // already loaded and active with today at index 1.
                CalendarManager calendar = CalendarManager.Instance;
                Assert.True(calendar.IsCalendarActive());
                Assert.Equal(1, calendar.CurrentDayIndex);

                // The calendar closed leaves its button on the map.
                var menu = MenuManager.Instance.GetMenu<CalendarMenu>();
                // The calendar menu opened by itself on the map.
                Assert.True(menu.gameObject.activeSelf);
                EngineLoop.Run(3);
                // Closing the menu must leave the HUD's calendar button visible as the way back
                // in.
                menu.CloseClicked();
                EngineLoop.Run(1);
                Assert.True(HUD.Instance.calendarButton.gameObject.activeSelf);

                // Today's objective: win a hand at a poker spot.
                MatchManager.Instance.CurrentSpot = ((GameObject)Object.Instantiate(Resources.Load("World/Spot"))).GetComponent<Spot>();
                // A spot is instantiated and set as the current spot before the round win is
                // raised, as today's objective requires; that win completes day 1.
                GameEvents.UserWonRound();
                Assert.Equal(CalendarDayState.COMPLETED, calendar.GetDay(1).state);

                // Back on the map from the table, its new HUD has the button.
                Boot.ReturnToWorld();
                // The return to the world creates a new HUD, and it must show the calendar button
                // too.
                Assert.True(HUD.Instance.calendarButton.gameObject.activeSelf);
                HUD.Instance.calendarButton.OnClick();
                EngineLoop.Run(3);
                Assert.True(menu.gameObject.activeSelf);
                // Day cells are indexed by calendar day. End-day items are skipped so they don't
                // overwrite a day entry with the same index.
                var days = new Dictionary<int, CalendarDayItem>();
                foreach (CalendarDayItem item in menu.GetComponentsInChildren<CalendarDayItem>())
                    if (!item.EndDay) days[item.calendarDay.index] = item;
                long chips = PlayerManager.Instance.UserChips;
                // Completed but unclaimed today shows a claim button; the missed day 0 does not.
                Assert.True(ClaimButton(days[1]).gameObject.activeSelf);
                Assert.False(ClaimButton(days[0]).gameObject.activeSelf);

                // Claiming opens the day's chest. It pays 500 chips, adds one token and opens the
                // chest popup.
                days[1].OnClickClaim();
                EngineLoop.Run(1);
                Assert.Equal(chips + 500, PlayerManager.Instance.UserChips);
                Assert.Equal(1, Inventory.Instance.GetItem("superSpinToken").amount);
                Assert.True(MenuManager.Instance.MenuOpen("ChestPopupMenu"));
                Assert.True(calendar.GetDay(1).claimed);
                Assert.Empty(errors);

                // Opened again, the calendar offers no claim for the claimed day, and a claim anyway pays nothing.
                HUD.Instance.calendarButton.OnClick();
                // Reopens the menu from the HUD. `today` is looked up again in case the cells were
                // rebuilt.
                EngineLoop.Run(3);
                CalendarDayItem today = null;
                foreach (CalendarDayItem item in menu.GetComponentsInChildren<CalendarDayItem>())
                    if (!item.EndDay && item.calendarDay.index == 1) today = item;
                // The claim button is hidden for the claimed day.
                Assert.False(ClaimButton(today).gameObject.activeSelf);
                // `OnClickClaim` is called even though its button is hidden, to show the handler
                // itself refuses a second payout.
                today.OnClickClaim();
                Assert.Equal(chips + 500, PlayerManager.Instance.UserChips);
                Assert.Equal(1, Inventory.Instance.GetItem("superSpinToken").amount);
            }
            finally
            {
                // The calendar keys are cleared so the next boot in another test sees no calendar.
                errors.Dispose();
                foreach (string key in new[] { "CALENDAR", "CALENDAR_OBJECTIVES", "CALENDAR_TRANSLATIONS", "CALENDAR_REWARDS_1" })
                    RemoteSettings.Set(key, null);
            }
        }

        /// <summary>
        /// Reads the private `m_ClaimButton` field by reflection, because the tests need to know
        /// whether a day offers a claim.
        /// </summary>
        private static UnityEngine.UI.Button ClaimButton(CalendarDayItem item)
        {
            // If the field is renamed, `GetField` returns null and this line throws a
            // `NullReferenceException`.
            return (UnityEngine.UI.Button)typeof(CalendarDayItem).GetField("m_ClaimButton", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(item);
        }
    }
}

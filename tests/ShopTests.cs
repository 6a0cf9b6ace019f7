/*
 * Checks the chip shop and everything that sells through it: card purchases, offers raised by
 * gameplay, the remove-ads offer, scheduled discounts, the HUD shop button's timer, and promo-code
 * redemption. Purchases run against a store that fails unless
 * `UnityPurchasing.ApproveNextPurchase` is called first. That makes "not approved" the cancel path
 * and "approved" a single successful payment. Remote settings are injected and then forced to
 * update, and every test clears them in `finally`. Coupon tests answer the game's HTTP calls
 * through `LocalServer`, with a reply signed the way the game checks it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test records the chip total before a purchase and compares it afterwards, so anything
    /// credited outside the purchase would break these checks.
    /// </summary>
    public class ShopTests
    {
        /// <summary>Opens the shop from the HUD's chips button and returns its first shown chip card.</summary>
        private static ShopProductUI OpenShopCard()
        {
            // One frame after the click lets the shop menu fill its chip cards before the first
            // one is taken.
            HUD.Instance.ChipsClicked();
            EngineLoop.Run(1);
            ShopMenu shop = MenuManager.Instance.GetMenu<ShopMenu>();
            Assert.True(shop.gameObject.activeSelf);
            // `First` throws if the shop shows no chip card.
            return shop.holderChipsProducts.GetComponentsInChildren<ShopProductUI>().First();
        }

        /// <summary>
        /// Without an approval, the store reports a user cancel. Nothing is credited and the
        /// bought-product count stays 0.
        /// </summary>
        [Fact]
        public void AnUnpaidPurchaseCreditsNothingAndReportsTheFailure()
        {
            Boot.ToWorld();
            ShopProductUI card = OpenShopCard();
            long chips = PlayerManager.Instance.UserChips;
            var failures = new List<PurchaseFailedReason>();
            // Only the reason is kept, so the assertion can require exactly one failure with
            // `USER_CANCELED`.
            Action<ShopProduct, PurchaseFailedReason> onFailed = (p, reason) => failures.Add(reason);
            ShopManager.OnShopProductPurchaseFailed += onFailed;

            // `card.OnClick` starts the purchase; the store's failure comes back within one frame.
            card.OnClick();
            EngineLoop.Run(1);
            ShopManager.OnShopProductPurchaseFailed -= onFailed;

            Assert.Equal(new[] { PurchaseFailedReason.USER_CANCELED }, failures);
            Assert.Equal(chips, PlayerManager.Instance.UserChips);
            // `GetProductBoughtAmount` counts completed purchases, so 0 means the cancel did not
            // count as a sale.
            Assert.Equal(0, ShopManager.Instance.GetProductBoughtAmount());
        }

        /// <summary>
        /// One approval and two clicks must yield one credit. A second purchase, or a double
        /// credit, would raise the chips or the count.
        /// </summary>
        [Fact]
        public void AnApprovedPurchaseCreditsTheProductOnce()
        {
            Boot.ToWorld();
            ShopProductUI card = OpenShopCard();
            long chips = PlayerManager.Instance.UserChips;
            Assert.True(card.shopProduct.chips > 0);

            // The approval covers only the next purchase.
            UnityPurchasing.ApproveNextPurchase();
            card.OnClick();
            card.OnClick();
            EngineLoop.Run(1);

            // The balance rises by the card's chip amount once, e.g. 10000 more for a 10000-chip
            // pack, and the bought count is 1.
            Assert.Equal(chips + card.shopProduct.chips, PlayerManager.Instance.UserChips);
            Assert.Equal(1, ShopManager.Instance.GetProductBoughtAmount());
        }

        /// <summary>
        /// Coming back from a table with zero chips raises the out-of-chips offer. Buying it
        /// through the store ends the offer and closes its menu.
        /// </summary>
        [Fact]
        public void RunningOutOfChipsShowsTheOfferAndItsPurchaseGoesThroughTheStore()
        {
            Boot.ToWorldWithMap();
            // Setting chips to 0 before visiting the Blackjack scene is what makes the return to
            // the world raise the offer.
            PlayerManager.Instance.UserChips = 0;
            Boot.Scene("Blackjack");
            Boot.Scene(SceneNames.WORLD_SCENE);

            OfferMenu menu = MenuManager.Instance.GetMenu<OfferMenu>();
            Assert.True(menu.gameObject.activeSelf);
            // `Single` fails if any other offer is active alongside it.
            OfferData offer = OfferManager.Instance.Data.activeOffers.Single();
            Assert.Equal(OfferType.OUT_OF_CHIPS, offer.type);
            Assert.True(offer.product.chips > 0);

            UnityPurchasing.ApproveNextPurchase();
            // Two presses with one approval; the final total proves only one purchase credited the
            // offer.
            menu.BuyButtonClicked();
            menu.BuyButtonClicked();
            EngineLoop.Run(5);

            // Since the balance was 0, the total afterwards equals the offer's chip amount.
            Assert.Equal(offer.product.chips, PlayerManager.Instance.UserChips);
            Assert.False(OfferManager.Instance.HasActiveOffer());
            Assert.False(menu.gameObject.activeSelf);
        }

        /// <summary>The player has no chips left and comes back from a table: the out-of-chips offer shows.</summary>
        private static OfferMenu ComeBackWithoutChips()
        {
            // Tests call this after `Boot.ToWorldWithMap`, and the two scene loads play the table
            // round trip.
            PlayerManager.Instance.UserChips = 0;
            Boot.Scene("Blackjack");
            Boot.Scene(SceneNames.WORLD_SCENE);
            OfferMenu menu = MenuManager.Instance.GetMenu<OfferMenu>();
            Assert.True(menu.gameObject.activeSelf);
            return menu;
        }

        /// <summary>
        /// Opens the shop from the HUD and returns the one offer panel of the given type. `Single`
        /// throws if there are none or several.
        /// </summary>
        private static OfferPanel ShopOfferPanel(OfferType type)
        {
            HUD.Instance.ChipsClicked();
            EngineLoop.Run(1);
            Assert.True(MenuManager.Instance.GetMenu<ShopMenu>().gameObject.activeSelf);
            return MenuManager.Instance.GetMenu<ShopMenu>().holderChipsProducts.GetComponentsInChildren<OfferPanel>().Single(p => p.OfferData.type == type);
        }

        /// <summary>
        /// Dismissing the out-of-chips offer moves it to the shop: the HUD's chips button shows the
        /// offer-added title, and buying the panel in the shop ends the offer.
        /// </summary>
        [Fact]
        public void ADismissedOfferGoesToTheShopButtonAndCanBeBoughtInTheShop()
        {
            Boot.ToWorldWithMap();
            OfferMenu menu = ComeBackWithoutChips();
            EngineLoop.Run(2);
            // Errors are collected only from the dismissal on, so logs raised while the offer
            // first appears are not checked.
            using var errors = new LoggedErrors();

            menu.Hide();
            EngineLoop.Run(2);

            Assert.False(menu.gameObject.activeSelf);
            // The title is searched among inactive children too, since it may sit under a part of
            // the button that is hidden.
            Text title = HUD.Instance.chipsButton.GetComponentsInChildren<Text>(true).First(t => t.name == "Title");
            // The label is the localized `OFFER_ADDED` text in upper case.
            Assert.Equal(LanguageManager.GetText("OFFER_ADDED").ToUpper(), title.text);
            OfferPanel panel = ShopOfferPanel(OfferType.OUT_OF_CHIPS);
            // Approving before the panel's purchase makes it go through the store like a card.
            UnityPurchasing.ApproveNextPurchase();
            panel.OnClickPurchase();
            EngineLoop.Run(3);

            Assert.Equal(panel.OfferData.product.chips, PlayerManager.Instance.UserChips);
            Assert.False(OfferManager.Instance.HasActiveOffer());
            Assert.Empty(errors);
        }

        /// <summary>
        /// With two matches played and no chips, two offers appear. They sell the same product, and
        /// each one ends only when bought through its own panel.
        /// </summary>
        [Fact]
        public void TwoOffersOfOnePackEachEndOnlyWhenThatOfferIsBought()
        {
            Boot.ToWorldWithMap();
            // `totalMatchesPlayed` is set so the starter pack qualifies at the same return as the
            // out-of-chips offer.
            Statistics.Instance.data.totalMatchesPlayed = 2; // the starter pack is offered after the second match
            ComeBackWithoutChips().Hide();
            EngineLoop.Run(3);
            OfferData[] offers = OfferManager.Instance.Data.activeOffers.ToArray();
            // The types are sorted by enum value before comparing, so the order in `activeOffers`
            // doesn't matter.
            Assert.Equal(new[] { OfferType.OUT_OF_CHIPS, OfferType.START_CLUSTER_PACK }, offers.Select(o => o.type).OrderBy(t => t));
            // Both offers share a product id, so the offer that ends must be chosen by its type,
            // not by the product bought.
            Assert.Equal(offers[0].product.id, offers[1].product.id);
            Assert.Contains("offerpack", offers[0].product.id); // sold as the store's offer product, not the shop pack

            UnityPurchasing.ApproveNextPurchase();
            // Buying the starter-pack panel must end only that offer.
            ShopOfferPanel(OfferType.START_CLUSTER_PACK).OnClickPurchase();
            EngineLoop.Run(3);
            Assert.Equal(OfferType.OUT_OF_CHIPS, OfferManager.Instance.Data.activeOffers.Single().type);
            // The shop is hidden so `ShopOfferPanel` can open it again from the HUD and find the
            // remaining panel.
            MenuManager.Instance.GetMenu<ShopMenu>().Hide();
            EngineLoop.Run(1);

            UnityPurchasing.ApproveNextPurchase();
            ShopOfferPanel(OfferType.OUT_OF_CHIPS).OnClickPurchase();
            EngineLoop.Run(3);
            Assert.False(OfferManager.Instance.HasActiveOffer());
            // Starting from 0 chips, the total is the sum of the two offers' chip amounts.
            Assert.Equal(offers[0].product.chips + offers[1].product.chips, PlayerManager.Instance.UserChips);
        }

        /// <summary>
        /// With a remove-ads setting, an interstitial shown at a table is followed by the
        /// remove-ads offer on return. Its pack is 50 percent larger than the next shop pack, and
        /// buying it turns the ads off.
        /// </summary>
        [Fact]
        public void TheRemoveAdsOfferFollowsAnInterstitialAndBuyingItTurnsTheAdsOff()
        {
            Boot.ToWorldWithMap();
            try
            {
                // `ForceUpdate` makes the game read the new setting now rather than on its next
                // scheduled fetch.
                RemoteSettings.Set("REMOVE_ADS", "{\"minShopProductIndex\":1,\"increasePercentage\":50,\"intervalShowAds\":3}");
                RemoteSettings.ForceUpdate();
                // Eleven matches played is the count the inline note ties to an ad when blackjack
                // starts.
                Statistics.Instance.data.totalMatchesPlayed = 11; // old enough for an ad when blackjack starts
                Assert.True(AdManager.Instance.AreAdsActivated);

                // Loading Blackjack shows exactly one interstitial.
                Boot.Scene("Blackjack");
                Assert.Equal(1, AdManager.Instance.InterstitialShownCount);
                Boot.Scene(SceneNames.WORLD_SCENE);
                EngineLoop.Run(1);

                OfferMenu menu = MenuManager.Instance.GetMenu<OfferMenu>();
                Assert.True(menu.gameObject.activeSelf);
                OfferData offer = OfferManager.Instance.Data.activeOffers.Single();
                Assert.Equal(OfferType.REMOVE_ADS, offer.type);
                // The offer's base pack is the chip pack one above `ShopUpdateIndex` in the shop's
                // list.
                ShopProductConfig pack = ShopManager.Instance.GetProductConfigList(ShopProductCurrencyType.CHIPS)[ShopManager.Instance.ShopUpdateIndex + 1];
                // `increasePercentage` 50 makes the offer pay chips * 3 / 2. For example, a
                // 10000-chip pack becomes 15000, with integer division.
                Assert.Equal(pack.chips * 3 / 2, offer.product.chips);
                long chips = PlayerManager.Instance.UserChips;

                UnityPurchasing.ApproveNextPurchase();
                menu.BuyButtonClicked();
                EngineLoop.Run(5);

                Assert.Equal(chips + offer.product.chips, PlayerManager.Instance.UserChips);
                Assert.False(OfferManager.Instance.HasActiveOffer());
                // A successful purchase turns ads off.
                Assert.False(AdManager.Instance.AreAdsActivated);
            }
            finally
            {
                // Clearing the key keeps the remove-ads setting from reaching other tests.
                RemoteSettings.Set("REMOVE_ADS", null);
            }
        }

        /// <summary>
        /// The same setting without `intervalShowAds`: the interstitial must still show once and
        /// finish without any logged error.
        /// </summary>
        [Fact]
        public void ARemoveAdsSettingWithoutAnIntervalLetsTheInterstitialFinishWithoutError()
        {
            Boot.ToWorldWithMap();
            try
            {
                // The JSON omits the interval field on purpose; everything else matches the
                // previous test.
                RemoteSettings.Set("REMOVE_ADS", "{\"minShopProductIndex\":1,\"increasePercentage\":50}");
                RemoteSettings.ForceUpdate();
                Statistics.Instance.data.totalMatchesPlayed = 11; // old enough for an ad when blackjack starts
                using (var errors = new LoggedErrors())
                {
                    Boot.Scene("Blackjack");
                    Boot.Scene(SceneNames.WORLD_SCENE);
                    EngineLoop.Run(1);

                    // One interstitial shown and no errors logged means the missing interval was
                    // handled.
                    Assert.Equal(1, AdManager.Instance.InterstitialShownCount);
                    Assert.Empty(errors);
                }
            }
            finally
            {
                // Cleared even if an assertion above fails.
                RemoteSettings.Set("REMOVE_ADS", null);
            }
        }

        /// <summary>
        /// The HUD's timer badge shown at the next tick of TimeManager, which follows the device clock (whole seconds).
        /// </summary>
        private static Text TimerBadgeAfterTick()
        {
            // `RealTime` changes only on whole seconds, so the loop waits for the next one. That
            // ensures the badge has been redrawn from the current timers.
            int second = TimeManager.Instance.RealTime;
            // At most 60 rounds of a 50 ms sleep and 0.1 engine seconds (about three seconds of
            // real time). The loop ends early once the second changes, and goes on to read the
            // badge anyway if it never does.
            for (int i = 0; i < 60 && TimeManager.Instance.RealTime == second; i++)
            {
                System.Threading.Thread.Sleep(50);
                EngineLoop.Run(0.1f);
            }
            // The badge text is the `Text` whose parent is named "Timer", searched among inactive
            // children too. Its parent must be active for the badge to show.
            Text timer = HUD.Instance.chipsButton.GetComponentsInChildren<Text>(true).First(t => t.transform.parent.name == "Timer");
            Assert.True(timer.transform.parent.gameObject.activeSelf);
            return timer;
        }

        /// <summary>
        /// The HUD's shop-button timer shows the shortest remaining time. First only the discount
        /// runs; then the shorter out-of-chips offer takes over.
        /// </summary>
        [Fact]
        public void TheShopButtonShowsTheShortestTimerOfTheDiscountAndTheOffers()
        {
            Boot.ToWorldWithMap();
            int now = TimeManager.Instance.RealTime;
            try
            {
                // The discount started 60 seconds ago and ends 7200 seconds (two hours) from
                // `now`.
                RemoteSettings.Set("SCHEDULED_DISCOUNTS", "{\"discounts\":[{\"id\":\"d1\",\"percentage\":50,\"startTime\":" + (now - 60) + ",\"endTime\":" + (now + 7200) + "}]}");
                RemoteSettings.ForceUpdate();
                Text timer = TimerBadgeAfterTick();
                // With only the discount running, the badge shows the discount's remaining seconds
                // in the shop's time format.
                Assert.Equal(UITools.FormatTimeSeconds(ScheduledDiscountManager.Instance.GetDiscountActiveTimer), timer.text);

                // The out-of-chips offer runs an hour, shorter than the discount.
                ComeBackWithoutChips();
                timer = TimerBadgeAfterTick();
                OfferData offer = OfferManager.Instance.Data.activeOffers.Single();
                // The badge now shows the offer's remaining time, expiry minus now, because it
                // ends before the discount.
                Assert.Equal(UITools.FormatTimeSeconds(offer.expireTime - TimeManager.Instance.RealTime), timer.text);
            }
            finally
            {
                RemoteSettings.Set("SCHEDULED_DISCOUNTS", null);
            }
        }

        /// <summary>
        /// A running 50 percent discount shows the card's pack enlarged with the regular amount
        /// next to it. Once the discount's end time has passed, the regular pack returns.
        /// </summary>
        [Fact]
        public void AScheduledDiscountChangesTheShownPackWhileItRuns()
        {
            Boot.ToWorld();
            int now = TimeManager.Instance.RealTime;
            try
            {
                // Running from 60 seconds ago until one hour ahead, so it is active when the shop
                // opens.
                RemoteSettings.Set("SCHEDULED_DISCOUNTS", "{\"discounts\":[{\"id\":\"d1\",\"percentage\":50,\"startTime\":" + (now - 60) + ",\"endTime\":" + (now + 3600) + "}]}");
                RemoteSettings.ForceUpdate();
                ShopProductUI card = OpenShopCard();
                ShopProductConfig config = ShopManager.Instance.GetProductConfigList(ShopProductCurrencyType.CHIPS).Single(c => c.id == card.shopProduct.id);
                // With 50 percent, the card shows chips * 3 / 2. For example, 20000 regular chips
                // shows as 30000.
                Assert.Equal(UITools.StringFormatCurrencyWithoutSymbol(config.chips * 3 / 2), card.currencyAmountText.text);
                // The discount label shows the regular amount in short number format.
                Assert.Equal(UITools.ShortFormatNumber(config.chips, false, 1000000000, 3), card.discountAmountText.text);
                Assert.True(card.panelDiscount.activeSelf);

                // Once the discount is over the shop shows the regular pack again.
                RemoteSettings.Set("SCHEDULED_DISCOUNTS", "{\"discounts\":[{\"id\":\"d1\",\"percentage\":50,\"startTime\":" + (now - 60) + ",\"endTime\":" + (now - 1) + "}]}");
                // An end time one second in the past ends the discount. The shop is reopened so
                // the card is rebuilt from the new setting.
                RemoteSettings.ForceUpdate();
                card = OpenShopCard();
                // The card is back to the config amount with no discount panel.
                Assert.Equal(UITools.StringFormatCurrencyWithoutSymbol(config.chips), card.currencyAmountText.text);
                Assert.False(card.panelDiscount.activeSelf);
            }
            finally
            {
                RemoteSettings.Set("SCHEDULED_DISCOUNTS", null);
            }
        }

        /// <summary>
        /// The code the fake promo endpoint hands out as today's promo code.
        /// </summary>
        private const string PromoCode = "WELCOME-PROMO-1";

        /// <summary>
        /// The coupon server's reply: the HMAC of code, device and reward under the secret it shares with the
        /// game, then "1" for an active code.
        /// </summary>
        private static string CouponReply(string body, string secret, long chips)
        {
            // Parses the form body as `key=value` pairs split on `&`. Values are not URL-decoded,
            // a pair without `=` throws, and a repeated key throws in `ToDictionary`.
            Dictionary<string, string> form = body.Split('&').Select(p => p.Split('=')).ToDictionary(p => p[0], p => p[1]);
            // The message signed is coupon, device id and "chips_" plus the amount joined with no
            // separators. For 5000 chips it ends in "chips_5000".
            byte[] hash = new HMACSHA256(Encoding.UTF8.GetBytes(secret)).ComputeHash(Encoding.UTF8.GetBytes(form["coupon"] + form["deviceId"] + "chips_" + chips));
            // The signature is lowercase hex followed by "1" for an active code, and the config
            // repeats the reward type and amount the game credits.
            return "{\"result\":\"" + Convert.ToHexString(hash).ToLowerInvariant() + "1\",\"config\":{\"type\":\"chips\",\"value\":" + chips + "}}";
        }

        /// <summary>Opens the coupon menu from the HUD's redeem button, types the code and presses redeem.</summary>
        private static void Redeem(string code)
        {
            // The HUD's redeem button is the default way to open the coupon menu.
            Redeem(code, () => HUD.Instance.redeemButton.GetComponent<RedeemButton>().Clicked());
        }

        /// <summary>
        /// The opener is passed in so the same typing and redeem steps serve both the HUD button
        /// and the free-chips promo section.
        /// </summary>
        private static void Redeem(string code, Action openCouponMenu)
        {
            openCouponMenu();
            CouponMenu menu = MenuManager.Instance.GetMenu<CouponMenu>();
            Assert.True(menu.gameObject.activeSelf);
            // The code is written straight into the input field; an empty string is passed through
            // unchanged.
            menu.input.text = code;
            menu.RedeemClicked();
            // Two frames let the request and its reply be handled before the caller checks totals
            // or messages.
            EngineLoop.Run(2);
        }

        /// <summary>
        /// Reads the message menu's text without checking that the menu is shown, so it returns
        /// whatever message was set last.
        /// </summary>
        private static string ShownMessage
        {
            get { return MenuManager.Instance.GetMenu<MessageMenu>().messageText.text; }
        }

        /// <summary>
        /// The server vouches for the promo code once: 5000 chips are paid and the success message
        /// shown. A second redeem is refused with the failure message and without a second coupon
        /// request.
        /// </summary>
        [Fact]
        public void APromoCodeTheServerAcceptsCreditsItsRewardOnceAndASecondUseIsRefused()
        {
            Boot.ToWorld();
            // The promo endpoint tells the game which code is today's promo.
            LocalServer.Answer("/promo/get_promo", body => "{\"promoCode\":\"" + PromoCode + "\"}");
            // The coupon endpoint signs with the same key the game checks, so the reply passes.
            LocalServer.Answer("/coupon", body => CouponReply(body, "YOUR_SHARED_SECRET", 5000));
            long chips = PlayerManager.Instance.UserChips;

            // Entered from the free chips menu's promo code section.
            MenuManager.Instance.Show<FreeChipsMenu>();
            EngineLoop.Run(1);
            // The first redemption goes through the free-chips menu's promo code section.
            Redeem(PromoCode, () => MenuManager.Instance.GetMenu<FreeChipsMenu>().GetComponentInChildren<FreeChipsPromoCode>().OnClick());
            Assert.Equal(chips + 5000, PlayerManager.Instance.UserChips);
            // The success message names the amount and the currency type from the reply's config.
            Assert.Equal(LanguageManager.GetText("REDEEM_SUCCESS_MESSAGE", new[] { "5000", "chips" }), ShownMessage);

            // The second use goes through the HUD and must not be paid.
            Redeem(PromoCode);
            Assert.Equal(chips + 5000, PlayerManager.Instance.UserChips);
            Assert.Equal(LanguageManager.GetText("REDEEM_FAILED_MESSAGE"), ShownMessage);
            // Only one request reached the coupon endpoint in total, so the repeat was refused
            // before a second coupon request was sent.
            Assert.Single(LocalServer.Requests, r => r.StartsWith("/coupon"));
        }

        /// <summary>
        /// Each case must leave chips unchanged and show no success message: a reply signed with a
        /// different key, a long code that is not the promo code, and a code too short to be a
        /// coupon.
        /// </summary>
        [Theory]
        [InlineData("WELCOME-PROMO-1", "another secret")]   // a reply not signed with the shared secret
        [InlineData("OTHER-PROMO-22", "YOUR_SHARED_SECRET")] // a long code that is not today's promo code
        [InlineData("SHORT", "YOUR_SHARED_SECRET")]          // shorter than a coupon
        public void ACodeTheServerDoesNotVouchForIsRefused(string code, string secret)
        {
            Boot.ToWorld();
            LocalServer.Answer("/promo/get_promo", body => "{\"promoCode\":\"" + PromoCode + "\"}");
            // The reply is signed with the case's key, so only a matching key would yield a valid
            // signature.
            LocalServer.Answer("/coupon", body => CouponReply(body, secret, 5000));
            long chips = PlayerManager.Instance.UserChips;

            Redeem(code);

            Assert.Equal(chips, PlayerManager.Instance.UserChips);
            // Only the absence of the success text is checked, since each case may show its own
            // refusal.
            Assert.NotEqual(LanguageManager.GetText("REDEEM_SUCCESS_MESSAGE", new[] { "5000", "chips" }), ShownMessage);
        }

        /// <summary>
        /// An empty code sends no request and shows no message.
        /// </summary>
        [Fact]
        public void AnEmptyCodeSendsNothing()
        {
            Boot.ToWorld();
            // The request count before redeeming is the baseline, because booting may already have
            // made requests.
            int requests = LocalServer.Requests.Count;

            Redeem("");

            // Equal counts mean no request of any kind went out for the empty code.
            Assert.Equal(requests, LocalServer.Requests.Count);
            // The message menu stays closed, so nothing was reported to the player.
            Assert.False(MenuManager.Instance.GetMenu<MessageMenu>().gameObject.activeSelf);
        }
    }
}

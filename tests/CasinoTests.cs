using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using IxdeTo.PokerWorld.Slots;
using IxdeTo.PokerWorld.Slots.AutoSpin;
using IxdeTo.PokerWorld.Slots.Configs;
using IxdeTo.PokerWorld.Slots.Responses;
using Xunit;

namespace Game.Tests
{
    public class CasinoTests
    {
        // ---- Blackjack ----

        private static BlackjackGameData Table => UnityEngine.Object.FindObjectOfType<BlackjackEngine>().mGameData;
        private static BlackjackBetInterface BetPanel => UnityEngine.Object.FindObjectOfType<BlackjackView>().betInterface;
        private static BlackjackCardData s_shoe;
        private static List<int> s_results;

        /// <summary>
        /// The boat's tournament as its play button requests it. TournamentManager is asked directly: the static
        /// MapEvents hub still holds the managers of earlier boots in this process.
        /// </summary>
        private static void PlayBoat(TournamentID boat, string scene)
        {
            PlayerManager.Instance.UserReputation = 100000; // above the boats' level locks
            EngineLoop.Run(1);
            Assert.True(TournamentManager.Instance.StartTournament(TournamentManager.Instance.GetBoatTournament(boat)));
            Assert.True(EngineLoop.RunUntil(() => Boot.Active == scene, 10), scene + " did not load");
        }

        private static void ToBlackjack(long chips)
        {
            Boot.ToWorldWithMap(); // the World left for again has its map
            PlayerManager.Instance.UserChips = chips;
            BlackjackEventHandler.SaveGameEvent -= KeepShoe;
            BlackjackEventHandler.SaveGameEvent += KeepShoe;
            GameEvents.OnBlackjackEndRound -= KeepResults;
            GameEvents.OnBlackjackEndRound += KeepResults;
            PlayBoat(TournamentID.BLACKJACK_0, "Blackjack");
        }

        // The engine hands its live shoe to the save event; a test stacks it to deal a known round.
        private static void KeepShoe(BlackjackGameData game, BlackjackCardData cards)
        {
            s_shoe = cards;
        }

        private static void KeepResults(List<int> results)
        {
            s_results = results;
        }

        private static void WaitForBetting()
        {
            Assert.True(EngineLoop.RunUntil(() => Table.State == BlackjackState.Betting && BetPanel.gameObject.activeSelf, 30), "no betting");
        }

        /// <summary>Stacks the shoe: player's two cards, dealer's two, then the cards drawn (values 1 = ace .. 13 = king).</summary>
        private static void Deal(params int[] values)
        {
            s_shoe.Deck.InsertRange(0, values.Select(v => new CardInfo { Suit = CardType.CLUBS, Value = v }));
        }

        private static void Click<T>(Action<T> click, int hand) where T : Component
        {
            T button = UnityEngine.Object.FindObjectOfType<BlackjackView>().GetComponentsInChildren<T>(true).Single();
            Assert.True(EngineLoop.RunUntil(() => Table.State == BlackjackState.PlayHands && Table.CurrentHandTurn == hand && button.gameObject.activeSelf, 10), typeof(T).Name + " not offered");
            click(button);
        }

        private static long FicheValue(int button)
        {
            return FicheManager.Instance.GetFicheValue(BlackJackManager.Instance.CurrentBlackjackInfo.bettingAmounts[button]);
        }

        [Fact]
        public void BlackjackBetIsTakenAndHitStandDoubleSplitPlayToThePayout()
        {
            ToBlackjack(1000000);
            WaitForBetting();

            // The panel opens with the second chip on the stack; Bet hands the stack to the engine, which takes it.
            long bet = FicheValue(1) + FicheValue(2);
            BetPanel.ClickedChip(2);
            Assert.Equal(bet, BetPanel.totalBetStack.chipAmount);

            // Stand on 19 against 18: won, the stake comes back doubled. The first card, a heart, is drawn red, the clubs black.
            Deal(10, 9, 10, 8);
            s_shoe.Deck[0].Suit = CardType.HEARTS;
            BetPanel.ClickedBet();
            EngineLoop.Run(1);
            Assert.Equal(1000000 - bet, PlayerManager.Instance.UserChips);
            BlackjackCardImage[] faceUp = UnityEngine.Object.FindObjectsOfType<BlackjackCardImage>().Where(c => c.GetComponent<MeshRenderer>().materials.Length == 3).ToArray();
            Assert.Equal(3, faceUp.Length);
            foreach (BlackjackCardImage card in faceUp)
            {
                Material[] face = card.GetComponent<MeshRenderer>().materials;
                Assert.Equal(face[2].mainTexture.name == "Hearts" ? card.red : card.black, face[1].color);
            }
            Click<StandButton>(b => b.ButtonClicked(), 0);
            WaitForBetting();
            Assert.Equal(1000000 + bet, PlayerManager.Instance.UserChips);

            // The same bet is offered again. Hit 16 to 26 against 17: bust, nothing paid.
            long chips = PlayerManager.Instance.UserChips;
            Assert.Equal(bet, BetPanel.totalBetStack.chipAmount);
            Deal(10, 6, 10, 7, 10);
            BetPanel.ClickedBet();
            Click<HitButton>(b => b.ButtonClicked(), 0);
            WaitForBetting();
            Assert.Equal(new[] { -1 }, s_results);
            Assert.Equal(chips - bet, PlayerManager.Instance.UserChips);

            // Double 11 to 21 against 17: a second stake, four stakes back.
            chips = PlayerManager.Instance.UserChips;
            Deal(6, 5, 10, 7, 10);
            BetPanel.ClickedBet();
            Click<DoubleButton>(b => b.ButtonClicked(), 0);
            EngineLoop.Run(0.2f);
            Assert.Equal(chips - 2 * bet, PlayerManager.Instance.UserChips);
            WaitForBetting();
            Assert.Equal(chips + 2 * bet, PlayerManager.Instance.UserChips);

            // Split 8s against 19: 8+10 stands and loses, 8+ace stands on 19 and pushes (its stake back).
            chips = PlayerManager.Instance.UserChips;
            Deal(8, 8, 10, 9, 10, 1);
            BetPanel.ClickedBet();
            Click<SplitButton>(b => b.ButtonClicked(), 0);
            Click<StandButton>(b => b.ButtonClicked(), 0);
            Assert.Equal(chips - 2 * bet, PlayerManager.Instance.UserChips);
            Click<StandButton>(b => b.ButtonClicked(), 1);
            WaitForBetting();
            Assert.Equal(new[] { -1, 0 }, s_results); // lost, push
            Assert.Equal(chips - bet, PlayerManager.Instance.UserChips);

            // A natural against 17 wins at once and pays 3:2 on top of the stake.
            chips = PlayerManager.Instance.UserChips;
            Deal(1, 13, 10, 7);
            BetPanel.ClickedBet();
            WaitForBetting();
            Assert.Equal(chips + bet * 3 / 2, PlayerManager.Instance.UserChips);
        }

        [Fact]
        public void BlackjackBetOverTheMaximumOrTheChipsIsHeldBack()
        {
            ToBlackjack(1000000);
            WaitForBetting();
            long max = BlackJackManager.Instance.GetMaxBetAmount();
            Assert.Equal(10 * FicheValue(3), max);

            // Up to the table maximum and no further.
            BetPanel.RemoveChip();
            for (int i = 0; i < 10; i++) BetPanel.ClickedChip(3);
            Assert.Equal(max, BetPanel.totalBetStack.chipAmount);
            BetPanel.ClickedChip(0);
            Assert.Equal(max, BetPanel.totalBetStack.chipAmount);
            Assert.Equal(LanguageManager.GetText("BET_CANT_EXCEED", UITools.StringFormatCurrency(max)), BetPanel.transform.Find("ExceedText").GetComponent<UnityEngine.UI.Text>().text);

            // Not past the player's chips: the chip and Max are refused with the not-enough-chips menu.
            for (int i = 0; i < 10; i++) BetPanel.RemoveChip();
            Assert.Equal(0, BetPanel.totalBetStack.chipAmount);
            PlayerManager.Instance.UserChips = FicheValue(3) - 1;
            BetPanel.ClickedChip(3);
            BetPanel.ClickedMax();
            Assert.Equal(0, BetPanel.totalBetStack.chipAmount);
            Assert.True(UnityEngine.Object.FindObjectOfType<DecisionMenu>() != null, "no not-enough-chips menu");

            // An empty bet is not placed.
            BetPanel.ClickedBet();
            EngineLoop.Run(1);
            Assert.Equal(BlackjackState.Betting, Table.State);
            Assert.Equal(FicheValue(3) - 1, PlayerManager.Instance.UserChips);
        }

        [Fact]
        public void BlackjackLeftMidRoundResumesTheSavedRound()
        {
            ToBlackjack(1000000);
            WaitForBetting();
            long bet = BetPanel.totalBetStack.chipAmount;
            Deal(10, 9, 10, 7);
            BetPanel.ClickedBet();
            Click<StandButton>(b => { }, 0); // dealt; the hand waits for the player

            // Leave from the HUD, then come back to the boat.
            LeaveFromHud<LeaveBlackjackMenu>(m => m.LeaveClicked());
            PlayBoat(TournamentID.BLACKJACK_0, "Blackjack");
            Assert.Equal(1000000 - bet, PlayerManager.Instance.UserChips);
            Assert.Equal(UITools.StringFormatCurrency(1000000 - bet), HUD.Instance.chipsLabel.text);

            // Same hand, same bet, not charged twice; standing finishes the round.
            Click<StandButton>(b =>
            {
                Assert.Equal(new[] { 10, 9 }, Table.Players[0].Hands[0].Cards.Select(c => c.Value));
                Assert.Equal(bet, Table.Players[0].Hands[0].Bet);
                b.ButtonClicked();
            }, 0);
            WaitForBetting();
            Assert.Equal(1000000 + bet, PlayerManager.Instance.UserChips);
        }

        [Fact]
        public void BlackjackBetAfterTheEngineIsResetIsTakenOnce()
        {
            ToBlackjack(1000000);
            WaitForBetting();

            // R resets the running engine; the next bet is charged once, not once per subscription.
            Input.keysDown.Add(KeyCode.R);
            EngineLoop.Frame();
            WaitForBetting();
            long bet = BetPanel.totalBetStack.chipAmount;
            Deal(10, 9, 10, 7);
            BetPanel.ClickedBet();
            EngineLoop.Run(1);
            Assert.Equal(1000000 - bet, PlayerManager.Instance.UserChips);
        }

        // ---- Slots ----

        private static readonly List<SpinResponseModel> s_spins = new List<SpinResponseModel>();
        private static long s_shownBet;
        private static int s_cantAfford;

        private static void ToSlots(long chips)
        {
            // A fresh process starts with an empty hub; managers of earlier boots in this one never unsubscribe.
            foreach (var handlerField in typeof(Events).GetFields().Where(f => f.IsStatic && typeof(Delegate).IsAssignableFrom(f.FieldType)))
                handlerField.SetValue(null, null);
            Boot.ToWorldWithMap();
            PlayerManager.Instance.UserChips = chips;
            s_spins.Clear();
            s_cantAfford = 0;
            Events.OnSpin += KeepSpin;
            Events.OnBetUpdated += KeepBet;
            Events.OnPlayerCantAffordSpin += CountCantAfford;
            PlayBoat(TournamentID.SLOTS_0, "Slots");
            EngineLoop.Run(2);
        }

        private static void KeepSpin(SpinResponseModel spin) { s_spins.Add(spin); }
        private static void KeepBet(long bet, bool min, bool max) { s_shownBet = bet; }
        private static void CountCantAfford() { s_cantAfford++; }

        private static BottomBarView Bar => UnityEngine.Object.FindObjectOfType<BottomBarView>();

        /// <summary>Presses the spin button (a click on SpinButton raises the bar's SpinPressed) and lets the spin finish.</summary>
        private static void Spin()
        {
            Bar.SpinPressed();
            EngineLoop.Run(5);
        }

        /// <summary>The machine's own reading of the stopped reels: each payline's run from the first reel, priced by the pay table.</summary>
        private static long PayTableWin(SpinResponseModel spin)
        {
            Config config = Controller.Instance.Config;
            long win = 0;
            foreach (PaylineConfig line in config.GetPaylineConfigs())
            {
                List<int> symbols = new List<int>();
                for (int reel = 0; reel < line.payline.Count; reel++)
                {
                    ReelConfig r = config.GetReelConfig(reel);
                    int row = line.payline[reel].IndexOf(true);
                    symbols.Add(r.GetValueByIndex((spin.newSlotIndexes[reel] - 2 + row + r.GetReelLength()) % r.GetReelLength()));
                }
                int run = 1;
                while (run < symbols.Count && symbols[run] == symbols[0]) run++;
                win += config.GetPayTableConfig().GetPayoutBySymbolAndLineCount(symbols[0], run) * (spin.betAmount / config.GetPaylineConfigs().Count);
            }
            return win;
        }

        [Fact]
        public void SlotsSpinTakesTheBetAndPaysThePayTable()
        {
            ToSlots(30000);
            Spin(); // the day's free spin goes first
            List<int> bets = SlotsManager.Instance.CurrentSlotsInfo.bettingAmounts;
            Bar.IncreaseBetPressed();
            Assert.Equal(bets[1], s_shownBet);

            UnityEngine.Random.InitState(7);
            long won = 0;
            for (int i = 0; i < 12; i++)
            {
                long chips = PlayerManager.Instance.UserChips;
                Spin();
                SpinResponseModel spin = s_spins.Last();
                Assert.Equal(bets[1], spin.betAmount);
                Assert.Equal(PayTableWin(spin), spin.totalWinAmount);
                Assert.Equal(chips - bets[1] + spin.totalWinAmount, PlayerManager.Instance.UserChips);
                won += spin.totalWinAmount;
            }
            Assert.Equal(13, s_spins.Count);
            Assert.True(won > 0, "no spin of the seed paid");
        }

        [Fact]
        public void SlotsBetButtonsStayWithinTheTablesAmounts()
        {
            ToSlots(30000);
            Spin();
            List<int> bets = SlotsManager.Instance.CurrentSlotsInfo.bettingAmounts;
            Assert.Equal(bets[0], s_shownBet);
            Bar.DecreaseBetPressed();
            Assert.Equal(bets[0], s_shownBet);
            for (int i = 1; i < bets.Count; i++)
            {
                Bar.IncreaseBetPressed();
                Assert.Equal(bets[i], s_shownBet);
            }
            Bar.IncreaseBetPressed();
            Assert.Equal(bets.Last(), s_shownBet);
            Bar.DecreaseBetPressed();
            Assert.Equal(bets[bets.Count - 2], s_shownBet);
            Bar.MaxBetPressed();
            Assert.Equal(bets.Last(), s_shownBet);
            Spin();
            Assert.Equal(bets.Last(), s_spins.Last().betAmount);
        }

        [Fact]
        public void SlotsSpinThePlayerCannotAffordDoesNotStart()
        {
            ToSlots(30000);
            Spin();
            List<int> bets = SlotsManager.Instance.CurrentSlotsInfo.bettingAmounts;
            CanvasGroup bankruptcy = UnityEngine.Object.FindObjectOfType<BankruptcyView>().GetComponent<CanvasGroup>();

            // Chips for the smallest bet but not the chosen one: told so, no spin.
            Bar.MaxBetPressed();
            PlayerManager.Instance.UserChips = bets[0];
            Spin();
            Assert.Equal(1, s_cantAfford);
            Assert.Single(s_spins);
            Assert.Equal(bets[0], PlayerManager.Instance.UserChips);
            Assert.False(bankruptcy.interactable);

            // Below the smallest bet: the bankruptcy view, and a press is only told so.
            Bar.DecreaseBetPressed();
            PlayerManager.Instance.UserChips = bets[0] - 1;
            Spin();
            Assert.Equal(2, s_cantAfford);
            Assert.Single(s_spins);
            Assert.True(bankruptcy.interactable);
            Assert.Equal(1f, bankruptcy.alpha);
        }

        [Fact]
        public void SlotsFreeSpinComesOnceEvery23Hours()
        {
            ToSlots(0); // a pending free spin lets a player without chips in
            Assert.True(SlotsManager.Instance.IsFreeSpinAvailable);
            Assert.Equal(0, s_shownBet);

            Spin();
            Assert.True(s_spins.Single().freeSpin);
            Assert.Equal(s_spins.Single().totalWinAmount, PlayerManager.Instance.UserChips);
            Assert.False(SlotsManager.Instance.IsFreeSpinAvailable);
            int next = Singleton<SaveAndLoadProxy>.Instance.LoadInt("freeSpinTimeSaveKey") - Singleton<TimeManager>.Instance.RealTime;
            Assert.InRange(next, 23 * 3600 - 5, 23 * 3600);

            // Back at the world the spin is not granted again.
            LeaveFromHud<LeaveSlotsMenu>(m => m.LeaveClicked());
            Assert.False(SlotsManager.Instance.IsFreeSpinAvailable);
        }

        [Fact]
        public void SlotsKeypadSimulationReportsAReturnToPlayer()
        {
            ToSlots(30000);
            var log = new List<string>();
            Application.LogCallback keep = (message, stack, type) => log.Add(message);
            Application.logMessageReceived += keep;
            var simulation = new IxdeTo.PokerWorld.Slots.Simulations.Simulation(3, 4, 5000, 1000, 1);
            Application.logMessageReceived -= keep;

            Assert.Equal(3, simulation.simulationUsersDone.Count);
            foreach (var user in simulation.simulationUsersDone)
            {
                Assert.Equal(4, user.spinsPerformed);
                Assert.Equal(3 * 1000, user.totalBetted); // the first spin is free
                Assert.Equal(5000 - user.totalBetted + user.totalWon, user.chips);
            }
            double rtp = simulation.simulationUsersDone.Sum(u => u.GetRTP()) / simulation.simulationUsersDone.Count;
            Assert.Contains("<b>RTP:</b>\n" + rtp, log);
        }

        // ---- The HUD's leave button, help, auto-spin after a win ----

        [Fact]
        public void HelpButtonListsTheBuddyTipsSeenSoFar()
        {
            Boot.ToWorldWithMap(introDone: false);
            PersonalMessageMenu message = MenuManager.Instance.GetMenu<PersonalMessageMenu>();
            Assert.True(EngineLoop.RunUntil(() => message.gameObject.activeSelf, 30), "no buddy intro");

            HUD.Instance.hamburgerMenu.GetComponentInChildren<GameHelpButton>().OnClick();
            EngineLoop.Run(1);
            BuddyMessagesMenu help = MenuManager.Instance.GetMenu<BuddyMessagesMenu>();
            MessageObjectUI row = help.GetComponentsInChildren<MessageObjectUI>(true).Single(r => r.gameObject.activeSelf);
            Assert.EndsWith("Buddy</b></color> - " + LanguageManager.GetText("BUDDYINTRO_1"), row.messageText.text);
        }

        /// <summary>The HUD's leave button, then the leave menu's own button; the World's HUD shows the chips.</summary>
        private static void LeaveFromHud<T>(Action<T> leave) where T : BaseMenu
        {
            Assert.True(HUD.Instance.leaveTableButton.activeSelf);
            HUD.Instance.LeavePokerClicked();
            T menu = MenuManager.Instance.GetMenu<T>();
            Assert.True(menu.gameObject.activeSelf);
            leave(menu);
            Assert.True(EngineLoop.RunUntil(() => Boot.Active == SceneNames.WORLD_SCENE, 10));
            EngineLoop.Run(1);
            Assert.Equal(UITools.StringFormatCurrency(PlayerManager.Instance.UserChips), HUD.Instance.chipsLabel.text);
        }

        [Fact]
        public void SlotsAutoSpinChosenWhileAWinShowsPlaysItsSpins()
        {
            ToSlots(30000);
            Spin();
            UnityEngine.Random.InitState(7);
            for (int i = 0; i < 20 && s_spins.Last().totalWinAmount == 0; i++) Spin();
            Assert.True(s_spins.Last().totalWinAmount > 0, "no spin of the seed paid");

            int spins = s_spins.Count;
            Bar.GetComponentsInChildren<AutoSpinDropdownItem>(true).Single(item => item.value == 5).OnClick();
            EngineLoop.Run(60);
            Assert.Equal(spins + 5, s_spins.Count);
        }

    }
}

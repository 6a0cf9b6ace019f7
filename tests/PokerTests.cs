/*
 * Plays whole poker matches through the game and checks places, prizes, saves, menus and the way
 * back to the World, then tests engine parts alone: hand ranking, side pots, rising blinds and the
 * chance calculator. Match tests start with StartSpotMatch or StartNotoriousMatch and play with
 * PlayToEnd, which rests on PlayUntil: it runs frames until the user is asked for a decision,
 * answers with the given action (Check, Fold or AllInWithTheAce) and repeats until its done test
 * holds or time runs out. Bare-table tests skip scenes: StartBareTable builds a PokerController
 * with three fixed players, and handlers on PokerEventHandler's static events deal the cards,
 * decide for every player and record the stacks. Handlers added to those shared events are removed
 * in finally blocks, so a failing test leaves none for the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using IxdeTo.PokerEngine.Core;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PokerTests
    {
        /// <summary>
        /// Value is the rank, with 14 for the ace as the other helpers and the ranking rows use;
        /// Suit takes 0 to 3 in the ranking rows and CardType's constants elsewhere.
        /// </summary>
        private static CardInfo Card(int value, int suit)
        {
            return new CardInfo { Value = value, Suit = suit };
        }

        /// <summary>Boots to the World, taps a poker spot of the map and starts it from its popup.</summary>
        private static Spot StartSpotMatch(string dataPath = null)
        {
            // MIAMI is the spot played; the user gets twice its buy-in on top, so starting it is
            // not refused for lack of chips.
            Spot spot = Boot.ToWorldWithMap(dataPath)["MIAMI"];
            PlayerManager.Instance.UserChips += spot.matchInfo.buyinChips * 2;
            // OnMouseDown is looked up with both public and non-public flags and invoked as a tap
            // would, which opens the spot popup whose StartClicked is called next.
            spot.GetType().GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(spot, null);
            EngineLoop.Run(0.5f);
            ((SpotInfoPopup)MapCanvas._openedPopup).StartClicked();
            // The wait ends on seated players, not just on the Poker scene, since the table fills
            // after the scene is active.
            Assert.True(EngineLoop.RunUntil(() => Boot.Active == "Poker" && PokerController.Instance.GetPlayers().Count > 0, 30), "the table never filled");
            return spot;
        }

        /// <summary>Plays on, answering each of the user's turns with the given button, until the match ends.</summary>
        private static List<PokerPlayerInfo> PlayToEnd(Action userTurn, float maxSeconds = 20000)
        {
            List<PokerPlayerInfo> ranking = null;
            // ranking is set from PokerRoomEndGameEvent and the second argument is ignored; it
            // stays null until the match ends, which is the done test given to PlayUntil.
            Action<List<PokerPlayerInfo>, bool> ended = (r, left) => ranking = r;
            PokerEventHandler.PokerRoomEndGameEvent += ended;
            try
            {
                PlayUntil(() => ranking != null, userTurn, maxSeconds);
            }
            finally
            {
                PokerEventHandler.PokerRoomEndGameEvent -= ended;
            }
            // A null ranking means maxSeconds, 20000 by default, ran out before the end event.
            Assert.NotNull(ranking);
            return ranking;
        }

        /// <summary>Plays on, answering each of the user's turns with the given button, until done or the time is up.</summary>
        private static void PlayUntil(Func<bool> done, Action userTurn, float maxSeconds)
        {
            bool userAsked = false;
            // Only requests for the human player set the flag; the bots' requests are left to the
            // game.
            Action<PokerPlayerInfo, float, PokerGameData, bool> asked = (p, t, d, s) => { if (p.IsHuman) userAsked = true; };
            PokerEventHandler.PokerRoomWaitingForDecisionEvent += asked;
            try
            {
                float start = Time.time;
                while (!done() && Time.time - start < maxSeconds)
                {
                    // Each pass runs frames until the user is asked or done holds; the inner wait
                    // may take up to maxSeconds itself, so the total can go beyond maxSeconds
                    // before the outer check stops the loop.
                    EngineLoop.RunUntil(() => userAsked || done(), maxSeconds);
                    if (userAsked)
                    {
                        // The flag is cleared before answering, so a request raised during
                        // userTurn is caught on the next pass.
                        userAsked = false;
                        userTurn();
                    }
                }
            }
            finally
            {
                PokerEventHandler.PokerRoomWaitingForDecisionEvent -= asked;
            }
        }

        private static void Check()
        {
            UnityEngine.Object.FindObjectOfType<CheckButton>().ButtonClicked();
        }

        private static void Fold()
        {
            UnityEngine.Object.FindObjectOfType<FoldButton>().ButtonClicked();
        }

        /// <summary>
        /// The user's play on the program's test deck (PokerController.useTestDeck), whose hand with the ace wins each
        /// showdown: all-in with that hand; with the other, check when it is free and fold otherwise.
        /// </summary>
        private static void AllInWithTheAce()
        {
            PokerPlayerInfo user = PokerController.Instance.GetPlayers().First(p => p.IsHuman);
            DecisionInterface decision = UnityEngine.Object.FindObjectOfType<DecisionInterface>();
            // Value 14 is the ace, the value the test deck's winning hand holds.
            if (!user.HandCards.Any(c => c.Value == 14))
            {
                if (user.AvailableActions.Contains(PokerAction.CHECK)) Check();
                else Fold();
            }
            else if (user.AvailableActions.Contains(PokerAction.BET) || user.AvailableActions.Contains(PokerAction.RAISE))
            {
                // The all-in preset comes first and the bet button second, so the bet placed is
                // the whole stack.
                decision.AllInPresetClicked();
                decision.betButton.ButtonClicked();
            }
            else Check();
        }

        [Fact]
        public void MatchFromWorldPlaysToEndPaysPlacePrizeAndReturnsToWorld()
        {
            Spot spot = StartSpotMatch();
            // TotalChips is read once seated, after the buy-in, so the only later change expected
            // is the place prize.
            long chipsAtTable = PlayerManager.Instance.UserInfo.TotalChips;

            List<PokerPlayerInfo> ranking = PlayToEnd(Check);

            int place = ranking.First(p => p.IsHuman).Rank;
            Assert.Equal(place, MatchManager.Instance.LastResult.placeNumber);
            // The chips at the table plus the prize for the place; for example 5000 at the table
            // and a prize of 1200 give 6200.
            Assert.Equal(chipsAtTable + MatchManager.Instance.GetChipsPrize(spot, place), PlayerManager.Instance.UserInfo.TotalChips);
            // The match's save must be emptied when the match ends.
            Assert.True(string.IsNullOrEmpty(SaveAndLoadProxy.Instance.Load("PokerGameSaveData")), "the save outlived the match");

            // Ten seconds lets the end popup come up; which one it is depends on the place, so the
            // won popup is looked for first and the lost one otherwise.
            EngineLoop.Run(10);
            EndPokerPopup won = UnityEngine.Object.FindObjectOfType<EndPokerPopup>();
            if (won != null) won.OkClicked();
            else UnityEngine.Object.FindObjectOfType<EndPokerLostPopup>().OkClicked();
            Assert.True(EngineLoop.RunUntil(() => Boot.Active == SceneNames.WORLD_SCENE, 30), "OK did not go back to the World");
        }

        [Fact]
        public void LostMatchsOkGoesBackToTheWorldWithNoMenuLeftOpen()
        {
            StartSpotMatch();
            MenuManager.Instance.GetMenu<GooglePlayStoreSignInMenu>().OnClickExit(); // the first start's sign-in offer
            using (var errors = new LoggedErrors())
            {
                // Folding every turn loses the match, so the lost popup is the one that must show.
                PlayToEnd(Fold);
                EngineLoop.Run(5);
                UnityEngine.Object.FindObjectOfType<EndPokerLostPopup>().OkClicked();
                Assert.True(EngineLoop.RunUntil(() => Boot.Active == SceneNames.WORLD_SCENE, 30), "OK did not go back to the World");
                EngineLoop.Run(1);
                // One second after the World is active, no menu from the match is still open.
                Assert.False(MenuManager.Instance.IsMenuOpen);
                Assert.Empty(errors);
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SavedMatchResumesAtTheStartAndPlaysToItsEndOrIsLeft(bool leave)
        {
            // A fresh data path keeps this match's save apart from other tests'.
            string dataPath = Boot.NewDataPath();
            StartSpotMatch(dataPath);
            // The run waits until the user is offered actions, so the save read next holds a table
            // in mid-hand.
            EngineLoop.RunUntil(() => PokerController.Instance.GetPlayers().Any(p => p.IsHuman && p.AvailableActions.Count > 0), 600);
            // The saved table is kept to compare against the one the second start builds.
            PokerGameData saved = JsonUtility.FromJson<PokerGameSaveData>(SaveAndLoadProxy.Instance.Load("PokerGameSaveData")).pokerGameData;

            // The program starts again and takes the saved match up where it stopped.
            Boot.ToSceneWithMap(dataPath, "Poker");
            using (var errors = new LoggedErrors())
            {
                // Instance is checked first because the controller may not exist on the first
                // frames of the new start.
                Assert.True(EngineLoop.RunUntil(() => PokerController.Instance != null && PokerController.Instance.GetPlayers().Count > 0, 30));
                List<PokerPlayerInfo> players = PokerController.Instance.GetPlayers();
                // Each player's id, stack and round bet, in seat order, must equal the save, so
                // the table goes on where it stopped rather than from a new deal.
                Assert.Equal(saved.Players.Select(p => p.PlayerId + ":" + p.Stack + ":" + p.RoundBet), players.Select(p => p.PlayerId + ":" + p.Stack + ":" + p.RoundBet));
                // Up to 120 seconds for the resumed table to offer the user actions again.
                Assert.True(EngineLoop.RunUntil(() => players.First(p => p.IsHuman).AvailableActions.Count > 0, 120), "the resumed table did not ask the user again");

                if (leave)
                {
                    UnityEngine.Object.FindObjectOfType<HUD>().LeavePokerClicked();
                    EngineLoop.Run(1);
                    UnityEngine.Object.FindObjectOfType<LeavePokerMenu>().LeaveClicked();
                    // Leaving a running match records place -1, checked right after LeaveClicked.
                    Assert.Equal(-1, MatchManager.Instance.LastResult.placeNumber);
                }
                else
                {
                    List<PokerPlayerInfo> ranking = PlayToEnd(Check);
                    // Played to the end, the recorded place equals the user's rank in the end
                    // event.
                    Assert.Equal(ranking.First(p => p.IsHuman).Rank, MatchManager.Instance.LastResult.placeNumber);
                    EngineLoop.Run(10);
                    EndPokerPopup won = UnityEngine.Object.FindObjectOfType<EndPokerPopup>();
                    if (won != null) won.OkClicked();
                    else UnityEngine.Object.FindObjectOfType<EndPokerLostPopup>().OkClicked();
                }
                Assert.True(EngineLoop.RunUntil(() => Boot.Active == SceneNames.WORLD_SCENE, 30), "the resumed match did not go back to the World");
                Assert.Empty(errors);
            }
            // In both branches the save is gone once the World is back.
            Assert.True(string.IsNullOrEmpty(SaveAndLoadProxy.Instance.Load("PokerGameSaveData")), "the save outlived the match");
        }

        [Fact]
        public void UserTurnWaitsForTheUser()
        {
            StartSpotMatch();
            PokerPlayerInfo user = PokerController.Instance.GetPlayers().First(p => p.IsHuman);
            // Up to 600 seconds for the user's first turn.
            Assert.True(EngineLoop.RunUntil(() => user.AvailableActions.Count > 0, 600), "the user was never asked");
            EngineLoop.Run(120);
            // After two more minutes of frames the user still has actions and has not folded, so
            // nothing decided for the user in that time.
            Assert.NotEmpty(user.AvailableActions);
            Assert.False(user.Folded);
        }

        [Fact]
        public void RankingHandRankingAndLastHandMenusOpenFromTheirButtonsWhileTheMatchGoesOn()
        {
            StartSpotMatch();
            string you = LanguageManager.GetText("YOU").ToUpper();
            int hands = 0;
            List<string> byStack = null;
            Action<PokerGameData> newRound = d =>
            {
                hands++;
                // At each new round byStack holds the names ordered by stack, largest first, with
                // the user shown as the uppercased YOU text; hands counts the rounds begun.
                byStack = d.TotalPlayers.OrderByDescending(p => p.Stack).Select(p => p.IsHuman ? you : p.Name).ToList();
            };
            PokerEventHandler.PokerRoomNewRoundEvent += newRound;
            using (var errors = new LoggedErrors())
            {
                try
                {
                    // The ranking menu is opened and kept open through the rest of the test; its
                    // entries are read at the end.
                    UnityEngine.Object.FindObjectOfType<RankingMenuButton>().OnClick();
                    EngineLoop.Run(2);
                    PokerRankingMenu ranking = UnityEngine.Object.FindObjectOfType<PokerRankingMenu>();
                    Assert.NotNull(ranking);
                    HUD.Instance.CloseMenuClicked();
                    UnityEngine.Object.FindObjectOfType<HandRankingMenuButton>().OnClick();
                    EngineLoop.Run(1);
                    HandRankingMenu handRanking = UnityEngine.Object.FindObjectOfType<HandRankingMenu>();
                    Assert.NotNull(handRanking);
                    // The hand ranking menu is only checked for opening and is hidden again before
                    // play goes on.
                    handRanking.Hide();

                    // The match goes on to a hand shown down, the last hand: its results, best first.
                    LastHandResultDataList last = MatchManager.Instance.GetLastHandResultData();
                    // Folding each turn until a hand has result entries and at least two hands
                    // have begun, within 3000 seconds.
                    PlayUntil(() => last.lastHandResultDataList.Count > 0 && hands >= 2, Fold, 3000);
                    Assert.True(last.lastHandResultDataList.Count > 0 && hands >= 2, "the match stopped after the menus");
                    UnityEngine.Object.FindObjectOfType<LastHandMenuButton>().OnClick();
                    EngineLoop.Run(1);
                    LastHandMenu lastHand = UnityEngine.Object.FindObjectOfType<LastHandMenu>();
                    // The menu shows one LastHandResult per entry in the last hand's data list.
                    Assert.Equal(last.lastHandResultDataList.Count, lastHand.GetComponentsInChildren<LastHandResult>().Length);

                    // The ranking, kept from its first showing, lists the players by stack as each hand starts.
                    Assert.Equal(byStack, ranking.entries.Where(e => e.gameObject.activeSelf).Select(e => e.playerName.text));
                }
                finally
                {
                    PokerEventHandler.PokerRoomNewRoundEvent -= newRound;
                }
                Assert.Empty(errors);
            }
        }

        [Fact]
        public void LeavingTheTableAfterTheMatchEndedKeepsItsResult()
        {
            StartSpotMatch();
            // The finished count is read before play, so one match must add exactly one.
            int finished = MatchManager.Instance.AmountMatchesFinished;
            // The place comes from the end event's ranking, before the table is left.
            int place = PlayToEnd(Fold).First(p => p.IsHuman).Rank;

            HUD.Instance.LeavePokerClicked();
            EngineLoop.Run(1);
            UnityEngine.Object.FindObjectOfType<LeavePokerMenu>().LeaveClicked();
            Assert.True(EngineLoop.RunUntil(() => Boot.Active == SceneNames.WORLD_SCENE, 30), "leaving did not go back to the World");
            // Leaving after the end keeps the place from the ranking instead of the -1 that
            // leaving a running match records.
            Assert.Equal(place, MatchManager.Instance.LastResult.placeNumber);
            Assert.Equal(finished + 1, MatchManager.Instance.AmountMatchesFinished);
        }

        [Fact]
        public void WinPokerCheatEndsTheMatchInFirstPlace()
        {
            Spot spot = StartSpotMatch();
            long chipsAtTable = PlayerManager.Instance.UserInfo.TotalChips;
            // Five seconds of frames let the match get under way before the cheat ends it.
            EngineLoop.Run(5);

            new GameObject("Cheats").AddComponent<CheatMenu>().WinPoker(1);
            EngineLoop.Run(1);

            // First place, the place-one prize on top of the chips at the table, and the won popup
            // all follow the cheat within one second.
            Assert.Equal(1, MatchManager.Instance.LastResult.placeNumber);
            Assert.Equal(chipsAtTable + MatchManager.Instance.GetChipsPrize(spot, 1), PlayerManager.Instance.UserInfo.TotalChips);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<EndPokerPopup>());
        }

        /// <summary>
        /// Boots to the World with the rivals' spots placed in the map's cluster as the World scene holds them, opens the
        /// ladder from the HUD's notorious button, challenges the last rival, accepts, and taps the start popup away.
        /// </summary>
        private static Spot StartNotoriousMatch()
        {
            // The HUD shows the notorious button from the first match won.
            Boot.ToWorldWithMap();
            Singleton<Statistics>.Instance.data.totalMatchesWon = 1;
            Boot.ReturnToWorld();
            // The spot returned is the one the prize is later computed for.
            Spot spot = Boot.PlaceNotoriousSpots();
            // 1000 more chips so the challenge can be taken.
            PlayerManager.Instance.UserChips += 1000;
            EngineLoop.Run(1);

            UnityEngine.Object.FindObjectOfType<NotoriousButton>().Clicked();
            EngineLoop.Run(1);
            // Single takes the one bar with a non-negative notoriousIndex and a visible challenge
            // button; none or several fail here.
            UnityEngine.Object.FindObjectOfType<NotoriousMenu>().GetComponentsInChildren<NotoriousBar>()
                .Single(b => b.notoriousIndex >= 0 && b.challengeButton.gameObject.activeSelf).Challenge();
            EngineLoop.Run(0.5f);
            // IsType checks the opened popup's kind and returns it cast, so AcceptPressed can be
            // called on it.
            Assert.IsType<NotoriousChallengePopup>(MapCanvas._openedPopup).AcceptPressed();
            Assert.True(EngineLoop.RunUntil(() => Boot.Active == "Poker" && UnityEngine.Object.FindObjectOfType<StartNotoriousPokerPopup>() != null, 30), "the notorious match did not start");
            // The start popup is waited for and hidden so it does not stay over the table.
            UnityEngine.Object.FindObjectOfType<StartNotoriousPokerPopup>().HidePanel();
            return spot;
        }

        [Fact]
        public void LostNotoriousMatchShowsItsPopupAndOkGoesBackToTheWorld()
        {
            StartNotoriousMatch();
            int position = NotoriousList.Instance.UserNotoriousPosition;
            long chips = PlayerManager.Instance.UserChips;
            int finished = MatchManager.Instance.AmountMatchesFinished;
            using (var errors = new LoggedErrors())
            {
                PlayToEnd(Fold);
                EngineLoop.Run(5);
                // Folding to the end loses, so the notorious lost popup is the one that must show.
                UnityEngine.Object.FindObjectOfType<EndNotoriousPokerLostPopup>().OkClicked();
                Assert.True(EngineLoop.RunUntil(() => Boot.Active == SceneNames.WORLD_SCENE, 30), "OK did not go back to the World");
                Assert.Empty(errors);
            }
            // A lost notorious match is recorded as place 2, counts one finished match and leaves
            // the ladder position and chips as they were.
            Assert.Equal(2, MatchManager.Instance.LastResult.placeNumber);
            Assert.Equal(finished + 1, MatchManager.Instance.AmountMatchesFinished);
            Assert.Equal(position, NotoriousList.Instance.UserNotoriousPosition);
            Assert.Equal(chips, PlayerManager.Instance.UserChips);
        }

        [Fact]
        public void WonNotoriousMatchClimbsTheLadderPaysItsPrizeAndOkOpensTheLadder()
        {
            Spot spot = StartNotoriousMatch();
            MenuManager.Instance.GetMenu<GooglePlayStoreSignInMenu>().OnClickExit(); // the first start's sign-in offer
            // The test deck is switched on after the table starts; AllInWithTheAce wins only with
            // it.
            PokerController.Instance.useTestDeck = true;
            int position = NotoriousList.Instance.UserNotoriousPosition;
            long chips = PlayerManager.Instance.UserChips;
            int tickets = PlayerManager.Instance.UserTickets;
            int finished = MatchManager.Instance.AmountMatchesFinished;
            using (var errors = new LoggedErrors())
            {
                Assert.Equal(1, PlayToEnd(AllInWithTheAce).First(p => p.IsHuman).Rank);
                EngineLoop.Run(5);
                EndNotoriousPokerPopup popup = UnityEngine.Object.FindObjectOfType<EndNotoriousPokerPopup>();
                // The title names the rival beaten; challenging the last rival gives number 10.
                Assert.Equal("YOU DEFEATED NUMBER 10", popup.title.GetComponent<UnityEngine.UI.Text>().text);
                popup.OkClicked();
                Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<NotoriousMenu>() != null, 30), "OK did not open the ladder");
                EngineLoop.Run(1);

                // The laurel played and the ladder closed, the user leaves the table for the World.
                HUD.Instance.CloseMenuClicked();
                HUD.Instance.LeavePokerClicked();
                EngineLoop.Run(1);
                UnityEngine.Object.FindObjectOfType<LeavePokerMenu>().LeaveClicked();
                Assert.True(EngineLoop.RunUntil(() => Boot.Active == SceneNames.WORLD_SCENE, 30), "leaving did not go back to the World");
                Assert.False(MenuManager.Instance.IsMenuOpen);
                Assert.Empty(errors);
            }
            Assert.Equal(finished + 1, MatchManager.Instance.AmountMatchesFinished);
            // A win moves the user one place up the ladder, position minus one (10 becomes 9,
            // say), pays the place-one chips prize and two tickets.
            Assert.Equal(position - 1, NotoriousList.Instance.UserNotoriousPosition);
            Assert.Equal(chips + MatchManager.Instance.GetChipsPrize(spot, 1), PlayerManager.Instance.UserChips);
            Assert.Equal(tickets + 2, PlayerManager.Instance.UserTickets);
            Assert.Equal(1, MatchManager.Instance.LastResult.placeNumber);
        }

        [Fact]
        public void SeventhDailyChallengeStartsFromTheFreeChipsMenuAndItsTicketPrizeIsPaidAndOkGoesBackToTheWorld()
        {
            Boot.ToWorldWithMap();
            DailyChallengeData data = DailyChallengeManager.Instance.GetDailyChallengeData();
            // The first six were won on earlier days and the cooldown since is over (the clock is the device's).
            data.challengeIndex = 6;
            // A cooldown ending one second before RealTime makes the challenge playable now.
            data.cooldownEndTime = TimeManager.Instance.RealTime - 1;
            long chips = PlayerManager.Instance.UserChips;
            int tickets = PlayerManager.Instance.UserTickets;
            using (var errors = new LoggedErrors())
            {
                HUD.Instance.freeChipsButton.GetComponent<FreeChipsButton>().OnClick();
                EngineLoop.Run(1);
                // challenges[6] is the seventh challenge; it must be Playable before it is
                // clicked.
                DailyChallenge seventh = UnityEngine.Object.FindObjectOfType<FreeChipsDailyChallenge>().challenges[6];
                Assert.Equal(ChallengeState.Playable, seventh.challengeState);
                seventh.OnClick();
                Assert.True(EngineLoop.RunUntil(() => Boot.Active == "Poker" && PokerController.Instance.GetPlayers().Count > 0, 30), "the daily challenge did not start its match");
                Assert.Equal(SpotType.DailyChallengeSpot, MatchManager.Instance.CurrentSpot.spotType);
                PokerController.Instance.useTestDeck = true;

                Assert.Equal(1, PlayToEnd(AllInWithTheAce).First(p => p.IsHuman).Rank);
                // The free chips menu is not open at the match's end.
                Assert.False(MenuManager.Instance.MenuOpen("FreeChipsMenu"));
                EngineLoop.Run(5);
                UnityEngine.Object.FindObjectOfType<EndPokerPopup>().OkClicked();
                Assert.True(EngineLoop.RunUntil(() => Boot.Active == SceneNames.WORLD_SCENE, 30), "OK did not go back to the World");
                Assert.Empty(errors);
            }
            Assert.Equal(tickets + 1, PlayerManager.Instance.UserTickets);
            Assert.Equal(chips, PlayerManager.Instance.UserChips); // a free match; the last prize is the ticket alone
            // After the seventh challenge the index goes back to 0.
            Assert.Equal(0, data.challengeIndex);
        }

        [Fact]
        public void OkClickedAsSoonAsATicketPrizeShowsGoesBackToTheWorld()
        {
            Boot.ToWorldWithMap();
            DailyChallengeData data = DailyChallengeManager.Instance.GetDailyChallengeData();
            // Only a ticket is paid, so the end popup slides tickets in.
            data.challengeIndex = 6; // the seventh match's prize is a ticket alone
            data.cooldownEndTime = TimeManager.Instance.RealTime - 1;
            using (var errors = new LoggedErrors())
            {
                HUD.Instance.freeChipsButton.GetComponent<FreeChipsButton>().OnClick();
                EngineLoop.Run(1);
                UnityEngine.Object.FindObjectOfType<FreeChipsDailyChallenge>().challenges[6].OnClick();
                Assert.True(EngineLoop.RunUntil(() => Boot.Active == "Poker" && PokerController.Instance.GetPlayers().Count > 0, 30), "the daily challenge did not start its match");
                PokerController.Instance.useTestDeck = true;
                Assert.Equal(1, PlayToEnd(AllInWithTheAce).First(p => p.IsHuman).Rank);

                // OK is clicked once its button has grown in, while the tickets still slide in.
                EndPokerPopup popup = null;
                // The assignment inside the condition keeps the popup found; the wait ends once
                // continueButton's x scale reaches 1, before the rest of the popup has finished.
                Assert.True(EngineLoop.RunUntil(() => (popup = UnityEngine.Object.FindObjectOfType<EndPokerPopup>()) != null && popup.continueButton.transform.localScale.x >= 1f, 10));
                popup.OkClicked();
                Assert.True(EngineLoop.RunUntil(() => Boot.Active == SceneNames.WORLD_SCENE, 30), "OK did not go back to the World");
                Assert.Empty(errors);
            }
        }

        [Fact]
        public void BotsDecideEveryTurnAndOneWinnerRemainsWhenTheUserOnlyFolds()
        {
            StartSpotMatch();
            var asked = new Dictionary<int, int>();
            var answered = new Dictionary<int, int>();
            var wrong = new List<string>();
            // asked counts decision requests per bot id and answered counts PokerDecisionEvent per
            // bot id; humans are left out of both.
            Action<PokerPlayerInfo, float, PokerGameData, bool> onAsk = (p, t, d, s) => { if (!p.IsHuman) asked[p.PlayerId] = asked.TryGetValue(p.PlayerId, out int n) ? n + 1 : 1; };
            Action<int, PokerAction, long> onDecision = (id, action, chips) =>
            {
                PokerPlayerInfo p = PokerController.Instance.GetPlayers().FirstOrDefault(x => x.PlayerId == id);
                if (p == null || p.IsHuman) return;
                answered[id] = answered.TryGetValue(id, out int n) ? n + 1 : 1;
                bool raise = action == PokerAction.BET || action == PokerAction.RAISE;
                // A bot's decision is wrong when it is NONE or a blind, has negative chips, or
                // bets or raises more than its stack; a RAISE of 1200 on a 1000 stack is logged as
                // its name then RAISE 1200 of 1000.
                if (action == PokerAction.NONE || action == PokerAction.SMALLBLIND || action == PokerAction.BIGBLIND || chips < 0 || (raise && chips > p.Stack))
                    wrong.Add(p.Name + " " + action + " " + chips + " of " + p.Stack);
            };
            PokerEventHandler.PokerRoomWaitingForDecisionEvent += onAsk;
            PokerEventHandler.PokerDecisionEvent += onDecision;
            List<PokerPlayerInfo> ranking;
            try
            {
                ranking = PlayToEnd(Fold);
            }
            finally
            {
                PokerEventHandler.PokerRoomWaitingForDecisionEvent -= onAsk;
                PokerEventHandler.PokerDecisionEvent -= onDecision;
            }

            Assert.NotEmpty(asked);
            // Ordered by id the two dictionaries must be equal, so each bot answered as often as
            // it was asked.
            Assert.Equal(asked.OrderBy(k => k.Key), answered.OrderBy(k => k.Key));
            Assert.Empty(wrong);
            // One player in first place, ranks exactly 1 to N with no gap or repeat, and the
            // winner is a bot since the user only folds.
            Assert.Single(ranking.Where(p => p.Rank == 1));
            Assert.Equal(Enumerable.Range(1, ranking.Count), ranking.Select(p => p.Rank).OrderBy(r => r));
            Assert.False(ranking.First(p => p.Rank == 1).IsHuman);
        }

        /// <summary>
        /// Each row gives two five-card hands as value and suit pairs, ace 14, and the sign
        /// expected from comparing a with b.
        /// </summary>
        [Theory]
        [InlineData(new[] { 14, 0, 14, 1, 9, 2, 9, 3, 2, 0 }, new[] { 13, 0, 13, 1, 13, 2, 4, 3, 2, 1 }, -1)] // three kings beat aces up
        [InlineData(new[] { 10, 0, 11, 0, 12, 0, 13, 0, 14, 0 }, new[] { 9, 1, 9, 2, 9, 3, 9, 0, 14, 1 }, 1)]  // royal flush over four of a kind
        [InlineData(new[] { 14, 0, 2, 1, 3, 2, 4, 3, 5, 0 }, new[] { 6, 0, 2, 1, 3, 2, 4, 3, 5, 1 }, -1)]   // wheel loses to six-high straight
        [InlineData(new[] { 14, 0, 14, 1, 13, 2, 7, 3, 4, 0 }, new[] { 14, 2, 14, 3, 13, 0, 7, 1, 4, 2 }, 0)]   // same pair and kickers: a tie
        [InlineData(new[] { 14, 0, 14, 1, 13, 2, 7, 3, 4, 0 }, new[] { 14, 2, 14, 3, 13, 0, 7, 1, 3, 2 }, 1)]   // last kicker decides
        public void HandRankingOrdersHandsAndTies(int[] a, int[] b, int expected)
        {
            // Index 2i of the flat array is a card's value and 2i+1 its suit, so ten numbers make
            // five cards.
            Func<int[], PokerHandInfo> eval = v => PokerHandInfo.Evaluate(Enumerable.Range(0, v.Length / 2).Select(i => Card(v[2 * i], v[2 * i + 1])).ToList());
            Assert.Equal(expected, Math.Sign(eval(a).CompareTo(eval(b))));
            // The reverse comparison must give the opposite sign, so a tie is 0 both ways.
            Assert.Equal(-expected, Math.Sign(eval(b).CompareTo(eval(a))));
        }

        /// <summary>A bare table: the room of the Poker scene with three given players and no views.</summary>
        private static PokerGameData StartBareTable(long shortStack, int blindsInterval)
        {
            // Reset and a new data path start the table without state left by earlier tests.
            EngineLoop.Reset();
            Application.persistentDataPath = Boot.NewDataPath();
            var controller = new GameObject("PokerController").AddComponent<PokerController>();
            var players = new List<PokerPlayerInfo>
            {
                new PokerPlayerInfo { PlayerId = 1, Name = "Short", IsHuman = true, Stack = shortStack },
                new PokerPlayerInfo { PlayerId = 2, Name = "Big", Stack = 1000 },
                new PokerPlayerInfo { PlayerId = 3, Name = "Other", Stack = 1000 },
            };
            // Blinds start at 10 and 20 and rise every blindsInterval hands; with an interval of 0
            // no rise is expected within the test.
            var data = new PokerGameData
            {
                playerAmount = 3, tableSize = 3, buyinChips = 1000, smallBlindAmount = 10, bigBlindAmount = 20,
                increaseSmallBlindAmount = 10, increaseBlindsInterval = blindsInterval, decisionTimer = 3, pokerType = PokerType.TEXAS_HOLDEM,
            };
            // The table starts with no scene and no views; the handlers subscribed by the caller
            // do the dealing and deciding.
            controller.StartPoker(data, players);
            return data;
        }

        [Fact]
        public void ShortAllInWinsOnlyTheMainPotAndTheSidePotGoesToTheNextBestHand()
        {
            Dictionary<int, long> stacksAfterShowdown = null;
            Action<PokerPlayerInfo, List<CardInfo>, int> deal = (p, cards, n) =>
            {
                cards.Clear();
                // Each player's dealt cards are replaced: aces for Short (1), kings for Big (2),
                // queens for Other (3).
                cards.AddRange(p.PlayerId == 1 ? new[] { Card(14, CardType.CLUBS), Card(14, CardType.DIAMONDS) } : p.PlayerId == 2 ? new[] { Card(13, CardType.CLUBS), Card(13, CardType.DIAMONDS) } : new[] { Card(12, CardType.CLUBS), Card(12, CardType.DIAMONDS) });
            };
            Action<PokerPlayerInfo, float, PokerGameData, bool> ask = (p, t, d, s) =>
            {
                // Before the flop the deck becomes five fixed cards, 2, 7, 9, 3, 5 in mixed suits,
                // with no straight or flush, so the pairs rank as dealt: aces over kings over
                // queens.
                if (d.TableCards.Count == 0) d.CardData.Deck = new List<CardInfo> { Card(2, CardType.HEARTS), Card(7, CardType.SPADES), Card(9, CardType.HEARTS), Card(3, CardType.SPADES), Card(5, CardType.DIAMONDS) };
                // The short stack goes all-in; after the flop the big stack bets 100 into the side pot and the third calls.
                PokerAction action = p.PlayerId == 1 ? PokerAction.ALLIN : p.PlayerId == 2 && d.TableCards.Count == 3 && d.CurrentRoundHighestBet == 0 ? PokerAction.BET : PokerAction.CALL;
                PokerEventHandler.PokerDecision(p.PlayerId, action, 100L);
            };
            // On PokerRoomDivideChipsEvent every stack is copied, and the wait ends on that copy.
            Action<List<PokerPotInfo>> divide = pots => stacksAfterShowdown = PokerController.Instance.GetPlayers().ToDictionary(p => p.PlayerId, p => p.Stack);
            PokerEventHandler.PokerRoomDealPlayerCards += deal;
            PokerEventHandler.PokerRoomWaitingForDecisionEvent += ask;
            PokerEventHandler.PokerRoomDivideChipsEvent += divide;
            try
            {
                StartBareTable(100, 0);
                Assert.True(EngineLoop.RunUntil(() => stacksAfterShowdown != null, 600), "no showdown");
            }
            finally
            {
                PokerEventHandler.PokerRoomDealPlayerCards -= deal;
                PokerEventHandler.PokerRoomWaitingForDecisionEvent -= ask;
                PokerEventHandler.PokerRoomDivideChipsEvent -= divide;
            }

            // Short's 100 all-in, called by both, makes a main pot of 3 × 100 = 300 for the aces;
            // Big's 100 bet called by Other makes a side pot of 200 for the kings, so Big ends at
            // 1000 − 200 + 200 = 1000, Other at 800, and the total stays 2100.
            Assert.Equal(300, stacksAfterShowdown[1]);
            Assert.Equal(2100, stacksAfterShowdown.Values.Sum());
            Assert.Equal(1000, stacksAfterShowdown[2]);
            Assert.Equal(800, stacksAfterShowdown[3]);
        }

        [Fact]
        public void BlindsRiseAfterEachIntervalOfHands()
        {
            var blindsByHand = new List<long>();
            // Each hand's blinds are packed as small × 1000 + big, so 10 and 20 give 10020.
            Action<PokerGameData> newRound = d => blindsByHand.Add(d.smallBlindAmount * 1000 + d.bigBlindAmount);
            // Every player folds whenever asked, so each hand ends quickly and the next begins.
            Action<PokerPlayerInfo, float, PokerGameData, bool> ask = (p, t, d, s) => PokerEventHandler.PokerDecision(p.PlayerId, PokerAction.FOLD, 0L);
            PokerEventHandler.PokerRoomNewRoundEvent += newRound;
            PokerEventHandler.PokerRoomWaitingForDecisionEvent += ask;
            try
            {
                StartBareTable(1000, 3);
                Assert.True(EngineLoop.RunUntil(() => blindsByHand.Count >= 7, 2000), "hands: " + blindsByHand.Count);
            }
            finally
            {
                PokerEventHandler.PokerRoomNewRoundEvent -= newRound;
                PokerEventHandler.PokerRoomWaitingForDecisionEvent -= ask;
            }
            // With an interval of 3, hands 1 to 3 play 10/20, hands 4 to 6 play 20/40 and the
            // seventh 30/60: the small blind rises by 10 and the big stays twice the small.
            Assert.Equal(new long[] { 10020, 10020, 10020, 20040, 20040, 20040, 30060 }, blindsByHand.Take(7));
        }

        [Fact]
        public void ChanceCalculatorRanksTheStrongerHandAboveTheWeakerOnTheSameBoard()
        {
            // Seeding UnityEngine.Random with 7 fixes its sequence for the two calls that follow.
            UnityEngine.Random.InitState(7);
            var board = new List<CardInfo> { Card(14, CardType.HEARTS), Card(9, CardType.SPADES), Card(4, CardType.CLUBS) };
            var excluded = new List<CardInfo>();
            // Pocket aces on an ace-high flop make three aces, while 7 and 2 make nothing; the
            // first result's ownRanking must be higher for the aces.
            double strong = ChanceCalculator.Instance.getInfo(0, 4, "FLOP", new List<CardInfo> { Card(14, CardType.CLUBS), Card(14, CardType.DIAMONDS) }, board, excluded)[0].ownRanking;
            double weak = ChanceCalculator.Instance.getInfo(0, 4, "FLOP", new List<CardInfo> { Card(7, CardType.CLUBS), Card(2, CardType.DIAMONDS) }, board, excluded)[0].ownRanking;
            Assert.True(strong > weak, strong + " <= " + weak);
        }
    }
}

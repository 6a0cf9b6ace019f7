/*
 * Acts as a global, static event hub. Each public static delegate field is a subscription point,
 * and most have a matching static method that raises it by checking the field for null and
 * invoking it with its arguments. Code that detects a game, economy, social or UI occurrence calls
 * the raising method, and listeners attach to the field with += and detach with -=. The class is
 * never instantiated and all state is static, so subscriptions last until removed and an object
 * that subscribes has to unsubscribe before it goes away. The fields are public, so any caller can
 * also assign or invoke them directly.
 */
using System.Collections.Generic;
using UnityEngine;

    /// <summary>
    /// Declared outside any namespace, so it is reachable from every namespace without a using
    /// directive. This is also why the chest type below is written with its full namespace path.
    /// </summary>
    public class GameEvents 
    {
        /// <summary>
        /// Receives the chip balance before and after a change, so a listener can take the
        /// difference: before 1000 and current 1500 give +500. A long keeps balances beyond the int
        /// limit of about 2.1 billion.
        /// </summary>
        public static System.Action<long, long> OnUserChipsChanged = null;
        public static System.Action<int, int> OnUserTicketsChanged = null;
        /// <summary>
        /// Same before-and-current pairing as chips, with fractional values.
        /// </summary>
        public static System.Action<float, float> OnUserReputationChanged = null;
        public static System.Action<Sprite> OnUserAvatarChanged = null;
        public static System.Action<int> OnUserLevelUp = null;
        /// <summary>
        /// Raised by TournamentStarted, whose name differs from the field. OnTournamentEnd has no
        /// initializer, but a static field defaults to null, so it starts out the same as the
        /// others.
        /// </summary>
        public static System.Action<MatchInfo> OnTournamentStart = null;
        public static System.Action<MatchInfo, int> OnTournamentEnd;
        public static System.Action<MatchInfo, int> OnTournamentCompleted = null;
        public static System.Action<MatchInfo, int> OnTournamentLost = null;
        /// <summary>
        /// Carries two counts after the match info: matches finished, then finishing place, in the
        /// order TournamentFinished forwards them.
        /// </summary>
        public static System.Action<MatchInfo, int, int> OnTournamentFinished = null;
        public static System.Action<bool> OnInternetConnection = null;
        public static System.Action OnGameDeactivated = null;
        public static System.Action<int> OnGameActivated = null;
        public static System.Action OnClusterAnimationCompleted = null;
        public static System.Action<StatusSymbolInfo> OnStatusSymbolBought = null;
        public static System.Action<HandValue> OnUserHandWon = null;
        public static System.Action<HandValue> OnUserHandDefeated = null;
        public static System.Action OnUserWonRound = null;
        public static System.Action<bool> OnUserHandPlayed = null;
        public static System.Action OnUserAllin = null;
        public static System.Action OnUserBustedPlayer = null;
        public static System.Action<long> OnUserPotWon = null;
        public static System.Action<int> OnUserChipsWon = null;
        public static System.Action<int> OnUserTicketsWon = null;
        public static System.Action<int> OnUserReputationWon = null;
        public static System.Action<int> OnBustedPlayer = null;
        public static System.Action OnPlayerIsOnFire = null;
        public static System.Action OnPlayerIsBigStackBully = null;
        public static System.Action OnSaveDataFound = null;
        /// <summary>
        /// Typed with the nested SinkDelegate and SourceDelegate declared at the end of the class
        /// instead of System.Action, so the three arguments carry names: kind, currency and amount.
        /// </summary>
        public static SinkDelegate OnSink = null;
        public static SourceDelegate OnSource = null;
        public static System.Action OnLikeUs = null;
        public static System.Action OnRateUs = null;
        public static System.Action OnShare = null;
        public static System.Action<long> OnFreeChipsEarned = null;
        public static System.Action OnBust3 = null;
        public static System.Action OnBluff4 = null;
        public static System.Action<List<CardInfo>> OnDealUserCards = null;
        public static System.Action<List<CardInfo>, HandValue, List<CardInfo>> OnWinHand = null;
        public static System.Action<string> OnMenuShown = null;
        public static System.Action<string> OnShopShown = null;
        public static System.Action<string, string> IAPBought = null;
        public static System.Action OnEscapeClicked = null;
        public static System.Action<SettingsData> OnSettingsUpdated = null;
        public static System.Action<ObjectiveData> OnObjectiveStarted = null;
        public static System.Action<ObjectiveData> OnObjectiveCompleted = null;
        public static System.Action<ObjectiveData> OnObjectiveFailed = null;
        public static System.Action OnOutOfObjectives = null;
        public static System.Action<InventoryItem> OnItemAdded = null;
        public static System.Action<InventoryItem> OnItemRemoved = null;
        public static System.Action<IxdeTo.PokerWorld.Chests.Chest, string> OnChestOpened = null;
        public static System.Action<List<int>> OnBlackjackEndRound = null;
        public static System.Action<string> OnGameActionDone = null;
        public static System.Action<string> OnButtonClicked = null;
        public static System.Action<bool> OnHamburgerMenuActiveStateChanged = null;
        public static System.Action<string> OnLogError = null;
        public static System.Action<SponsorDeal> OnSponsorActivated = null;
        public static System.Action<SponsorDeal> OnSponsorSlotsFull = null;
        public static System.Action<SponsorDeal> OnSponsorReward = null;
        /// <summary>
        /// Private and empty, so the class cannot be instantiated from outside; without it the
        /// compiler would add a public parameterless constructor. Everything is reached through the
        /// type name.
        /// </summary>
        private GameEvents()
        {

        }

        /// <summary>
        /// Invoking a delegate field with no subscribers, which is null, would throw
        /// NullReferenceException, so this guard turns an event nobody listens to into a no-op.
        /// Every raising method below uses the same check-then-invoke pattern and forwards its
        /// arguments unchanged.
        /// </summary>
        public static void UserChipsChanged(long before, long current)
        {
            if (OnUserChipsChanged != null)
            {
                OnUserChipsChanged(before, current);
            }
        }

        public static void UserTicketsChanged(int before,int current)
        {
            if(OnUserTicketsChanged != null)
            {
                OnUserTicketsChanged(before, current);
            }
        }

        public static void UserReputationChanged(float before, float current)
        {
            if(OnUserReputationChanged != null)
            {
                OnUserReputationChanged(before, current);
            }
        }

        /// <summary>
        /// Sprite is a reference type, so every listener receives the same sprite object the caller
        /// passed.
        /// </summary>
        public static void UserAvatarChanged(Sprite avatar)
        {
            if(OnUserAvatarChanged != null)
            {
                OnUserAvatarChanged(avatar);
            }
        }

        /// <summary>
        /// Forwards whatever level it is given; nothing here checks that the level is higher than
        /// before.
        /// </summary>
        public static void UserLevelUp(int level)
        {
            if(OnUserLevelUp != null)
            {
                OnUserLevelUp(level);
            }
        }

        public static void TournamentStarted(MatchInfo matchInfo)
        {
            if(OnTournamentStart != null)
            {
                OnTournamentStart(matchInfo);
            }
        }

        /// <summary>
        /// TournamentCompleted, TournamentLost and TournamentFinished raise three separate events,
        /// so a caller that wants several of them notified has to call each method.
        /// </summary>
        public static void TournamentCompleted(MatchInfo matchInfo, int amountMatchesCompleted)
        {
            if(OnTournamentCompleted != null)
            {
                OnTournamentCompleted(matchInfo, amountMatchesCompleted);
            }
        }

        public static void TournamentLost(MatchInfo matchInfo, int placeNumber)
        {
            if(OnTournamentLost != null)
            {
                OnTournamentLost(matchInfo, placeNumber);
            }
        }

        public static void TournamentFinished(MatchInfo matchInfo, int amountMatchesFinished, int placeFinished)
        {
            if(OnTournamentFinished != null)
            {
                OnTournamentFinished(matchInfo, amountMatchesFinished, placeFinished);
            }
        }

        public static void StatusSymbolBought(StatusSymbolInfo statusSymbol)
        {
            if(OnStatusSymbolBought != null)
            {
                OnStatusSymbolBought(statusSymbol);
            }
        }

        public static void UserWonRound()
        {
            if(OnUserWonRound != null)
            {
                OnUserWonRound();
            }
        }

        public static void UserHandWon(HandValue handValue)
        {
            if(OnUserHandWon != null)
            {
                OnUserHandWon(handValue);
            }
        }

        public static void UserHandDefeated(HandValue handValue)
        {
            if(OnUserHandDefeated != null)
            {
                OnUserHandDefeated(handValue);
            }
        }

        /// <summary>
        /// The single flag, named userFolded, is passed through as given.
        /// </summary>
        public static void UserHandPlayed(bool userFolded)
        {
            if(OnUserHandPlayed != null)
            {
                OnUserHandPlayed(userFolded);
            }
        }

        public static void UserAllin()
        {
            if(OnUserAllin != null)
            {
                OnUserAllin();
            }
        }

        public static void UserBustedPlayer()
        {
            if(OnUserBustedPlayer != null)
            {
                OnUserBustedPlayer();
            }
        }

        /// <summary>
        /// Chips won here is an int, while UserPotWon below and FreeChipsEarned take long amounts,
        /// so the raising side has to fit the amount into the matching type.
        /// </summary>
        public static void UserChipsWon(int amount)
        {
            if(OnUserChipsWon != null)
            {
                OnUserChipsWon(amount);
            }
        }

        public static void UserPotWon(long potAmount)
        {
            if(OnUserPotWon != null)
            {
                OnUserPotWon(potAmount);
            }
        }

        public static void UserTicketsWon(int amount)
        {
            if(OnUserTicketsWon != null)
            {
                OnUserTicketsWon(amount);
            }
        }

        public static void UserReputationWon(int amount)
        {
            if(OnUserReputationWon != null)
            {
                OnUserReputationWon(amount);
            }
        }

        public static void BustedPlayer(int amount)
        {
            if(OnBustedPlayer != null)
            {
                OnBustedPlayer(amount);
            }
        }

        public static void PlayerIsOnFire()
        {
            if(OnPlayerIsOnFire != null)
            {
                OnPlayerIsOnFire();
            }
        }

        public static void PlayerIsBigStackBully()
        {
            if(OnPlayerIsBigStackBully != null)
            {
                OnPlayerIsBigStackBully();
            }
        }

        public static void SaveDataFound()
        {
            if(OnSaveDataFound != null)
            {
                OnSaveDataFound();
            }
        }

        /// <summary>
        /// The inactivity duration is forwarded as given; this class neither measures nor converts
        /// it.
        /// </summary>
        public static void GameActivated(int durationInactive)
        {
            if(OnGameActivated != null)
            {
                OnGameActivated(durationInactive);
            }
        }

        public static void GameDeactivated()
        {
            if(OnGameDeactivated != null)
            {
                OnGameDeactivated();
            }
        }

        /// <summary>
        /// Sink and Source mirror each other: same currency and amount arguments, differing only in
        /// SinkType versus SourceType as the first argument.
        /// </summary>
        public static void Sink(SinkType sinkType, ShopProductCurrencyType gameCurrency, int amount)
        {
            if(OnSink != null)
            {
                OnSink(sinkType, gameCurrency, amount);
            }
        }

        public static void Source(SourceType sourceType, ShopProductCurrencyType gameCurrency, int amount)
        {
            if(OnSource != null)
            {
                OnSource(sourceType, gameCurrency, amount);
            }
        }

        public static void LikedUs()
        {
            if(OnLikeUs != null)
            {
                OnLikeUs();
            }
        }

        public static void RatedUs()
        {
            if(OnRateUs != null)
            {
                OnRateUs();
            }
        }

        public static void Shared()
        {
            if(OnShare != null)
            {
                OnShare();
            }
        }

        public static void FreeChipsEarned(long chips)
        {
            if (OnFreeChipsEarned != null)
            {
                OnFreeChipsEarned(chips);
            }
        }

        public static void Bust3()
        {
            if(OnBust3 != null)
            {
                OnBust3();
            }
        }

        public static void Bluff4()
        {
            if(OnBluff4 != null)
            {
                OnBluff4();
            }
        }

        /// <summary>
        /// The list is passed by reference, so a listener that changes it changes the caller's list
        /// and what later listeners in the invocation list see.
        /// </summary>
        public static void DealUserCards(List<CardInfo> cards)
        {
            if(OnDealUserCards != null)
            {
                OnDealUserCards(cards);
            }
        }

        /// <summary>
        /// Forwards the two card lists and the hand value in the same order as the parameters.
        /// </summary>
        public static void WinHand(List<CardInfo> cards, HandValue handValue, List<CardInfo> handCards)
        {
            if(OnWinHand != null)
            {
                OnWinHand(cards, handValue, handCards);
            }
        }

        public static void ShownMenu(string menu)
        {
            if(OnMenuShown != null)
            {
                OnMenuShown(menu);
            }
        }

        public static void ShownShop(string from)
        {
            if(OnShopShown != null)
            {
                OnShopShown(from);
            }
        }

        public static void EscapeClicked()
        {
            if(OnEscapeClicked != null)
            {
                OnEscapeClicked();
            }
        }

        public static void SettingsUpdated(SettingsData data)
        {
            if(OnSettingsUpdated != null)
            {
                OnSettingsUpdated(data);
            }
        }

        public static void ObjectiveStarted(ObjectiveData data)
        {
            if(OnObjectiveStarted != null)
            {
                OnObjectiveStarted(data);
            }
        }

        public static void ObjectiveCompleted(ObjectiveData data)
        {
            if(OnObjectiveCompleted != null)
            {
                OnObjectiveCompleted(data);
            }
        }

        public static void ObjectiveFailed(ObjectiveData data)
        {
            if(OnObjectiveFailed != null)
            {
                OnObjectiveFailed(data);
            }
        }

        public static void OutOfObjectives()
        {
            if(OnOutOfObjectives != null)
            {
                OnOutOfObjectives();
            }
        }

        /// <summary>
        /// Takes a list of int results; as with the card events, listeners get the caller's list
        /// itself.
        /// </summary>
        public static void BlackjackEndRound(List<int> results)
        {
            if(OnBlackjackEndRound != null)
            {
                OnBlackjackEndRound(results);
            }
        }

        /// <summary>
        /// If a listener throws, the exception propagates out of this call to the code that raised
        /// the event, and listeners later in the invocation list do not run.
        /// </summary>
        public static void GameActionDone(string actionName)
        {
            if (OnGameActionDone != null)
            {
                OnGameActionDone(actionName);
            }
        }

        /// <summary>
        /// Subscribers run one after another in the order they were added, synchronously on the
        /// thread that calls this method.
        /// </summary>
        public static void ButtonClicked(string buttonName)
        {
            if(OnButtonClicked != null)
            {
                OnButtonClicked(buttonName);
            }
        }

        public static void HamburgerMenuActiveStateChanged(bool active)
        {
            if (OnHamburgerMenuActiveStateChanged != null)
            {
                OnHamburgerMenuActiveStateChanged(active);
            }
        }

        /// <summary>
        /// Only forwards the message to subscribers; with none attached, the error text goes
        /// nowhere.
        /// </summary>
        public static void LogError(string error)
        {
            if(OnLogError != null)
            {
                OnLogError(error);
            }
        }

        /// <summary>
        /// The three sponsor events all carry a SponsorDeal and differ only in which field they
        /// invoke.
        /// </summary>
        public static void SponsorActivated(SponsorDeal sponsorDeal)
        {
            if(OnSponsorActivated != null)
            {
                OnSponsorActivated(sponsorDeal);
            }
        }

        public static void SponsorSlotsFull(SponsorDeal sponsorDeal)
        {
            if(OnSponsorSlotsFull != null)
            {
                OnSponsorSlotsFull(sponsorDeal);
            }
        }

        public static void SponsorReward(SponsorDeal sponsorDeal)
        {
            if(OnSponsorReward != null)
            {
                OnSponsorReward(sponsorDeal);
            }
        }
        /// <summary>
        /// Nested in GameEvents, so code outside the class names them GameEvents.SinkDelegate and
        /// GameEvents.SourceDelegate. A handler added to OnSink or OnSource has to match this
        /// three-parameter signature exactly.
        /// </summary>
        public delegate void SinkDelegate(SinkType sinkType, ShopProductCurrencyType gameCurrency, int amount);
        public delegate void SourceDelegate(SourceType sourceType, ShopProductCurrencyType gameCurrency, int amount);
    }

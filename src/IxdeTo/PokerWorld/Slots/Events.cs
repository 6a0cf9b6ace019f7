using System;
using System.Collections.Generic;
using IxdeTo.PokerWorld.Slots.Responses;

namespace IxdeTo.PokerWorld.Slots
{
    /// <summary>
    /// Static event hub of the slot machine. The Engine raises what happens (state, spin, winnings,
    /// bet); the views and buttons raise what the user did. Every field is a public delegate, so
    /// producers may invoke it directly with ?.Invoke.
    /// </summary>
    public class Events
    {
        // Engine to views
        public static Action<InitResponseModel> OnEngineStart;
        public static Action OnEngineStop;
        public static Action<State> OnStateChanged;
        public static Action<SpinResponseModel> OnSpin;
        public static Action<List<LinePayoutInfo>> OnShowWinnings;
        /// <summary>
        /// The bet shown, and whether it is the lowest and the highest the table allows; a bet of 0
        /// is a free spin.
        /// </summary>
        public static Action<long, bool, bool> OnBetUpdated;
        public static Action<long> OnLatestWinAmountChanged;
        public static Action OnPlayerCantAffordSpin;
        public static Action OnUserBankrupt;
        public static Action OnUserNoLongerBankrupt;
        public static Action<bool> OnAutoSpinStateChanged;
        public static Action<int> OnAutoSpinAmountChanged;
        public static Action OnUserSkipWinningsAnimation;

        // Views to views
        public static Action<WinState, long> OnShowBigWin;
        public static Action OnShowBigWinCompleted;
        public static Action OnBounceView;
        public static Action<string> OnLinePayoutInfoChanged;
        public static Action OnReelsCompletedSpinning;
        public static Action OnWinningAnimationCompleted;
        public static Action OnShowPayTable;
        public static Action OnHidePayTable;

        // User to engine
        public static Action OnUserPressedSpin;
        public static Action OnUserIncreasedBet;
        public static Action OnUserDecreasedBet;
        public static Action OnUserMaxBet;
        public static Action OnForceStopAutoSpin;
        public static Action<int> OnAutoSpinDropdownItemPressed;

        /// <summary>
        /// A view holds the Engine while it animates a state; the Engine keeps the next state until
        /// Continue.
        /// </summary>
        public static Action OnHold;
        public static Action OnContinue;

        public static void Hold()
        {
            OnHold?.Invoke();
        }

        public static void Continue()
        {
            OnContinue?.Invoke();
        }

        public static void ShowPayTable()
        {
            OnShowPayTable?.Invoke();
        }

        public static void HidePayTable()
        {
            OnHidePayTable?.Invoke();
        }
    }
}

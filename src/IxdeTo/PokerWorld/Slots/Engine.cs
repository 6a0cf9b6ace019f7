using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using IxdeTo.PokerWorld.Slots.Calculations;
using IxdeTo.PokerWorld.Slots.Responses;

namespace IxdeTo.PokerWorld.Slots
{
    /// <summary>
    /// The slot machine's state machine. It talks to the views only through Events: each state is
    /// announced with OnStateChanged, and a view that animates a state holds the Engine (Hold) so
    /// the next state waits until it continues (Continue). Chips move here: a spin takes the bet,
    /// the win is paid when the reels have stopped.
    /// </summary>
    public class Engine : MonoBehaviour
    {
        /// <summary>
        /// Pause between auto-spins, so each result is seen before the next spin starts.
        /// </summary>
        private const float AUTO_SPIN_DELAY = 0.3f;

        private State m_State = State.NOT_INITIALIZED;
        private GameData m_GameData;
        private Calculator m_Calculator;
        private long[] m_BetOptions;
        private SpinResponseModel m_SpinData;

        private bool m_ListenersAdded;
        private bool m_SpinIsFree;
        private bool m_SpinIsAuto;
        private bool m_AutoSpinning;
        private int m_AutoSpinsLeft;

        /// <summary>
        /// Set by Events.Hold: the next ChangeState is kept in m_ContinueState and runs on
        /// Events.Continue. STOPPING is never held, so leaving always works.
        /// </summary>
        private bool m_Hold;
        private bool m_HasContinueState;
        private State m_ContinueState;

        public void StartSlots(GameData gameData)
        {
            m_GameData = gameData;
            ChangeState(State.STARTING);
        }

        public void StopSlots()
        {
            ChangeState(State.STOPPING);
        }

        public void ChangeState(State state)
        {
            // A stopped machine only starts again.
            if (m_State == State.STOPPING && state != State.STARTING)
            {
                return;
            }

            if (m_Hold && state != State.STOPPING)
            {
                m_ContinueState = state;
                m_HasContinueState = true;
                return;
            }

            m_State = state;
            Events.OnStateChanged?.Invoke(state);

            switch (state)
            {
                case State.STARTING:
                    HandleStarting();
                    break;
                case State.BETTING:
                    HandleBetting();
                    break;
                case State.SPINNING:
                    HandleSpinning();
                    break;
                case State.SHOW_WINNINGS:
                    HandleShowWinnings();
                    break;
                case State.BANKRUPTCY:
                    HandleBankruptcy();
                    break;
                case State.STOPPING:
                    HandleStopping();
                    break;
            }
        }

        #region States

        private void HandleStarting()
        {
            if (m_GameData == null)
            {
                m_GameData = new GameData();
            }
            AddListeners(true);
            m_Hold = false;
            m_HasContinueState = false;

            m_Calculator = new Calculator();
            InitResponseModel initData = m_Calculator.InitializeSpinForUser(PlayerManager.Instance.UserChips, HasFreeSpin ? 1 : 0);

            // The table's bets come from the tournament; the config's bets only when it has none.
            if (m_GameData.m_BettingAmounts != null && m_GameData.m_BettingAmounts.Count > 0)
            {
                m_BetOptions = new long[m_GameData.m_BettingAmounts.Count];
                for (int i = 0; i < m_BetOptions.Length; i++)
                {
                    m_BetOptions[i] = m_GameData.m_BettingAmounts[i];
                }
                initData.betOptions = m_BetOptions;
            }
            else
            {
                m_BetOptions = initData.betOptions;
            }
            m_GameData.m_CurrentBetIndex = Mathf.Clamp(m_GameData.m_CurrentBetIndex, 0, m_BetOptions.Length - 1);

            Events.OnEngineStart?.Invoke(initData);
            if (m_GameData.m_LatestWinAmount > 0)
            {
                Events.OnLatestWinAmountChanged?.Invoke(m_GameData.m_LatestWinAmount);
            }
            UpdateBet();

            ChangeState(IsBankrupt() ? State.BANKRUPTCY : State.BETTING);
        }

        private void HandleBetting()
        {
            UpdateBet();

            if (m_AutoSpinning)
            {
                if (m_AutoSpinsLeft > 0)
                {
                    StartCoroutine(NextAutoSpin());
                }
                else
                {
                    StopAutoSpin();
                }
            }
        }

        private IEnumerator NextAutoSpin()
        {
            yield return new WaitForSeconds(AUTO_SPIN_DELAY);

            if (m_State == State.BETTING && m_AutoSpinning)
            {
                TrySpin(true);
            }
        }

        /// <summary>
        /// A spin that the chips cannot pay for does not start; the player is told, and an
        /// auto-spin run ends.
        /// </summary>
        private void TrySpin(bool autoSpin)
        {
            bool freeSpin = HasFreeSpin;
            if (!freeSpin && CurrentBet > PlayerManager.Instance.UserChips)
            {
                StopAutoSpin();
                Events.OnPlayerCantAffordSpin?.Invoke();
                if (IsBankrupt())
                {
                    ChangeState(State.BANKRUPTCY);
                }
                return;
            }

            m_SpinIsFree = freeSpin;
            m_SpinIsAuto = autoSpin;
            ChangeState(State.SPINNING);
        }

        /// <summary>
        /// The bet leaves the chips before the result is asked for; a free spin costs nothing and
        /// stakes SlotsManager's free spin value instead.
        /// </summary>
        private void HandleSpinning()
        {
            long bet = CurrentBet;
            if (!m_SpinIsFree)
            {
                PlayerManager.Instance.UserChips -= bet;
            }

            if (m_SpinIsAuto)
            {
                m_AutoSpinsLeft--;
                Events.OnAutoSpinAmountChanged?.Invoke(m_AutoSpinsLeft);
            }

            m_SpinData = m_Calculator.DoSpinForUser(m_SpinIsFree, bet, m_SpinIsAuto);
            Events.OnSpin?.Invoke(m_SpinData);

            ChangeState(State.SHOW_WINNINGS);
        }

        /// <summary>
        /// Runs once the reels have stopped: pays the win, then shows the paying lines. A player who
        /// can no longer pay the smallest bet goes bankrupt instead of back to betting.
        /// </summary>
        private void HandleShowWinnings()
        {
            // A used free spin shows the bet again; the bet may change while the winnings show.
            UpdateBet();
            List<LinePayoutInfo> linePayouts = new List<LinePayoutInfo>();
            for (int i = 0; i < m_SpinData.winAmounts.Count; i++)
            {
                if (m_SpinData.winAmounts[i] > 0)
                {
                    linePayouts.Add(new LinePayoutInfo(i, m_SpinData.winLengths[i], m_SpinData.winAmounts[i]));
                }
            }

            if (m_SpinData.totalWinAmount > 0)
            {
                PlayerManager.Instance.UserChips += m_SpinData.totalWinAmount;
                m_GameData.m_LatestWinAmount = m_SpinData.totalWinAmount;
                Events.OnLatestWinAmountChanged?.Invoke(m_SpinData.totalWinAmount);
            }

            m_SpinData.userWentBankrupt = IsBankrupt();
            Events.OnShowWinnings?.Invoke(linePayouts);

            ChangeState(m_SpinData.userWentBankrupt ? State.BANKRUPTCY : State.BETTING);
        }

        private void HandleBankruptcy()
        {
            StopAutoSpin();
            Events.OnUserBankrupt?.Invoke();
        }

        private void HandleStopping()
        {
            StopAutoSpin();
            StopAllCoroutines();
            AddListeners(false);
            m_Hold = false;
            m_HasContinueState = false;
            Events.OnEngineStop?.Invoke();
        }

        #endregion

        #region Bet

        private bool HasFreeSpin
        {
            get { return Singleton<SlotsManager>.Instance.IsFreeSpinAvailable; }
        }

        private long CurrentBet
        {
            get { return m_BetOptions[m_GameData.m_CurrentBetIndex]; }
        }

        private bool IsBankrupt()
        {
            return !HasFreeSpin && PlayerManager.Instance.UserChips < m_BetOptions[0];
        }

        /// <summary>
        /// A pending free spin shows as a bet of 0 with both limits reached, so the bet buttons
        /// stay off until it is used.
        /// </summary>
        private void UpdateBet()
        {
            if (HasFreeSpin)
            {
                Events.OnBetUpdated?.Invoke(0, true, true);
                return;
            }

            int index = m_GameData.m_CurrentBetIndex;
            Events.OnBetUpdated?.Invoke(m_BetOptions[index], index == 0, index == m_BetOptions.Length - 1);
        }

        /// <summary>
        /// The bet changes only while the machine waits for the player, never during auto-spin or
        /// before a free spin, and always stays within the table's bets.
        /// </summary>
        private void ChangeBet(int index)
        {
            if ((m_State != State.BETTING && m_State != State.SHOW_WINNINGS) || m_AutoSpinning || HasFreeSpin)
            {
                return;
            }

            m_GameData.m_CurrentBetIndex = Mathf.Clamp(index, 0, m_BetOptions.Length - 1);
            UpdateBet();
        }

        #endregion

        #region Auto spin

        private void StopAutoSpin()
        {
            if (!m_AutoSpinning)
            {
                return;
            }

            m_AutoSpinning = false;
            m_AutoSpinsLeft = 0;
            Events.OnAutoSpinStateChanged?.Invoke(false);
            Events.OnAutoSpinAmountChanged?.Invoke(0);

            // The bar kept its buttons locked for the run; the bet update unlocks them.
            if (m_State == State.BETTING)
            {
                UpdateBet();
            }
        }

        #endregion

        #region Listeners

        private void AddListeners(bool add)
        {
            if (add == m_ListenersAdded)
            {
                return;
            }
            m_ListenersAdded = add;

            if (add)
            {
                Events.OnUserPressedSpin += OnUserPressedSpin;
                Events.OnUserIncreasedBet += OnUserIncreasedBet;
                Events.OnUserDecreasedBet += OnUserDecreasedBet;
                Events.OnUserMaxBet += OnUserMaxBet;
                Events.OnForceStopAutoSpin += StopAutoSpin;
                Events.OnAutoSpinDropdownItemPressed += OnAutoSpinDropdownItemPressed;
                Events.OnHold += OnHold;
                Events.OnContinue += OnContinue;
                GameEvents.OnUserChipsChanged += OnUserChipsChanged;
            }
            else
            {
                Events.OnUserPressedSpin -= OnUserPressedSpin;
                Events.OnUserIncreasedBet -= OnUserIncreasedBet;
                Events.OnUserDecreasedBet -= OnUserDecreasedBet;
                Events.OnUserMaxBet -= OnUserMaxBet;
                Events.OnForceStopAutoSpin -= StopAutoSpin;
                Events.OnAutoSpinDropdownItemPressed -= OnAutoSpinDropdownItemPressed;
                Events.OnHold -= OnHold;
                Events.OnContinue -= OnContinue;
                GameEvents.OnUserChipsChanged -= OnUserChipsChanged;
            }
        }

        private void OnDestroy()
        {
            AddListeners(false);
        }

        /// <summary>
        /// A press while the winnings show skips them and spins at once; a bankrupt player is only
        /// told that the spin is not affordable.
        /// </summary>
        private void OnUserPressedSpin()
        {
            switch (m_State)
            {
                case State.BETTING:
                    TrySpin(false);
                    break;
                case State.SHOW_WINNINGS:
                    if (m_Hold)
                    {
                        Events.OnUserSkipWinningsAnimation?.Invoke();
                    }
                    if (m_State == State.BETTING)
                    {
                        TrySpin(false);
                    }
                    break;
                case State.BANKRUPTCY:
                    Events.OnPlayerCantAffordSpin?.Invoke();
                    break;
            }
        }

        private void OnUserIncreasedBet()
        {
            ChangeBet(m_GameData.m_CurrentBetIndex + 1);
        }

        private void OnUserDecreasedBet()
        {
            ChangeBet(m_GameData.m_CurrentBetIndex - 1);
        }

        private void OnUserMaxBet()
        {
            ChangeBet(m_BetOptions.Length - 1);
        }

        /// <summary>
        /// A choice while the winnings show skips them first, as a spin press does.
        /// </summary>
        private void OnAutoSpinDropdownItemPressed(int spins)
        {
            if (spins > 0 && m_State == State.SHOW_WINNINGS && m_Hold)
            {
                Events.OnUserSkipWinningsAnimation?.Invoke();
            }
            if (spins <= 0 || m_State != State.BETTING)
            {
                return;
            }

            m_AutoSpinning = true;
            m_AutoSpinsLeft = spins;
            Events.OnAutoSpinStateChanged?.Invoke(true);
            Events.OnAutoSpinAmountChanged?.Invoke(spins);

            TrySpin(true);
        }

        private void OnHold()
        {
            m_Hold = true;
        }

        private void OnContinue()
        {
            m_Hold = false;
            if (m_HasContinueState)
            {
                m_HasContinueState = false;
                ChangeState(m_ContinueState);
            }
        }

        /// <summary>
        /// Chips bought or won elsewhere while bankrupt bring the player back to betting.
        /// </summary>
        private void OnUserChipsChanged(long oldChips, long newChips)
        {
            if (m_State == State.BANKRUPTCY && !IsBankrupt())
            {
                Events.OnUserNoLongerBankrupt?.Invoke();
                ChangeState(State.BETTING);
            }
        }

        #endregion
    }
}

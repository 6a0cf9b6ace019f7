/*
 * Drives the slot machine's bottom bar from global events. Engine start slides the bar in. State
 * changes set which bet and spin buttons work and what the scrolling and payout texts say, and bet
 * updates refresh the bet amount text. The latest state, bet amount and min/max flags are cached
 * so a language change can replay UpdateState and UpdateBet and fetch each localized string again.
 * Auto-spin status and the free-spin flag feed both paths: they keep bet buttons locked during
 * auto-spin and pick the spin button's type. Button presses only play a sound and raise events,
 * and the resulting bet and state changes come back through the subscribed handlers.
 */
using System.Collections;
using DG.Tweening;
using IxdeTo.PokerWorld.Slots.Buttons;
using IxdeTo.PokerWorld.Slots.Responses;
using UnityEngine;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Slots
{
    public class BottomBarView : MonoBehaviour
    {
        [Header("Texts")]
        [SerializeField] private Text m_totalBetValue;
        [SerializeField] private Text m_linePayoutText;
        [SerializeField] private ScrollingText m_ScrollingText;

        [Header("Buttons")]
        [SerializeField] private Button m_betButtonDecrease;
        [SerializeField] private Button m_betButtonIncrease;
        [SerializeField] private Button m_betButtonMax;
        [SerializeField] private Buttons.SpinButton m_spinButton;
        [SerializeField] private AutoSpin.AutoSpinDropdown m_AutoSpinDropdown;

        /// <summary>
        /// Set from the init response and cleared on SPINNING; it picks both the spin button type
        /// and the BETTING banner text.
        /// </summary>
        private bool m_HasFreeSpin;
        /// <summary>
        /// These three hold the last values passed to UpdateBet, so LanguageChanged can redraw the
        /// bet text and buttons.
        /// </summary>
        private long m_CurrentBetAmount;
        private bool m_IsMinBet;
        private bool m_IsMaxBet;

        private CanvasGroup m_CanvasGroup;

        /// <summary>
        /// Latest state from OnStateChanged. UpdateBet shows bet text only when this is not
        /// NOT_INITIALIZED, and ActivateButtons reads it to decide the spin highlight.
        /// </summary>
        private State m_EngineState;
        private bool m_AutoSpinning;
        public Vector2 defaultPosition { get; private set; }

        private void Awake()
        {
            // Runs before any state event, while m_EngineState still holds its default value; all
            // four buttons stay disabled until a state or bet event enables them.
            UpdateBet(0, true, true);
            ActivateButtons(false, false, false, false);
            m_AutoSpinDropdown.Initialize(Singleton<SlotsManager>.Instance.GetAutoSpinValues);
            defaultPosition = transform.localPosition;
            m_CanvasGroup = GetComponent<CanvasGroup>();
            // Listeners are added last, so no handler can run before the canvas group and default
            // position are stored.
            HandleListeners(true);
        }

        private void OnDestroy()
        {
            HandleListeners(false);
        }

        private void HandleListeners(bool add)
        {
            if (add)
            {
                Events.OnEngineStart += AnimateIn;
                Events.OnStateChanged += UpdateState;
                Events.OnBetUpdated += UpdateBet;
                Events.OnLinePayoutInfoChanged += UpdateLinePayoutInfo;
                Events.OnAutoSpinStateChanged += UpdateAutoSpinState;
                LanguageManager.OnLanguageChanged += LanguageChanged;
            }
            else
            {
                Events.OnEngineStart -= AnimateIn;
                Events.OnStateChanged -= UpdateState;
                Events.OnBetUpdated -= UpdateBet;
                Events.OnLinePayoutInfoChanged -= UpdateLinePayoutInfo;
                Events.OnAutoSpinStateChanged -= UpdateAutoSpinState;
                LanguageManager.OnLanguageChanged -= LanguageChanged;
            }
        }

        private void UpdateAutoSpinState(bool state)
        {
            m_AutoSpinning = state;
        }

        private void LanguageChanged()
        {
            UpdateState(m_EngineState);
            UpdateBet(m_CurrentBetAmount, m_IsMinBet, m_IsMaxBet);
        }

        private void AnimateIn(InitResponseModel obj)
        {
            // Converted to bool so UpdateButton can show the free-spin type before the bar
            // animates in.
            m_HasFreeSpin = System.Convert.ToBoolean(obj.freeSpinsAvailable);
            UpdateButton();
            StartCoroutine(Animate());
        }

        /// <summary>
        /// The bar starts invisible 100 units below its resting spot and waits half a second. It
        /// then fades in over 0.2 s while sliding up over 0.33 s.
        /// </summary>
        private IEnumerator Animate()
        {
            m_CanvasGroup.alpha = 0;
            transform.localPosition = new Vector2(defaultPosition.x, defaultPosition.y - 100f);
            yield return new WaitForSeconds(0.5f);
            m_CanvasGroup.DOFade(1, 0.2f);
            transform.DOLocalMoveY(defaultPosition.y, 0.33f).SetEase(Ease.OutExpo);
        }

        private void UpdateState(State state)
        {
            m_EngineState = state;
            // Every state change first clears the payout line; only SPINNING writes new text into
            // it here.
            UpdateLinePayoutInfo(string.Empty);

            switch (state)
            {
                case State.STARTING:
                    ActivateButtons(false, false, false, true);
                    break;
                case State.SPINNING:
                    ActivateButtons(false, false, false, true);
                    m_ScrollingText.Stop();
                    UpdateLinePayoutInfo(LanguageManager.GetText("SPINNING").ToUpper());
                    // A spin uses up the free spin, so the spin button falls back to its default
                    // type.
                    m_HasFreeSpin = false;
                    UpdateButton();
                    break;
                // Bet buttons are not re-enabled here; UpdateBet enables them when a bet event
                // arrives.
                case State.BETTING:
                    if(m_HasFreeSpin)
                        m_ScrollingText.Initialize(LanguageManager.GetText("SPIN_FOR_FREE").ToUpper(), "***");
                    else
                        m_ScrollingText.Initialize(LanguageManager.GetText("ENTER_YOUR_BETS").ToUpper(), "***");
                    break;
                case State.BANKRUPTCY:
                    m_ScrollingText.Initialize(LanguageManager.GetText("BANKRUPT").ToUpper(), "***");
                    break;
                case State.SHOW_WINNINGS:
                    // During auto-spin, the bet buttons stay locked through the win display;
                    // otherwise the buttons keep whatever was set before.
                    if (m_AutoSpinning)
                    {
                        ActivateButtons(false, false, false, true);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Enable and disable buttons at the bottom bar.
        /// </summary>
        private void ActivateButtons(bool activateButtonDecrease, bool activateButtonIncrease, bool activateButtonMax, bool activateSpinButton)
        {
            // The spin highlight normally follows the interactable flag, but it is forced off
            // while spinning and while showing wins during auto-spin.
            UpdateButton(m_betButtonDecrease, activateButtonDecrease);
            UpdateButton(m_betButtonIncrease, activateButtonIncrease);
            UpdateButton(m_betButtonMax, activateButtonMax);
            m_spinButton.isInteractable = activateSpinButton;

            //Hack, while not all animations/particles bugs are fixed
            if (m_EngineState == State.SPINNING || (m_EngineState == State.SHOW_WINNINGS && m_AutoSpinning))
            {
                m_spinButton.isHighlighted = false;
            }
            else
            {
                m_spinButton.isHighlighted = activateSpinButton;
            }
        }

        private void UpdateButton(Button button, bool interactable)
        {
            button.interactable = interactable;

            // Assumes each button has at least one child. The last child's Text, or else its
            // Image, drops to half alpha when the button is disabled and keeps its RGB.
            var buttonText = button.transform.GetChild(button.transform.childCount - 1).GetComponent<Text>();
            var buttonImage = button.transform.GetChild(button.transform.childCount - 1).GetComponent<Image>();

            if(buttonText != null)
                buttonText.color = new Color(buttonText.color.r, buttonText.color.g, buttonText.color.b, interactable ? 1 : 0.5f);
            else if(buttonImage != null)
                buttonImage.color = new Color(buttonImage.color.r, buttonImage.color.g, buttonImage.color.b, interactable ? 1 : 0.5f);
        }
        
        private void UpdateBet(long amount, bool isMinBet, bool isMaxBet)
        {
            m_CurrentBetAmount = amount;
            m_IsMinBet = isMinBet;
            m_IsMaxBet = isMaxBet;
            
            // Example: amount 0 shows the localized FREE text, while 1500 goes through
            // StringFormatCurrency. With isMinBet true and isMaxBet false, decrease is disabled
            // and increase, max and spin are enabled.
            if (m_EngineState != State.NOT_INITIALIZED)
            {
                if (amount <= 0)
                    SetBetText(LanguageManager.GetText("FREE").ToUpper());
                else
                    SetBetText(UITools.StringFormatCurrency(amount));

                // Skipped during auto-spin so that a bet change cannot unlock the bet buttons
                // mid-run.
                if (!m_AutoSpinning)
                    ActivateButtons(!isMinBet, !isMaxBet, !isMaxBet, true);
            }
            else
            {
                SetBetText(string.Empty);
            }
            UpdateButton();
        }

        private void SetBetText(string text)
        {
            // Any running fade is killed first. A new fade starts only if alpha is not already at
            // its target, while the text is replaced at once.
            m_totalBetValue.DOKill();
            if (string.IsNullOrEmpty(text))
            {
                if (m_totalBetValue.color.a > 0)
                    m_totalBetValue.DOFade(0, 0.25f).SetEase(Ease.Linear);
            }
            else
            {
                if(m_totalBetValue.color.a < 1)
                    m_totalBetValue.DOFade(1, 0.25f).SetEase(Ease.Linear);
            }

            m_totalBetValue.text = text;
        }

        private void UpdateButton()
        {
            if (m_HasFreeSpin)
                m_spinButton.type = Type.FreeSpin;
            else
                m_spinButton.type = Type.Default;
        }

        /// <summary>
        /// Each press handler raises an event; increase, decrease and max also play the chip sound.
        /// With no subscriber, the null-conditional invoke does nothing.
        /// </summary>
        public void IncreaseBetPressed()
        {
            SoundManager.Instance.PlaySound("AddChips");
            Events.OnUserIncreasedBet?.Invoke();
        }

        public void DecreaseBetPressed()
        {
            SoundManager.Instance.PlaySound("AddChips");
            Events.OnUserDecreasedBet?.Invoke();
        }

        public void SpinPressed()
        {
            Events.OnUserPressedSpin?.Invoke();
        }

        public void StopPressed()
        {
            Events.OnForceStopAutoSpin?.Invoke();
        }

        public void MaxBetPressed()
        {
            SoundManager.Instance.PlaySound("AddChips");
            Events.OnUserMaxBet?.Invoke();
        }

        private void UpdateLinePayoutInfo(string info)
        {
            m_linePayoutText.text = info;
        }

    }
}

/*
 * Drives a spin button that shows one of several configured variants chosen by Type, labels it
 * SPIN, FREE_SPIN or STOP, and can pulse highlight images. A press starts a hold timer. If the
 * button is released before m_HoldCheckTime, the press is a click, which invokes onSpin, or onStop
 * while auto-spinning. If it is held past that time, onHold fires when auto-spin is off, and the
 * following release is swallowed. Auto-spin, engine and language events update shared fields that
 * UpdateState reapplies; it also runs from OnValidate in edit mode, where localized text and the
 * highlight pulse are skipped.
 */
using System;
using System.Collections;

using DG.Tweening;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;

using IxdeTo.PokerWorld.Slots.Responses;

namespace IxdeTo.PokerWorld.Slots.Buttons
{
    [ExecuteInEditMode]
    public class SpinButton : MonoBehaviour
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }
        [Serializable]
        public class ButtonHoldEvent : UnityEvent { }

        /// <summary>
        /// Picks which m_Buttons entry is shown; entries with any other type are deactivated.
        /// </summary>
        [SerializeField]
        private Type m_Type;
        [Space]
        [SerializeField]
        private bool m_IsHighlighted;
        [SerializeField]
        [Tooltip("Animate Highlight only works in runtime.\n\nValue can be changed by changing\n'SpinButton.isAnimatingHightlight'")]
        private bool m_AnimateHighlight;
        [SerializeField]
        private Ease m_EasingType;
        [Range(0, 2)]
        [SerializeField]
        private float m_AnimateSpeed;
        [Space]
        [SerializeField]
        private bool m_IsInteractable;
        /// <summary>
        /// Seconds a press must last before it counts as a hold rather than a click.
        /// </summary>
        [Range(0, 1.5f)]
        [SerializeField]
        private float m_HoldCheckTime;
		[Space]
		[SerializeField]
		[FormerlySerializedAs("onSpin")]
		private ButtonClickedEvent m_OnSpin = new ButtonClickedEvent();
        [SerializeField]
        [FormerlySerializedAs("onStop")]
        private ButtonClickedEvent m_OnStop = new ButtonClickedEvent();
        [SerializeField]
        [FormerlySerializedAs("onHold")]
        private ButtonHoldEvent m_OnHold = new ButtonHoldEvent();
        [Space]
        [SerializeField]
        private SpinButtonType[] m_Buttons;
        [SerializeField]
        private Text m_SubText;

        private bool m_AutoSpinning;
        /// <summary>
        /// Set by UpdateState to the last m_Buttons entry matching m_Type; the bounce and highlight
        /// code read it, so UpdateState must have run first.
        /// </summary>
        private SpinButtonType m_ActiveButtonType;

        private bool m_HoldingDownButton;
        /// <summary>
        /// Set when the hold timer fires and cleared on the next press, blocking PointerClick until
        /// then.
        /// </summary>
        private bool m_OnHoldInvoked;
        private State m_EngineState;
        private Coroutine m_HoldCoroutine;

        /// <summary>
        /// Each setter below reapplies state only when the value actually changes.
        /// </summary>
        public Type type
        {
            get { return m_Type; }
            set
            {
                if (m_Type != value)
                {
                    m_Type = value;
                    UpdateState();
                }
            }
        }
        public bool isHighlighted
        {
            get { return m_IsHighlighted; }
            set
            {
                if (m_IsHighlighted != value)
                {
                    m_IsHighlighted = value;
                    UpdateState();
                }
            }
        }

        public bool isAnimatingHighlight
        {
            get { return m_AnimateHighlight; }
            set
            {
                if (m_AnimateHighlight != value)
                {
                    m_AnimateHighlight = value;
                    UpdateState();
                    SetAnimatingHighlightState();
                }
            }
        }

        public bool isInteractable
        {
            get { return m_IsInteractable; }
            set
            {
                if (m_IsInteractable != value)
                {
                    m_IsInteractable = value;
                    UpdateState();
                }
            }
        }

        public ButtonClickedEvent onSpin
        {
            get { return m_OnSpin; }
            set { m_OnSpin = value; }
        }
        public ButtonClickedEvent onStop
        {
            get { return m_OnStop; }
            set { m_OnStop = value; }
        }
        public ButtonHoldEvent onHold
        {
            get { return m_OnHold; }
            set { m_OnHold = value; }
        }
        //initializing values
        void Awake()
        {
            UpdateState();
            //event listeners
            Events.OnAutoSpinStateChanged += UpdateAutoSpinState;
            Events.OnAutoSpinAmountChanged += UpdateAutoSpinAmount;
            Events.OnStateChanged += EngineStateChanged;
            LanguageManager.OnLanguageChanged += UpdateState;
        }

        private void OnDestroy()
        {
            Events.OnAutoSpinStateChanged -= UpdateAutoSpinState;
            Events.OnAutoSpinAmountChanged -= UpdateAutoSpinAmount;
            Events.OnStateChanged -= EngineStateChanged;
            LanguageManager.OnLanguageChanged -= UpdateState;
        }

        void UpdateAutoSpinState(bool state)
        {
            m_AutoSpinning = state;

            UpdateState();
        }

        /// <summary>
        /// A positive count shows the number, e.g. 5 shows "5". At zero the text shows the
        /// upper-cased HOLD_FOR_AUTO text, or nothing while auto-spin is still on.
        /// </summary>
        void UpdateAutoSpinAmount(int spinAmount)
        {
            m_SubText.text = spinAmount > 0
                ? spinAmount.ToString()
                : !m_AutoSpinning
                    ? LanguageManager.GetText("HOLD_FOR_AUTO").ToUpper()
                    : string.Empty;
        }

        void EngineStateChanged(State state)
        {
            m_EngineState = state;

            // On returning to betting with auto-spin off, the sub-text is reset to the hold hint.
            if (state == State.BETTING && !m_AutoSpinning)
            {
                UpdateAutoSpinAmount(0);
            }
        }
		//on mouse click
		public void PointerClick()
		{
			// Ignored while disabled or right after a hold fired, so the click that ends a long
			// press doesn't also spin.
			if (!m_IsInteractable || m_OnHoldInvoked)
			{
				return;
			}

			if (!m_AutoSpinning)
			{
                if(m_EngineState != State.SPINNING) // if spinning we don't want to do this animation
                {
                    m_ActiveButtonType.bouncyText.Bounce();
                }
                
                //spin is called
				m_OnSpin.Invoke();
			}
			else
			{
                //autoplay is stopped
				m_OnStop.Invoke();
            }
            
        }
        //on press
        public void PointerDown()
        {
            m_OnHoldInvoked = false;
            m_HoldingDownButton = true;

            //start coroutine hold check
            if (m_HoldCoroutine == null)
            {
                // Only one hold timer runs at a time, and a press while one is pending doesn't
                // restart it. When it fires, clearing m_HoldingDownButton stops the release from
                // counting as a click.
                m_HoldCoroutine = StartCoroutine(HoldCheck(m_HoldCheckTime, delegate ()
                {
                    if (m_AutoSpinning == false)
                    {
                        m_OnHold.Invoke();
                    }
                    m_HoldingDownButton = false;
                    m_OnHoldInvoked = true;
                }));
            }
		}
		//on release
		public void PointerUp()
		{
			// Still holding means the timer hasn't fired yet, so this release counts as a click.
			if (m_HoldingDownButton)
			{
				m_HoldingDownButton = false;
				PointerClick();
            }
            // Clears the reference even when the timer already finished, which lets the next press
            // start a new one.
            if (m_HoldCoroutine != null)
            {
                StopCoroutine(m_HoldCoroutine);
                m_HoldCoroutine = null;
            }
        }

        IEnumerator HoldCheck(float secondsToCheck, Action onComplete)
        {            
            yield return new WaitForSeconds(secondsToCheck);

            if (onComplete != null)
            {
                onComplete();
            }
        }
        //update state when values change in the inspector
        void OnValidate()
        {
            UpdateState();
        }
        //updating state of the spin and stop button   
        //spin<->stop button switch
        //buttonType
        //text update
        void UpdateState()
        {
            // A non-interactable button can't stay highlighted; the stored flag itself is cleared,
            // so it stays off once interaction returns.
            if (!m_IsInteractable && m_IsHighlighted)
            {
                m_IsHighlighted = false;
            }

			// loop through types and enable what's needed
			for (var i = 0; i < m_Buttons.Length; i++)
			{
				// set button type active/inactive
				if (m_Buttons[i].type == m_Type) 
                {
					m_ActiveButtonType = m_Buttons[i];

                    // Localized text is only fetched while playing, so edit-mode validation leaves
                    // the labels as they were set.
                    if (Application.isPlaying)
					{
						// set text
						if (m_AutoSpinning == true)
                        {
                            m_Buttons[i].text.text = LanguageManager.GetText("STOP").ToUpper();
                        }
                        else
                        {
							// Types other than these two keep their current label.
							switch (m_Buttons[i].type)
							{
								case Type.Default:
                                    m_Buttons[i].text.text = LanguageManager.GetText("SPIN").ToUpper();
									break;
								case Type.FreeSpin:
                                    m_Buttons[i].text.text = LanguageManager.GetText("FREE_SPIN").ToUpper();
									break;
							}
						}
					}

                    m_Buttons[i].button.gameObject.SetActive(true);
                    m_Buttons[i].button.interactable = m_IsInteractable;

					// attributes
					for (var a = 0; a < m_Buttons[i].attributes.Length; a++)
					{
                        // Highlight images are enabled only when highlighted, and their alpha is
                        // reset to maxFadeAmount or to zero.
                        m_Buttons[i].attributes[a].enabled = m_IsHighlighted;
                        ResetAnimatingHighlight(m_Buttons[i].attributes[a], m_IsHighlighted);
                    }
				}
				else
				{
                    m_Buttons[i].button.gameObject.SetActive(false);
                }
			}

			if (Application.isPlaying)
			{
				SetAnimatingHighlightState();
			}
        }
        //starts the highlight animation
		void SetAnimatingHighlightState()
		{
			// reset
			ResetAllAnimatingHighlightStates(true);

			// animate highlight
			for (var a = 0; a < m_ActiveButtonType.attributes.Length; a++)
			{
				// All images are first reset to visible. If both flags are set, the active
				// variant's images drop to zero alpha and yoyo forever toward maxFadeAmount,
				// taking m_AnimateSpeed seconds per leg.
				if (m_AnimateHighlight && m_IsHighlighted)
				{
					ResetAnimatingHighlight(m_ActiveButtonType.attributes[a], false);
					m_ActiveButtonType.attributes[a].DOFade(m_ActiveButtonType.maxFadeAmount, m_AnimateSpeed)
						.SetLoops(-1, LoopType.Yoyo)
						.SetEase(m_EasingType);
				}
			}
		}
        //anim reset
		void ResetAllAnimatingHighlightStates(bool visible)
		{
			for (var i = 0; i < m_Buttons.Length; i++)
			{
				for (var a = 0; a < m_Buttons[i].attributes.Length; a++)
				{
					ResetAnimatingHighlight(m_Buttons[i].attributes[a], visible);
				}
			}
        }
        //anim reset
		void ResetAnimatingHighlight(Image attribute, bool visible)
		{
			// Passing true completes a running tween to its end before the alpha is overwritten,
			// instead of leaving it mid-fade.
			attribute.DOKill(true);

			// The active variant's maxFadeAmount is used for the images of every variant.
			attribute.color = new Color(attribute.color.r, attribute.color.g, attribute.color.b, !visible ? 0 : m_ActiveButtonType.maxFadeAmount);
		}
	}
}

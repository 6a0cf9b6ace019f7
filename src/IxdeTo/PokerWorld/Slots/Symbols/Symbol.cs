/*
 * Displays one reel symbol whose sprite is looked up from the controller's symbol dictionary by
 * type and state. Awake adds a CanvasGroup that drives visibility: inactive symbols get a disabled
 * image and zero alpha, and all other states get full alpha. Fades and a flicker routine animate
 * that alpha, and an optional child Text can show a debug number.
 */
using System.Collections;

using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Slots.Symbols
{
    [RequireComponent(typeof(Image))]
    public class Symbol : MonoBehaviour
    {
        Image m_Image;
        Text m_DebugText;
        CanvasGroup m_CanvasGroup;

        bool m_Debug;

        public Type type { get; private set; }
        public State state { get; private set; }

        public bool debug
        {
            set
            {
                m_Debug = value;
                ToggleDebug(value);
            }
            get { return m_Debug; }
        }

        public void SetSymbol(Type type, State state = State.NORMAL)
        {
            this.type = type;
            this.state = state;
          
            UpdateSprite();
        }

        public void SetDebugValue(int value)
        {
            if (m_DebugText == null)
            {
                return;
            }

            // With debug off the label is emptied rather than disabled.
            if (m_Debug)
            {
                m_DebugText.text = value.ToString();
            }
            else
            {
                m_DebugText.text = string.Empty;
            }
        }

        void Awake()
        {
            m_Image = GetComponent<Image>();
            m_DebugText = GetComponentInChildren<Text>();
            m_CanvasGroup = gameObject.AddComponent<CanvasGroup>();

            m_CanvasGroup.interactable = false;
            // With raycasts off, the symbol doesn't catch pointer input.
            m_CanvasGroup.blocksRaycasts = false;

            ToggleDebug(false);
        }

        void ToggleDebug(bool state)
        {
            if (m_DebugText == null)
            {
                return;
            }

            m_DebugText.enabled = state;
        }

        void UpdateSprite()
        {
            m_Image.enabled = state == State.INACTIVE ? false : true;
            m_CanvasGroup.alpha = state == State.INACTIVE ? 0 : 1;

			// Without a controller instance the sprite is left unchanged, though the visibility
			// above still updates.
			if (Controller.Instance != null)
			{
				m_Image.sprite = Controller.Instance.symbolDictionary.GetSprite(type, state);
			}
		}

        public void AnimateOut(float time)
        {
            // The symbol scales toward 1 while its alpha fades to zero over the same time.
            transform.DOScale(1, time).SetEase(Ease.InOutSine);
            m_CanvasGroup.DOFade(0, time);
        }

        public void Flicker(float keepOnForSeconds)
        {
            StartCoroutine(FlickerRoutine(keepOnForSeconds));
        }

        IEnumerator FlickerRoutine(float keepOnForSeconds)
        {
            // SetSymbol sets alpha to 1, so alpha is snapped back to 0 for the fade-in. For
            // example, 2 s fades in over 1 s, waits until 2 s, then fades out over 1 s.
            SetSymbol(type, State.HIGHLIGHTED);

            m_CanvasGroup.alpha = 0;

            m_CanvasGroup.DOFade(1, keepOnForSeconds / 2);
            yield return new WaitForSeconds(keepOnForSeconds);
            m_CanvasGroup.DOFade(0, keepOnForSeconds / 2);
        }
    }
}

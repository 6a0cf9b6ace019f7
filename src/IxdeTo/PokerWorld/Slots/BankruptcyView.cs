/*
 * Shows a bankruptcy panel when the user goes bankrupt and hides it when they no longer are,
 * driven by two events subscribed in Awake. Visibility runs through the CanvasGroup's alpha,
 * interactable and raycast flags rather than by deactivating the object. Every show or hide first
 * pushes the title, description and button back to hidden start poses. On show, a coroutine then
 * staggers their fades, rises and the button scale-up.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Slots
{
    public class BankruptcyView : MonoBehaviour
    {
        private CanvasGroup m_CanvasGroup;
        [SerializeField] private Text m_Title;
        [SerializeField] private Text m_Description;
        [SerializeField] private Button m_Button;
        private Vector2 m_TitleDefaultPosition;
        private Vector2 m_DescriptionDefaultPosition;
        private Coroutine m_AnimateInCoroutine;

        private void Awake()
        {
            m_CanvasGroup = GetComponent<CanvasGroup>();
            // The layout positions are captured once, so each entrance can rise back to them after
            // SetDefaultPositions has pushed them down.
            m_TitleDefaultPosition = m_Title.rectTransform.localPosition;
            m_DescriptionDefaultPosition = m_Description.rectTransform.localPosition;

            // Starts hidden at once, without a fade, so the panel isn't visible when the scene
            // loads.
            SetEnabled(false, false);

            Events.OnUserBankrupt += Show;
            Events.OnUserNoLongerBankrupt += Hide;
        }

        private void OnDestroy()
        {
            Events.OnUserBankrupt -= Show;
            Events.OnUserNoLongerBankrupt -= Hide;
        }

        public void Show()
        {
            SetEnabled(true, true);
            // Stops any earlier entrance tweens and coroutine, so a second Show never has two
            // sequences driving the same elements.
            KillAnimations();
            m_AnimateInCoroutine = StartCoroutine(AnimateIn());
        }

        public void Hide()
        {
            KillAnimations();
            SetEnabled(false, true);
        }

        private void KillAnimations()
        {
            m_Title.DOKill();
            m_Description.DOKill();
            m_Button.DOKill();
            if (m_AnimateInCoroutine != null)
            {
                StopCoroutine(m_AnimateInCoroutine);
                m_AnimateInCoroutine = null;
            }
        }

        /// <summary>
        /// The steps are staggered 0.3 s apart: the title starts at 0, the description at 0.3 s,
        /// and the button pops in with an overshoot at 0.6 s.
        /// </summary>
        IEnumerator AnimateIn()
        {
            m_Title.DOFade(1, 0.2f);
            m_Title.transform.DOLocalMoveY(m_TitleDefaultPosition.y, 0.5f).SetEase(Ease.OutExpo);
            yield return new WaitForSeconds(0.3f);

            m_Description.DOFade(1, 0.2f);
            m_Description.transform.DOLocalMoveY(m_DescriptionDefaultPosition.y, 0.5f).SetEase(Ease.OutExpo);
            yield return new WaitForSeconds(0.3f);

            m_Button.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack);
        }

        private void SetDefaultPositions()
        {
            // Each element starts 50 units below its captured position with zero alpha, and the
            // button starts at zero scale, which matches the targets AnimateIn tweens toward.
            float defaultPositionOffset = 50;

            m_Title.color = new Color(m_Title.color.r, m_Title.color.g, m_Title.color.b, 0);
            m_Title.transform.localPosition = new Vector2(m_TitleDefaultPosition.x, m_TitleDefaultPosition.y - defaultPositionOffset);

            m_Description.color = new Color(m_Description.color.r, m_Description.color.g, m_Description.color.b, 0);
            m_Description.transform.localPosition = new Vector2(m_DescriptionDefaultPosition.x, m_DescriptionDefaultPosition.y - defaultPositionOffset);

            m_Button.transform.localScale = Vector2.zero;
        }

        private void SetEnabled(bool enabled, bool animateFade)
        {
            SetDefaultPositions();

            m_CanvasGroup.interactable = enabled;
            m_CanvasGroup.blocksRaycasts = enabled;
            float opacity = enabled ? 1 : 0;

            // The group's own fade is killed first, so a Hide during a Show fade isn't overridden
            // by the older tween.
            if (animateFade)
            {
                m_CanvasGroup.DOKill();
                m_CanvasGroup.DOFade(opacity, 0.2f);
            }
            else
            {
                m_CanvasGroup.alpha = opacity;
            }
        }

        /// <summary>
        /// Opens the shop menu on its chips tab.
        /// </summary>
        public void GetChipsPressed()
        {
            MenuManager.Instance.Show<ShopMenu>(ShopMenu.ShopTab.CHIPS, "notEnoughChipsMenu");
        }
    }
}

/*
 * Shows a text as a looping horizontal marquee. Initialize writes the text into every Text in the
 * list and starts a coroutine. The coroutine hides the view, waits for layout to measure the first
 * Text, optionally slides the content in from the right edge, fades in, and then tweens the
 * content left by the measured width, repeating without end. Stop undoes all of this and runs on
 * Awake, on destroy and before each new text.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Slots
{
    public class ScrollingText : MonoBehaviour
    {
        [SerializeField] private RectTransform m_ContentHolder;
        [SerializeField] private HorizontalLayoutGroup m_LayoutGroup;
        [SerializeField] private CanvasGroup m_CanvasGroup;

        [Space]
        [SerializeField] private List<Text> m_DisplayTexts = new List<Text>();

        private float m_ViewWidth = 0;
        private float m_TextWidth = 0;

        private string m_CurrentlyDisplaying = string.Empty;
        private bool m_StartFromOutOfView;

        private const float m_ScrollSpeed = 150;

        private void Awake()
        {
            var rectTransform = this.transform as RectTransform;

            // The view width is cached once, so it is the distance for slide-ins and the
            // right-edge start position.
            this.m_ViewWidth = rectTransform.rect.width;

            this.Stop();
        }

        private void OnDestroy()
        {
            this.Stop();
        }

        public void Initialize(string textToDisplay, string divider, bool allUpperCase = true)
        {
            if (this.m_DisplayTexts == null || this.m_DisplayTexts.Count == 0 || string.IsNullOrEmpty(textToDisplay))
                return;

            // Comparison ignores case, so the same text in different casing does not restart the
            // scroll.
            if (this.m_CurrentlyDisplaying.ToUpper() == textToDisplay.ToUpper())
                return;

            this.Stop();

            this.m_CurrentlyDisplaying = textToDisplay;

            for (int i = 0; i < this.m_DisplayTexts.Count; i++)
                this.m_DisplayTexts[i].text = divider + " " + (!allUpperCase ? textToDisplay : textToDisplay.ToUpper());

            StartCoroutine(Scrolling(this.m_StartFromOutOfView));
        }

        IEnumerator Scrolling(bool startFromOutOfView)
        {
            // Hidden while the width is measured and the start position is set, then revealed by
            // FadeIn.
            this.m_CanvasGroup.alpha = 0;

            yield return StartCoroutine(this.GetTextWidth());

            if (startFromOutOfView)
                yield return StartCoroutine(this.ScrollToBeginning());

            this.FadeIn(time: 0.25f);

            // Each loop starts at x = 0.
            this.m_ContentHolder.anchoredPosition = new Vector2(0, this.m_ContentHolder.anchoredPosition.y);

            // Moves left by the first text's width plus the left padding. Example: width 600 and
            // padding 20 give -620, which takes about 4.13 seconds at 150 units per second.
            var moveTo = -this.m_TextWidth + -this.m_LayoutGroup.padding.left;

            this.m_ContentHolder.DOAnchorPosX(moveTo, this.GetScrollDuration(moveTo)).SetEase(Ease.Linear).SetLoops(-1);
        }

        IEnumerator ScrollToBeginning()
        {
            // Puts the content at the right edge of the view, or at 0 when the flag is false.
            this.ResetScroll(this.m_StartFromOutOfView);

            var duration = this.GetScrollDuration(this.m_ViewWidth);

            this.m_ContentHolder.DOAnchorPosX(0f, duration).SetEase(Ease.Linear);

            // Waits for the slide to finish before the marquee loop starts.
            yield return new WaitForSeconds(duration);
        }

        private void FadeIn(float time)
        {
            this.m_CanvasGroup.alpha = 0;

            this.m_CanvasGroup.DOFade(1.0f, time).SetEase(Ease.Linear);
        }

        /// <summary>
        /// Duration is distance divided by m_ScrollSpeed, and both branches give the same value.
        /// Example: 300 units at 150 give 2 seconds.
        /// </summary>
        private float GetScrollDuration(float moveTowards, bool useMichaelsFormula = true)
        {
            if (useMichaelsFormula)
                return Mathf.Abs(moveTowards) * (1f / m_ScrollSpeed);

            return Mathf.Abs(moveTowards) / m_ScrollSpeed;
        }

        IEnumerator GetTextWidth()
        {
            // Forces a layout pass and waits a frame, so the text rect has its final width before
            // it is read.
            Canvas.ForceUpdateCanvases();
            yield return new WaitForEndOfFrame();

            this.m_TextWidth = this.m_DisplayTexts[0].rectTransform.rect.width;

            yield return new WaitForEndOfFrame();
        }

        public void Stop()
        {
            this.m_ContentHolder.DOKill();
            // Passing true completes a running fade instead of leaving it part-way.
            this.m_CanvasGroup.DOKill(true);

            this.StopAllCoroutines();
            this.ResetScroll(this.m_StartFromOutOfView);
            this.ClearTexts();
            // Clearing this lets the same text be shown again after a stop.
            this.m_CurrentlyDisplaying = string.Empty;
        }

        public void ResetScroll(bool resetOutOfView)
        {
            this.m_ContentHolder.anchoredPosition = new Vector2(!resetOutOfView ? 0 : this.m_ViewWidth, this.m_ContentHolder.anchoredPosition.y);
        }

        public void ClearTexts()
        {
            if (this.m_DisplayTexts == null || this.m_DisplayTexts.Count == 0)
                return;

            for (int i = 0; i < this.m_DisplayTexts.Count; i++)
                this.m_DisplayTexts[i].text = string.Empty;
        }
    }
}

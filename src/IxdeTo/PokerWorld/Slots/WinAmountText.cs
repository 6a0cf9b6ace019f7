/*
 * Shows a colored win amount that pops in and fades out. Init writes the formatted amount, colors
 * the glow and a darker outline, then starts a short timed coroutine of DOTween fades and scales.
 * Components are cached in Awake, and the text's Outline must exist because SetColor writes to it.
 * Tweens are always killed before a new run and on destroy, so repeated Init calls never leave two
 * tweens fighting over the same alpha or scale.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Slots
{
    [RequireComponent(typeof(CanvasGroup), typeof(RectTransform), typeof(Image))]
    public class WinAmountText : MonoBehaviour
    {
        private CanvasGroup m_CanvasGroup;
        private RectTransform m_Transform;
        private Image m_Glow;
        private Outline m_Outline;

        [SerializeField] private Text m_Amount;
        [SerializeField] private AnimationCurve m_Curve;

        private float m_MinPosX = -140f;
        private float m_MaxPosX = 60f;

        private void Awake()
        {
            m_CanvasGroup = GetComponent<CanvasGroup>();
            m_Transform = GetComponent<RectTransform>();
            m_Glow = GetComponent<Image>();
            m_Outline = m_Amount.GetComponent<Outline>();

            // Starts invisible until the first Init.
            m_CanvasGroup.alpha = 0f;
        }

        private void OnDestroy()
        {
            // Stops the coroutine and tweens so nothing touches components after destruction.
            StopAllCoroutines();
            KillTweens();
        }

        public void Init(SwooshColor color, long amount, float delay = 0.1f)
        {
            KillTweens();

            m_Amount.text = UITools.StringFormatCurrency(amount);
            SetColor(GetColor(color));
            // Animate overwrites this scale and alpha at once, because a coroutine runs
            // synchronously up to its first yield.
            SetDefaultValues();

            StartCoroutine(Animate());
        }

        /// <summary>
        /// Timeline: at 0.1s the text fades in over 0.15s and starts an elastic grow to 1; at 0.43s
        /// that grow is cut short and it shrinks to 0.9 over 0.5s; at 0.63s it fades out over 0.2s.
        /// </summary>
        private IEnumerator Animate()
        {
            m_Transform.localScale = new Vector2(0.9f, 0.9f);
            m_CanvasGroup.alpha = 0f;

            yield return new WaitForSeconds(0.1f);

            m_CanvasGroup.DOFade(1f, 0.15f).SetEase(Ease.Linear);
            m_Transform.DOScale(1f, 0.66f).SetEase(Ease.OutElastic);

            yield return new WaitForSeconds(0.33f);

            // Kills the unfinished elastic scale tween; otherwise both scale tweens would drive
            // localScale together.
            m_Transform.DOKill();
            m_Transform.DOScale(0.9f, 0.5f).SetEase(Ease.OutSine);

            yield return new WaitForSeconds(0.2f);

            m_CanvasGroup.DOFade(0f, 0.2f).SetEase(Ease.Linear);
        }

        private void KillTweens()
        {
            m_CanvasGroup.DOKill();
            m_Transform.DOKill();
        }

        private void SetDefaultValues()
        {
            m_Transform.gameObject.transform.localScale = Vector2.zero;
            m_CanvasGroup.alpha = 1f;
        }

        private void SetColor(Color color)
        {
            float darkenAmount = 0.85f;

            m_Glow.color = color;
            // The three-argument constructor sets alpha to 1. Yellow (255,198,0) gives about
            // (0.85,0.66,0).
            m_Outline.effectColor = new Color(
                Mathf.Clamp01(color.r * darkenAmount),
                Mathf.Clamp01(color.g * darkenAmount),
                Mathf.Clamp01(color.b * darkenAmount)
            );
        }

        private Color GetColor(SwooshColor color)
        {
            switch (color)
            {
                case SwooshColor.Red:
                    return new Color(Convert01(245), Convert01(25), Convert01(75));

                case SwooshColor.Yellow:
                    return new Color(Convert01(255), Convert01(198), Convert01(0));

                case SwooshColor.Blue:
                    return new Color(Convert01(0), Convert01(204), Convert01(255));

                case SwooshColor.Green:
                    return new Color(Convert01(94), Convert01(211), Convert01(0));
            }

            // Any color without a case falls back to white.
            return Color.white;
        }

        private float Convert01(float value)
        {
            // Maps a 0–255 channel to 0–1; 204 gives 0.8.
            return value / 255f;
        }
    }
}

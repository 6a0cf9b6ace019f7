// Stand-in for DOTween (Demigiant): the UI and sprite shortcut tweens (DOTweenModuleUI, DOTweenModuleSprite).
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return ShortcutExtensions.Make(target, () => target.alpha, v => target.alpha = v, endValue, duration, Mathf.LerpUnclamped);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return ShortcutExtensions.Make(target, () => target.color.a,
                v => { Color c = target.color; c.a = v; target.color = c; }, endValue, duration, Mathf.LerpUnclamped);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return ShortcutExtensions.Make(target, () => target.color, v => target.color = v, endValue, duration, Color.LerpUnclamped);
        }

        public static Tweener DOColor(this Outline target, Color endValue, float duration)
        {
            return ShortcutExtensions.Make(target, () => target.effectColor, v => target.effectColor = v, endValue, duration, Color.LerpUnclamped);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return ShortcutExtensions.Make(target, () => target.fillAmount, v => target.fillAmount = v, Mathf.Clamp01(endValue), duration, Mathf.LerpUnclamped);
        }

        /// <summary>Types the new text over the old one, character by character.</summary>
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true)
        {
            string start = string.Empty;
            string end = endValue ?? string.Empty;
            return ShortcutExtensions.Make(target, () => { start = target.text ?? string.Empty; return 0f; },
                p =>
                {
                    int shown = Mathf.Clamp((int)System.Math.Round(end.Length * p), 0, end.Length);
                    string rest = string.Empty;
                    if (shown < end.Length && shown < start.Length)
                    {
                        // A longer old text is cut back as the new one is typed, so only the new text is left at the end.
                        int keep = start.Length > end.Length ? start.Length - (int)(start.Length * (float)shown / end.Length) : start.Length - shown;
                        rest = start.Substring(shown, Mathf.Clamp(keep, 0, start.Length - shown));
                    }
                    target.text = end.Substring(0, shown) + rest;
                },
                1f, duration, Mathf.LerpUnclamped);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return ShortcutExtensions.Make(target, () => target.anchoredPosition, v => target.anchoredPosition = (Vector2)ShortcutExtensions.Snap((Vector3)v, snapping), endValue, duration, Vector2.LerpUnclamped);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return ShortcutExtensions.Make(target, () => target.anchoredPosition.x,
                v => { Vector2 p = target.anchoredPosition; p.x = ShortcutExtensions.Snap(v, snapping); target.anchoredPosition = p; }, endValue, duration, Mathf.LerpUnclamped);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return ShortcutExtensions.Make(target, () => target.anchoredPosition.y,
                v => { Vector2 p = target.anchoredPosition; p.y = ShortcutExtensions.Snap(v, snapping); target.anchoredPosition = p; }, endValue, duration, Mathf.LerpUnclamped);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return ShortcutExtensions.Make(target, () => target.sizeDelta, v => target.sizeDelta = (Vector2)ShortcutExtensions.Snap((Vector3)v, snapping), endValue, duration, Vector2.LerpUnclamped);
        }

        public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false)
        {
            return ShortcutExtensions.Make(target, () => target.verticalNormalizedPosition,
                v => target.verticalNormalizedPosition = ShortcutExtensions.Snap(v, snapping), endValue, duration, Mathf.LerpUnclamped);
        }
    }

    public static class DOTweenModuleSprite
    {
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return ShortcutExtensions.Make(target, () => target.color, v => target.color = v, endValue, duration, Color.LerpUnclamped);
        }
    }
}

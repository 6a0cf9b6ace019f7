/*
 * Pops in one seat's win banner, for the main pot or a side pot, with an optional hand-name label,
 * and shrinks them away again on Hide.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class WinIndicator : MonoBehaviour
{
    public Text wonText;
    public Text sidepotText;
    public Text HandResult;

    public void Show(bool show, PokerHandInfo handInfo = null, int potIndex = 0)
    {
        gameObject.SetActive(show);

        if (!show)
        {
            return;
        }

        // HandResult is optional; the hand value's enum name serves as the localisation key and is
        // upper-cased for display.
        if (HandResult != null && handInfo != null)
        {
            HandValue handValue = (HandValue)handInfo.HandValue;
            HandResult.color = new Color(0, 0, 0, 0.7f);
            HandResult.text = LanguageManager.GetText(handValue.ToString()).ToUpper();
            // A zero-duration tween snaps the scale to 0 before activation, so the OutBack pop
            // grows from nothing with a slight overshoot.
            HandResult.transform.DOScale(0, 0);
            HandResult.gameObject.SetActive(true);
            HandResult.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack);
        }

        // Pot 0 shows the main win text; any other index shows the side pot text instead.
        if (potIndex == 0)
        {
            wonText.transform.DOScale(0, 0);
            wonText.gameObject.SetActive(true);
            wonText.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack);
            sidepotText.gameObject.SetActive(false);
        }
        else
        {
            wonText.gameObject.SetActive(false);
            sidepotText.transform.DOScale(0, 0);
            sidepotText.gameObject.SetActive(true);
            sidepotText.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack);
        }
    }

    public void Hide()
    {
        // The early return checks only the two banners, not HandResult.
        if (!wonText.gameObject.activeSelf && !sidepotText.gameObject.activeSelf)
        {
            return;
        }
        // Objects are deactivated only in this tween's completion callback, 0.33 s later, so they
        // stay active while shrinking.
        wonText.transform.DOScale(0, 0.33f).SetEase(Ease.InBack).OnComplete(() => {
            sidepotText.gameObject.SetActive(false);
            wonText.gameObject.SetActive(false);
            if (HandResult != null)
            {
                HandResult.gameObject.SetActive(false);
            }
        });

        sidepotText.transform.DOScale(0, 0.33f).SetEase(Ease.InBack);
        if (HandResult != null)
        {
            HandResult.transform.DOScale(0, 0.33f).SetEase(Ease.InBack);
        }
    }
}

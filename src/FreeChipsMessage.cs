/*
 * Shows a daily challenge notice as a panel that grows, holds for six seconds and shrinks away.
 * Show fills the texts through ShowTexts, resets the panel to 85 by 0 with its content hidden, and
 * starts AnimateShow. Hide stops coroutines and size tweens, then either runs AnimateHide or
 * deactivates at once. Countdown messages refresh each second through HeartBeat, which is
 * cancelled whenever new texts are set and on disable.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FreeChipsMessage : MonoBehaviour
{
    public Text title;
    public Text message;

    [Header("Title Colors")]
    public Color expireColor;
    public Color availableColor;
    
    string _message;
    DailyChallengeData _challengeData;

    public GameObject content;

    RectTransform rectTransform;
    int tipWidth = 800;
    int tipHeight = 240;

    /// <summary>
    /// Fills the {time} placeholder in the stored template with the time left until the challenge
    /// ends. The template keeps the placeholder, so each tick formats afresh. Needs _message and
    /// _challengeData, which ShowTexts sets before scheduling.
    /// </summary>
    void HeartBeat()
    {
        message.text = _message.Replace("{time}", UITools.FormatTimeSeconds(_challengeData.dailyChallengeEndTime - Singleton<TimeManager>.Instance.RealTime));
    }
    
    void ShowTexts(DailyChallengeNotificationType dailyNotificationType, DailyChallengeData challengeData)
    {
        _challengeData = challengeData;
        // The level shown is one-based: challenge index 0 is level 1.
        var challengeLevel = challengeData.challengeIndex + 1;

        CancelInvoke("HeartBeat");

        switch (dailyNotificationType)
        {
            case DailyChallengeNotificationType.COOLDOWN_COMPLETED:
            case DailyChallengeNotificationType.AVAILABLE:
                title.text = LanguageManager.GetText("DAILY_CHALLENGE_AVAILABLE");
                title.color = UITools.COLOR_BLUE;

                // Only challenges after the first get a live countdown; for index 0 the text is
                // static and HeartBeat is not scheduled.
                if (_challengeData.challengeIndex > 0)
                {
                    _message = LanguageManager.GetText("X_TO_PLAY_Y_CHALLENGE") + " " + challengeLevel;
                    InvokeRepeating("HeartBeat", 1f, 1f);
                    HeartBeat();
                }
                else
                {
                    _message = LanguageManager.GetText("CAN_PLAY_CHALLENGE_X") + " " + challengeLevel;
                    message.text = _message;
                }
                break;

            case DailyChallengeNotificationType.AVAILABILITY_ALMOST_EXPIRED:
                title.text = LanguageManager.GetText("CHALLENGE_ALMOST_EXPIRE");
                title.color = UITools.COLOR_RED;
                _message = LanguageManager.GetText("CHALLENGE_EXPIRE_IN");
                // {0} takes the level, and {time} is left for HeartBeat to fill.
                _message = _message.Replace("{0}", challengeLevel.ToString());
                InvokeRepeating("HeartBeat", 1f, 1f);
                HeartBeat();
                break;
        }
    }
    public void Show(DailyChallengeNotificationType dailyNotificationType, DailyChallengeData challengeData)
    {
        ShowTexts(dailyNotificationType, challengeData);

        gameObject.SetActive(true);
        content.SetActive(false);

        // rectTransform is cached only here, so AnimateShow and AnimateHide depend on Show having
        // run first.
        rectTransform = GetComponent<RectTransform>();
        rectTransform.sizeDelta = new Vector2(85, 0);

        StopAllCoroutines();
        DOTween.Kill(GetComponent<RectTransform>());
        // Full size of 800 by 240 is reached after 0.22 plus 0.33 seconds. Hide and any later Show
        // end this coroutine through StopAllCoroutines.
        StartCoroutine("AnimateShow");

        SoundManager.Instance.PlaySound("SponsorshipNotification");
    }

    IEnumerator AnimateShow()
    {
        var duration = 0.22f;
        rectTransform.DOSizeDelta(new Vector2(85, tipHeight), duration);
        yield return new WaitForSeconds(duration);

        duration = 0.33f;
        rectTransform.DOSizeDelta(new Vector2(tipWidth, tipHeight), duration);
        yield return new WaitForSeconds(duration);

        content.SetActive(true);

        yield return new WaitForSeconds(6f);
        Hide(true);
    }

    public void Hide(bool animate = true)
    {
        StopAllCoroutines();
        DOTween.Kill(GetComponent<RectTransform>());

        if (animate)
        {
            StartCoroutine("AnimateHide");
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
    IEnumerator AnimateHide()
    {
        content.SetActive(false);

        var duration = 0.33f;
        rectTransform.DOSizeDelta(new Vector2(85, tipHeight), duration);
        yield return new WaitForSeconds(duration);

        duration = 0.22f;
        rectTransform.DOSizeDelta(new Vector2(85, 0), duration);
        yield return new WaitForSeconds(duration);

        gameObject.SetActive(false);
    }
    private void OnDisable()
    {
        // Ends any running animation and size tween. The countdown is cancelled separately because
        // Hide does not cancel invokes.
        Hide(false);
        CancelInvoke("HeartBeat");
    }
}

/*
 * Tweens a notification panel in, keeps it up for a given time, then tweens it out and hides it,
 * telling NotificationManager it closed. A click runs the subclass hook once and starts the
 * slide-out early; _slidingOut stops the timer from starting a second slide-out.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NotificationMenu : BaseMenu
{
    public Text title, message;
    public Action clickAction;
    private bool _slidingOut = false, _clicked = false;
    protected int maxMessageLength = 160;

    void Awake()
    {
        SceneManager.sceneUnloaded += OnSceneUnloaded;
    }

    void OnDestroy()
    {
        SceneManager.sceneUnloaded -= OnSceneUnloaded;
    }

    protected void ShowTexts(string titleText, string messageText)
    {
        title.text = titleText;

        if(messageText.Length > maxMessageLength)
        {
            // Example: with the default limit, a 200-character message shows its first 160
            // characters plus "...".
            message.text = messageText.Substring(0, maxMessageLength) + "...";
        }
        else
        {
            message.text = messageText;
        }
    }

    void OnSceneUnloaded(Scene arg0)
    {
        // Hide and its close report run only for a panel that is showing.
        if (!gameObject.activeSelf)
            return;

        Hide();
    }

    public override void Show(params object[] args)
    {
        gameObject.SetActive(true);
        _slidingOut = false;
        _clicked = false;
        // The display time must be a boxed float at index 3.
        SlideIn((float)args[3]);
    }

    public void Click()
    {
        if(_clicked)
        {
            return;
        }
        // Repeated clicks are ignored until Show resets this flag.
        _clicked = true;

        OnClick();
        if (!_slidingOut)
        {
            // Stops the slide-in tween so it cannot fight the slide-out.
            DOTween.Kill(menuPanel, false);
            _slidingOut = false;
            SlideOut();
        }
    }

    protected virtual void OnClick() { }

    void SlideIn(float showFor)
    {
        // Starts one panel height away from its resting y of 0.
        menuPanel.anchoredPosition = new Vector2(menuPanel.anchoredPosition.x, menuPanel.sizeDelta.y);

        menuPanel.DOAnchorPosY(0, 0.33f);

        SoundManager.Instance.PlaySound("ReceivedMessage");
        StartCoroutine(DelayedSlideOut(showFor));

    }

    IEnumerator DelayedSlideOut(float showFor)
    {
        yield return new WaitForSeconds(showFor);
        SlideOut();
    }

    void SlideOut()
    {
        if (_slidingOut)
            return;

        menuPanel.DOAnchorPosY(menuPanel.sizeDelta.y, 0.33f).OnComplete(Hide).SetEase(Ease.Linear);

        _slidingOut = true;
    }

    public override void Hide()
    {
        base.Hide();

        NotificationManager.Instance.NotificationClosed();
    }
}

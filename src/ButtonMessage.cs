/*
 * Animated tooltip. Show opens a bar 85 wide from zero height, grows it to the tip height and then
 * to the tip width, reveals the content, waits _activeTime seconds and hides itself. Hiding plays
 * the same steps in reverse and then deactivates the object. Running coroutines and DOTween tweens
 * on _message are killed before each show or hide, so a new request cuts off the animation in
 * flight.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ButtonMessage : MonoBehaviour
{
    [Header("Components")]
    [SerializeField]
    private GameObject _content;

    [SerializeField]
    private RectTransform _message;

    [Space]
    [Header("Values")]
    [SerializeField]
    private int _tipWidth;

    [SerializeField]
    private int _tipHeight;

    [Space]
    [Range(1, 10)]
    [SerializeField]
    private float _activeTime;

    [SerializeField]
    protected Text _titleText;

    [SerializeField]
    protected Text _messageText;

    public void Show()
    {
        // Coroutines cannot start on an object that is inactive in the hierarchy, so nothing is
        // shown while the parent is hidden.
        if (!transform.parent.gameObject.activeInHierarchy)
            return;

        gameObject.SetActive(true);

        _content.SetActive(false);
        // Resets to the collapsed shape, 85 wide and 0 high, so every show animates from the same
        // starting point.
        _message.sizeDelta = new Vector2(85, 0);

        StopAllCoroutines();

        _message.DOKill();

        StartCoroutine("AnimateShow");
    }

    private IEnumerator AnimateShow()
    {
        float duration = 0.22f;
        // Phase one takes 0.22 s and raises the height from 0 to _tipHeight at width 85. Phase two
        // takes 0.33 s and widens the bar to _tipWidth. Each wait matches its tween's duration, so
        // the phases run back to back.
        _message.DOSizeDelta(new Vector2(85, _tipHeight), duration);

        yield return new WaitForSeconds(duration);

        duration = 0.33f;
        _message.DOSizeDelta(new Vector2(_tipWidth, _tipHeight), duration);

        yield return new WaitForSeconds(duration);

        _content.SetActive(true);

        yield return new WaitForSeconds(_activeTime);

        Hide();
    }

    public void Hide(bool animate = true)
    {
        StopAllCoroutines();
        _message.DOKill();

        if (animate)
        {
            // An inactive object cannot run the hide coroutine, so a message that is already
            // hidden is left as it is.
            if (gameObject.activeSelf)
            {
                StartCoroutine("AnimateHide");
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    private IEnumerator AnimateHide()
    {
        _content.SetActive(false);

        float duration = 0.33f;
        _message.DOSizeDelta(new Vector2(85, _tipHeight), duration);

        yield return new WaitForSeconds(duration);

        duration = 0.22f;
        _message.DOSizeDelta(new Vector2(85, 0), duration);

        yield return new WaitForSeconds(duration);

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Disabling kills tweens and coroutines through an immediate hide, so the next Show starts
    /// from the collapsed state.
    /// </summary>
    private void OnDisable()
    {
        Hide(false);
    }

    public virtual void OnClick()
    {
        Hide(false);
    }
}

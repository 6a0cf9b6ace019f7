/*
 * Pop-up tip that grows from a thin bar to full width with DOTween and shows a title, a message
 * and a ticket or status-symbol image. After six seconds it shrinks and destroys itself. Clicking
 * it destroys it at once and opens the menu that matches its type. Show and Hide each stop running
 * coroutines and tweens first, so a new call replaces any animation in progress.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ButtonTip : MonoBehaviour
{
    public Text title;
    public Text message;
    public GameObject ticketImages;
    public GameObject reputationImages;

    public ChipRewardImages chipStackHolder;

    private ButtonTipType _type;
    /// <summary>
    /// Final width the tip widens to; Show sets it to 970 on a 4:3 camera and 1055 otherwise.
    /// </summary>
    int tipWidth = 1055;

    private Camera _camera;

    public GameObject content;

    private RectTransform rectTransform;

    private void Update()
    {
    }

    public void ShowTexts(string titleText, string messageText)
    {
        title.text = titleText;
        message.text = messageText;
    }

    /// <summary>
    /// Only Ticket and StatusSymbol change which images are active. Any type is still stored for
    /// OnClick.
    /// </summary>
    public void ShowImage(ButtonTipType type)
    {
        _type = type;
        switch (type)
        {
            case ButtonTipType.Ticket:
                ticketImages.SetActive(true);
                reputationImages.SetActive(false);
                chipStackHolder.gameObject.SetActive(false);
                break;

            case ButtonTipType.StatusSymbol:
                ticketImages.SetActive(false);
                reputationImages.SetActive(true);
                chipStackHolder.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Destroys the tip without animation before opening the menu. A type other than the two
    /// handled opens nothing.
    /// </summary>
    public void OnClick()
    {
        Hide(false);

        switch (_type)
        {
            case ButtonTipType.Ticket:
                MenuManager.Instance.Show<NotoriousMenu>();
                break;

            case ButtonTipType.StatusSymbol:
                MenuManager.Instance.Show<StatusSymbolMenu>();
                break;
        }
    }

    public void Show()
    {
        // Does nothing when this object or a parent is inactive.
        if (!gameObject.activeInHierarchy) return;
        _camera = GameObject.FindGameObjectWithTag("UICam").GetComponent<Camera>();
        if (_camera.aspect == 4F / 3F)
        {
            tipWidth = 970;
        }
        else
        {
            tipWidth = 1055;
        }

        gameObject.SetActive(true);
        content.SetActive(false);

        rectTransform = GetComponent<RectTransform>();
        // Starts collapsed to 247 wide and 0 high; AnimateShow grows the height first and then the
        // width.
        rectTransform.sizeDelta = new Vector2(247, 0);

        StopAllCoroutines();
        GetComponent<RectTransform>().DOKill();

        // The coroutine is started by name, and StopAllCoroutines in Hide cancels it, including
        // its pending automatic hide.
        StartCoroutine("AnimateShow");

        SoundManager.Instance.PlaySound("SponsorshipNotification");
    }

    /// <summary>
    /// Timeline: 0.22 s to reach 275 high, 0.33 s to reach full width, then the content appears.
    /// After a 6 s wait it calls Hide with animation, about 6.55 s after Show.
    /// </summary>
    private IEnumerator AnimateShow()
    {
        float duration = 0.22f;
        rectTransform.DOSizeDelta(new Vector2(247, 275), duration);
        yield return new WaitForSeconds(duration);
        duration = 0.33f;
        rectTransform.DOSizeDelta(new Vector2(tipWidth, 275), duration);

        yield return new WaitForSeconds(duration);

        content.SetActive(true);

        yield return new WaitForSeconds(6f);

        Hide();
    }

    public void Hide(bool animate = true)
    {
        StopAllCoroutines();
        GetComponent<RectTransform>().DOKill();

        if (animate)
        {
            StartCoroutine("AnimateHide");
        }
        else
        {
            Destroy(gameObject);
        }
    }
    
    /// <summary>
    /// Reverses the show: content is hidden, then 0.33 s back to 247 wide and 0.22 s down to zero
    /// height, then the object is destroyed.
    /// </summary>
    private IEnumerator AnimateHide()
    {
        content.SetActive(false);

        float duration = 0.33f;
        rectTransform.DOSizeDelta(new Vector2(247, 275), duration);
        yield return new WaitForSeconds(duration);
        duration = 0.22f;
        rectTransform.DOSizeDelta(new Vector2(247, 0), duration);
        yield return new WaitForSeconds(duration);
            
        Destroy(gameObject);
    }
}

/*
 * Shows a timed sponsor notice that opens as a bar, shows a title, a message and a chip or ticket
 * reward image, then closes itself. ShowOffer and ShowExpired set the reward image and call Show,
 * then set the colours and texts. Show resets the bar to a collapsed size and starts AnimateShow.
 * AnimateShow grows the bar in two steps, reveals the content, waits and calls Hide. Hide and
 * AnimateShow share the rectTransform that Show caches, and each entry point first stops running
 * coroutines and tweens.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class SponsorMessage : MonoBehaviour 
{
    public Color offerTitleColor;
    public Color offerMessageColor;
    public Color expiredTitleColor;
    public Color expiredMessageColor;
    public TicketRewardImages ticketHolder;
    public ChipRewardImages chipStackHolder;


    public Text title;
    public Text message;
    private Camera _camera;

    public GameObject content;
    private RectTransform rectTransform;

    /// <summary>
    /// Target bar width for the second opening step; Show sets it to 970 or 1055 before AnimateShow
    /// reads it.
    /// </summary>
    private int tipWidth = 1055;

    /// <summary>
    /// Hides without the collapse animation, so the bar is gone at once before the sponsor menu
    /// opens.
    /// </summary>
    protected void OnClick() 
    {
        Hide(false);

        MenuManager.Instance.Show<SponsorMenu>();
    }

    public void ShowExpired(SponsorDeal sponsorDeal)
    {
        ShowRewardImages(sponsorDeal);
        Show();
        title.color = expiredTitleColor;
        message.color = expiredMessageColor;

        ShowTexts(LanguageManager.GetText("SPONSOR_EXPIRED"), SponsorManager.Instance.GetTotalText(sponsorDeal));
    }

    public void ShowOffer(SponsorDeal sponsorDeal)
    {
        ShowRewardImages(sponsorDeal);
        Show();
        title.color = offerTitleColor;
        message.color = offerMessageColor;
        ShowTexts(LanguageManager.GetText("NEW_SPONSOR_OFFER"), SponsorManager.Instance.GetTotalText(sponsorDeal));
    }

    private void ShowTexts(string titleText, string messageText)
    {
        title.text = titleText;
        message.text = messageText;
    }

    /// <summary>
    /// Both holders are hidden first, so a reward type other than CHIPS or TICKETS leaves no image
    /// showing.
    /// </summary>
    private void ShowRewardImages(SponsorDeal sponsorDeal) 
    {
        ticketHolder.gameObject.SetActive(false);
        chipStackHolder.gameObject.SetActive(false);
        Debug.Log("TYPE: " + sponsorDeal.rewardType + " AMOUNT: " + sponsorDeal.rewardAmount);
        switch(sponsorDeal.rewardType) 
        {
            case SponsorRewardType.CHIPS:
                chipStackHolder.gameObject.SetActive(true);
                chipStackHolder.Show(sponsorDeal.CalculatedRewardAmount);
                break;
            case SponsorRewardType.TICKETS:
                ticketHolder.gameObject.SetActive(true);
                ticketHolder.Show(sponsorDeal.CalculatedRewardAmount);
                break;
        }
    }

    public void Show() {
        Scene scene = SceneManager.GetActiveScene();
        // Poker and StartScreen use the main camera; any other scene looks up the object tagged
        // UICam.
        if(scene.name == "Poker" || SceneManager.GetActiveScene().name == "StartScreen")
        {
            _camera = Camera.main;
        }
        else 
        {
            _camera = GameObject.FindGameObjectWithTag("UICam").GetComponent<Camera>();
        }

        // The float comparison is exact, so only an aspect equal to 1.3333334f gets the narrower
        // 970 width.
        if(_camera.aspect == 1.3333334f) {
            tipWidth = 970;
        } else {
            tipWidth = 1055;
        }

        // The object is activated before StartCoroutine because Unity cannot start a coroutine on
        // an inactive GameObject; the content stays hidden and the height starts at zero until the
        // bar has opened.
        gameObject.SetActive(true);
        content.SetActive(false);
        rectTransform = GetComponent<RectTransform>();
        rectTransform.sizeDelta = new Vector2(247f, 0f);
        // Stopping coroutines and killing tweens on the RectTransform lets Show restart cleanly if
        // it is called while a show or hide animation is still running.
        StopAllCoroutines();
        DOTween.Kill(GetComponent<RectTransform>());
        // Started by name; StopAllCoroutines in Show and Hide can still stop it.
        StartCoroutine("AnimateShow");
        SoundManager.Instance.PlaySound("SponsorshipNotification");
    }

    /// <summary>
    /// Each wait matches its tween: 0.22 s to grow to 275 high, then 0.33 s to widen to tipWidth,
    /// then the content shows for 4 s, about 4.55 s in all before Hide runs.
    /// </summary>
    IEnumerator AnimateShow() {
        float duration = .22f;
        rectTransform.DOSizeDelta(new Vector2(247f, 275f), duration);
        yield return new WaitForSeconds(duration);

        duration = 0.33f;
        rectTransform.DOSizeDelta(new Vector2(tipWidth, 275f), duration);
        yield return new WaitForSeconds(duration);
        content.SetActive(true);

        yield return new WaitForSeconds(4);

        Hide(true);
    }

    /// <summary>
    /// Both paths stop the show sequence first, so a pending AnimateShow cannot reopen the bar or
    /// start a second hide.
    /// </summary>
    void Hide (bool animate = true) {
        StopAllCoroutines();
        DOTween.Kill(GetComponent<RectTransform>());
        if (animate) {
            StartCoroutine("AnimateHide");
        } else {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Runs AnimateShow's steps in reverse, hiding the content first, and uses the rectTransform
    /// cached by Show.
    /// </summary>
    IEnumerator AnimateHide() {
        content.SetActive(false);
        float duration = .33f;
        rectTransform.DOSizeDelta(new Vector2(247f, 275f), duration);
        yield return new WaitForSeconds(duration);

        duration = 0.22f;
        rectTransform.DOSizeDelta(new Vector2(247f, 0f), duration);
        yield return new WaitForSeconds(duration);
        gameObject.SetActive(false);
    }
}

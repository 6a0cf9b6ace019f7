/*
 * Shows a popup for either a map spot or a boat spot. Show stores the target, activates the popup,
 * scales it in from zero, plays the open sound and sets the question mark by the player's win
 * count. The shown flag turns true only when the scale tween completes. Until then, LateUpdate's
 * click-outside check cannot close the popup. Hide raises the hide event that matches the stored
 * target, clears both targets and deactivates the popup and its background.
 */
using DG.Tweening;
using UnityEngine;

public class InfoPopup : MonoBehaviour
{
    public Transform background;
    public RectTransform popup;
    public GameObject questionMark;

    [HideInInspector]
    public Spot spot;

    [HideInInspector]
    public BoatSpot boatSpot;

    /// <summary>
    /// Set by the scale tween's completion callback and reset in Hide; it gates closing on a click
    /// outside the UI.
    /// </summary>
    private bool shown;

    public virtual void Show(Spot spot)
    {
        this.spot = spot;

        gameObject.SetActive(true);

        Animate();

        SoundManager.Instance.PlaySound("OpenSpotPopup");

        if (questionMark != null)
        {
            StatisticsData data = Statistics.Instance.data;

            // The question mark appears from the third won match on, so with 2 wins it stays
            // hidden.
            if (data.totalMatchesWon >= 3)
            {
                questionMark.SetActive(true);
            }
            else
            {
                questionMark.SetActive(false);
            }
        }
    }

    public virtual void Show(BoatSpot boatSpot)
    {
        this.boatSpot = boatSpot;

        gameObject.SetActive(true);
        // Only the boat-spot path turns the background on, but Hide turns it off for either kind.
        background.gameObject.SetActive(true);

        Animate();

        SoundManager.Instance.PlaySound("OpenSpotPopup");

        if (questionMark != null)
        {
            StatisticsData data = Statistics.Instance.data;

            if (data.totalMatchesWon >= 3)
            {
                questionMark.SetActive(true);
            }
            else
            {
                questionMark.SetActive(false);
            }
        }
    }

    private void Animate()
    {
        // Resetting to zero makes every Show replay the full pop-in, even if the popup was
        // reopened mid-tween.
        popup.localScale = Vector3.zero;
        popup.DOScale(1f, 0.25f).SetEase(Ease.OutBack).OnComplete(() => { shown = true; });
    }

    public virtual void PopupClicked()
    {
        Hide();
    }

    public virtual void BackgroundClicked()
    {
        Hide();
    }

    public void Hide()
    {
        // An already hidden popup returns here, so its hide event is not raised a second time.
        if (gameObject.activeSelf == false)
        {
            return;
        }

        Debug.Log("InfoPopup Hide; spot:" + spot + ", boatSpot:" + boatSpot);

        // If both targets are set, only the spot event is raised.
        if (spot != null)
        {
            MapEvents.HideSpotPopup(spot);
        }
        else if (boatSpot != null)
        {
            MapEvents.HideBoatSpotPopup(boatSpot);
        }

        // Clearing both targets keeps a later Show of the other kind from raising a stale hide
        // event.
        spot = null;
        boatSpot = null;

        gameObject.SetActive(false);
        background.gameObject.SetActive(false);
        shown = false;
    }

    private void LateUpdate()
    {
        if (Input.GetMouseButtonDown(0) && shown == true)
        {
            if (GameManager.Instance.IsPointerOverUIObject() == false)
            {
                Hide();
            }
        }
    }
}

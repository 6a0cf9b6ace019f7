/*
 * Popup with two panels, picked per spot. Large spots use the cluster panel, which names the
 * cluster's colour and tints a text with the cluster's land colour. Other sizes use the normal
 * panel, whose bottom text depends on how many spots lock this one. OnClick scrolls to the
 * cheapest active spot and hides the popup.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class SpotLockedByLinkedInfoPopup : InfoPopup
{
    [Header("Normal popup")]
    public LanguageText topText;

    public LanguageText bottomText;

    public RectTransform normalPopup;

    [Header("Cluster popup")]
    public LanguageText clusterTopText;

    public Text coloredText;

    public LanguageText clusterBottomText;

    public RectTransform clusterPopup;

    public override void Show(Spot spot)
    {
        // The panel is chosen and toggled before base.Show, so the popup field already points at
        // the visible panel when the base display runs.
        if (spot.size == SpotSize.Large)
        {
            popup = clusterPopup;
            clusterPopup.gameObject.SetActive(true);
            normalPopup.gameObject.SetActive(false);
        }
        else
        {
            popup = normalPopup;
            normalPopup.gameObject.SetActive(true);
            clusterPopup.gameObject.SetActive(false);
        }

        base.Show(spot);

        if (spot.size == SpotSize.Large)
        {
            clusterTopText.ShowText(spot.spotId);
            // The colour key is built from the spot's own cluster value, for example COLOR_2, with
            // the localized SPOTS word passed as a suffix.
            clusterBottomText.ShowText("COLOR_" + (int)spot.clusterId, true, " " + LanguageManager.GetText("SPOTS"));
            coloredText.color = ClusterManager.Instance.GetLandColorOfCluster(spot.clusterId);
        }
        else
        {
            topText.ShowText(spot.spotId);
            // Exactly one locking spot uses the singular text key; zero or several use the
            // multiple-link key.
            if (spot.lockedBySpots.Count == 1)
            {
                bottomText.ShowText("SPOT_LOCKEDBYLINK");
            }
            else
            {
                bottomText.ShowText("SPOT_LOCKEDBYMULTIPLELINK");
            }
        }
    }

    public void OnClick()
    {
        CameraControl.Instance.ScrollTo(WorldManager.Instance.GetCheapestActiveSpot().transform, 1, Ease.OutSine);
        Hide();
    }

}

/*
 * Shows the spot's text and the name of the preceding cluster in that cluster's land colour.
 * ScrollToClusterToUnlock hides the popup and scrolls the camera to that cluster's main spot over
 * one second.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class SpotLockedByClusterInfoPopup : InfoPopup
{
   

    public LanguageText topText;

    public LanguageText clusterText;

    private Spot _spot;

    public override void Show(Spot spot)
    {
        base.Show(spot);

        _spot = spot;
        topText.ShowText(spot.spotId);
        // The cluster shown is the one whose enum value is one less than the spot's. For example,
        // a spot with cluster value 3 names the cluster with value 2 and uses the text key
        // REGION_2.
        clusterText.ShowText("REGION_" + (int)WorldManager.Instance.GetCluster((ClusterID)((int)spot.clusterId - 1)).clusterId);
        clusterText._textField.color = ClusterManager.Instance.GetLandColorOfCluster((ClusterID)((int)spot.clusterId - 1));
    }

    public void ScrollToClusterToUnlock()
    {
        Hide();
        CameraControl.Instance.ScrollTo(WorldManager.Instance.GetMainSpotOfCluster((ClusterID)((int)_spot.clusterId - 1)).transform, 1, Ease.OutSine);
    }


}

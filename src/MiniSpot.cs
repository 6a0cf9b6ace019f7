/*
 * Draws one cluster on the mini map, colouring its spot from the cluster's land colour and
 * choosing a ring. It scrolls the main map to the cluster's main spot when clicked.
 */
using UnityEngine;
using UnityEngine.UI;


public class MiniSpot : MonoBehaviour
{
    public ClusterID cluster;

    public Image spot;

    public Image ringCompleted;

    public Image ringLocked;

    public Image ringUnlocked;

    /// <summary>
    /// The display is refreshed each time the object is enabled, so cluster state is read again on
    /// every enable.
    /// </summary>
    private void OnEnable()
    {
        Show();
    }

    void Show()
    {
        gameObject.SetActive(true);

        HandleRing();
        HandleSpot();
    }

    void HandleSpot()
    {
        spot.color = ClusterManager.Instance.GetLandColorOfCluster(cluster);
    }

    /// <summary>
    /// All rings are hidden first, then exactly one is shown. Clusters above NONE get the unlocked
    /// ring and the rest get the locked ring. ringCompleted stays hidden here.
    /// </summary>
    void HandleRing()
    {
        ringCompleted.gameObject.SetActive(false);
        ringLocked.gameObject.SetActive(false);
        ringUnlocked.gameObject.SetActive(false);

        if (cluster > ClusterID.NONE)
        {
            ringUnlocked.gameObject.SetActive(true);
        }
        else
        {
            ringLocked.gameObject.SetActive(true);
        }
    }

    public void Clicked()
    {
        MapEvents.MapScrollTo(WorldManager.Instance.GetMainSpotOfCluster(cluster).spotId);
    }
}

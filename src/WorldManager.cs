/*
 * Scene singleton for the world map. It collects boat spots from a holder transform, finds spots
 * across its clusters and the notorious spot list, and picks the spot or cluster the player should
 * be pointed at. It also tints the land, sea and halo materials per cluster and scrolls the camera
 * to spots. Start places the camera when arriving from the start screen and updates the friend
 * upsell schedule. Map scroll requests and match results arrive through static events subscribed
 * in Awake and dropped in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handles the consistency of the current spot status of the game
/// </summary>
public class WorldManager : MonoBehaviour
{
    #region Singleton

    public static WorldManager Instance;
    private void Awake()
    {
        // A second instance destroys only this component, not its GameObject. Destroy is deferred,
        // so the rest of Awake still runs for it, including the subscriptions below.
        if (Instance == null)
            Instance = this;
        else
            Destroy(this);

        // Every child of boatSpotHolder must carry a BoatSpot. SpotId is the key, so two children
        // with the same id make Dictionary.Add throw.
        boatSpots = new Dictionary<string, BoatSpot>();
        for (int i = 0; i < boatSpotHolder.childCount; i++)
        {
            BoatSpot boatSpot = boatSpotHolder.GetChild(i).GetComponent<BoatSpot>();
            boatSpots.Add(boatSpot.SpotId, boatSpot);
        }


        MapEvents.OnMapScrollTo += OnScrollTo;
        MatchManager.OnMatchPlayed += OnMatchPlayed;

        // Colours are read once here, before any tween, and kept as the baseline for
        // RevertWorldColor. Only the first land renderer is sampled, and its colour stands for all
        // of them.
        landColor = worldRenderers[0].material.color;
        seaColor = seaRenderer.material.color;
        haloColor = haloRenderer.material.color;
    }

    #endregion Singleton
	
    private void OnDestroy()
    {
        MapEvents.OnMapScrollTo -= OnScrollTo;
        MatchManager.OnMatchPlayed -= OnMatchPlayed;
    }

    private void Start()
    {
        MapEvents.ShowMapUI("WORLD");
        MapEvents.WorldLoaded();

       // The camera is placed only when arriving from the start screen or when no previous scene
       // is recorded.
       if (SceneLoader.Instance.PreviousSceneName == "StartScreen" ||
            string.IsNullOrEmpty(SceneLoader.Instance.PreviousSceneName))
        {
            //The system will enter in this if only and only if the user plays the intro animation.
            if (Singleton<SaveAndLoadProxy>.Instance.LoadInt("IntroAnimationDone", -1) !=
                -1)
            {
                // Clusters are walked in array order and only the first whose main spot is not
                // Completed is used, after which the loop breaks. If every main spot is Completed,
                // the camera is not moved.
                for (int i = 0; i < clusters.Length; i++)
                {
                    Spot mainSpot = clusters[i].GetMainSpot();
                    if (mainSpot.state != SpotState.Completed)
                    {
                        // In the first cluster, a player with no matches played gets the MIAMI
                        // spot's popup opened after one second. The camera target can still be
                        // replaced by the last-result check below.
                        if (clusters[i].clusterId == ClusterID.CLUSTER1 &&
                            Singleton<Statistics>.Instance.data.totalMatchesPlayed < 1)
                        {
                            mainSpot = GetSpot("MIAMI");
                            StartCoroutine(ShowSpotPopupDelayed(mainSpot));
                        }

                        // A stored last result takes priority: the camera goes to that match's
                        // spot. If the id is unknown or names a completed main spot, it falls back
                        // to this cluster's main spot.
                        if (Singleton<MatchManager>.Instance.LastResult != null)
                        {
                            mainSpot = GetSpot(Singleton<MatchManager>.Instance.LastResult.spotId);
                            if (mainSpot == null ||
                                (mainSpot.spotType == SpotType.MainSpot && mainSpot.state == SpotState.Completed))
                            {
                                mainSpot = GetMainSpotOfCluster(clusters[i].clusterId);
                            }
                        }

                        // A duration of 0 jumps straight to the spot, then the camera zooms to
                        // 27.5 over 0.1 s.
                        CameraControl.Instance.ScrollTo(mainSpot.transform, 0, Ease.Linear);
                        CameraControl.Instance.Zoom(27.5f, 0.1f);
                        break;
                    }
                }
            }
        }
        else if (SceneLoader.Instance.PreviousSceneName == "Poker")
        {
            // Returning from the Poker scene shows an interstitial ad and leaves the camera alone.
            Singleton<AdManager>.Instance.ShowInterstitialAd(AdTiming.POKER_END);
        }

        if (Singleton<SaveAndLoadProxy>.Instance.LoadInt("IntroAnimationDone", -1) != -1)
        {
            Debug.Log("FriendManager.Instance.ShowUpsell:" + Singleton<FriendManager>.Instance.ShowUpsell);
            // Spot upsells are reset on every visit after the intro, whether or not a new one is
            // shown.
            MapEvents.ResetSpotUpsell();
            if (Singleton<FriendManager>.Instance.ShowUpsell)
            {
                Spot cheapestSpotActive = GetCheapestActiveSpot();
               cheapestSpotActive.ShowFriendCarouselUpsell();


                // timesShown is incremented to include this showing and then used as an index into
                // UPSELL_INTERVAL. Example: a saved 1 becomes 2, and if the list has at least 3
                // entries, entry 2 is used. With 30 matches played and an interval of 5, the next
                // upsell is saved for match 35.
                int timesShown = Singleton<SaveAndLoadProxy>.Instance.LoadInt(FriendManager.TIMES_UPSELL_SHOWN_SAVE_KEY);
                timesShown++;

                int interval = -1;
                if (FriendManager.UPSELL_INTERVAL.Count > timesShown)
                {
                    interval = FriendManager.UPSELL_INTERVAL[timesShown];
                  
                }
                // The count and the next threshold are saved only while list entries remain. Once
                // timesShown reaches the list length, -1 is stored as the next upsell match and
                // the count is not saved.
                if (interval != -1)
                { 
                    Singleton<SaveAndLoadProxy>.Instance.SaveInt(FriendManager.TIMES_UPSELL_SHOWN_SAVE_KEY, timesShown);
                    Singleton<SaveAndLoadProxy>.Instance.SaveInt(FriendManager.NEXT_UPSELL_SAVE_KEY,
                        Singleton<Statistics>.Instance.data.totalMatchesPlayed + interval);

                    Debug.Log(Singleton<Statistics>.Instance.data.totalMatchesPlayed +
                              " matches + FriendManager.UPSELL_INTERVAL[" + timesShown + "]:" +
                              (Singleton<Statistics>.Instance.data.totalMatchesPlayed +
                               FriendManager.UPSELL_INTERVAL[timesShown]));
                }
                else
                {
                    Singleton<SaveAndLoadProxy>.Instance.SaveInt(FriendManager.NEXT_UPSELL_SAVE_KEY, -1);
                }
            }
        }
    }

    [SerializeField]
    private GameObject m_FriendCarousel = null;

    public GameObject GetFriendCarousel
    {
        get
        {
            return m_FriendCarousel;
        }
    }

    public RewardData data;

    /// <summary>
    /// Static, so one lock value is shared by all instances and outlives scene loads.
    /// </summary>
    private static bool _userInputLocked;

    public static bool UserInputLocked
    {
        get
        {
            return _userInputLocked;
        }
        set
        {
            _userInputLocked = value;
        }
    }

    /// <summary>
    /// Waits one second of scaled time, then simulates a click on the spot.
    /// </summary>
    IEnumerator ShowSpotPopupDelayed(Spot spot)
    {
        yield return new WaitForSeconds(1);
        spot.ClickedSpot();
    }


    private void Update()
    {
        
    }



    /// <summary>
    /// Only GetActiveCluster relies on index i holding the cluster with enum value i + 1; the other
    /// lookups match by clusterId.
    /// </summary>
    public WorldCluster[] clusters;


	/// <summary>
	/// Spots that belong to no cluster. They are searched after the clusters and are filtered out
	/// by GetCheapestActiveSpot.
	/// </summary>
	public List<Spot> notoriousSpots;



	#region World Color
	[Header("World meshes")]
	public MeshRenderer[] worldRenderers;
	public MeshRenderer seaRenderer;
	public MeshRenderer haloRenderer;


	private Color landColor;
	private Color seaColor;
	private Color haloColor;
	/// <summary>
	/// Change world's color.
	/// </summary>
	/// <param name="id">Id.</param>
	/// <param name="duration">Duration.</param>
	public void ChangeWorldColor(ClusterID id, float duration = 0)
	{
        // CLUSTER0 restores the captured baseline colours, always over 0.5 s; the duration
        // argument is used only for the other clusters.
        if(id == ClusterID.CLUSTER0)
        {
            RevertWorldColor(0.5f);
        }
        else
        {
            Color colorLand = ClusterManager.Instance.GetLandColorOfCluster((ClusterID)id);
            Color colorSea = ClusterManager.Instance.GetSeaColorOfClusterId((ClusterID)id);
            Color colorHalo = ClusterManager.Instance.GetHaloColorOfClusterId((ClusterID)id);

            ChangeWorldColor(colorLand, colorSea, colorHalo, duration);
        }
    }

	public void ChangeWorldColor(Color landColor, Color seaColor, Color haloColor, float duration = 0)
	{
		// Each renderer's own material is tweened, and all land renderers go to the same target
		// colour.
		haloRenderer.material.DOColor(haloColor, duration);
		for(int i=0; i<worldRenderers.Length; i++)
		{
			worldRenderers[i].material.DOColor(landColor, duration);
		}
		seaRenderer.material.DOColor(seaColor, duration);
	}


	public void RevertWorldColor(float duration)
	{

		ChangeWorldColor(landColor, seaColor, haloColor, duration);

	}
	#endregion

	

	/// <summary>
	/// Gets the details of a Spot searching by id in its name.
	/// </summary>
	/// <returns>The spot.</returns>
	/// <param name="spotId">Spot identifier.</param>
	public Spot GetSpot(string spotId)
    {
        // Clusters are searched in array order before the notorious spots, so the first match wins
        // if an id repeats. GetSpots(true) also adds each cluster's main spot to that cluster's
        // stored list.
        Spot result = null;
        for (int i = 0; i < clusters.Length; i++)
        {
            result = clusters[i].GetSpots(true).Find((s) => s.spotId == spotId);
            if (result != null)
            {
                break;
            }
        }

        if (result == null)
        {
            result = notoriousSpots.Find((s) => s.spotId == spotId);
        }

        return result;
    }

    public void ScrollTo(string spotId, float duration, Ease easeType)
    { 
        Spot spot = GetSpot(spotId);
        ScrollTo(spot,  duration,  easeType);
    }

    /// <summary>
    /// Scrolls the camera to some spot in the world scene.
    /// </summary>
    /// <param name="spot">Spot.</param>
    /// <param name="duration">Duration.</param>
    /// <param name="easeType">Ease type.</param>
    public void ScrollTo(Spot spot, float duration, Ease easeType)
    {
        // An unknown id yields a null spot, and the camera does not move.
        if (spot != null)
        {
            // Notorious spots aim the camera at their cameraLookAt transform instead of the spot's
            // own transform.
            if (spot.spotType == SpotType.NotoriousSpot)
            {
                CameraControl.Instance.ScrollTo(spot.cameraLookAt, duration, easeType);
            }
            else
            {
                CameraControl.Instance.ScrollTo(spot.transform, duration, easeType);
            }
        }
    }

    private void OnScrollTo(string spotId)
    {
        // Handler for MapEvents.OnMapScrollTo, which scrolls for one second with InOutSine easing.
        ScrollTo(spotId, 1, Ease.InOutSine);
    }

	public void ScrollTo(BoatSpot spot, float duration, Ease easeType)
	{

		CameraControl.Instance.ScrollTo(spot.transform,
			duration, easeType);
	}

    private void OnMatchPlayed(object sender, MatchResultEventArgs m)
    {
        //after a daily challenge the camera will scroll to the cheapest active spot
        if (m.matchResult.spotId.Contains("DAILYCHALLENGE"))
        {
            // Any result whose spot id contains DAILYCHALLENGE triggers an instant jump, because
            // the duration is 0.
            ScrollTo(GetCheapestActiveSpot(), 0, DG.Tweening.Ease.Linear);
        }
    }

    /// <summary>
    /// Gets the cheapest unlocked spot.
    /// </summary>
    /// <returns>The cheapest active spot.</returns>
    public Spot GetCheapestActiveSpot()
    {
        // Candidates are the Unlocked spots, or the LockedByLevel spots when no spot is unlocked.
        List<Spot> availableSpots = GetAllSpotsWithState(SpotState.Unlocked);

        // If no spot is active as we are sure that user can play tournaments leveled up, the logical consequence is that the user haven't play the main spot yet.
        if (availableSpots.Count == 0)
        {
            availableSpots = GetAllSpotsWithState(SpotState.LockedByLevel);
        }

        // The loop runs backwards so that removing an entry does not shift indices it has yet to
        // visit.
        for (int i = availableSpots.Count - 1; i >= 0; i--)
        {
            if (availableSpots[i].spotType == SpotType.NotoriousSpot)
            {
                availableSpots.Remove(availableSpots[i]);
            }
        }

        // Ascending by buyinChips, so unlocked buy-ins of 500, 200 and 1000 return the 200 spot.
        // List.Sort is not stable, so among equal buy-ins any one may come first.
        availableSpots.Sort((x, y) => x.matchInfo.buyinChips.CompareTo(y.matchInfo.buyinChips));

        if (availableSpots.Count > 0)
        {
            return availableSpots[0];
        }

        // With no candidate left, it falls back to the active cluster's main spot, which is null
        // if no cluster has that id.
        return GetMainSpotOfCluster(GetActiveCluster());

    }

    public Spot GetMainSpotOfCluster(ClusterID cluster)
    {
        // The first cluster with a matching id wins; if none matches, null is returned.
        Spot result = null;
        for (int i = 0; i < clusters.Length; i++)
        {
            if (clusters[i].clusterId == cluster)
            {
                result = clusters[i].GetMainSpot();
                break;
            }
        }

        return result;
    }

    public List<Spot> GetAllMainSpots()
    {
        List<Spot> spots = new List<Spot>();
        for (int i = 0; i < clusters.Length; i++)
        {
            // Gives one entry per cluster, in array order, including null where a cluster has no
            // main spot.
            spots.Add(clusters[i].GetMainSpot());
        }

        return spots;
    }

    public List<Spot> GetAllSpotsWithState(SpotState spotState)
    {
        List<Spot> spots = GetAllSpots();
        List<Spot> result = new List<Spot>();

        for(int i = 0; i < spots.Count; i++)
        {
            if (spots[i].state == spotState)
            {
                result.Add(spots[i]);
            }
        }

        return result;
    }

    public List<Spot> GetAllSpots()
    {
        // Cluster spots, with main spots included through GetSpots(true), come first and notorious
        // spots last; no duplicates are removed.
        List<Spot> spots = new List<Spot>();
        for (int i = 0; i < clusters.Length; i++)
        {
            spots.AddRange(clusters[i].GetSpots(true));
        }
        spots.AddRange(notoriousSpots);
        return spots;
    }

    public bool IsSpotIdNotorious(string spotId)
    {
        Spot spot = GetSpot(spotId);
        if(spot != null && spot.spotType == SpotType.NotoriousSpot)
        {
            return true;
        }
        return false;
    }

    public WorldCluster GetCluster(ClusterID clusterId)
    {
        for (int i = 0; i < clusters.Length; i++)
        {
            if (clusters[i].clusterId == clusterId)
            {
                return clusters[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the share of the cluster's spots, main spot included, whose finishedAtPosition is
    /// between 1 and 3. Example: 3 such spots out of 8 gives 0.375. An unknown cluster returns 0.
    /// </summary>
    public float GetClusterProgress(ClusterID clusterId)
    {
        WorldCluster cluster = GetCluster(clusterId);

        if (cluster == null)
        {
            return 0;
        }

        List<Spot> spots = cluster.GetSpots(true);
        int doneSpots = 0;
        for (int i = 0; i < spots.Count; i++)
        {
            if (spots[i].data.finishedAtPosition >= 1 && spots[i].data.finishedAtPosition <= 3)
            {
                doneSpots++;
            }
        }
        return ((float)doneSpots / (float)spots.Count);
    }

    public bool CheckIfMainSpot(Spot spot)
    {
        for (int i = 0; i < clusters.Length; i++)
        {
            if (clusters[i].GetMainSpot() == spot)
            {
                return true;
            }
        }

        return false;
    }


    /// <summary>
    /// Gets the game cluster the user is currently in
    /// </summary>
    /// <returns>the active cluster</returns>
    public ClusterID GetActiveCluster()
    {
        //Returns the last unlocked cluster's number,
        // or CLUSTER1 if only the first cluster is unlocked so far

        for (int i = clusters.Length - 1; i >= 0; i--)
        {
            // Index i is expected to hold the cluster with enum value i + 1; clusters that break
            // this are skipped. Scanning from the end, the first completed main spot decides the
            // result. Example: with three clusters, if cluster 2's main spot is Completed and
            // cluster 3's is not, value 3 is returned. If the last cluster is completed, it
            // returns itself, and if none is completed, CLUSTER1 is returned.
            ClusterID clusterId = (ClusterID)(i + 1);

            if (clusters[i].clusterId == clusterId)
            {
                Spot mainSpot = clusters[i].GetMainSpot();

                if (mainSpot.state == SpotState.Completed)
                {
                    if (i == clusters.Length - 1)//Last cluster, do not report next cluster
                    {
                        return clusterId;
                    }
                    return (ClusterID)(i + 2);//The next cluster is the active cluster
                }
            }

        }
        return ClusterID.CLUSTER1;
    }





    #region Boats
    public Transform boatSpotHolder;
    private Dictionary<string, BoatSpot> boatSpots;

    public BoatSpot GetBoatSpot(string spotId)
    {
        // Unknown ids return null instead of raising KeyNotFoundException.
        if (!boatSpots.ContainsKey(spotId))
            return null;

        return boatSpots[spotId];
    }

    public bool IsBoatSpotUnlocked(string spotId)
    {
        bool unlocked = false;

        BoatSpot mainSpot = GetBoatSpot(spotId);

        if (mainSpot != null)
        {
            // A boat is unlocked when TournamentManager does not report too low a level for its
            // UserLevelLock; an unknown id counts as locked.
            unlocked = !Singleton<TournamentManager>.Instance.NotEnoughLevel(mainSpot.UserLevelLock);
        }

        return unlocked;
    }

    #endregion Boats
}

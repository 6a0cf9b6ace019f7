/*
 * Creates, tracks, persists and expires timed shop offers, and exposes them through static events.
 * Triggers such as scene loads, cluster animation completion, the F8 key and scheduled offers call
 * TryToActivateOffer or ActivateOffer. These stamp an expiry time, attach a shop product, record
 * the offer in the active and known lists, refresh the HUD alerts, save, and raise
 * OnOfferActivated. A once-per-second check and matching purchases remove entries from the active
 * list through DeactivateOffer, which also saves and raises OnActiveOfferExpired. All state lives
 * in a single OfferSaveData that is stored as JSON and restored in Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class OfferManager : MonoBehaviour
{
    /// <summary>
    /// Holds two lists: offers keeps every offer built so far, so GetOfferData can return it with
    /// its activation count, and activeOffers holds the ones currently running.
    /// </summary>
    private OfferSaveData data;

    private OfferConfig offerConfig;

    private const float MAX_MONEY_SPEND_TO_ALLOW_OFFERS = 15f;
    /// <summary>
    /// One day in seconds: 1 × 24 × 60 × 60 = 86400.
    /// </summary>
    private const float TIME_INTERVAL_OFFERS_NON_PAYING_USER = 1 * 24 * 60 * 60;

    private const int INCREASE_CHIPS_PERCENTAGE_OUT_OF_CHIPS = 100;
    private const int INCREASE_CHIPS_PERCENTAGE_OUT_OF_CHIPS_NON_PAYERS = 100;
    private const int INCREASE_CHIPS_PERCENTAGE_OUT_OF_TICKETS = 100;

    /// <summary>
    /// Offer durations in seconds, one hour each.
    /// </summary>
    private const int DURATION_OUT_OF_CHIPS = 3600;
    private const int DURATION_OUT_OF_TICKETS = 3600;

    /// <summary>
    /// Set in Awake; the last instance to wake wins.
    /// </summary>
    private static OfferManager _instance;

    public static Action<OfferData> OnOfferActivated;
    public static Action<OfferData> OnFoundActivatedOffers;
    public static Action OnActiveOfferExpired;

    public OfferSaveData Data
    {
        get { return data; }
    }

    void Awake()
    {
        _instance = this;

        ShopManager.OnShopProductBought += OnShopProductBought;
        GameEvents.OnClusterAnimationCompleted += OnClusterAnimationCompleted;
        SceneManager.sceneLoaded += OnSceneLoaded;
        InputManager.OnKeyDownInput += OnInput;
        ScheduledOfferManager.OnScheduledOfferActivated += OnScheduledOfferActivated;

        offerConfig = new OfferConfig();
        // Load must run before the repeating expiry check, which reads data.activeOffers.
        Load();

        // Calls CheckExpireTimes by name right away and every second after; renaming that method
        // breaks this without a compile error.
        InvokeRepeating("CheckExpireTimes", 0, 1);
    }

    public static OfferManager Instance 
    { 
        get { return _instance; } 
    }

    private void OnScheduledOfferActivated(OfferData offerData)
    {
        ActivateOffer(offerData);
        Save();
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        // Refreshes HUD alerts on every scene except StartScreen.
        if (scene.name != "StartScreen")
        {
            HandleAlerts();
        }

        // Out-of-currency checks run only when entering the world scene from somewhere other than
        // StartScreen.
        if (scene.name == SceneNames.WORLD_SCENE && SceneLoader.Instance.PreviousSceneName != "StartScreen")
        {
            StartCoroutine(CheckForOutOfTicketsOffer());
            StartCoroutine(CheckForOutOfChipsOffer());
            // The starter pack is offered only when exactly two matches have been played.
            if (Statistics.Instance.data.totalMatchesPlayed == 2)
            {
                StartCoroutine(ShowFirstStarterPack());
            }
        }
    }

    void OnInput(KeyCode key)
    {
        if (key == KeyCode.F8)
        {
            // F8 tries both out-of-currency offers at once, through the normal activation rules.
            TryToActivateOffer(OfferType.OUT_OF_CHIPS);
            TryToActivateOffer(OfferType.OUT_OF_TICKETS);
        }
    }

    private void CheckExpireTimes()
    {
        for (int i = 0; i < data.activeOffers.Count; i++)
        {
            // Uses strict less-than, so an offer expiring at the current time is kept until a
            // later tick.
            if (data.activeOffers[i].expireTime < TimeManager.Instance.RealTime)
            {
                DeactivateOffer(data.activeOffers[i]);
            }
        }
    }

    private IEnumerator CheckForOutOfChipsOffer()
    {
        // Waits until the end of the frame before reading progress and spot data.
        yield return new WaitForEndOfFrame();

        bool alreadyActive = data.activeOffers.Any(offerData => offerData.type == OfferType.OUT_OF_CHIPS);

        if (alreadyActive)
        {
            yield break;
        }

        ClusterID clusterId = GameProgressInfo.Instance.ClusterID;
        int currentRegionProgress = GameProgressInfo.Instance.RegionProgress;
        if (currentRegionProgress >= 0)
        {
            WorldCluster cluster = WorldManager.Instance.GetCluster(clusterId);
            List<Spot> spots = cluster.GetSpots(true);

            for (int i = 0; i < spots.Count; i++)
            {
                Spot spotInfo = spots[i];
                bool hasAccessToGame = spotInfo.state.Equals(SpotState.Unlocked);

                // Triggers on the first unlocked spot that costs no tickets but needs more chips
                // than the player holds; one match is enough.
                if (hasAccessToGame && 
                    spotInfo.matchInfo.buyinTickets == 0 && 
                    spotInfo.matchInfo.buyinChips > PlayerManager.Instance.UserChips)
                {
                    TryToActivateOffer(OfferType.OUT_OF_CHIPS);
                    break;
                }
            }   
        }
    }

    private IEnumerator CheckForOutOfTicketsOffer()
    {
        yield return new WaitForEndOfFrame();

        bool alreadyActive = data.activeOffers.Any(offerData => offerData.type == OfferType.OUT_OF_TICKETS);

        if (alreadyActive)
        {
            yield break;
        }

        //only show if Notorious is not available
        if (NotoriousList.Instance.IsChallengeAvailable())
        {
            yield break;
        }

        ClusterID clusterId = GameProgressInfo.Instance.ClusterID;
        int currentRegionProgress = GameProgressInfo.Instance.RegionProgress;
        // Requires region progress of at least 10.
        if (currentRegionProgress >= 10)
        {
            WorldCluster cluster = WorldManager.Instance.GetCluster(clusterId);
            List<Spot> spots = cluster.GetSpots(true);
            for (int i = 0; i < spots.Count; i++)
            {
                Spot spotInfo = spots[i];
                bool hasAccessToGame = spotInfo.state.Equals(SpotState.Unlocked);

                // A spot qualifies when it is unlocked, has finishedAtPosition below 1, and has a
                // ticket buy-in above the player's tickets.
                if (hasAccessToGame && spotInfo.data.finishedAtPosition < 1 && spotInfo.matchInfo.buyinTickets > PlayerManager.Instance.UserTickets)
                {
                    TryToActivateOffer(OfferType.OUT_OF_TICKETS);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Turns each currency's HUD alert on when at least one active offer is priced in it; offers in
    /// other currency types are ignored.
    /// </summary>
    private void HandleAlerts()
    {
        if (HUD.Instance == null)
        {
            return;
        }

        List<OfferData> offersInTickets = new List<OfferData>();
        List<OfferData> offersInChips = new List<OfferData>();

        for (int i = 0; i < data.activeOffers.Count; i++)
        {
            switch (data.activeOffers[i].product.currencyType)
            {
                case ShopProductCurrencyType.CHIPS:
                    offersInChips.Add(data.activeOffers[i]);
                    break;
                case ShopProductCurrencyType.TICKET:
                    offersInTickets.Add(data.activeOffers[i]);
                    break;
            }
        }

        if (offersInTickets.Count == 0)
        {
            HUD.Instance.SetAlertActive(ShopProductCurrencyType.TICKET, false);
        }
        else
        {
            HUD.Instance.SetAlertActive(ShopProductCurrencyType.TICKET, true);
        }

        if (offersInChips.Count == 0)
        {
            HUD.Instance.SetAlertActive(ShopProductCurrencyType.CHIPS, false);
        }
        else
        {
            HUD.Instance.SetAlertActive(ShopProductCurrencyType.CHIPS, true);
        }
    }

    private void OnClusterAnimationCompleted()
    {
        TryToActivateOffer(OfferType.START_CLUSTER_PACK);
    }

    private IEnumerator ShowFirstStarterPack()
    {
        yield return new WaitForEndOfFrame();

        TryToActivateOffer(OfferType.START_CLUSTER_PACK);
    }

    private string GetOfferIDString(OfferType offerType, ClusterID clusterID)
    {
        string result = string.Empty;

        // For cluster X and OUT_OF_CHIPS the id is X_OUT_OF_CHIPS, with both parts upper-cased,
        // giving one id per offer type per cluster.
        result = clusterID.ToString().ToUpper() + "_" + offerType.ToString().ToUpper();

        return result;
    }

    public void TryToActivateOffer(OfferType offerType)
    {               
        // Ids are built against the active cluster from WorldManager.
        ClusterID clusterId = WorldManager.Instance.GetActiveCluster();

        bool offerAlreadyActive = data.activeOffers.Any(offerData => offerData.id == GetOfferIDString(offerType, clusterId));
        if (offerAlreadyActive)
        {
            return;
        }

        OfferData currentOffer = GetOfferData(offerType, clusterId);

        bool isTimeInterval = false;
        // Re-offer rule for users with no purchases: an offer already shown at least once comes
        // back once RealTime - duration - expireTime exceeds a day. With duration 3600 and expiry
        // at T, that means after T + 3600 + 86400, and the bonus is then set to the non-payer
        // percentage.
        if (ShopManager.Instance.GetProductBoughtAmount() == 0 &&
            currentOffer.activations > 0 &&
            TimeManager.Instance.RealTime - currentOffer.duration - currentOffer.expireTime > TIME_INTERVAL_OFFERS_NON_PAYING_USER)
        {
            isTimeInterval = true;          
            currentOffer.increasePercentage = INCREASE_CHIPS_PERCENTAGE_OUT_OF_CHIPS_NON_PAYERS;
        }

        // Otherwise activation needs fewer activations than maxActivations, and a maxActivations
        // of 0 puts no cap on activations.
        if (isTimeInterval || currentOffer.activations < currentOffer.maxActivations || currentOffer.maxActivations == 0)
        {
            ActivateOffer(currentOffer);
        }
    }

    /// <summary>
    /// Checks neither activation limits nor an existing active entry with the same id;
    /// TryToActivateOffer does those checks for its callers.
    /// </summary>
    public void ActivateOffer(OfferData tempOffer, bool showPopup = true)
    {
        Debug.Log("#### ActivateOffer increasePercentage = " + tempOffer.increasePercentage);
        tempOffer.activations++;
        tempOffer.expireTime = TimeManager.Instance.RealTime + tempOffer.duration;
        tempOffer.product = ShopManager.Instance.GetOffer(tempOffer);

        //we only save reference to the active offer list
        //this is for continuing the timer in case of closing the game and reopening it
        data.activeOffers.Add(tempOffer);

        // Adds to the known list only the first time, so later lookups in GetOfferData find it.
        if (!data.offers.Contains(tempOffer))
        {
            data.offers.Add(tempOffer);
        }

        if (tempOffer.type == OfferType.OUT_OF_CHIPS)
        {
            data.hasSeenOutOfChipsOffer = true;
        }

        if (showPopup)
        {
            ShowOfferPopup(tempOffer);
        }

        // Alerts and the save run before the event, so listeners see the offer already stored.
        HandleAlerts();
        Save();
     
        if (OnOfferActivated != null)
        {
            OnOfferActivated(tempOffer);
        }
    }

    void ShowOfferPopup(OfferData offerData)
    {
        MenuManager.Instance.Show<OfferMenu>(offerData);
    }

    /// <summary>
    /// Shows the first active offer with the given id; does nothing if none matches or the data is
    /// not loaded.
    /// </summary>
    public void ShowOfferPopup(string id)
    {
        if (data == null || data.activeOffers == null)
        {
            return;
        }
        foreach (var offerData in data.activeOffers)
        {
            if (offerData.id == id)
            {
                ShowOfferPopup(offerData);
                break;
            }
        }
    }

    public bool HasActiveOffer()
    {
        if (data == null || data.activeOffers == null)
        {
            return false;
        }
        if (data.activeOffers.Count > 0)
        {
            return true;
        }
        return false;
    }

    public bool HasActiveOfferWithType(OfferType offerType)
    {
        if (data == null || data.activeOffers == null)
        {
            return false;
        }
        if (data.activeOffers.Any(offerData => offerData.type == offerType))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the stored offer for this type and cluster if one exists, keeping its activation
    /// count and expiry; otherwise builds a new one. Types other than the three handled return
    /// null.
    /// </summary>
    OfferData GetOfferData(OfferType offerType, ClusterID clusterId)
    {
        for (int i = 0; i < data.offers.Count; i++)
        {
            if (GetOfferIDString(offerType, clusterId) == data.offers[i].id)
            {
                return data.offers[i];
            }
        }

        OfferData offerData = null;

        switch (offerType)
        {
            case OfferType.START_CLUSTER_PACK:
                // Cluster packs come from OfferConfig's per-type, per-cluster table, with titles
                // localized from their keys.
                offerData = offerConfig.offerDict[offerType][clusterId];
                offerData.title = LanguageManager.GetText(offerData.titleKey);
                offerData.subTitle = LanguageManager.GetText(offerData.subTitleKey);
                break;

            case OfferType.OUT_OF_CHIPS:
                offerData = new OfferData
                {
                    title = LanguageManager.GetText("SPECIAL_CHIPS_OFFER"),
                    subTitle = LanguageManager.GetText("SPECIAL_CHIPS_OFFER_SUBTITLE"),
                    increasePercentage = INCREASE_CHIPS_PERCENTAGE_OUT_OF_CHIPS,
                    type = OfferType.OUT_OF_CHIPS,
                    duration = DURATION_OUT_OF_CHIPS,
                    maxActivations = 1
                };
                break;

            case OfferType.OUT_OF_TICKETS:
                offerData = new OfferData
                {
                    title = LanguageManager.GetText("SPECIAL_TICKET_OFFER"),
                    subTitle = LanguageManager.GetText("SPECIAL_TICKET_OFFER_SUBTITLE"),
                    increasePercentage = INCREASE_CHIPS_PERCENTAGE_OUT_OF_TICKETS,
                    type = OfferType.OUT_OF_TICKETS,
                    duration = DURATION_OUT_OF_TICKETS,
                    maxActivations = 1
                };
                break;

            default:
                return null;
        }

        // Shared styling for every newly built offer: the id, text colours, and background colours
        // taken from the cluster, with the gradient at half alpha.
        offerData.id = GetOfferIDString(offerType, clusterId);
        offerData.titleTextColor = Color.white;
        offerData.subtitleTextColor = new Color(0, 0, 0, 0.588235294f);
        offerData.freeTextColor = new Color(0, 0, 0, 0.588235294f);
        offerData.backGradientColor = ClusterManager.Instance.GetSeaColorOfClusterId(clusterId);
        offerData.backGradientColor.a = 0.5f;
        offerData.backgroundColor = ClusterManager.Instance.GetTableColorOfClusterId(clusterId);

        return offerData;
    }

    void DeactivateOffer(OfferData offer)
    {
        data.activeOffers.Remove(offer);
        Save();

        HandleAlerts();

        if (OnActiveOfferExpired != null)
        {
            OnActiveOfferExpired();
        }
    }

    void OnShopProductBought(ShopProduct shopProduct)
    {
        // Deactivates at most one offer per purchase, the first that matches.
        for (int i = 0; i < data.activeOffers.Count; i++)
        {
            ShopProduct shopOfferProduct = data.activeOffers[i].product;
            // A purchase matches an offer only when id, tickets, chips and type all agree, since a
            // discounted product can share an id with the regular one and two offers can share a pack.
            if (shopProduct.id == shopOfferProduct.id && shopProduct.tickets == shopOfferProduct.tickets && shopProduct.chips == shopOfferProduct.chips && shopProduct.type == shopOfferProduct.type)
            {
                DeactivateOffer(data.activeOffers[i]);
                break;
            }
        }
    }

    /// <summary>
    /// True once an out-of-chips offer has been activated, or while one is active.
    /// </summary>
    public bool HasSeenOutOfChipsOffer()
    {
        if (data.hasSeenOutOfChipsOffer)
        {
            return true;
        }

        if (data.activeOffers != null && data.activeOffers.Count > 0)
        {
            for (int i = 0; i < data.activeOffers.Count; i++)
            {
                if (data.activeOffers[i].type == OfferType.OUT_OF_CHIPS)
                {
                    return true;
                }
            }
        }

        return false;
    }

    void Save()
    {
        // Saves the whole OfferSaveData as JSON under the OfferSaveData key; Load reads the same
        // key.
        string json = JsonUtility.ToJson(data);
        SaveAndLoadProxy.Instance.Save("OfferSaveData", json);
    }

    void Load()
    {
        string json = SaveAndLoadProxy.Instance.Load("OfferSaveData");
        // No saved data gives empty lists, so later code can read them without null checks.
        if (string.IsNullOrEmpty(json))
        {
            data = new OfferSaveData();
            data.activeOffers = new List<OfferData>();
            data.offers = new List<OfferData>();
            data.hasSeenOutOfChipsOffer = false;
        }
        else
        {
            data = JsonUtility.FromJson<OfferSaveData>(json);

            // Restored offers are announced later by LoadDelay, not here.
            StartCoroutine(LoadDelay());
        }
    }

    IEnumerator LoadDelay()
    {
        // After two seconds each restored active offer is raised through OnFoundActivatedOffers,
        // so components that subscribed by then, such as ItemActiveChecker, rebuild their lists.
        yield return new WaitForSeconds(2f);
        for (int i = 0; i < data.activeOffers.Count; i++)
        {
            if (OnFoundActivatedOffers != null)
            {
                OnFoundActivatedOffers(data.activeOffers[i]);
            }
        }
    }
}

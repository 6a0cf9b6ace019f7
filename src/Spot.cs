/*
 * Represents one location on the world map as a MonoBehaviour. It keeps a saved progress record
 * per spotId and works out a SpotState from several inputs: the best finishing place, whether the
 * previous cluster's main spot is completed, whether its linked prerequisite spots are completed,
 * and the user's level. It then draws that state as ring material, fill colour, label, lock badge,
 * trophy or avatar. Awake subscribes to static game events, loads saved data and sets a first
 * state; Start assigns the cluster and builds the display. Later, match results, completed
 * neighbours, comets and purchases drive recalculation through SetState, which only assigns.
 * ShowState draws, and ChangeState does both, then saves.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DG.Tweening;
using System.Text.RegularExpressions;
using TMPro;
using System.Collections;
using UnityEngine.SceneManagement;

/// <summary>
/// Every handler below is subscribed on every spot, so most of them first check whether the event
/// concerns this spot or one of its prerequisites.
/// </summary>
public class Spot : MonoBehaviour
{
    /// <summary>
    /// Key for the saved SpotData and the identifier matched against match results, friend lists,
    /// prerequisite lookups and the special "LASVEGAS" spot.
    /// </summary>
    public string spotId;
    /// <summary>
    /// Filled by SetCluster from the parent WorldCluster; SetState uses the value minus one to find
    /// the previous cluster's main spot.
    /// </summary>
    internal ClusterID clusterId;

    [Header("Spot data")]
    public SpotState state;
    /// <summary>
    /// Persisted as JSON under spotId. finishedAtPosition 0 means no recorded finish, and places 1
    /// to 3 count as a completed spot.
    /// </summary>
    public SpotData data;
    public SpotType spotType;
    /// <summary>
    /// Assigned from NotoriousList in SetState, ShowAdditives and ClickedSpot, and only for
    /// NotoriousSpot types.
    /// </summary>
    internal NotoriousPlayer notoriousPlayer;

    [Header("Optional")]
    public Transform cameraLookAt;

    [Header("Match info")]
    public MatchInfo matchInfo;

    [Header("Locks")]
    public List<Spot> lockedBySpots;

    [Header("Graphics")]
    public SpotSize size;
    public Transform spotFill;
    public MeshRenderer spotRing;
    public SpriteRenderer laurel;
    public SpriteRenderer reputationStar;
    [SerializeField]
    private TextMeshPro m_levelLockText;
    public SpotText spotText;

    [Header("Animations")]
    public TrophyAnimation trophy;
    public RingAnimation ringAnimation;
    public AvatarAnimation avatarAnimation;
    public GameObject mainSpotActiveAnimation;
    public GameObject mainSpotInActiveAnimation;

    [Header("Trigger distance")]
    public float triggerDistance;
    public bool debug;
    private bool faded;
    /// <summary>
    /// Scale captured in Awake so the comet bounce in OnCometReachedTarget can return to it.
    /// </summary>
    private Vector3 startScale;
    public bool betaLock;
    private FriendCarousel _friendCarousel;
    /// <summary>
    /// Set once a main spot has played its cluster-unlock flow, so OnClickedTrophy does not run
    /// that flow again.
    /// </summary>
    public bool mainSpotAlreadyCompleted;

    /// <summary>
    /// Data must be loaded before SetState, because SetState reads data.finishedAtPosition to
    /// decide whether the spot is already completed.
    /// </summary>
    void Awake()
    {
        MatchManager.OnMatchPlayed += OnMatchPlayed;
        MapEvents.OnIntroCompleted += OnIntroCompleted;
        MapEvents.OnSpotCompleted += OnSpotCompleted;
        MapEvents.OnClusterCompleted += OnClusterCompleted;
        MapEvents.OnShownStaticTrophy += OnShownStaticTrophy;
        MapEvents.OnClickedTrophy += OnClickedTrophy;
        MapEvents.OnCometReachedTarget += OnCometReachedTarget;
        MapEvents.OnResetSpotUpsell += OnResetSpotUpsell;
        GameEvents.OnStatusSymbolBought += OnBoughtStatusSymbol;
        LanguageManager.OnLanguageChanged += LanguageChanged;
        FriendManager.OnFriendsLoaded += OnFriendsLoaded;

        // Copies the id into matchInfo so match data carries the id of the spot it belongs to.
        matchInfo.spotId = spotId;
        startScale = transform.localScale;

        LoadSpot();

        if (SaveAndLoadProxy.Instance != null)
        {
            // When the intro flag has never been saved (default -1), every spot stays plainly
            // Locked; Init and OnIntroCompleted refresh it later.
            if (SaveAndLoadProxy.Instance.LoadInt("IntroAnimationDone", -1) == -1)
            {
                state = SpotState.Locked;
            }
            else
            {
                SetState();
            }
        }

        // Called directly so a friend list that is already loaded gets a carousel without waiting
        // for the event.
        OnFriendsLoaded();

        // A main spot that was already completed when the map loaded is marked, so clicking its
        // trophy raises only SpotCompleted.
        if (MatchManager.Instance.CanCompleteMainSpotWithoutGold(this) && state == SpotState.Completed)
        {
            mainSpotAlreadyCompleted = true;
        }
    }

    /// <summary>
    /// Removes every subscription made in Awake, so the static events stop calling into a destroyed
    /// spot.
    /// </summary>
    private void OnDestroy()
    {
        MatchManager.OnMatchPlayed -= OnMatchPlayed;
        MapEvents.OnIntroCompleted -= OnIntroCompleted;
        MapEvents.OnSpotCompleted -= OnSpotCompleted;
        MapEvents.OnClusterCompleted -= OnClusterCompleted;
        MapEvents.OnShownStaticTrophy -= OnShownStaticTrophy;
        MapEvents.OnClickedTrophy -= OnClickedTrophy;
        MapEvents.OnCometReachedTarget -= OnCometReachedTarget;
        MapEvents.OnResetSpotUpsell -= OnResetSpotUpsell;
        GameEvents.OnStatusSymbolBought -= OnBoughtStatusSymbol;
        LanguageManager.OnLanguageChanged -= LanguageChanged;
        FriendManager.OnFriendsLoaded -= OnFriendsLoaded;

    }

    void Start()
    {
        SetCluster();

        // Because && binds tighter than ||, a full Init runs when there is no SceneLoader, or when
        // the previous scene was not "Poker" and no match result is pending.
        if ((SceneLoader.Instance == null ||
            SceneLoader.Instance.PreviousSceneName != "Poker" &&
            MatchManager.Instance.LastResult == null))
        {
            Init(matchInfo, true);
        }
        else
        {
            // In this branch only additives and the basic look are refreshed, and full Init is
            // skipped; locked states get just the cluster fill colour.
            if (SceneLoader.Instance.PreviousSceneName != "Poker" &&
            MatchManager.Instance.LastResult == null)
            {
                ShowPrize();
            }

            ShowAdditives();
            switch (state)
            {
                case SpotState.Unlocked:
                case SpotState.Completed:
                    ShowState();
                    break;
                case SpotState.Locked:
                case SpotState.LockedByCluster:
                case SpotState.LockedByReputation:
                case SpotState.LockedByReputationAndLinks:
                case SpotState.LockedByLevel:
                case SpotState.LockedByLevelAndLinks:
                case SpotState.LockedByLinks:
                case SpotState.LockedByBeta:
                    SetSpotFill(null);
                    break;
            }
        }

        // Announced after the display is set up, so listeners see the spot's final initial state.
        MapEvents.SpotInit(this);
    }

    #region Labels

    /// <summary>
    /// Labels are rebuilt only while the world scene is active.
    /// </summary>
    void LanguageChanged()
    {

        if (SceneManager.GetActiveScene().name == SceneNames.WORLD_SCENE)
        {
            SetLabel();
        }
    }

    /// <summary>
    /// Places the label under the spot according to its size, with a lower offset for the
    /// "LASVEGAS" spot. It then shows the name with a buy-in, using tickets first, then chips.
    /// </summary>
    void SetLabel()
    {
        if (spotText != null)
        {
            switch (size)
            {
                case SpotSize.Small:
                    spotText.transform.localPosition = new Vector3(0, -1, 0.25f);
                    break;
                case SpotSize.Medium:
                    spotText.transform.localPosition = new Vector3(0, -1.25f, 0.25f);
                    break;
                case SpotSize.Large:
                    if (spotId == "LASVEGAS")
                    {
                        spotText.transform.localPosition = new Vector3(0f, -2f, 0.2f);
                    }
                    else
                    {
                        spotText.transform.localPosition = new Vector3(0f, -1.75f, 0.2f);
                    }
                    break;

            }
            switch (state)
            {
                case SpotState.Unlocked:
                    // An Unlocked spot with neither a ticket nor a chip buy-in gets no SetSpotName
                    // call, so its label keeps its previous text.
                    if (matchInfo.buyinTickets > 0)
                    {
                        spotText.SetSpotName(spotId, true, matchInfo.buyinTickets.ToString());
                    }
                    else if (matchInfo.buyinChips > 0)
                    {
                        spotText.SetSpotName(spotId, false, UITools.ShortFormatNumber(matchInfo.buyinChips, false));
                    }
                    break;

                case SpotState.Locked:
                case SpotState.LockedByCluster:
                case SpotState.LockedByReputation:
                case SpotState.LockedByReputationAndLinks:
                case SpotState.LockedByLevel:
                case SpotState.LockedByLevelAndLinks:
                case SpotState.LockedByLinks:
                case SpotState.LockedByBeta:
                case SpotState.Completed:
                    // The buy-in shows only for finishes of 2 or worse. Position 1 and position 0
                    // (never finished) both show the name with an empty buy-in; for example, a
                    // Locked spot with no finish shows no price.
                    if (data.finishedAtPosition > 1)
                    {
                        if (matchInfo.buyinTickets > 0)
                        {
                            spotText.SetSpotName(spotId, true, matchInfo.buyinTickets.ToString());
                        }
                        else if (matchInfo.buyinChips > 0)
                        {
                            spotText.SetSpotName(spotId, false, UITools.ShortFormatNumber(matchInfo.buyinChips, false));
                        }
                    }
                    else
                    {
                        spotText.SetSpotName(spotId, false, string.Empty);
                    }

                    break;
            }
        }
    }
    #endregion

    /// <summary>
    /// Removes the carousel only when it is in upsell mode; a friend carousel is left in place.
    /// </summary>
    void OnResetSpotUpsell()
    {
        if (_friendCarousel != null && _friendCarousel.Upsell)
        {
            Destroy(_friendCarousel.gameObject);
            _friendCarousel = null;
        }
    }

    /// <summary>
    /// Looks up this spot's friends in the manager's per-spot dictionary. A null dictionary returns
    /// without touching the carousel. An empty result removes a friend carousel but keeps an upsell
    /// one. Otherwise the carousel is created on demand and filled.
    /// </summary>
    void OnFriendsLoaded()
    {
        List<PlayerItem> playerItems = new List<PlayerItem>();
        Dictionary<string, List<PlayerItem>> spotFriendList = FriendManager.Instance.GetSpotFriendList;
        if (spotFriendList != null)
        {
            foreach (KeyValuePair<string, List<PlayerItem>> pair in spotFriendList)
            {
                if (pair.Key == spotId && pair.Value != null)
                {
                    playerItems = pair.Value;
                    break;
                }
            }
        }
        else
        {
            return;
        }

        if (playerItems.Count == 0)
        {
            if (_friendCarousel != null && !_friendCarousel.Upsell)
            {
                Destroy(_friendCarousel.gameObject);
                _friendCarousel = null;
            }

            return;
        }

        if (_friendCarousel == null)
        {
            GameObject go = Instantiate(WorldManager.Instance.GetFriendCarousel);
            // Passing false keeps the prefab's local position, rotation and scale relative to the
            // spot.
            go.transform.SetParent(gameObject.transform, false);
            _friendCarousel = go.GetComponent<FriendCarousel>();
        }
        // An existing carousel, upsell or not, is reused and re-initialised with the friend list.
        _friendCarousel.Init(spotId, playerItems);
    }

    /// <summary>
    /// Creates the carousel on demand in the same way as OnFriendsLoaded, then puts it into upsell
    /// mode.
    /// </summary>
    public void ShowFriendCarouselUpsell()
    {
        if (_friendCarousel == null)
        {
            GameObject go = Instantiate(WorldManager.Instance.GetFriendCarousel);
            go.transform.SetParent(gameObject.transform, false);
            _friendCarousel = go.GetComponent<FriendCarousel>();
        }
        _friendCarousel.InitUpsell(spotId);
    }


    /// <summary>
    /// Every spot receives every match result: the played spot updates its result, and spots that
    /// depend on it refresh their links.
    /// </summary>
    void OnMatchPlayed(object sender, MatchResultEventArgs e)
    {
        if (string.IsNullOrEmpty(spotId)) return;

        SetCluster();

        MatchResult matchResult = e.matchResult;

        if (matchResult.spotId == spotId)
        {
            CameraControl.Instance.ScrollTo(transform, 0, Ease.Linear);
            CheckLines();
            // A lower place number is better. For example, a stored 3 and a new 1 give 1 < 3, so 1
            // is saved and animated. A stored 1 and a new 2 keep 1 and show the static trophy.
            if (MatchManager.Instance.CheckMatchWon(this, matchResult.placeNumber))
            {
                if (matchResult.placeNumber < data.finishedAtPosition || data.finishedAtPosition == 0)
                {
                    // ChangeState below saves data, so the new best place is persisted together
                    // with the Completed state.
                    data.finishedAtPosition = matchResult.placeNumber;
                    ChangeState(SpotState.Completed);
                    ShowTrophyWithAnimation(matchResult.placeNumber);
                }
                else
                {
                    ChangeState(SpotState.Completed);
                    ShowTrophyWithoutAnimation();
                    MapEvents.ShownStaticTrophy(this);
                    SoundManager.Instance.FadeIn("WorldMusic", 0.3f, true);
                    CameraControl.Instance.ScrollTo(transform, 0, Ease.Linear);
                    SocialManager.Instance.BackendSavePlayer();
                }
            }
            else
            {
                // A lost match recomputes the lock state. An earlier finish in the top three then
                // restores Completed and the static trophy.
                SetState();
                SoundManager.Instance.FadeIn("WorldMusic", 0.3f, true);
                if (spotType == SpotType.NotoriousSpot)
                {
                    avatarAnimation.ScaleAvatar();
                }
                else if (data.finishedAtPosition <= 3 && data.finishedAtPosition != 0)
                {
                    ChangeState(SpotState.Completed);
                    ShowTrophyWithoutAnimation();
                    MapEvents.ShownStaticTrophy(this);
                }

                CameraControl.Instance.ScrollTo(transform, 0, Ease.Linear);
                CameraControl.Instance.Zoom(27.5f, 0.5f);
                SocialManager.Instance.BackendSavePlayer();
            }
        }
        else
        {
            // check if this spot is requiring the matched spot
            Spot unlockingSpot = lockedBySpots.Find(s => s.spotId == matchResult.spotId);
            if (unlockingSpot == null)
            {
                Init(matchInfo, false);
            }
            else
            {
                // Skipping the played spot's line leaves it incomplete here even if that spot is
                // already Completed.
                CheckLines(matchResult.spotId);
                ShowPrize();
                if (spotType == SpotType.NotoriousSpot)
                {
                    SetState();
                }
                // A plainly Locked spot is not redrawn here; the other states, including any
                // locks, are redrawn.
                if (state != SpotState.Locked)
                {
                    ShowState();
                }
            }
        }
    }

    /// <summary>
    /// The checkLock argument is not read. State is recomputed only after the intro has finished;
    /// before that, the Locked state from Awake is drawn as is.
    /// </summary>
    public void Init(MatchInfo info, bool checkLock)
    {
        matchInfo = info;
        // Skipped outside play mode, where the save proxy and managers are not driving the map.
        if (Application.isPlaying)
        {
            if (SaveAndLoadProxy.Instance.LoadInt("IntroAnimationDone", -1) != -1)
            {
                SetState();
                if (spotType == SpotType.NotoriousSpot)
                {
                    avatarAnimation.ScaleAvatar();
                }
            }
            ShowState();
            ShowPrize();
            CheckLines();
            ShowAdditives();
        }
    }

    void SaveSpot()
    {
        // Saves the whole SpotData as JSON under spotId.
        SaveAndLoadProxy.Instance.Save(spotId, JsonUtility.ToJson(data));
    }

    /// <summary>
    /// Keeps the inspector-assigned data when nothing is saved under spotId or the JSON parses to
    /// null.
    /// </summary>
    void LoadSpot()
    {
        if (SaveAndLoadProxy.Instance != null)
        {
            string loadedSpot = SaveAndLoadProxy.Instance.Load(spotId);
            if (!string.IsNullOrEmpty(loadedSpot))
            {
                SpotData d = JsonUtility.FromJson<SpotData>(loadedSpot);
                if (d != null)
                {
                    data = d;
                }
            }
        }
    }

    /// <summary>
    /// The parent must exist, because transform.parent is read without a check. Any parent without
    /// a WorldCluster gives ClusterID.NONE, and the id is mirrored into matchInfo as an int.
    /// </summary>
    void SetCluster()
    {
        WorldCluster cluster = transform.parent.GetComponent<WorldCluster>();
        if (cluster != null)
        {
            clusterId = cluster.clusterId;
        }
        else
        {
            clusterId = ClusterID.NONE;
        }
        matchInfo.clusterId = (int)clusterId;
    }

    /// <summary>
    /// A line is marked complete when its prerequisite is Completed and is not the ignored id, or,
    /// for every line, when this spot itself is Completed.
    /// </summary>
    void CheckLines(string ignore = null)
    {
        for (int i = 0; i < lockedBySpots.Count; i++)
        {
            if ((lockedBySpots[i].state == SpotState.Completed && lockedBySpots[i].spotId != ignore) || state == SpotState.Completed)
            {
                LineManager.Instance.GetLine(this, lockedBySpots[i]).LineComplete();
            }
        }
    }

    /// <summary>
    /// A null colour means the cluster's spot colour. The cluster is refreshed first, so the colour
    /// follows the current parent.
    /// </summary>
    public void SetSpotFill(Color? color)
    {
        if (spotFill == null)
        {
            return;
        }

        SetCluster();

        // The "LASVEGAS" spot renders its fill with a SkinnedMeshRenderer on the "SpotLayer"
        // sorting layer; the others use a MeshRenderer.
        if (spotId == "LASVEGAS")
        {
            spotFill.GetComponent<SkinnedMeshRenderer>().sortingLayerName = "SpotLayer";
            if (color == null)
            {
                spotFill.GetComponent<SkinnedMeshRenderer>().material.color = ClusterManager.Instance.GetSpotColorOfClusterId(clusterId);
            }
            else
            {
                spotFill.GetComponent<SkinnedMeshRenderer>().material.color = (Color)color;
            }
        }
        else
        {
            if (color == null)
            {
                spotFill.GetComponent<MeshRenderer>().material.color = ClusterManager.Instance.GetSpotColorOfClusterId(clusterId);
            }
            else
            {
                spotFill.GetComponent<MeshRenderer>().material.color = (Color)color;
            }

        }
    }

    /// <summary>
    /// Only notorious spots have additives: the player's avatar and a laurel chosen by list
    /// position, dimmed to translucent black while plainly Locked.
    /// </summary>
    void ShowAdditives()
    {
        if (spotType == SpotType.NotoriousSpot)
        {
            notoriousPlayer = NotoriousList.Instance.GetPlayer(spotId);
            avatarAnimation.avatar.sprite = notoriousPlayer.avatar;
            laurel.sprite = NotoriousList.Instance.GetLaurelForIndex(notoriousPlayer.notoriousListPosition);


            if (state == SpotState.Locked)
            {
                laurel.color = new Color(0, 0, 0, 0.4f); ;
            }
            else
            {
                laurel.color = Color.white;
            }

        }
    }

    /// <summary>
    /// Shows the static trophy or avatar only for a Completed spot whose finish is between 1 and 3.
    /// </summary>
    void ShowPrize()
    {
        if (state == SpotState.Completed && data.finishedAtPosition <= 3 && data.finishedAtPosition > 0)
        {
            ShowTrophyWithoutAnimation();
        }
    }

    /// <summary>
    /// Draws the current state without changing it: fill and label first, then ring material, ring
    /// animation, main-spot animation objects and the level badge.
    /// </summary>
    void ShowState()
    {
        SetSpotFill(null);
        SetLabel();

        switch (state)
        {
            case SpotState.Unlocked:

                // Stops tweens that target the ring renderer before it is set to white.
                spotRing.DOKill();
                spotRing.material = MaterialLibrary.GetMaterial("SpotWhite");

                // The ring animation runs only in Unlocked; the other states handled here turn it
                // off.
                ToggleRingAnimation(true);

                if (size == SpotSize.Large && mainSpotActiveAnimation != null)
                {
                    // The inactive animation object is toggled whenever the active one is
                    // assigned, so both must be set on large spots.
                    mainSpotInActiveAnimation.SetActive(false);
                    mainSpotActiveAnimation.SetActive(true);
                }
                if (reputationStar != null)
                {
                    reputationStar.gameObject.SetActive(false);
                }
                break;


            case SpotState.LockedByCluster:
            case SpotState.LockedByReputation:
            case SpotState.LockedByReputationAndLinks:
            case SpotState.LockedByLevel:
            case SpotState.LockedByLevelAndLinks:
            // Plain Locked and LockedByBeta are not handled in this switch, so those spots keep
            // their current ring and badge.
            case SpotState.LockedByLinks:

                spotRing.material = MaterialLibrary.GetMaterial("SpotBlack");

                ToggleRingAnimation(false);

                if (size == SpotSize.Large && mainSpotActiveAnimation != null)
                {
                    mainSpotInActiveAnimation.SetActive(true);
                    mainSpotActiveAnimation.SetActive(false);
                }

                if (state == SpotState.LockedByReputationAndLinks || state == SpotState.LockedByReputation || state == SpotState.LockedByLevel || state == SpotState.LockedByLevelAndLinks)
                {
                    if (reputationStar != null)
                    {
                        reputationStar.gameObject.SetActive(true);
                        if (m_levelLockText != null)
                        {
                            // A one-digit level uses font size 12 and two or more digits use 9.
                            // For example, a level lock of 12 is written in size 9.
                            if (matchInfo.userLevelLock <= 9)
                            {
                                m_levelLockText.fontSize = 12;
                            }
                            else
                            {
                                m_levelLockText.fontSize = 9;
                            }
                            m_levelLockText.text = matchInfo.userLevelLock.ToString();
                        }
                    }
                }
                else
                {
                    if (reputationStar != null)
                    {
                        reputationStar.gameObject.SetActive(false);
                    }
                }
                break;

            case SpotState.Completed:
                // Finishes outside 1 to 3 leave the ring material unchanged.
                switch (data.finishedAtPosition)
                {
                    case 1:
                        spotRing.material = MaterialLibrary.GetMaterial("SpotGold");
                        break;
                    case 2:
                        spotRing.material = MaterialLibrary.GetMaterial("SpotSilver");
                        break;
                    case 3:
                        spotRing.material = MaterialLibrary.GetMaterial("SpotBronze");
                        break;
                }

                if (size == SpotSize.Large && mainSpotActiveAnimation != null)
                {
                    mainSpotInActiveAnimation.SetActive(false);
                    mainSpotActiveAnimation.SetActive(true);
                }

                ToggleRingAnimation(false);
                if (reputationStar != null)
                {
                    reputationStar.gameObject.SetActive(false);
                }
                break;
        }
    }

    /// <summary>
    /// Sets the state, draws it, refreshes additives and saves, even when the state is the same.
    /// SpotStateChanged is raised only on a real change.
    /// </summary>
    void ChangeState(SpotState newState)
    {
        if (debug)
        {
            Debug.Log("Changed state of " + spotId + " new state is " + newState.ToString());
        }

        SpotState oldState = state;
        state = newState;

        ShowState();
        ShowAdditives();
        SaveSpot();

        if (oldState != newState)
        {
            MapEvents.SpotStateChanged(this);
        }
    }

    /// <summary>
    /// Maps the notorious list's status to a spot state. The parameter hides the state field inside
    /// this method. notoriousPlayer must already be assigned before the avatar sprite is refreshed.
    /// </summary>
    internal void ChangeState(NotoriousPlayerState state)
    {
        if (spotType != SpotType.NotoriousSpot)
        {
            Debug.LogError("Can't change state of " + spotId + " because it is not a NotoriousSpot");
            return;
        }

        switch (state)
        {
            case NotoriousPlayerState.TOO_HIGH_ON_THE_LIST:
            case NotoriousPlayerState.NEXT_ON_THE_LIST:
                ChangeState(SpotState.Locked);
                break;
            case NotoriousPlayerState.AVAILABLE:
                ChangeState(SpotState.Unlocked);
                break;
            case NotoriousPlayerState.BEATEN:
                ChangeState(SpotState.Completed);
                break;
        }

        if (avatarAnimation != null)
        {
            avatarAnimation.avatar.sprite = notoriousPlayer.avatar;
        }
    }

    public string GetSpotId()
    {
        return spotId;
    }

    /// <summary>
    /// Notorious spots show a static avatar in place of a trophy.
    /// </summary>
    public void ShowTrophyWithoutAnimation()
    {
        if (spotType != SpotType.NotoriousSpot)
        {
            trophy.gameObject.SetActive(true);
            trophy.GetComponent<TrophyAnimation>().ShowStaticTrophy(this, data.finishedAtPosition);
        }
        else
        {
            avatarAnimation.ShowStatic();
        }
    }

    /// <summary>
    /// When a prerequisite shows its static trophy, lines and state are refreshed. The state is
    /// only recomputed here and is not redrawn.
    /// </summary>
    void OnShownStaticTrophy(Spot spot)
    {
        if (lockedBySpots.Find(s => s.spotId == spot.spotId))
        {
            CheckLines();
            SetState();
        }
    }

    /// <summary>
    /// Hides the home button, focuses the camera and plays confetti in the colour of the place. A
    /// place outside 1 to 3 passes a null material. "LASVEGAS" gets no trophy and raises
    /// VegasCompleted in place of ShownAnimatedTrophy.
    /// </summary>
    public void ShowTrophyWithAnimation(int finishedAtPosition)
    {
        if (HUD.Instance != null)
        {
            HUD.Instance.HideHomeButton();
        }

        CameraControl.Instance.ScrollTo(transform, 0, Ease.Linear);
        if (trophy != null && spotType != SpotType.NotoriousSpot && spotId != "LASVEGAS")
        {
            trophy.gameObject.SetActive(true);
            CameraControl.Instance.CloseUp(trophy.lookAt, this);
            WorldManager.Instance.ChangeWorldColor(clusterId);
            Material material = null;
            switch (finishedAtPosition)
            {
                case 1:
                    material = MaterialLibrary.GetMaterial("SpotGold");
                    break;
                case 2:
                    material = MaterialLibrary.GetMaterial("SpotSilver");
                    break;
                case 3:
                    material = MaterialLibrary.GetMaterial("SpotBronze");
                    break;
            }
            ConfettiManager.Instance.ShowConfetti(material);
            // The trophy reads the stored finish rather than the argument; OnMatchPlayed stores
            // the argument just before calling this.
            trophy.ShowAnimatingTrophy(this, data.finishedAtPosition);
        }
        else if (spotType == SpotType.NotoriousSpot)
        {
            CameraControl.Instance.CloseUp(avatarAnimation.lookAt, this);
            WorldManager.Instance.ChangeWorldColor(clusterId);
            Material material = null;
            // A notorious spot always uses gold confetti, whatever the place.
            material = MaterialLibrary.GetMaterial("SpotGold");
            ConfettiManager.Instance.ShowConfetti(material);
            avatarAnimation.ShowAnimation();
        }

        if (spotId == "LASVEGAS")
        {
            MapEvents.VegasCompleted(this);
        }
        else
        {
            MapEvents.ShownAnimatedTrophy(this);
        }
    }

    /// <summary>
    /// Fireworks play only while the trophy object is active in the hierarchy; otherwise the call
    /// does nothing.
    /// </summary>
    public void ShowFireWorks(int amount, Color? color, bool loopAfterBurst)
    {
        if (trophy != null && trophy.gameObject.activeInHierarchy)
        {
            trophy.ShowFireWorks(this, clusterId, amount, color, loopAfterBurst);
        }
    }

    public void StopFireWorks()
    {
        if (trophy != null && trophy.gameObject.activeInHierarchy)
        {
            trophy.StopFireworkSequence(this);
        }
    }

    /// <summary>
    /// The clicked spot raises SpotCompleted, or for a main spot starts the cluster-unlock flow,
    /// after a one-second delay. Other Unlocked spots refresh their lines. Notorious spots
    /// recompute their state, and every spot stops the confetti.
    /// </summary>
    void OnClickedTrophy(Spot spot)
    {
        if (spot.spotId == spotId)
        {
            if (!WorldManager.Instance.CheckIfMainSpot(this))
            {
                StartCoroutine(WaitForCamera(false));
            }
            else
            {
                // When a main spot can complete without gold, the cluster flow runs only on the
                // first click; the flag then routes later clicks to SpotCompleted. Otherwise every
                // click runs the cluster flow.
                if (MatchManager.Instance.CanCompleteMainSpotWithoutGold(this))
                {
                    if (!mainSpotAlreadyCompleted)
                    {
                        MapEvents.StartedClusterUnlockAnimation(spot);
                        // Adds the "ClusterCompleted" lock to the notification manager before the
                        // delayed event starts the cluster flow.
                        NotificationManager.Instance.AddLock("ClusterCompleted");
                        StartCoroutine(WaitForCamera(true));
                        mainSpotAlreadyCompleted = true;
                    }
                    else
                    {
                        StartCoroutine(WaitForCamera(false));
                    }
                }
                else
                {
                    MapEvents.StartedClusterUnlockAnimation(spot);
                    NotificationManager.Instance.AddLock("ClusterCompleted");
                    StartCoroutine(WaitForCamera(true));
                }
            }
        }
        else
        {
            if (state == SpotState.Unlocked)
            {
                CheckLines();
            }
        }

        if (spot.spotId != spotId && spotType == SpotType.NotoriousSpot)
        {
            SetState();
        }
        ConfettiManager.Instance.StopConfetti();
    }


    /// <summary>
    /// Waits one second of scaled time, then raises either SpotCompleted or ClusterCompleted for
    /// this spot.
    /// </summary>
    IEnumerator WaitForCamera(bool clusterCompleted)
    {
        yield return new WaitForSeconds(1);
        if (!clusterCompleted)
        {
            MapEvents.SpotCompleted(this);
        }
        else
        {
            MapEvents.ClusterCompleted(this);
        }
    }

    internal void ToggleRingAnimation(bool enable)
    {
        ringAnimation.gameObject.SetActive(enable);
    }

    /// <summary>
    /// Only non-Unlocked spots fade to black. The state is recomputed when the tween ends, and the
    /// "FadeToBlack" id allows DOTween to kill it by id.
    /// </summary>
    public void FadeOutRing(float duration, float delay)
    {
        if (state != SpotState.Unlocked)
        {
            spotRing.material.DOColor(Color.black, duration).OnComplete(() =>
           {
               SetState();
           }).SetDelay(delay).SetId("FadeToBlack");
        }
    }

    /// <summary>
    /// Draws the current state without recomputing it; notorious spots also scale their avatar.
    /// </summary>
    void OnIntroCompleted()
    {
        if (spotType == SpotType.NotoriousSpot)
        {
            avatarAnimation.ScaleAvatar();
        }
        ShowState();
    }
    /// <summary>
    /// Assigns a state without drawing or saving it, so callers follow with ShowState where needed.
    /// Missing singletons are only logged; the code below still uses them.
    /// </summary>
    public void SetState(List<SpotState> ignore = null)
    {
        if (NotoriousList.Instance == null)
        {
            Debug.LogError("[Spot.cs] NotoriousList.Instance == null, spotType = " + spotType);
        }

        if (WorldManager.Instance == null)
        {
            Debug.LogError("[Spot.cs] WorldManager.Instance == null, spotType = " + spotType);
        }

        if (PlayerManager.Instance == null)
        {
            Debug.LogError("[Spot.cs] PlayerManager.Instance == null, spotType = " + spotType);
        }

        // Notorious spots take their state from the list via ChangeState, which also draws and
        // saves. A top-three finish forces Completed and returns without raising an event.
        if (spotType == SpotType.NotoriousSpot)
        {
            notoriousPlayer = NotoriousList.Instance.GetPlayer(spotId);
            NotoriousPlayerState playerState = NotoriousList.Instance.GetPlayerState(notoriousPlayer.notoriousListPosition);
            ChangeState(playerState);
        } else if ((data.finishedAtPosition <= 3 && data.finishedAtPosition > 0))
        {
            state = SpotState.Completed;
            return;
        }
        else
        {
            SpotState newState = SpotState.Unlocked;

            if (ignore == null)
            {
                ignore = new List<SpotState>();
            }
            // Looks up the main spot of the cluster numbered one below this spot's cluster.
            Spot mainSpotOfCluster = WorldManager.Instance.GetMainSpotOfCluster((ClusterID)((int)clusterId - 1));
            // The result is LockedByCluster whenever that main spot exists, is not Completed, and
            // LockedByCluster is not in the ignore list.
            if ((mainSpotOfCluster != null && mainSpotOfCluster.state != SpotState.Completed && !ignore.Contains(SpotState.LockedByCluster)) || (mainSpotOfCluster != null && mainSpotOfCluster.state != SpotState.Completed && !mainSpotOfCluster.data.sentClusterComet && !ignore.Contains(SpotState.LockedByCluster)))
            {
                newState = SpotState.LockedByCluster;
            }
            else
            {
                if (!ignore.Contains(SpotState.LockedByLinks))
                {
                    // The first prerequisite that is not Completed sets a links lock. If the level
                    // is also too low, it becomes LockedByLevelAndLinks, unless that state is
                    // ignored.
                    for (int i = 0; i < lockedBySpots.Count; i++)
                    {
                        if (lockedBySpots[i].state != SpotState.Completed)
                        {
                            newState = SpotState.LockedByLinks;
                            if (matchInfo.userLevelLock > LevelManager.Instance.GetUserLevel() && !ignore.Contains(SpotState.LockedByLevelAndLinks))
                            {
                                newState = SpotState.LockedByLevelAndLinks;

                            }
                            break;
                        }
                    }
                }
            }

            // The level check runs on Unlocked or LockedByLinks. For example, with a level lock of
            // 10, user level 7 and all prerequisites done, the result is LockedByLevel.
            if (newState != SpotState.LockedByCluster && newState != SpotState.LockedByLevelAndLinks)
            {
                if (matchInfo.userLevelLock > LevelManager.Instance.GetUserLevel() && !ignore.Contains(SpotState.LockedByLevel))
                {
                    newState = SpotState.LockedByLevel;
                }
            }

            state = newState;
            // In this branch the event is raised even when the state is unchanged.
            MapEvents.OnSpotStateChanged(this);
        }

    }

    /// <summary>
    /// Unity calls this when the spot's collider is clicked. Clicks are dropped while map input is
    /// locked or the pointer is over UI.
    /// </summary>
    void OnMouseDown()
    {
        if (WorldManager.UserInputLocked || GameManager.Instance.IsPointerOverUIObject())
        {
            return;
        }
        ClickedSpot();
    }

    /// <summary>
    /// Always scrolls to the spot and raises the unfiltered click. After that the checks run in
    /// order: beta locks take priority, notorious spots report their list status, and other spots
    /// raise an event for their state.
    /// </summary>
    internal void ClickedSpot()
    {
        WorldManager.Instance.ScrollTo(this, 1f, Ease.InOutSine);

        MapEvents.ClickedSpotUnfiltered(this);

        if (spotType == SpotType.NotoriousSpot && notoriousPlayer.lockedByBeta)
        {
            MapEvents.ClickedNotoriousLockedByBeta(this);
        }
        else if (betaLock)
        {
            MapEvents.ClickedSpotLockedByBeta(this);
        }
        else if (spotType == SpotType.NotoriousSpot)
        {
            notoriousPlayer = NotoriousList.Instance.GetPlayer(spotId);
            NotoriousPlayerState playerState = NotoriousList.Instance.GetPlayerState(notoriousPlayer.notoriousListPosition);
            MapEvents.NotoriousSpotClicked(this, playerState);
        }
        else
        {
            // Plain Locked and LockedByBeta states raise no state-specific event.
            switch (state)
            {
                case SpotState.Unlocked:
                    MapEvents.ClickedSpot(this);
                    break;
                case SpotState.LockedByReputation:
                    MapEvents.ClickedSpotLockedByReputation(this);
                    break;
                case SpotState.LockedByLinks:
                    MapEvents.ClickedSpotLockedByLink(this);
                    break;
                case SpotState.LockedByReputationAndLinks:
                    MapEvents.ClickedSpotLockedByReputationAndLink(this);
                    break;
                case SpotState.LockedByLevel:
                    MapEvents.ClickedSpotLockedByLevel(this);
                    break;
                case SpotState.LockedByLevelAndLinks:
                    MapEvents.ClickedSpotLockedByLevelAndLink(this);
                    break;
                case SpotState.LockedByCluster:
                    MapEvents.ClickedSpotLockedByCluster(this);
                    break;
                case SpotState.Completed:
                    // Only a first-place finish raises ClickedSpotCompleted; other completed
                    // places go through ClickedSpot like an unlocked spot.
                    if (data.finishedAtPosition == 1)
                    {
                        MapEvents.ClickedSpotCompleted(this);
                    }
                    else
                    {
                        MapEvents.ClickedSpot(this);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Sends a comet from this spot to spotRequesting along their shared line, with the link
    /// accepted in either direction. Missing links or lines are only logged.
    /// </summary>
    public void CometRequest(Spot spotRequesting, bool followComet = false)
    {
        if (spotRequesting.lockedBySpots.Contains(this) || lockedBySpots.Contains(spotRequesting))
        {
            LinkedLine line = LineManager.Instance.GetLine(this, spotRequesting);
            if (line != null)
            {
                Comet comet = CometManager.Instance.GetComet();
                comet.gameObject.SetActive(true);
                comet.transform.position = transform.position;
                comet.Fly(line._points, 2, spotRequesting);
                SoundManager.Instance.PlaySound("CometSparkle");
                SoundManager.Instance.FadeIn("CometSparkle", 1);
                SoundManager.Instance.FadeOutAfter("CometSparkle", 2);

                // The camera follows the comet only on request and when the comet has a helper
                // object.
                if (followComet && comet.helper != null)
                {
                    CameraControl.Instance.LookAtFor(comet.helperDuration, comet.helper.transform);
                }

                line.AnimateLine(2);
            }
            else
            {
                Debug.LogWarning("Can't show a comet from |" + spotId + "| to |" + spotRequesting.spotId + "| because we have no LinkedLine");
            }
        }
        else
        {
            Debug.LogWarning("Can't show a comet from |" + spotId + "| to |" + spotRequesting.spotId + "| since they are not connected.");
        }
    }


    /// <summary>
    /// When a prerequisite completes while this spot is still locked, a followed comet flies from
    /// it to this spot. The state is recomputed now and drawn when the comet arrives.
    /// </summary>
    void OnSpotCompleted(Spot completedSpot)
    {
        if (lockedBySpots.Contains(completedSpot) &&
            state != SpotState.Unlocked &&
            state != SpotState.Completed)
        {
            completedSpot.CometRequest(this, followComet: true);
            SetState();
        }
    }

    /// <summary>
    /// Completion of the previous cluster's main spot forces LockedByCluster and saves it. Any
    /// other main-spot completion refreshes notorious spots.
    /// </summary>
    void OnClusterCompleted(Spot completedSpot)
    {
        if (completedSpot.spotType == SpotType.MainSpot && (int)completedSpot.clusterId == (int)clusterId - 1)
        {
            ChangeState(SpotState.LockedByCluster);
        }
        else if (completedSpot.spotType == SpotType.MainSpot && spotType == SpotType.NotoriousSpot)
        {
            SetState();
            ShowState();
        }
    }

    /// <summary>
    /// Scales the spot up to 1.25 over 0.1, then back to startScale over 0.3 after a 0.1 delay.
    /// During a cluster animation it only sets the pulse material.
    /// </summary>
    void OnCometReachedTarget(Comet comet, Spot spot)
    {
        if (spot == this)
        {
            transform.DOScale(Vector3.one * 1.25f, 0.1f).SetEase(Ease.Linear);
            transform.DOScale(startScale, 0.3f).SetEase(Ease.OutSine).SetDelay(0.1f);

            if (ClusterAnimationManager.IsActive)
            {
                spotRing.material = MaterialLibrary.GetMaterial("SpotPulse");
            }
            else
            {
                if (!ClusterAnimationManager.UnlockClusterActive)
                {
                    SoundManager.Instance.StopAudio("CometSparkle");
                    SoundManager.Instance.PlaySound("BouncingSpot", pitch: UnityEngine.Random.Range(0.9f, 1.1f));
                }
                // The state is recomputed and drawn when the comet lands. A spot that is still
                // locked pulses and then fades to black over 1 after 0.5; FadeOutRing recomputes
                // the state again when the fade ends.
                SetState();
                ShowState();
                switch (state)
                {
                    case SpotState.Unlocked:
                    case SpotState.Completed:
                        break;
                    case SpotState.Locked:
                    case SpotState.LockedByCluster:
                    case SpotState.LockedByReputation:
                    case SpotState.LockedByReputationAndLinks:
                    case SpotState.LockedByLevel:
                    case SpotState.LockedByLevelAndLinks:
                    case SpotState.LockedByLinks:
                    case SpotState.LockedByBeta:
                        spotRing.material = MaterialLibrary.GetMaterial("SpotPulse");
                        FadeOutRing(1, 0.5f);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// A purchase can change a level or reputation condition, so the state is recomputed and drawn.
    /// Any open map popup is closed only when the state changed.
    /// </summary>
    void OnBoughtStatusSymbol(StatusSymbolInfo obj)
    {
        SpotState oldState = state;
        SetState();
        ShowState();
        if (oldState != state)
        {
            MapCanvas.HideOpenedPopup();
        }
    }
}

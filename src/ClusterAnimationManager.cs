/*
 * Runs the map's scripted sequences: a first-run intro (full or short), a cluster-unlock sequence
 * when a cluster is completed, and an end-game camera flight that finishes with a trophy, confetti
 * and congratulation messages. One instance registers itself in the static Instance and subscribes
 * to MapEvents in Awake, then unsubscribes in OnDestroy. The intro and unlock coroutines lock
 * input and hide the map and HUD canvas groups, move the camera and fly comets along lines between
 * spots through CometManager, then restore the canvases and release the lock. The static flags
 * IsActive, UnlockClusterActive and EndAnimationActive tell other code which sequence is running.
 * Intro completion is saved under "IntroAnimationDone" and checked in Start.
 * ShowCometsOverAllSpotsConnected spreads comets outward from a cluster's main spot in up to four
 * waves.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ClusterAnimationManager : MonoBehaviour {
    /// <summary>
    /// Set by the first instance to wake; any later instance removes this component instead.
    /// </summary>
    public static ClusterAnimationManager Instance;

    [Header("Intro spot")]
    public Spot fakeSpot;
    public LinkedLine fakeLine;
    public Spot spotToFocusOnAfterIntro;

    [Header("Short Intro spot")]
    public Spot shortFakeSpot;
    public LinkedLine shortFakeLine;
    public Spot spotToFocusOnAfterShortIntro;
    public Spot fakeCameraSpot;

    [Header("Animation Additives")]
    public ClusterSpine[] clusterSpines;
    /// <summary>
    /// In the full intro, tips[i - 1] is visible while the comet flies to cluster i. This needs at
    /// least one fewer tip than there are clusters.
    /// </summary>
    public Text[] tips;
    public Canvas introCanvas;
    /// <summary>
    /// FreezeFrame tints this to alpha 20/255, and the intro clears it to 0 after each cluster
    /// reveal.
    /// </summary>
    public Image overlay;

    [Header("Canvas Groups")]
    public CanvasGroup HUDCanvasGroup;
    public CanvasGroup MapCanvas;
    public CanvasGroup SpineCanvas;

    public static bool IsActive {
        get { return _active; }
        set { _active = value; }
    }

    public static bool _active;
    public static bool UnlockClusterActive;
    public static bool EndAnimationActive;

    /// <summary>
    /// Saved as 1 at the very start of EndAnimation, before any of the animation plays.
    /// </summary>
    private const string SAVE_KEY_GAME_COMPLETED = "SaveKeyGameCompleted";
    public static string GetSaveKeyGameCompleted {
        get { return SAVE_KEY_GAME_COMPLETED; }
    }

    [Header("Customization")]
    public float clusterTimeSpacing;
    public float subCometInterval;

    [Header("End animation")]
    public ParticleSystem confettiFront;
    public ParticleSystem confettiBack;
    /// <summary>
    /// Switched on for the duration of the end-game flight and off once the trophy is shown.
    /// </summary>
    public FireworkSpawner additiveFireworks;

    [Header("Beta")]
    public CanvasGroup betaScreen;

    [Header("Cluster fireworks")]
    public List<ClusterFireworks> clusterFireworks;

    /// <summary>
    /// The spine currently playing on the world map. ShowClusterSpine sets it and HideLastSpine
    /// clears it.
    /// </summary>
    internal ClusterSpine lastSpine;

    /// <summary>
    /// The removal in OnDestroy pairs with these subscriptions, so the static MapEvents stops
    /// calling this component once it is destroyed.
    /// </summary>
    void Awake() {
        Debug.Log("ClusterAnimationManager Awake");
        if (Instance == null) {
            Instance = this;
        }
        else {
            Destroy(this);
        }

        MapEvents.OnClusterCompleted += OnClusterCompleted;
        MapEvents.OnVegasCompleted += OnVegasCompleted;
        MapEvents.OnClickedTrophy += OnClickedTrophy;
        MapEvents.OnClickedEndAnimationPopup += OnClickedEndAnimationPopup;
    }

    void OnDestroy() {
        MapEvents.OnClusterCompleted -= OnClusterCompleted;
        MapEvents.OnVegasCompleted -= OnVegasCompleted;
        MapEvents.OnClickedTrophy -= OnClickedTrophy;
        MapEvents.OnClickedEndAnimationPopup -= OnClickedEndAnimationPopup;
    }

    /// <summary>
    /// LoadInt returns the -1 default when the key is absent. Any stored value (the intros write 1)
    /// counts as done.
    /// </summary>
    public static bool IsIntroAnimationDone { get { return !(Singleton<SaveAndLoadProxy>.Instance.LoadInt("IntroAnimationDone", -1) == -1); } }

    /// <summary>
    /// On a first run, the intro plays and the HUD buttons are hidden until it finishes. Otherwise
    /// the spines are scaled to zero and the tip container is hidden. World music fades in unless
    /// MatchManager holds a LastResult.
    /// </summary>
    void Start() {

        if (!IsIntroAnimationDone) {
            PlayIntroAnimation();
            SoundManager.Instance.PlayMusic("IntroMusic");
            HUD.Instance.HideBottomButtons();
            HUD.Instance.HideHomeButton();
        }
        else {
            for (int i = 0; i < clusterSpines.Length; i++) {
                clusterSpines[i].ScaleSpines(0f);
            }
            // The tips are switched off through the first tip's parent object.
            tips[0].transform.parent.gameObject.SetActive(false);
            if (Singleton<MatchManager>.Instance.LastResult == null) {
                SoundManager.Instance.FadeIn("WorldMusic", .3f, true);
            }
        }
    }

    void Update() {
    }

    void PlayIntroAnimation() {
        Debug.Log("PlayIntroAnimation; SceneLoader.Instance.ShortIntro:" + SceneLoader.Instance.ShortIntro);
        if (SceneLoader.Instance.ShortIntro) {
            StartCoroutine(ShortIntroAnimation());
        }
        else {
            StartCoroutine(IntroAnimation());
        }
    }

    /// <summary>
    /// Follows the same steps as IntroAnimation, with these differences: the camera starts at
    /// fakeCameraSpot, the short fake spot and line are used, no tips are shown, and the cluster
    /// array keeps WorldManager's order. The loop body runs for i = 0 alone. clusterSpines is
    /// reversed in place for the sequence and reversed back at its end.
    /// </summary>
    IEnumerator ShortIntroAnimation() {
        IsActive = true;
        WorldManager.UserInputLocked = true;
        // A zero-duration fade hides the canvas at once.
        MapCanvas.DOFade(0f, 0f);
        MapCanvas.interactable = false;

        HUDCanvasGroup = HUD.Instance.gameObject.GetComponent<CanvasGroup>();
        HUDCanvasGroup.DOFade(0, 0);
        HUDCanvasGroup.interactable = false;

        MapEvents.IntroStarted();
        GameEvents.GameActionDone("IntroStarted_Short");

        CameraControl.Instance.SetCameraToSpot(fakeCameraSpot.transform);

        WorldCluster[] clusters = new WorldCluster[WorldManager.Instance.clusters.Length];
        System.Array.Copy(WorldManager.Instance.clusters, clusters, WorldManager.Instance.clusters.Length);
        // After this, clusterSpines[0] is the last configured spine. Any code reading
        // clusterSpines before the second Reverse sees this reversed order.
        System.Array.Reverse(clusterSpines);
        Spot prevMainSpot = null;
        int i = 0;
        while(i < 1) {
            var mainSpot = clusters[i].GetMainSpot();

            CameraControl.Instance.ScrollTo(mainSpot.transform, clusterTimeSpacing);

            if(i == 0) {
                CometManager.Instance.FlyCometOverLine(shortFakeLine, clusterTimeSpacing, shortFakeSpot, mainSpot);
            }
            else if(i != clusters.Length) {
                var line = LineManager.Instance.GetLine(mainSpot, prevMainSpot);
                CometManager.Instance.FlyCometOverLine(line, clusterTimeSpacing, prevMainSpot, mainSpot);
            }
            // The pre-impact wait is split in two so it matches IntroAnimation, where the tip
            // fades out during the final 0.5 s.
            yield return new WaitForSeconds(clusterTimeSpacing + subCometInterval - 0.5f);

            yield return new WaitForSeconds(0.5f);

            // The spine's duration sets both the freeze length and how long the loop waits before
            // moving on.
            var wait = clusterSpines[i].GetDuration();
            SoundManager.Instance.PlaySound("Impact", 0, -1, 1, false);
            // true is passed for the final cluster, and that spine's text is not slid out
            // afterwards.
            if(i == clusters.Length - 1) {
                clusterSpines[i].PlayIntro(clusters[i].clusterDisplayName, true);
            }
            else {
                clusterSpines[i].PlayIntro(clusters[i].clusterDisplayName, false);
            }
            FreezeFrame(clusters[i], wait);

            StartCoroutine(ShowCometsOverAllSpotsConnected(clusters[i], mainSpot));

            // Resumes 0.15 s before the spine ends. At that point the tint is cleared and the
            // world colour eases back over 0.5 s.
            yield return new WaitForSeconds(wait - .15f);
            overlay.DOFade(0f, 0f);
            WorldManager.Instance.RevertWorldColor(0.5f);

            if(i != clusters.Length - 1) {
                clusterSpines[i].SlideOutText();
            }


            prevMainSpot = mainSpot;

            // Spots other than DALLAS and MIAMI fade their rings. Those two get SetState instead.
            var allSpots = clusters[i].GetSpots(true);
            for(int x = 0; x < allSpots.Count;x++) {
                if (allSpots[x].spotId != "DALLAS" && allSpots[x].spotId != "MIAMI") {
                    allSpots[x].FadeOutRing(0.4f, 0);
                }else {
                    allSpots[x].SetState();
                }
            }
            i++;
        }
        yield return new WaitForSeconds(0.5f);

        for(int n = 0; n < WorldManager.Instance.notoriousSpots.Count; n++) {
            WorldManager.Instance.notoriousSpots[n].SetState();
        }

        MapCanvas.DOFade(1f, .75f);
        MapCanvas.interactable = true;

        HUDCanvasGroup.DOFade(1f, .75f);
        HUDCanvasGroup.interactable = true;

        // Saved before the camera settles, so the intro is not replayed once this line has run,
        // even if the rest is cut short.
        Singleton<SaveAndLoadProxy>.Instance.SaveInt("IntroAnimationDone", 1);

        // Restores the spines that Start scales to zero on later runs.
        for(int n = 0; n < clusterSpines.Length; n++) {
            clusterSpines[n].ScaleSpines(1f);
        }

        for (int n = 0; n < clusters.Length; n++) {
            List<Spot> spots = clusters[n].GetSpots(true);
            for (int z = 0; z < spots.Count; z++) {
                if(spots[z].spotId != "DALLAS" && spots[z].spotId != "MIAMI") {
                    spots[z].FadeOutRing(0.45f, 0);
                }
                
            }
        }

        // Changes the field of view to 27.5 over the same second as the final camera scroll.
        Camera.main.DOFieldOfView(27.5f, 1f); // zoom out a bit

        CameraControl.Instance.ScrollTo(spotToFocusOnAfterShortIntro.transform, 1f);
        yield return new WaitForSeconds(1f);

        IsActive = false;
        WorldManager.UserInputLocked = false;

        MapEvents.IntroCompleted();
        GameEvents.GameActionDone("IntroCompleted_Short");

        SoundManager.Instance.FadeOut("IntroMusic");

        // Intro music starts fading out, and world music fades in 3 s later.
        yield return new WaitForSeconds(3f);

        System.Array.Reverse(clusterSpines);

        SoundManager.Instance.FadeIn("WorldMusic", .3f, true);
    }

    /// <summary>
    /// Plays every cluster in reverse of WorldManager's order, one per loop pass. Each pass flies a
    /// comet to the cluster's main spot, freezes the world in that cluster's colour, plays its
    /// spine, and spreads comets over its spots. Example with four clusters: i = 0 plays
    /// WorldManager.clusters[3] with clusterSpines[0] and tips are unused; i = 1 plays clusters[2],
    /// shows tips[0], and flies from the previous main spot.
    /// </summary>
    IEnumerator IntroAnimation() {
        IsActive = true;
        WorldManager.UserInputLocked = true;
        MapCanvas.DOFade(0f, 0f);
        MapCanvas.interactable = false;

        HUDCanvasGroup = HUD.Instance.gameObject.GetComponent<CanvasGroup>();
        HUDCanvasGroup.DOFade(0, 0);
        HUDCanvasGroup.interactable = false;

        MapEvents.IntroStarted();
        GameEvents.GameActionDone("IntroStarted");

        WorldCluster[] clusters = new WorldCluster[WorldManager.Instance.clusters.Length];
        System.Array.Copy(WorldManager.Instance.clusters, clusters, WorldManager.Instance.clusters.Length);
        // Reverses the copy, so WorldManager's own array keeps its order.
        System.Array.Reverse(clusters);
        Spot prevMainSpot = null;
        int i = 0;
        while (i < clusters.Length) {
            var mainSpot = clusters[i].GetMainSpot();

            CameraControl.Instance.ScrollTo(mainSpot.transform, clusterTimeSpacing);

            if (i == 0) {
                CometManager.Instance.FlyCometOverLine(fakeLine, clusterTimeSpacing, fakeSpot, mainSpot);
            }
            else if (i != clusters.Length) {
                // Later clusters are reached over the line that links this main spot to the
                // previous one.
                var line = LineManager.Instance.GetLine(mainSpot, prevMainSpot);
                CometManager.Instance.FlyCometOverLine(line, clusterTimeSpacing, prevMainSpot, mainSpot);
            }
            // The tip fades in over 1 s while the comet flies, then fades out over the 0.5 s just
            // before impact.
            if (i != 0) {
                tips[i - 1].DOFade(1f, 1f);
            }
            yield return new WaitForSeconds(clusterTimeSpacing + subCometInterval - 0.5f);

            // Hide tip
            if (i != 0) {
                tips[i - 1].DOFade(0f, .5f);
            }

            yield return new WaitForSeconds(0.5f);

            var wait = clusterSpines[i].GetDuration();
            SoundManager.Instance.PlaySound("Impact", 0, -1, 1, false);
            if (i == clusters.Length - 1) {
                clusterSpines[i].PlayIntro(clusters[i].clusterDisplayName, true);
            }
            else {
                clusterSpines[i].PlayIntro(clusters[i].clusterDisplayName, false);
            }
            FreezeFrame(clusters[i], wait);

            // Started without waiting, so the comet waves run alongside the spine.
            StartCoroutine(ShowCometsOverAllSpotsConnected(clusters[i], mainSpot));

            yield return new WaitForSeconds(wait - .15f);
            overlay.DOFade(0f, 0f);
            WorldManager.Instance.RevertWorldColor(0.5f);

            if (i != clusters.Length - 1) {
                clusterSpines[i].SlideOutText();
            }


            prevMainSpot = mainSpot;

            var allSpots = clusters[i].GetSpots(true);
            for (int x = 0; x < allSpots.Count; x++) {
                if (allSpots[x].spotId != "DALLAS" && allSpots[x].spotId != "MIAMI") {
                    allSpots[x].FadeOutRing(0.4f, 0);
                }
                else {
                    allSpots[x].SetState();
                }
            }
            i++;
        }
        yield return new WaitForSeconds(0.5f);

        for (int n = 0; n < WorldManager.Instance.notoriousSpots.Count; n++) {
            WorldManager.Instance.notoriousSpots[n].SetState();
        }

        MapCanvas.DOFade(1f, .75f);
        MapCanvas.interactable = true;

        HUDCanvasGroup.DOFade(1f, .75f);
        HUDCanvasGroup.interactable = true;

        Singleton<SaveAndLoadProxy>.Instance.SaveInt("IntroAnimationDone", 1);

        for (int n = 0; n < clusterSpines.Length; n++) {
            clusterSpines[n].ScaleSpines(1f);
        }

        for (int n = 0; n < clusters.Length; n++) {
            List<Spot> spots = clusters[n].GetSpots(true);
            for (int z = 0; z < spots.Count; z++) {
                if (spots[z].spotId != "DALLAS" && spots[z].spotId != "MIAMI") {
                    spots[z].FadeOutRing(0.45f, 0);
                }

            }
        }

        Camera.main.DOFieldOfView(27.5f, 1f); // zoom out a bit

        CameraControl.Instance.ScrollTo(spotToFocusOnAfterIntro.transform, 1f);
        yield return new WaitForSeconds(1f);

        IsActive = false;
        WorldManager.UserInputLocked = false;

        MapEvents.IntroCompleted();
        GameEvents.GameActionDone("IntroCompleted");

        SoundManager.Instance.FadeOut("IntroMusic");

        yield return new WaitForSeconds(3f);

        SoundManager.Instance.FadeIn("WorldMusic", .3f, true);
    }

    /// <summary>
    /// Recolours the world to the cluster's colour immediately and fades the overlay to 20/255 over
    /// 0.1 s. The intro loop undoes both after the spine.
    /// </summary>
    void FreezeFrame(WorldCluster cluster, float wait) {

        WorldManager.Instance.ChangeWorldColor(cluster.clusterId, 0f);
        overlay.DOFade(20f / 255f, 0.1f);
    }

    public void HideLastSpine() {
        if (lastSpine != null) {
            lastSpine.Hide();
        }
        lastSpine = null;
    }

    /// <summary>
    /// Given null, hides the current spine but leaves lastSpine set. A spine for the same cluster
    /// is not hidden before being replayed. The search keeps the last spine whose clusterId
    /// matches. That spine then plays its world animation.
    /// </summary>
    public void ShowClusterSpine(WorldCluster cluster) {
        if (cluster == null) {
            if (lastSpine != null) {
                lastSpine.Hide();
            }
            return;
        }

        if (lastSpine != null) {
            if (lastSpine.clusterId != cluster.clusterId) {
                lastSpine.Hide();
            }
        }
        lastSpine = null;
        for (int i = 0; i < clusterSpines.Length; i++) {
            if (clusterSpines[i].clusterId == cluster.clusterId) {
                lastSpine = clusterSpines[i];
            }
        }

        lastSpine.PlayWorldSpine();
    }

    /// <summary>
    /// Sends comets outward in up to four waves. Wave one goes from the main spot to each of its
    /// lockedBySpots, skipping fakeSpot. Each later wave goes from the previous wave's spots to
    /// their lockedBySpots. Spots that have lockedBySpots of their own are queued for the next
    /// wave, once per parent that reaches them. Spots deeper than four steps get no comet. Each
    /// wait is the longest duration FlyCometOverLine returned plus subCometInterval; for example,
    /// 1.2 and 0.8 with an interval of 0.3 give 1.5 s.
    /// </summary>
    IEnumerator ShowCometsOverAllSpotsConnected(WorldCluster currentCluster, Spot mainSpot) {
        var lockedBySpots = mainSpot.lockedBySpots;

        float wait = 0f;

        for (int i = 0; i < lockedBySpots.Count; i++) {
            if (lockedBySpots[i] == fakeSpot) {
                continue;
            }

            float lineDuration = CometManager.Instance.FlyCometOverLine(LineManager.Instance.GetLine(mainSpot, lockedBySpots[i]), -1, mainSpot, lockedBySpots[i]);
            if (lineDuration > wait) {
                wait = lineDuration;
            }
        }
        yield return new WaitForSeconds(wait + subCometInterval);
        List<Spot> outerSpots = new List<Spot>();
        wait = 0;
        for (int i = 0; i < lockedBySpots.Count; i++) {
            Spot outerSpot = lockedBySpots[i];
            List<Spot> outerLockedBySpots = outerSpot.lockedBySpots;
            for (int j = 0; j < outerLockedBySpots.Count; j++) {
                if (outerLockedBySpots[j].lockedBySpots.Count > 0) {
                    outerSpots.Add(outerLockedBySpots[j]);
                }
                float lineDuration = CometManager.Instance.FlyCometOverLine(LineManager.Instance.GetLine(outerSpot, outerLockedBySpots[j]), -1, outerSpot, outerLockedBySpots[j]);
                if (lineDuration > wait) {
                    wait = lineDuration;
                }
            }

        }
        yield return new WaitForSeconds(wait + subCometInterval);

        wait = 0;
        List<Spot> outerOuterSpots = new List<Spot>();
        for (int i = 0; i < outerSpots.Count; i++) {
            Spot outerSpot = outerSpots[i];
            List<Spot> outerLockedBySpots = outerSpot.lockedBySpots;
            for (int j = 0; j < outerLockedBySpots.Count; j++) {
                if (outerLockedBySpots[j].lockedBySpots.Count > 0) {
                    outerOuterSpots.Add(outerLockedBySpots[j]);
                }
                float lineDuration = CometManager.Instance.FlyCometOverLine(LineManager.Instance.GetLine(outerSpot, outerLockedBySpots[j]), -1, outerSpot, outerLockedBySpots[j]);
                if (lineDuration > wait) {
                    wait = lineDuration;
                }
            }

        }
        yield return new WaitForSeconds(wait + subCometInterval);

        wait = 0;
        for (int i = 0; i < outerOuterSpots.Count; i++) {
            Spot outerSpot = outerOuterSpots[i];
            List<Spot> outerLockedBySpots = outerSpot.lockedBySpots;
            for (int j = 0; j < outerLockedBySpots.Count; j++) {
                float lineDuration = CometManager.Instance.FlyCometOverLine(LineManager.Instance.GetLine(outerSpot, outerLockedBySpots[j]), -1, outerSpot, outerLockedBySpots[j]);
                if (lineDuration > wait) {
                    wait = lineDuration;
                }
            }

        }
        // The last wave adds no subCometInterval, so a caller that yields on this coroutine
        // resumes as soon as the longest line finishes.
        yield return new WaitForSeconds(wait);
    }

    /// <summary>
    /// Enables introCanvas, then unlocks the next cluster by adding one to the completed cluster's
    /// id. For CLUSTER6 or NONE there is no unlock; the "ClusterCompleted" lock is released here
    /// instead of at the end of ClusterUnlockAnimation.
    /// </summary>
    void OnClusterCompleted(Spot lastCompleted) {
        var cluster = lastCompleted.clusterId;
        introCanvas.gameObject.SetActive(true);
        if (cluster != ClusterID.CLUSTER6 && cluster!= ClusterID.NONE) {
            StartCoroutine(ClusterUnlockAnimation(WorldManager.Instance.GetCluster(cluster + 1), lastCompleted));
        }
        else {
            Singleton<NotificationManager>.Instance.RemoveLock("ClusterCompleted");
        }
    }

    /// <summary>
    /// Runs in order: hide the UI over 0.5 s, tint the world with the new cluster's colour, fly a
    /// comet from the completed spot to the new main spot while scrolling there, play the spine and
    /// wait for all comet waves, then restore the UI. Input stays locked, and UnlockClusterActive
    /// stays set, until a further 1 s after the canvases start fading back in.
    /// </summary>
    IEnumerator ClusterUnlockAnimation(WorldCluster clusterToUnlock, Spot previousSpot) {
        HUDCanvasGroup = HUD.Instance.gameObject.GetComponent<CanvasGroup>();
        WorldManager.UserInputLocked = true;
        UnlockClusterActive = true;
        MapCanvas.DOFade(0f, .5f);
        MapCanvas.interactable = false;

        HUDCanvasGroup.DOFade(0, .5f);
        HUDCanvasGroup.interactable = false;

        HUD.Instance.HideBottomButtons();
        HUD.Instance.HideHomeButton();

        WorldManager.Instance.ChangeWorldColor(clusterToUnlock.clusterId);
        var mainSpotOfNext = clusterToUnlock.GetMainSpot();
        var clusterLine = LineManager.Instance.GetLine(mainSpotOfNext, previousSpot);
        CometManager.Instance.FlyCometOverLine(clusterLine, clusterTimeSpacing, previousSpot, mainSpotOfNext);
        SoundManager.Instance.PlaySound("Fly2", 0, -1, 1, false);
        CameraControl.Instance.ScrollTo(mainSpotOfNext.transform, clusterTimeSpacing);

        HideLastSpine();

        yield return new WaitForSeconds(clusterTimeSpacing + subCometInterval);
        SoundManager.Instance.PlaySound("Impact", 0, -1, 1, false);
        // The sound name is built from the active cluster's numeric id; for example, id 3 gives
        // "Region3".
        SoundManager.Instance.PlaySound("Region" + (int)WorldManager.Instance.GetActiveCluster(), 0, -1, 1, false);


        SoundManager.Instance.StopAudio("Fly1");

        ShowClusterSpine(clusterToUnlock);
        // Yielding on the started coroutine makes the sequence wait until every comet wave has
        // finished.
        yield return StartCoroutine(ShowCometsOverAllSpotsConnected(clusterToUnlock, mainSpotOfNext));

        overlay.DOFade(0f, 0f);

        yield return new WaitForSeconds(0.33f);

        var allSpots = clusterToUnlock.GetSpots(true);
        for(int i = 0; i < allSpots.Count; i++) {
            allSpots[i].FadeOutRing(0.45f, 0);
        }

        MapCanvas.DOFade(1f, .75f);
        MapCanvas.interactable = true;
        HUDCanvasGroup.DOFade(1f, .75f);
        HUDCanvasGroup.interactable = true;
        // Sets sentClusterComet in the completed spot's data.
        previousSpot.data.sentClusterComet = true;
        yield return new WaitForSeconds(1f);

        WorldManager.UserInputLocked = false;
        UnlockClusterActive = false;
        HUD.Instance.ShowBottomButtons();
        HUD.Instance.ShowHomeButton();
        Singleton<NotificationManager>.Instance.RemoveLock("ClusterCompleted");
        // A null check is needed because invoking a delegate with no subscribers throws.
        if (GameEvents.OnClusterAnimationCompleted != null) {
            GameEvents.OnClusterAnimationCompleted();
        }
    }
    /// <summary>
    /// Input is locked and the cluster detector overridden for any spot passed in. The end
    /// animation starts, with no delay, only for LASVEGAS.
    /// </summary>
    void OnVegasCompleted(Spot spot) {
        WorldManager.UserInputLocked = true;
        ClusterDetector.overrideClusterDetector = true;
        if (spot.spotId == "LASVEGAS") {
            StartEndAnimation(0.0f, spot);
        }
    }
    /// <summary>
    /// Clicking the LASVEGAS trophy stops the confetti and brings back the spine canvas, which
    /// MovePath hid. It opens the cross-promotion menu when CrossPromotionManager asks for it, and
    /// the end popup otherwise. It then clears IsActive and the detector override.
    /// </summary>
    void OnClickedTrophy(Spot spot) {
        if (spot.spotId == "LASVEGAS") {
            confettiFront.Stop();
            confettiBack.Stop();
            SpineCanvas.DOFade(1, 0.5f);
            if(Singleton<CrossPromotionManager>.Instance.ShowEndGameCrossPromotion()) {
                MenuManager.Instance.Show<CrossPromotionMenu>(new object[] { true, true });
            } else {
                MenuManager.Instance.Show("EndAnimationPopup");
            }
            

            IsActive = false;
            ClusterDetector.overrideClusterDetector = false;
        }
    }

    void OnClickedEndAnimationPopup() {
        StartCoroutine(SendCongratsMessagesToPlayer());
    }

    internal void StartEndAnimation(float delay, Spot endSpot) {
        StartCoroutine(EndAnimation(delay, endSpot));
    }

    /// <summary>
    /// Records game completion, hides the UI over 0.25 s, waits for delay, and turns off every
    /// spot's ring animation. It then flies the camera along a spline through the main spots, shows
    /// the trophy at endSpot, restores the UI, and starts the confetti.
    /// </summary>
    IEnumerator EndAnimation(float delay, Spot endSpot) {
        IsActive = true;

        EndAnimationActive = true;

        ClusterDetector.revertColor = false;
        Singleton<SaveAndLoadProxy>.Instance.SaveInt(SAVE_KEY_GAME_COMPLETED, 1);
        HUDCanvasGroup = HUD.Instance.gameObject.GetComponent<CanvasGroup>();
        HideLastSpine();
        MapCanvas.DOFade(0f, 0.25f);
        MapCanvas.interactable = false;

        HUDCanvasGroup.DOFade(0, 0.25f);
        HUDCanvasGroup.interactable = false;

        MenuManager.Instance.HideShowBottomLeftButtons(0, 0.25f, false);

        yield return new WaitForSeconds(delay);

        var allSpots = WorldManager.Instance.GetAllSpots();

        // MovePath uses this value as its starting cluster, so fireworks fire when the detector
        // reports any other cluster.
        ClusterDetector.Instance.currentCluster = ClusterID.CLUSTER6;

        SoundManager.Instance.FadeIn("EndMusic", 0.15f);

        for(int i = 0; i < allSpots.Count; i++) {
            var spot = allSpots[i];
            spot.ToggleRingAnimation(false);
        }
    
        additiveFireworks.active = true;

        DrawPath();
        
        yield return StartCoroutine(MovePath(endSpot));
        endSpot.trophy.gameObject.SetActive(true);
        endSpot.trophy.ShowAnimatingTrophy(endSpot, endSpot.data.finishedAtPosition);
        yield return new WaitForSeconds(1);
        // Fades back in over a quarter of the delay. With the 0 delay used by OnVegasCompleted,
        // this fade is instant.
        MapCanvas.DOFade(1f, delay / 4);
        MapCanvas.interactable = true;

        HUDCanvasGroup.DOFade(1f, delay / 4);
        HUDCanvasGroup.interactable = true;

        MenuManager.Instance.HideShowBottomLeftButtons(1, delay / 4);
        MapEvents.ShownAnimatedTrophy(endSpot);

        additiveFireworks.active = false;

        confettiFront.Play();
        confettiBack.Play();
    }

    /// <summary>
    /// Main-spot transforms the end-game spline passes through. DrawPath fills this, and
    /// OnDrawGizmos also reads it.
    /// </summary>
    Transform[] path;

    IEnumerable<Vector3> nodes;

    /// <summary>
    /// Puts CLUSTER6's main spot first, followed by every main spot from GetAllMainSpots, and
    /// builds a Catmull-Rom curve through them. The curve is sampled at 100 here, against 1000 for
    /// the editor preview.
    /// </summary>
    void DrawPath() {
        List<Spot> allMainSpots = new List<Spot>();
        allMainSpots.Add(WorldManager.Instance.GetMainSpotOfCluster(ClusterID.CLUSTER6));
        allMainSpots.AddRange(WorldManager.Instance.GetAllMainSpots());
        path = new Transform[allMainSpots.Count];
        for (int i = 0; i < allMainSpots.Count; i++) {
            path[i] = allMainSpots[i].transform;
        }

        nodes = Interpolate.NewCatmullRom(path, 100, false);
    }

    /// <summary>
    /// For each curve node, scrolls the camera there over 0.01 s and waits 0.01 s. Because a
    /// WaitForSeconds lasts at least one frame, 600 nodes at 60 fps take about 10 s. When the
    /// detector's cluster changes to anything other than CLUSTER6, that cluster's fireworks start.
    /// After the last node, the camera closes up on the trophy.
    /// </summary>
    IEnumerator MovePath(Spot endSpot) {
        int count = 0;
        ClusterID currentCluster = ClusterDetector.Instance.currentCluster;
        foreach (Vector3 node in nodes) {
            count++;
            CameraControl.Instance.ScrollTo(node, 0.01f, Ease.Linear);
            if (currentCluster != ClusterDetector.Instance.currentCluster) {
                currentCluster = ClusterDetector.Instance.currentCluster;
                if (currentCluster != ClusterID.CLUSTER6) {
                    for (int i = 0; i < clusterFireworks.Count; i++) {
                        if(clusterFireworks[i].clusterID == currentCluster) {
                            clusterFireworks[i].StartFireworks();
                        }
                    }
                }
            }
            // The spine canvas is hidden instantly on the 565th node. OnClickedTrophy fades it
            // back in.
            if (count == 565) {
                SpineCanvas.DOFade(0, 0f);
            }

            yield return new WaitForSeconds(0.01f);
        }
        CameraControl.Instance.CloseUp(endSpot.trophy.lookAt, endSpot);
    }

    /// <summary>
    /// Sends a congratulation message from each notorious player in reversed list order, with the
    /// buddy last. Messages start after a 0.2 s delay and a clear-out of notifications, then go out
    /// one every 2 s. Each key adds the player's list position, so position 3 gives
    /// "NOTORIOUS_CONGRATS_3".
    /// </summary>
    IEnumerator SendCongratsMessagesToPlayer() {
        var spots = new List<NotoriousPlayer>();
        spots.AddRange(NotoriousList.Instance.GetList());
        spots.Reverse();
        spots.Add(Singleton<BuddyManager>.Instance.buddy);

        yield return new WaitForSeconds(0.2f);
        Singleton<NotificationManager>.Instance.RemoveAllNotifications();
        for (int i = 0; i < spots.Count; i++) {
            MessageCenterMenu.Instance.AddMessage(spots[i], "NOTORIOUS_CONGRATS_" + spots[i].notoriousListPosition, true, 1.5f);
            yield return new WaitForSeconds(2f);
        }



    }

    /// <summary>
    /// Draws nothing until DrawPath has filled path with at least two points. It then draws a wire
    /// sphere of radius 1 at each point and a red polyline along a 1000-sample version of the same
    /// spline.
    /// </summary>
    void OnDrawGizmos() {
        IEnumerable<Vector3> nodes = null;
        Gizmos.color = Color.red;

        if (path == null || path.Length < 2) {
            return;
        }

        for (int i = 0; i < path.Length; i++) {
            Gizmos.DrawWireSphere(path[i].position, 1);
        }

        nodes = Interpolate.NewCatmullRom(path, 1000, false);

        Vector3 prev = path[0].position;

        // Draw the Catmull-Rom spline between the points
        foreach (Vector3 node in nodes) {
            Gizmos.DrawLine(prev, node);
            prev = node;
        }

    }
}

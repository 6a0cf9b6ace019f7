/// <summary>
/// Static event hub of the world map. Subscribers attach to the public delegate fields, and
/// producers call the matching static method so they need no null check.
/// </summary>
public class MapEvents
{
    /// <summary>
    /// Only OnClickedTrophy uses this named delegate type. Its signature matches
    /// Action&lt;Spot&gt;, so any method that takes one Spot can subscribe to it just as it can to
    /// the other spot events.
    /// </summary>
    public delegate void ClickedTrophyDelegate(Spot spot);

    /// <summary>
    /// These static fields outlive any scene, so a subscriber must remove its handler when it goes
    /// away, as MapCanvas does in OnDestroy. If it doesn't, the field keeps the handler and calls
    /// it after its object is destroyed.
    /// </summary>
    public static ClickedTrophyDelegate OnClickedTrophy = null;
    /// <summary>
    /// A spot that can be played was clicked.
    /// </summary>
    public static System.Action<Spot> OnClickedSpot = null;
    /// <summary>
    /// Any spot was clicked, whatever its state.
    /// </summary>
    public static System.Action<Spot> OnClickedSpotUnfiltered = null;
    /// <summary>
    /// MapCanvas answers this event and each locked-state event below with a popup type of its own.
    /// It first hides the popup opened before, so only one popup shows at a time.
    /// </summary>
    public static System.Action<Spot> OnClickedSpotCompleted = null;
    public static System.Action<Spot> OnClickedSpotLockedByBeta = null;
    public static System.Action<Spot> OnClickedSpotLockedByCluster = null;
    public static System.Action<Spot> OnClickedSpotLockedByLevel = null;
    public static System.Action<Spot> OnClickedSpotLockedByLevelAndLink = null;
    public static System.Action<Spot> OnClickedSpotLockedByLink = null;
    public static System.Action<Spot> OnClickedSpotLockedByReputation = null;
    public static System.Action<Spot> OnClickedSpotLockedByReputationAndLink = null;
    public static System.Action<Spot> OnClickedNotoriousLockedByBeta = null;
    /// <summary>
    /// MapCanvas opens the challenge, beaten or not-ready popup for the four states it switches on.
    /// Any other value opens nothing.
    /// </summary>
    public static System.Action<Spot, NotoriousPlayerState> OnNotoriousSpotClicked = null;
    /// <summary>
    /// MapCanvas chooses the locked or the play popup by passing the boat's UserLevelLock to
    /// TournamentManager.NotEnoughLevel.
    /// </summary>
    public static System.Action<BoatSpot> OnClickedBoatSpot = null;
    public static System.Action<Spot> OnHideSpotPopup = null;
    public static System.Action<BoatSpot> OnHideBoatSpotPopup = null;
    public static System.Action<Spot> OnSpotInit = null;
    public static System.Action<Spot> OnSpotStateChanged = null;
    public static System.Action<Spot> OnSpotCompleted = null;
    /// <summary>
    /// The last spot of a cluster was completed.
    /// </summary>
    public static System.Action<Spot> OnClusterCompleted = null;
    /// <summary>
    /// The final spot of the map was completed.
    /// </summary>
    public static System.Action<Spot> OnVegasCompleted = null;
    public static System.Action<Spot> OnStartedClusterUnlockAnimation = null;
    public static System.Action<Spot> OnShownStaticTrophy = null;
    /// <summary>
    /// MapCanvas hides the open popup and shows the trophy overlay for this spot instead of a spot
    /// popup.
    /// </summary>
    public static System.Action<Spot> OnShownAnimatedTrophy = null;
    public static System.Action<Comet, Spot> OnCometReachedTarget = null;
    /// <summary>
    /// A spot or boat asks to start its tournament; TournamentManager starts it.
    /// </summary>
    public static System.Action<TournamentInfo> OnRequestTournament = null;
    public static System.Action<string> OnMapScrollTo = null;
    public static System.Action OnMapScrollingStarted = null;
    public static System.Action<string> OnShowMapUI = null;
    public static System.Action OnIntroStarted = null;
    public static System.Action OnIntroCompleted = null;
    public static System.Action OnWorldLoaded = null;
    public static System.Action OnResetSpotUpsell = null;
    public static System.Action OnClickedEndAnimationPopup = null;

    /// <summary>
    /// Each raising method tests the field before it invokes it, so raising an event with no
    /// subscriber does nothing instead of throwing a NullReferenceException. Subscribers run in the
    /// order they were added, and one that throws stops the ones after it.
    /// </summary>
    public static void ClickedTrophy(Spot spot)
    {
        if (OnClickedTrophy != null)
        {
            OnClickedTrophy(spot);
        }
    }

    /// <summary>
    /// With MapCanvas subscribed, this opens SpotInfoPopup for the spot.
    /// </summary>
    public static void ClickedSpot(Spot spot)
    {
        if (OnClickedSpot != null)
        {
            OnClickedSpot(spot);
        }
    }

    public static void ClickedSpotUnfiltered(Spot spot)
    {
        if (OnClickedSpotUnfiltered != null)
        {
            OnClickedSpotUnfiltered(spot);
        }
    }

    public static void ClickedSpotCompleted(Spot spot)
    {
        if (OnClickedSpotCompleted != null)
        {
            OnClickedSpotCompleted(spot);
        }
    }

    public static void ClickedSpotLockedByBeta(Spot spot)
    {
        if (OnClickedSpotLockedByBeta != null)
        {
            OnClickedSpotLockedByBeta(spot);
        }
    }

    public static void ClickedSpotLockedByCluster(Spot spot)
    {
        if (OnClickedSpotLockedByCluster != null)
        {
            OnClickedSpotLockedByCluster(spot);
        }
    }

    public static void ClickedSpotLockedByLevel(Spot spot)
    {
        if (OnClickedSpotLockedByLevel != null)
        {
            OnClickedSpotLockedByLevel(spot);
        }
    }

    public static void ClickedSpotLockedByLevelAndLink(Spot spot)
    {
        if (OnClickedSpotLockedByLevelAndLink != null)
        {
            OnClickedSpotLockedByLevelAndLink(spot);
        }
    }

    public static void ClickedSpotLockedByLink(Spot spot)
    {
        if (OnClickedSpotLockedByLink != null)
        {
            OnClickedSpotLockedByLink(spot);
        }
    }

    public static void ClickedSpotLockedByReputation(Spot spot)
    {
        if (OnClickedSpotLockedByReputation != null)
        {
            OnClickedSpotLockedByReputation(spot);
        }
    }

    public static void ClickedSpotLockedByReputationAndLink(Spot spot)
    {
        if (OnClickedSpotLockedByReputationAndLink != null)
        {
            OnClickedSpotLockedByReputationAndLink(spot);
        }
    }

    public static void ClickedNotoriousLockedByBeta(Spot spot)
    {
        if (OnClickedNotoriousLockedByBeta != null)
        {
            OnClickedNotoriousLockedByBeta(spot);
        }
    }

    /// <summary>
    /// Both arguments pass unchanged to every subscriber. The caller decides the player state.
    /// </summary>
    public static void NotoriousSpotClicked(Spot spot, NotoriousPlayerState playerState)
    {
        if (OnNotoriousSpotClicked != null)
        {
            OnNotoriousSpotClicked(spot, playerState);
        }
    }

    /// <summary>
    /// With MapCanvas subscribed, the level check and the choice of popup happen in its handler,
    /// not here.
    /// </summary>
    public static void ClickedBoatSpot(BoatSpot boatSpot)
    {
        if (OnClickedBoatSpot != null)
        {
            OnClickedBoatSpot(boatSpot);
        }
    }

    public static void HideSpotPopup(Spot spot)
    {
        if (OnHideSpotPopup != null)
        {
            OnHideSpotPopup(spot);
        }
    }

    public static void HideBoatSpotPopup(BoatSpot boatSpot)
    {
        if (OnHideBoatSpotPopup != null)
        {
            OnHideBoatSpotPopup(boatSpot);
        }
    }

    public static void SpotInit(Spot spot)
    {
        if (OnSpotInit != null)
        {
            OnSpotInit(spot);
        }
    }

    public static void SpotStateChanged(Spot spot)
    {
        if (OnSpotStateChanged != null)
        {
            OnSpotStateChanged(spot);
        }
    }

    public static void SpotCompleted(Spot spot)
    {
        if (OnSpotCompleted != null)
        {
            OnSpotCompleted(spot);
        }
    }

    public static void ClusterCompleted(Spot spot)
    {
        if (OnClusterCompleted != null)
        {
            OnClusterCompleted(spot);
        }
    }

    public static void VegasCompleted(Spot spot)
    {
        if (OnVegasCompleted != null)
        {
            OnVegasCompleted(spot);
        }
    }

    public static void StartedClusterUnlockAnimation(Spot spot)
    {
        if (OnStartedClusterUnlockAnimation != null)
        {
            OnStartedClusterUnlockAnimation(spot);
        }
    }

    public static void ShownStaticTrophy(Spot spot)
    {
        if (OnShownStaticTrophy != null)
        {
            OnShownStaticTrophy(spot);
        }
    }

    public static void ShownAnimatedTrophy(Spot spot)
    {
        if (OnShownAnimatedTrophy != null)
        {
            OnShownAnimatedTrophy(spot);
        }
    }

    public static void CometReachedTarget(Comet comet, Spot spot)
    {
        if (OnCometReachedTarget != null)
        {
            OnCometReachedTarget(comet, spot);
        }
    }

    /// <summary>
    /// MatchInfo derives from TournamentInfo, so a poker match's settings travel through this event
    /// as they are.
    /// </summary>
    public static void RequestTournament(TournamentInfo tournamentInfo)
    {
        if (OnRequestTournament != null)
        {
            OnRequestTournament(tournamentInfo);
        }
    }

    public static void MapScrollTo(string spotId)
    {
        if (OnMapScrollTo != null)
        {
            OnMapScrollTo(spotId);
        }
    }

    public static void MapScrollingStarted()
    {
        if (OnMapScrollingStarted != null)
        {
            OnMapScrollingStarted();
        }
    }

    public static void ShowMapUI(string uiName)
    {
        if (OnShowMapUI != null)
        {
            OnShowMapUI(uiName);
        }
    }

    public static void IntroStarted()
    {
        if (OnIntroStarted != null)
        {
            OnIntroStarted();
        }
    }

    public static void IntroCompleted()
    {
        if (OnIntroCompleted != null)
        {
            OnIntroCompleted();
        }
    }

    public static void WorldLoaded()
    {
        if (OnWorldLoaded != null)
        {
            OnWorldLoaded();
        }
    }

    public static void ResetSpotUpsell()
    {
        if (OnResetSpotUpsell != null)
        {
            OnResetSpotUpsell();
        }
    }

    public static void ClickedEndAnimationPopup()
    {
        if (OnClickedEndAnimationPopup != null)
        {
            OnClickedEndAnimationPopup();
        }
    }
}

using UnityEngine;

/// <summary>
/// The World's popup owner. Each click on the map raises one MapEvents.Clicked* event per spot
/// state; this canvas opens the popup that event calls for with the clicked spot, keeping one popup
/// open at a time, and shows the trophy overlay once a won spot has shown its trophy. Popups are
/// its (inactive) children; one missing there is made from its prefab in Resources/Popups.
/// </summary>
public class MapCanvas : MonoBehaviour
{
    private const string POPUP_PATH = "Popups/";

    /// <summary>
    /// The popup opened last; CameraControl hides it when the globe is swiped.
    /// </summary>
    public static InfoPopup _openedPopup;

    private void Awake()
    {
        MapEvents.OnClickedSpot += OnClickedSpot;
        MapEvents.OnClickedSpotCompleted += OnClickedSpotCompleted;
        MapEvents.OnClickedSpotLockedByBeta += OnClickedSpotLockedByBeta;
        MapEvents.OnClickedSpotLockedByCluster += OnClickedSpotLockedByCluster;
        MapEvents.OnClickedSpotLockedByLevel += OnClickedSpotLockedByLevel;
        MapEvents.OnClickedSpotLockedByLevelAndLink += OnClickedSpotLockedByLevelAndLink;
        MapEvents.OnClickedSpotLockedByLink += OnClickedSpotLockedByLink;
        MapEvents.OnClickedSpotLockedByReputation += OnClickedSpotLockedByReputation;
        MapEvents.OnClickedSpotLockedByReputationAndLink += OnClickedSpotLockedByReputationAndLink;
        MapEvents.OnClickedNotoriousLockedByBeta += OnClickedNotoriousLockedByBeta;
        MapEvents.OnNotoriousSpotClicked += OnNotoriousSpotClicked;
        MapEvents.OnClickedBoatSpot += OnClickedBoatSpot;
        MapEvents.OnShownAnimatedTrophy += OnShownAnimatedTrophy;
    }

    private void OnDestroy()
    {
        MapEvents.OnClickedSpot -= OnClickedSpot;
        MapEvents.OnClickedSpotCompleted -= OnClickedSpotCompleted;
        MapEvents.OnClickedSpotLockedByBeta -= OnClickedSpotLockedByBeta;
        MapEvents.OnClickedSpotLockedByCluster -= OnClickedSpotLockedByCluster;
        MapEvents.OnClickedSpotLockedByLevel -= OnClickedSpotLockedByLevel;
        MapEvents.OnClickedSpotLockedByLevelAndLink -= OnClickedSpotLockedByLevelAndLink;
        MapEvents.OnClickedSpotLockedByLink -= OnClickedSpotLockedByLink;
        MapEvents.OnClickedSpotLockedByReputation -= OnClickedSpotLockedByReputation;
        MapEvents.OnClickedSpotLockedByReputationAndLink -= OnClickedSpotLockedByReputationAndLink;
        MapEvents.OnClickedNotoriousLockedByBeta -= OnClickedNotoriousLockedByBeta;
        MapEvents.OnNotoriousSpotClicked -= OnNotoriousSpotClicked;
        MapEvents.OnClickedBoatSpot -= OnClickedBoatSpot;
        MapEvents.OnShownAnimatedTrophy -= OnShownAnimatedTrophy;

        // The static outlives the scene; a popup of this canvas is gone with it.
        _openedPopup = null;
    }

    /// <summary>
    /// Hides the open popup, e.g. when a purchase changed the state it shows.
    /// </summary>
    public static void HideOpenedPopup()
    {
        if (_openedPopup != null)
        {
            _openedPopup.Hide();
        }
        _openedPopup = null;
    }

    #region Spots

    private void OnClickedSpot(Spot spot)
    {
        ShowPopup(GetPopup<SpotInfoPopup>(), spot);
    }

    private void OnClickedSpotCompleted(Spot spot)
    {
        ShowPopup(GetPopup<SpotCompletedPopup>(), spot);
    }

    private void OnClickedSpotLockedByBeta(Spot spot)
    {
        ShowPopup(GetPopup<SpotLockedByBetaInfoPopup>(), spot);
    }

    private void OnClickedSpotLockedByCluster(Spot spot)
    {
        ShowPopup(GetPopup<SpotLockedByClusterInfoPopup>(), spot);
    }

    private void OnClickedSpotLockedByLevel(Spot spot)
    {
        ShowPopup(GetPopup<SpotLockedByLevelInfoPopup>(), spot);
    }

    private void OnClickedSpotLockedByLevelAndLink(Spot spot)
    {
        ShowPopup(GetPopup<SpotLockedByLevelAndLinkInfoPopup>(), spot);
    }

    private void OnClickedSpotLockedByLink(Spot spot)
    {
        ShowPopup(GetPopup<SpotLockedByLinkedInfoPopup>(), spot);
    }

    private void OnClickedSpotLockedByReputation(Spot spot)
    {
        ShowPopup(GetPopup<SpotLockedByReputationInfoPopup>(), spot);
    }

    private void OnClickedSpotLockedByReputationAndLink(Spot spot)
    {
        ShowPopup(GetPopup<SpotLockedByReputationAndLinkInfoPopup>(), spot);
    }

    #endregion

    #region Notorious

    private void OnClickedNotoriousLockedByBeta(Spot spot)
    {
        ShowPopup(GetPopup<NotoriousBetaLockPopup>(), spot);
    }

    /// <summary>
    /// The rival's place on the list picks the popup: the next rival to beat can be challenged,
    /// beaten rivals are shown as such, the others are not ready yet.
    /// </summary>
    private void OnNotoriousSpotClicked(Spot spot, NotoriousPlayerState playerState)
    {
        switch (playerState)
        {
            case NotoriousPlayerState.AVAILABLE:
                ShowPopup(GetPopup<NotoriousChallengePopup>(), spot);
                break;
            case NotoriousPlayerState.BEATEN:
                ShowPopup(GetPopup<NotoriousDefeatenPopup>(), spot);
                break;
            case NotoriousPlayerState.NEXT_ON_THE_LIST:
            case NotoriousPlayerState.TOO_HIGH_ON_THE_LIST:
                ShowPopup(GetPopup<NotoriousNotReadyPopup>(), spot);
                break;
        }
    }

    #endregion

    #region Boats

    /// <summary>
    /// A boat below the user's level can be played; otherwise its popup names the level needed.
    /// </summary>
    private void OnClickedBoatSpot(BoatSpot boatSpot)
    {
        InfoPopup popup;
        if (Singleton<TournamentManager>.Instance.NotEnoughLevel(boatSpot.UserLevelLock))
        {
            popup = GetPopup<BoatLockedPopup>();
        }
        else
        {
            popup = GetPopup<BoatPlayPopup>();
        }

        HideOpenedPopup();
        _openedPopup = popup;
        popup.Show(boatSpot);
    }

    #endregion

    /// <summary>
    /// The overlay's continue button raises MapEvents.ClickedTrophy, which lets the won spot go on
    /// to complete and unlock its linked spots.
    /// </summary>
    private void OnShownAnimatedTrophy(Spot spot)
    {
        HideOpenedPopup();
        GetPopup<TrophyAnimationOverlay>().Show(spot);
    }

    private void ShowPopup(InfoPopup popup, Spot spot)
    {
        HideOpenedPopup();
        _openedPopup = popup;
        popup.Show(spot);
    }

    /// <summary>
    /// Finds the popup among this canvas's children, or makes it once from its prefab.
    /// </summary>
    private T GetPopup<T>() where T : Component
    {
        T popup = GetComponentInChildren<T>(true);
        if (popup == null)
        {
            GameObject prefab = Resources.Load<GameObject>(POPUP_PATH + typeof(T).Name);
            GameObject go = Instantiate(prefab, transform, false);
            go.name = prefab.name;
            popup = go.GetComponent<T>();
        }
        return popup;
    }
}

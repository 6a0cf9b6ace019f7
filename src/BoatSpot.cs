using DG.Tweening;
using UnityEngine;

/// <summary>
/// A boat on the map that holds a casino tournament (blackjack or slots). WorldManager registers
/// every boat under its boatSpotHolder by SpotId; a click raises MapEvents.ClickedBoatSpot, and
/// MapCanvas opens the play or the locked popup.
/// </summary>
public class BoatSpot : MonoBehaviour
{
    [SerializeField]
    private string _spotId;

    [SerializeField]
    private TournamentID _tournamentID;

    /// <summary>
    /// User level needed to play; 0 means the boat is never locked.
    /// </summary>
    [SerializeField]
    private int _userLevelLock;

    public string SpotId
    {
        get { return _spotId; }
    }

    public TournamentID TournamentID
    {
        get { return _tournamentID; }
    }

    public int UserLevelLock
    {
        get { return _userLevelLock; }
    }

    private void Start()
    {
        // Once the user has reached the boat's level, the buddy announces the boat; TournamentManager
        // keeps it to once per boat.
        if (_userLevelLock > 0 && !Singleton<TournamentManager>.Instance.NotEnoughLevel(_userLevelLock))
        {
            Singleton<TournamentManager>.Instance.ShowUnlockMessage(_spotId, _tournamentID);
        }
    }

    /// <summary>
    /// Public so the boat's label can forward its own clicks here.
    /// </summary>
    public void OnMouseDown()
    {
        if (WorldManager.UserInputLocked || GameManager.Instance.IsPointerOverUIObject())
        {
            return;
        }
        ClickedSpot();
    }

    public void ClickedSpot()
    {
        WorldManager.Instance.ScrollTo(this, 1f, Ease.InOutSine);

        MapEvents.ClickedBoatSpot(this);
    }
}

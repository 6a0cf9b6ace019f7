/*
 * Mini-menu button for the slots boat spot that also raises an alert while a free spin is
 * available. Init subscribes to SlotsManager.OnFreeSpinAvailable and Destroy removes the handler,
 * so the two must be called as a pair. The handler sets the state to ALERT or NONE. OnEnable later
 * reads that state and, for an unlocked spot, shows the alert image only when the state is ALERT
 * and otherwise marks the button UNLOCKED.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoToSlotBoatSpotButton : MiniMenuSubButtonBase
{
    public string spotId;
#pragma warning disable 0649
    [SerializeField]
    GameObject m_LevelLockGameObject;
    [SerializeField]
    Text m_LevelLockText;
    [SerializeField]
    Image m_ButtonIcon;
    [SerializeField]
    Image m_AlertImage;
#pragma warning restore 0649

    public override void OnClick()
    {
        BoatSpot boat = WorldManager.Instance.GetBoatSpot(spotId);
        if (boat != null)
            boat.ClickedSpot();

        base.OnClick();
    }

    public override void Init()
    {
        base.Init();
        SlotsManager.OnFreeSpinAvailable += OnFreeSpinAvailable;
    }

    public override void Destroy()
    {
        SlotsManager.OnFreeSpinAvailable -= OnFreeSpinAvailable;
        base.Destroy();
    }

    /// <summary>
    /// Only the sub-button state is changed here; the alert image itself is switched on or off in
    /// OnEnable.
    /// </summary>
    private void OnFreeSpinAvailable(bool available)
    {
        if (available)
        {
            MiniMenuSubButtonStateChanged(MiniMenuSubButtonState.ALERT);
        }
        else
        {
            MiniMenuSubButtonStateChanged(MiniMenuSubButtonState.NONE);
        }
    }

    void OnEnable()
    {
        BoatSpot spot = WorldManager.Instance.GetBoatSpot(spotId);

        // If the spot isn't locked by level, everything stays the same
        if (spot.UserLevelLock > 0)
        {
            // The button locks when the spot's required level is above the user's level, for
            // example a lock of 10 at level 9. A lock of 0 or less skips all of this and leaves
            // the button as it was.
            if (spot.UserLevelLock > LevelManager.Instance.GetUserLevel())
            {
                // If the user level is lower than the spot, set text, activate lock and disable alert
                m_LevelLockText.text = spot.UserLevelLock.ToString();
                m_LevelLockGameObject.SetActive(true);
                m_ButtonIcon.color = new Color32(255, 255, 255, 128);

                MiniMenuSubButtonStateChanged(MiniMenuSubButtonState.LOCKED);
            }
            else
            {
                // Remove lock
                m_LevelLockGameObject.SetActive(false);
                m_ButtonIcon.color = new Color32(255, 255, 255, 255);

                // Free spins is not enabled
                if (MiniMenuSubButtonState != MiniMenuSubButtonState.ALERT)
                {
                    // A NONE state left by OnFreeSpinAvailable turns into UNLOCKED here.
                    MiniMenuSubButtonStateChanged(MiniMenuSubButtonState.UNLOCKED);

                    m_AlertImage.gameObject.SetActive(false);
                }
                else
                {
                    m_AlertImage.gameObject.SetActive(true);
                }
            }
        }
    }
}

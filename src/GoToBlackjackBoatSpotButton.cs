/*
 * Mini-menu button that opens a boat spot and shows whether that spot is level-locked. OnClick
 * passes the click to the boat spot found by spotId, then to the base class. Each time the button
 * is enabled, OnEnable compares the spot's level lock with the user's level and sets the lock
 * badge, icon alpha, alert image and sub-button state.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoToBlackjackBoatSpotButton : MiniMenuSubButtonBase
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
    }

    public override void Destroy()
    {
        base.Destroy();
    }

    void OnEnable()
    {
        BoatSpot spot = WorldManager.Instance.GetBoatSpot(spotId);

        // If the spot isn't locked by level, everything stays the same
        if (spot.UserLevelLock > 0)
        {
            // A lock of 0 or less means no level lock and leaves everything as it was. Example: a
            // lock of 5 with user level 3 locks the button and shows "5"; at level 5 it unlocks,
            // since 5 is not greater than 5.
            if (spot.UserLevelLock > LevelManager.Instance.GetUserLevel())
            {
                // If the user level is lower than the spot, set text, activate lock and disable alert
                m_LevelLockText.text = spot.UserLevelLock.ToString();
                m_LevelLockGameObject.SetActive(true);
                // An alpha of 128 out of 255 draws the icon at about half opacity while it is
                // locked.
                m_ButtonIcon.color = new Color32(255, 255, 255, 128);

                MiniMenuSubButtonStateChanged(MiniMenuSubButtonState.LOCKED);
            }
            else
            {
                // Remove lock
                m_LevelLockGameObject.SetActive(false);
                m_ButtonIcon.color = new Color32(255, 255, 255, 255);

                // No alert pending
                if (MiniMenuSubButtonState != MiniMenuSubButtonState.ALERT)
                {
                    MiniMenuSubButtonStateChanged(MiniMenuSubButtonState.UNLOCKED);

                    m_AlertImage.gameObject.SetActive(false);
                }
                else
                {
                    // A pending ALERT state is kept and only shown, so unlocking does not clear
                    // it.
                    m_AlertImage.gameObject.SetActive(true);
                }
            }
        }
    }
}

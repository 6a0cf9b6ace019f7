using UnityEngine;

/// <summary>
/// Opens the help menu, BuddyMessagesMenu.
/// </summary>
public class GameHelpButton : MonoBehaviour
{
    public void OnClick()
    {
        // Bring up the help menu
        MenuManager.Instance.Show<BuddyMessagesMenu>();
    }
}

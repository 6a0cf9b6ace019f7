using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Assertions;

/// <summary>
/// One row in the request lists: incoming requests show accept and decline, sent requests show only
/// cancel.
/// </summary>
public class FriendRequestPlayerItem : MonoBehaviour
{
    [SerializeField]
    private Image m_ProfilePicture;
    [SerializeField]
    private Text m_ProfileName;
    [SerializeField]
    private GameObject m_AcceptButton;
    [SerializeField]
    private GameObject m_DeclineButton;
    [SerializeField]
    private GameObject m_CancelButton;
    [SerializeField]
    private Image m_Line;

    private FriendRequestItem m_CurrentPlayer;

    public void Init(FriendRequestItem playerItem,bool sentRequest = false, bool isLastItem = false)
    {
        m_CurrentPlayer = playerItem;
        m_ProfileName.text = playerItem.displayName;
        m_ProfilePicture.sprite = playerItem.facebookAvatar;

        if (sentRequest)
        {
            m_AcceptButton.SetActive(false);
            m_DeclineButton.SetActive(false);
            m_CancelButton.SetActive(true);
        }
        else
        {
            m_AcceptButton.SetActive(true);
            m_DeclineButton.SetActive(true);
            m_CancelButton.SetActive(false);
        }

        // The divider is only ever hidden here, never shown again, so a reused row that stops
        // being last keeps it hidden.
        if (isLastItem)
        {
            m_Line.gameObject.SetActive(false);
        }

        gameObject.SetActive(true);
    }

    public void OnClick()
    {
        if (!gameObject.activeInHierarchy)
            return;
    }

    public void OnClickAccept()
    {
        // Inactive rows ignore clicks.
        if (!gameObject.activeInHierarchy)
            return;

        Debug.Log("Accept Friend Request");
        FriendRequestManager.Instance.BackendCompleteFriendRequest(m_CurrentPlayer.challengeId, true);
        // Buttons are disabled at once so the request cannot be sent twice while the backend call
        // is pending; nothing here turns them back on.
        m_AcceptButton.GetComponent<Button>().interactable = false;
        m_DeclineButton.GetComponent<Button>().interactable = false;
    }

    public void OnClickDecline()
    {
        if (!gameObject.activeInHierarchy)
            return;

        Debug.Log("Decline Friend Request");
        // The buttons are passed to the confirmation menu, so it can change their state after the
        // player chooses.
        MenuManager.Instance.Show<DeclineConfirmationMenu>(m_CurrentPlayer,m_AcceptButton,m_DeclineButton);
    }

    public void OnClickCancel()
    {
        if (!gameObject.activeInHierarchy)
            return;

        Debug.Log("Cancel Friend Request");

        FriendRequestManager.Instance.BackendWithdrawFriendRequest(m_CurrentPlayer.challengeId);
        // Disabled so the withdrawal is sent only once for this row.
        m_CancelButton.GetComponent<Button>().interactable = false;
    }

    private void Awake()
    {
        FriendManager.OnFriendAvatarLoaded += OnFriendAvatarLoaded;
    }

    private void OnDestroy()
    {
        FriendManager.OnFriendAvatarLoaded -= OnFriendAvatarLoaded;
    }
    
    /// <summary>
    /// Matches by id, so a row only takes the avatar meant for its own requester.
    /// </summary>
    private void OnFriendAvatarLoaded(Sprite facebookAvatar, string playerId)
    {
        if (playerId != m_CurrentPlayer.id)
            return;

        m_ProfilePicture.sprite = facebookAvatar;
    }
}

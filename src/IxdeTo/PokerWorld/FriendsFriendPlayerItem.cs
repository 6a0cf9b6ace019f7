/*
 * Fills one player row from a PlayerItem and reacts to taps on it. Init picks one of three looks:
 * the local user, an existing friend with their level, or another player. That other player shows
 * an add button, a pending label, or neither when a request was declined. The row keeps the
 * PlayerItem it was given, so the click handlers and the avatar-loaded listener can act on that
 * player. The listener is subscribed for the row's whole lifetime.
 */
using UnityEngine;

namespace IxdeTo.PokerWorld
{
    public class FriendsFriendPlayerItem : MonoBehaviour
    {
        [SerializeField] private UnityEngine.UI.Image m_ProfilePicture = null;
        [SerializeField] private UnityEngine.UI.Text m_ProfileName = null;
        [SerializeField] private UnityEngine.UI.Button m_AddFriendButton = null;
        [SerializeField] private GameObject m_PendingRequestText = null;
        [SerializeField] private GameObject m_PlayerLevel = null;
        [SerializeField] private UnityEngine.UI.Text m_ProfileLevel = null;
        private PlayerItem m_CurrentPlayer;

        public void Init(PlayerItem playerItem)
        {
            m_CurrentPlayer = playerItem;

            if (playerItem.isUser)
            {
                m_ProfilePicture.sprite = PlayerManager.Instance.UserAvatar;
                m_ProfileName.text = LanguageManager.GetText("YOU").ToUpper();
                m_ProfileName.color = new Color32(255, 181, 15, 255);
                m_AddFriendButton.gameObject.SetActive(false);
                m_PlayerLevel.gameObject.SetActive(true);
                m_ProfileLevel.text = LevelManager.Instance.GetUserLevel().ToString();
            }
            else
            {
                m_ProfileName.text = playerItem.displayName;
                m_ProfilePicture.sprite = playerItem.facebookAvatar;

                if (playerItem.isUserFriend)
                {
                    m_AddFriendButton.gameObject.SetActive(false);
                    m_PlayerLevel.gameObject.SetActive(true);
                    m_ProfileLevel.text = playerItem.scriptData.playerData.Level.ToString();
                }
                else
                {
                    m_AddFriendButton.gameObject.SetActive(true);
                    m_PendingRequestText.SetActive(false);
                    // A declined request is checked before a sent one, so a player with both hides
                    // the button without showing the pending label.
                    if (FriendRequestManager.Instance.IsRequestDeclined(playerItem.id))
                    {
                        m_AddFriendButton.gameObject.SetActive(false);
                    }
                    else if (FriendRequestManager.Instance.IsRequestSent(playerItem.id))
                    {
                        m_AddFriendButton.gameObject.SetActive(false);
                        m_PendingRequestText.SetActive(true);
                    }
                    m_PlayerLevel.gameObject.SetActive(false);
                }
            }

            // Activated last, after every field above has been set.
            gameObject.SetActive(true);
        }

        #region event listeners
        public void OnClick()
        {
            if (!m_CurrentPlayer.isUser)
            {
                // Looks the player up in the friend list. A non-friend opens the profile tab with
                // this row's data and an extra true argument; a friend opens it with the stored
                // friend record. Both reuse the avatar already on screen.
                PlayerItem friend = FriendManager.Instance.GetFriend(m_CurrentPlayer.id);
                if (friend == null)
                {
                    MenuManager.Instance.GetBottomMenu<SocialMenu>().Show(SocialMenuTab.FriendProfile, m_CurrentPlayer, m_ProfilePicture.sprite, true);
                }
                else
                {
                    MenuManager.Instance.GetBottomMenu<SocialMenu>().Show(SocialMenuTab.FriendProfile, friend, m_ProfilePicture.sprite);
                }

            }
            else
            {
                MenuManager.Instance.Show<SocialMenu>(SocialMenuTab.Profile);
            }
        }

        private void Awake()
        {
            FriendManager.OnFriendAvatarLoaded += OnFriendAvatarLoaded;
        }

        private void OnDestroy()
        {
            FriendManager.OnFriendAvatarLoaded -= OnFriendAvatarLoaded;
        }


        private void OnFriendAvatarLoaded(Sprite facebookAvatar, string playerId)
        {
            // Avatar loads are broadcast for every player, so each row ignores ids other than its
            // own. The user's row takes its picture from PlayerManager rather than from the
            // broadcast sprite.
            if (playerId != m_CurrentPlayer.id) return;

            if (m_CurrentPlayer.isUser)
            {
                m_ProfilePicture.sprite = PlayerManager.Instance.UserAvatar;
            }
            else
            {
                m_ProfilePicture.sprite = facebookAvatar;
            }
        }

        public void OnAddFriendClicked()
        {
            // The row switches to the pending look at once, before the manager sends the request.
            m_AddFriendButton.gameObject.SetActive(false);
            m_PendingRequestText.SetActive(true);
            FriendRequestManager.Instance.BackendSendFriendRequest(m_CurrentPlayer.id);
        }
        #endregion
    }
}

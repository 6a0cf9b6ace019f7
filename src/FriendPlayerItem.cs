/*
 * A row in the friends list or leaderboard that shows one player's picture, name, level and rank.
 * Init fills the row from a PlayerItem, and the user's own row is shown differently: highlighted,
 * labelled with a localized word, and using the user's own avatar and live level. Tapping opens
 * either that friend's profile or the user's own profile. Avatar-loaded events from FriendManager
 * update the picture only when their id matches this row's player.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Assertions;

public class FriendPlayerItem : MonoBehaviour
{
    [SerializeField]
    private Image m_ProfilePicture;
    [SerializeField]
    private Text m_ProfileName;
    [SerializeField]
    private Text m_ProfileLevel;
    [SerializeField]
    private Text m_ProfileRanking;

    private PlayerItem m_CurrentPlayer;

    public void Init(PlayerItem playerItem)
    {
        m_CurrentPlayer = playerItem;
        m_ProfileRanking.text = playerItem.leaderboardRankings.levelLeaderboardRank.ToString();
        m_ProfileLevel.text = playerItem.scriptData.playerData.Level.ToString();

        if (playerItem.isUser)
        {
            m_ProfilePicture.sprite = PlayerManager.Instance.UserAvatar;
            m_ProfileName.text = LanguageManager.GetText("YOU").ToUpper();
            m_ProfileName.color = new Color32(255, 181, 15, 255);
            m_ProfileRanking.color = new Color32(255, 181, 15, 255);
            // For the user, the live level replaces the one from the PlayerItem, which may be out
            // of date.
            m_ProfileLevel.text = LevelManager.Instance.GetUserLevel().ToString();
        }
        else
        {
            m_ProfileName.text = playerItem.displayName;
            m_ProfilePicture.sprite = playerItem.facebookAvatar;
        }
        gameObject.SetActive(true);
    }

    public void OnClick()
    {
        if (!m_CurrentPlayer.isUser)
        {
            GameEvents.ButtonClicked("friendProfileMenuOpenedFriendMenu");
            // The picture already shown is passed along, so the profile view can reuse it.
            MenuManager.Instance.GetBottomMenu<SocialMenu>().Show(SocialMenuTab.FriendProfile, m_CurrentPlayer,m_ProfilePicture.sprite);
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
        if (playerId != m_CurrentPlayer.id)
            return;

        // A user row keeps the user's own avatar even when an event arrives for the user's id.
        if (m_CurrentPlayer.isUser)
        {
            m_ProfilePicture.sprite = PlayerManager.Instance.UserAvatar;
        }
        else
        {
            m_ProfilePicture.sprite = facebookAvatar;
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

namespace IxdeTo.PokerWorld
{
    /// <summary>
    /// Social tab content listing the user's friends as the level leaderboard (user included), or, shown with true
    /// and a friend, that friend's own friends, fetched from the backend when not loaded yet.
    /// </summary>
    public class FriendsMenu : SocialMenuContent
    {
        [SerializeField] private FriendPlayerItem m_FriendPlayerItemToCopy = null;
        [SerializeField] private FriendsFriendPlayerItem m_FriendsFriendPlayerItemToCopy = null;
        [SerializeField] private Transform m_ContentHolder = null;

        /// <summary>The friend whose friends are listed; null on the user's own friends tab.</summary>
        private PlayerItem m_PlayerItem;

        private void Awake()
        {
            // Lists arrive while the tab may be hidden, so each handler checks that it is shown.
            FriendManager.OnLeaderboardLoaded += OnLeaderboardLoaded;
            FriendManager.OnFriendsFriendListLoaded += OnFriendsFriendListLoaded;
        }

        private void OnDestroy()
        {
            FriendManager.OnLeaderboardLoaded -= OnLeaderboardLoaded;
            FriendManager.OnFriendsFriendListLoaded -= OnFriendsFriendListLoaded;
        }

        /// <summary>
        /// No args: the user's friends. args[0] true and args[1] a PlayerItem: that friend's friends.
        /// </summary>
        public override void Show(params object[] args)
        {
            m_PlayerItem = args.Length > 1 && (bool)args[0] ? (PlayerItem)args[1] : null;
            CreateRows();

            if (m_PlayerItem != null)
            {
                // Sent only when the friend's list is not loaded yet (FriendManager checks).
                FriendManager.Instance.BackendGetSocialFriendlist(m_PlayerItem.id);
            }
        }

        private void OnLeaderboardLoaded()
        {
            if (!gameObject.activeInHierarchy || m_PlayerItem != null) return;

            ClearMenu();
            CreateRows();
        }

        private void OnFriendsFriendListLoaded(PlayerItem player)
        {
            if (!gameObject.activeInHierarchy || m_PlayerItem == null || player.id != m_PlayerItem.id) return;

            m_PlayerItem = player;
            ClearMenu();
            CreateRows();
        }

        private void CreateRows()
        {
            if (m_PlayerItem == null)
            {
                List<PlayerItem> friends = FriendManager.Instance.GetLevelLeaderboardList;
                for (int i = 0; i < friends.Count; i++)
                {
                    FriendPlayerItem row = Instantiate(m_FriendPlayerItemToCopy, Vector3.zero, Quaternion.identity);
                    row.transform.SetParent(m_ContentHolder, false);
                    row.Init(friends[i]);
                }
            }
            else if (m_PlayerItem.friendList != null)
            {
                for (int i = 0; i < m_PlayerItem.friendList.Count; i++)
                {
                    FriendsFriendPlayerItem row = Instantiate(m_FriendsFriendPlayerItemToCopy, Vector3.zero, Quaternion.identity);
                    row.transform.SetParent(m_ContentHolder, false);
                    row.Init(m_PlayerItem.friendList[i]);
                }
            }
        }

        /// <summary>
        /// Destroys all rows when the tab is hidden, so each Show starts from an empty holder.
        /// </summary>
        private void OnDisable()
        {
            ClearMenu();
        }

        private void ClearMenu()
        {
            for (int i = 0; i < m_ContentHolder.childCount; i++)
            {
                Destroy(m_ContentHolder.GetChild(i).gameObject);
            }
        }
    }
}

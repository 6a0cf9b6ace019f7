/*
 * Keeps the user's friend list, a level leaderboard built from those friends plus the user, and a
 * per-player cache of friends' own friend lists. Requests go out through RequestManager, and every
 * response comes back through the single APIManager callback, which dispatches on the action name.
 * A new own-list response rebuilds the friend list, the leaderboard and the spot grouping, starts
 * a leaderboard fetch and queues avatar downloads. Avatars are loaded one at a time from a shared
 * queue, reusing AvatarPool entries when present. The friend list is persisted as JSON, so Init
 * (which loads it) must run before any response arrives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using DeltaDNA;

public class FriendManager : Singleton<FriendManager>
{
    public static string NEXT_UPSELL_SAVE_KEY = "friendCarouselUpsell_nextUpsell";
    public static string TIMES_UPSELL_SHOWN_SAVE_KEY = "friendCarouselUpsell_timesShown";
    /// <summary>
    /// Friend-list data stored on disk; it is also the fallback when the in-memory list is empty.
    /// </summary>
    public static List<int> UPSELL_INTERVAL = new List<int>() { 0,1,3,7,14};

    [System.Serializable]
    public class FriendListData
    {
        public List<PlayerItem> friendList = new List<PlayerItem>();
    }
    private FriendListData data;

    public static System.Action OnFriendsLoaded;
    public static System.Action OnLeaderboardLoaded;
    public static System.Action<Sprite, string> OnFriendAvatarLoaded;
    public static System.Action<PlayerItem> OnFriendsFriendListLoaded;

    private int m_ImageWidth = 200;
    private int m_ImageHeight = 200;

    /// <summary>
    /// PlayerItem instances are shared between this list, the saved data and the leaderboard list,
    /// so rank and level updates made through one reach the others.
    /// </summary>
    private List<PlayerItem> m_PlayerFriends = new List<PlayerItem>();
    private List<PlayerItem> m_LevelLeaderboardList = new List<PlayerItem>();
    /// <summary>
    /// Friends grouped by the value of their LastPlayedMatch.
    /// </summary>
    private Dictionary<string, List<PlayerItem>> m_SpotFriendList = new Dictionary<string, List<PlayerItem>>();
    private PlayerItem m_UserPlayerItem;

    /// <summary>
    /// Holds PlayerItems waiting for an avatar; LoadAvatarInQueue drains it one item at a time.
    /// </summary>
    private Queue m_LoadFriendAvatarQueue = new Queue();

    private bool m_ForceUpdateLeaderboard = false;
    private bool m_ShowUpsell;

    public int ImageWidth
    {
        get { return m_ImageWidth; }
    }

    public int ImageHeight
    {
        get { return m_ImageHeight; }
    }
    
    public bool ForceUpdateLeaderboard
    {
        get { return m_ForceUpdateLeaderboard; }
        set { m_ForceUpdateLeaderboard = value; }
    }

    /// <summary>
    /// Before the first response arrives, this falls back to the saved list so callers can show
    /// friends loaded from disk.
    /// </summary>
    public List<PlayerItem> GetPlayerFriendsList
    {
        get {
            
            if(m_PlayerFriends.Count > 0)
                return m_PlayerFriends;
            return data.friendList;
        }
        set { m_PlayerFriends = value; }
    }

    public List<PlayerItem> GetLevelLeaderboardList
    {
        get { return m_LevelLeaderboardList; }
    }

    public Dictionary<string, List<PlayerItem>> GetSpotFriendList
    {
        get { return m_SpotFriendList; }
        set { m_SpotFriendList = value; }
    }
    
    public bool ShowUpsell => m_ShowUpsell;

    public void Init()
    {
        Load();
    }

    private void Awake()
    {
        APIManager.OnAPIActionComplete += OnAPIActionComplete;
    }

    public override void OnDestroy()
    {
        APIManager.OnAPIActionComplete -= OnAPIActionComplete;
    }

    #region Public API

    public void BackendGetSocialFriendlist(string playerId)
    {
        BackendGetSocialFriendlist(playerId, false);
    }

    public void BackendGetSocialFriendlist(bool forced = false)
    {
        BackendGetSocialFriendlist(string.Empty, forced);
    }
    
    /// <summary>
    /// An empty playerId means the user's own list. For another player, the request is skipped when
    /// that friend already has a non-empty friend list cached. Otherwise forced is raised to true.
    /// </summary>
    private void BackendGetSocialFriendlist(string playerId, bool forced)
    {
        if (forced == false && playerId != string.Empty && playerId != SocialManager.Instance.UserAccountDetails.userId)
        {
            var fetchedPlayer = GetFriend(playerId);
            if (fetchedPlayer != null && fetchedPlayer.friendList != null &&  fetchedPlayer.friendList.Count >=1)
            {
                Debug.Log($"FriendManager blocked getFriendList request; forced is {forced} and friendList for {playerId} is already loaded");
                return;
            }
            else
                forced = true;
        }

        RequestManager.Instance.SendRequest("backendGetSocialFriendlist", forced, new object[] { playerId });
    }

    #endregion

    #region Callbacks

    /// <summary>
    /// args[0] carries the fetched list and args[1] the player id whose list it is. An empty id
    /// means the list belongs to the user.
    /// </summary>
    private void OnAPIActionComplete(string actionName, IAPIProxy apiProxy, string message, params object[] args)
    {
        if (actionName == "backendGetSocialFriendlist")
        {
            string fetchedPlayerId = (string) args[1];
            if (fetchedPlayerId != string.Empty)
            {
                // Each fetched entry is marked with whether it is also one of the user's friends,
                // and it is queued for an avatar even if the result is later discarded.
                var tempList = new List<PlayerItem>((List<PlayerItem>) args[0]);
                for (int i = 0; i < tempList.Count; i++)
                {
                    m_LoadFriendAvatarQueue.Enqueue(tempList[i]);
                    bool isFriend = m_PlayerFriends.Exists(a => a.id == tempList[i].id);
                    tempList[i].isUserFriend = isFriend;
                }
                
                LoadAvatarInQueue();
                // Returns null if the queried id is not among the user's friends; the response
                // is then not stored.
                var player = GetFriend(fetchedPlayerId);
                if (player == null) return;
                // The list is sorted by display name before it is stored on the friend.
                tempList = tempList.OrderBy(a => a.displayName).ToList();
                player.friendList = new List<PlayerItem>(tempList);
                if (OnFriendsFriendListLoaded != null)
                    OnFriendsFriendListLoaded(player);
            }
            else
            {
                if (args.Length > 0)
                {
                    List<PlayerItem> friends = new List<PlayerItem>((List<PlayerItem>) args[0]);
                    // Compares against the saved list, so a jump from three stored friends to five
                    // received ones shows the new-friends message.
                    if (friends.Count > data.friendList.Count)
                    {
                        HUD.Instance.ShowFriendInviteMessage(FriendInviteMessageType.FRIEND_INCREASED);
                    }

                    LogFriendList(friends);

                    if (friends.Count > 0)
                    {
                        // The user entry is rebuilt on each response, so its chips, level and
                        // other values are current when it joins the leaderboard.
                        m_UserPlayerItem = CreateUserPlayerItem();
                        m_PlayerFriends = friends;
                        data.friendList = new List<PlayerItem>(m_PlayerFriends);
                        m_LevelLeaderboardList = new List<PlayerItem>(m_PlayerFriends);
                        m_LevelLeaderboardList.Add(m_UserPlayerItem);
                        // The requested count equals friends plus the user, so one page can cover
                        // every leaderboard entry.
                        RequestManager.Instance.SendRequest("backendRetrieveLeaderboard", true, m_LevelLeaderboardList.Count, true, "LEADERBOARD_LEVEL");

                        // Spot stuff
                        m_SpotFriendList = new Dictionary<string, List<PlayerItem>>();
                        for (int i = 0; i < m_PlayerFriends.Count; i++)
                        {
                            string spotId = m_PlayerFriends[i].scriptData.playerData.LastPlayedMatch;
                            if (!m_SpotFriendList.ContainsKey(spotId))
                            {
                                m_SpotFriendList.Add(spotId, new List<PlayerItem>());
                            }
                            m_SpotFriendList[spotId].Add(m_PlayerFriends[i]);
                        }

                        for (int i = 0; i < m_PlayerFriends.Count; i++)
                        {
                            m_LoadFriendAvatarQueue.Enqueue(m_PlayerFriends[i]);
                        }
                        LoadAvatarInQueue();
                        Save();
                    }

                    else
                    {
                        // A stored 0 (the default) always shows the upsell, and -1 always hides
                        // it. Any other value is a match count: with 10 stored and 12 matches
                        // played, the upsell shows. The -1 check comes last because played matches
                        // are always at least -1, which would otherwise set the flag to true.
                        int nextUpsell = Singleton<SaveAndLoadProxy>.Instance.LoadInt(NEXT_UPSELL_SAVE_KEY,0);
                        
                        if (Singleton<Statistics>.Instance.data.totalMatchesPlayed >= nextUpsell || nextUpsell == 0)
                        {
                            m_ShowUpsell = true;
                        }
                        else
                        {
                            m_ShowUpsell = false;
                        }

                        if (nextUpsell == -1)
                        {
                            m_ShowUpsell = false;
                        }
                    }

                    // Fires only on the user's own list, whether or not any friends came back.
                    if (OnFriendsLoaded != null)
                        OnFriendsLoaded();
                }
            }
        }
        else if (actionName == "backendRetrieveLeaderboard")
        {
            string leaderboardName = (string)args[0];
            if (leaderboardName == "LEADERBOARD_LEVEL")
            {
                GSLeaderboardData fetchedData = (GSLeaderboardData)args[1];

                // Entries are matched by user id and receive the level and rank from the response.
                // Entries with no match keep their old values, so the user item keeps rank 0.
                for (int i = 0; i < m_LevelLeaderboardList.Count; i++)
                {
                    for (int j = 0; j < fetchedData.data.Count; j++)
                    {
                        if (m_LevelLeaderboardList[i].id == fetchedData.data[j].userId)
                        {
                            m_LevelLeaderboardList[i].scriptData.playerData.Level = fetchedData.data[j].lastLevel;
                            m_LevelLeaderboardList[i].leaderboardRankings.levelLeaderboardRank = fetchedData.data[j].rank;
                        }
                    }
                }
            }

            Save();

            // The sort is ascending by rank and runs for every leaderboard response, not only the
            // level one. An unranked user entry (rank 0) ends up first.
            m_LevelLeaderboardList = m_LevelLeaderboardList.OrderBy(a => a.leaderboardRankings.levelLeaderboardRank).ToList();
            if (OnLeaderboardLoaded != null)
                OnLeaderboardLoaded();
        }
        else if (actionName == "backendSaveProfile")
        {
             // The flag makes a profile save trigger one leaderboard refresh, and is cleared so
             // later saves do not repeat it.
             if (m_ForceUpdateLeaderboard)
             {
                 m_ForceUpdateLeaderboard = false;
                 if(m_LevelLeaderboardList.Count > 0)
                     RequestManager.Instance.SendRequest("backendRetrieveLeaderboard", true, m_LevelLeaderboardList.Count, true, "LEADERBOARD_LEVEL");
             }
        }
    }

    #endregion

    #region Friend player functions

    /// <summary>
    /// Searches only the in-memory friends, so it returns null until the first own-list response.
    /// </summary>
    public PlayerItem GetFriend(string playerId)
    {
        for (int i = 0; i < m_PlayerFriends.Count; i++)
        {
            if (m_PlayerFriends[i].id == playerId)
            {
                return m_PlayerFriends[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Runs only outside release builds. Duplicate ids are reported once for each repeat after the
    /// first occurrence.
    /// </summary>
    private void LogFriendList(List<PlayerItem> friends)
    {
        if (GameManager.Instance.releaseBuild) return;

        if (m_PlayerFriends.Count > 0 && friends.Count == 0)
        {
            Debug.Log($"<color=red>FriendManager; FRIENDLIST SUDDENLY EMPTY</color> friendCount before:{m_PlayerFriends.Count}");
        }

        List<string> friendIds = new List<string>();

        for (int i = 0; i < friends.Count; i++)
        {
            if (friendIds.IndexOf(friends[i].id) != -1)
            {
                Debug.LogError($"<color=red>FriendManager; FOUND DUPLICATE FRIEND!</color> name:{friends[i].displayName}, id:{friends[i].id}");
            }
            else
            {
                friendIds.Add(friends[i].id);
            }
        }
    }
    #endregion

    #region User Player Item

    /// <summary>
    /// When no tournament has been played, the user's last played match falls back to a fixed spot
    /// id.
    /// </summary>
    private PlayerItem CreateUserPlayerItem()
    {
        string spotId;
        if (TournamentManager.Instance.LastPlayedTournament != null)
        {
            spotId = TournamentManager.Instance.LastPlayedTournament.spotId;
        }
        else
        {
            spotId = "MIAMI";
        }
        PlayerItem item = new PlayerItem
        {
            isUser = true,
            id = SocialManager.Instance.UserAccountDetails.userId,
            displayName = SocialManager.Instance.GetFacebookUserName,
            leaderboardRankings = new GSLeaderboardRankings { levelLeaderboardRank = 0 },
            scriptData = new ScriptData
            {
                playerData = new PlayerData
                {
                    Chips = PlayerManager.Instance.UserChips,
                    Tickets = PlayerManager.Instance.UserTickets,
                    Level = LevelManager.Instance.GetUserLevel(),
                    Statistics = Statistics.Instance.data,
                    LastPlayedMatch = spotId,
                    DeltaDNAID = DDNA.Instance.UserID,
                    
                    Avatar = PlayerManager.Instance.UserInfo.AvatarName
                }
            }

        };

        return item;
    }

    #endregion

    #region Facebook image functions

    /// <summary>
    /// Builds a square picture request from the player's external FB id, sized by the width and
    /// height fields. On success, the sprite and its PNG-as-Base64 form are stored on the item and
    /// in AvatarPool. The queue advances even after an error, so one failed download does not stall
    /// the rest.
    /// </summary>
    IEnumerator LoadAvatar(PlayerItem playerItem)
    {
        string url = "https://graph.facebook.com/" + playerItem.externalIds.FB + "/picture?type=square&width=" + m_ImageWidth + "&height=" + m_ImageHeight;
        WWW www = new WWW(url);
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            Texture2D fetchedTexture = www.texture;
            Sprite fetchedSprite = Sprite.Create(fetchedTexture, new Rect(0, 0, fetchedTexture.width, fetchedTexture.height), new Vector2(0.5f, 0.5f));
            playerItem.facebookAvatar = fetchedSprite;
            byte[] bytes = playerItem.facebookAvatar.texture.EncodeToPNG();
            string image = System.Convert.ToBase64String(bytes);
            playerItem.avatarString = image;

            AvatarPool.Instance.AddAvatarToPool(playerItem.id, playerItem.facebookAvatar, playerItem.avatarString);

            if (OnFriendAvatarLoaded != null)
                OnFriendAvatarLoaded(playerItem.facebookAvatar, playerItem.id);

            Save();
        }
        LoadAvatarInQueue();
    }

    /// <summary>
    /// For pooled avatars, the recursive call runs before the event fires. A run of pooled items is
    /// therefore drained at once, and their events fire in reverse order. A download ends the
    /// synchronous chain, and LoadAvatar resumes it when finished.
    /// </summary>
    private void LoadAvatarInQueue()
    {
        if (m_LoadFriendAvatarQueue.Count > 0)
        {
            PlayerItem playerItem = (PlayerItem)m_LoadFriendAvatarQueue.Dequeue();

            if (AvatarPool.Instance.AvatarExistsInPool(playerItem.id))
            {
                playerItem.facebookAvatar = AvatarPool.Instance.RetrieveFacebookAvatarFromPool(playerItem.id);
                playerItem.avatarString = AvatarPool.Instance.RetrieveAvatarStringFromPool(playerItem.id);

                LoadAvatarInQueue();

                if (OnFriendAvatarLoaded != null)
                    OnFriendAvatarLoaded(playerItem.facebookAvatar, playerItem.id);
            }
            else
            {
                StartCoroutine(LoadAvatar(playerItem));
            }
        }
    }

    #endregion

    /// <summary>
    /// Deletes the stored friend list together with account and consent keys. The in-memory friend
    /// and leaderboard lists are left as they are.
    /// </summary>
    public void ClearAllData()
    {
        data = new FriendListData();
        Singleton<SaveAndLoadProxy>.Instance.Delete("FriendListData");
        Singleton<SaveAndLoadProxy>.Instance.Delete("UserAccountDetails");
        Singleton<SaveAndLoadProxy>.Instance.Delete(PrivacyManager.SAVE_KEY_CONSENT_GIVEN);
        Singleton<SaveAndLoadProxy>.Instance.Delete(PrivacyManager.SAVE_KEY_PENDING_CONSENT);
        Debug.Log("Friends Data is successfully cleared");
    }
    
    #region SAVE AND LOAD

    private void Save()
    {
        Singleton<SaveAndLoadProxy>.Instance.Save("FriendListData", JsonUtility.ToJson(data));
    }

    /// <summary>
    /// An empty or missing save gives an empty list, so data is non-null after Load.
    /// </summary>
    private void Load()
    {
        string loadedData = Singleton<SaveAndLoadProxy>.Instance.Load("FriendListData");
        if (string.IsNullOrEmpty(loadedData))
        {
            data = new FriendListData();
        }
        else
        {
            data = JsonUtility.FromJson<FriendListData>(loadedData);
        }
    }
    #endregion
}

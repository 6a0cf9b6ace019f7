/*
 * Holds the local user's record and the roster of bot players, and builds the seat list for each
 * match. PlayerInfo is the shared player record; it is copied with Clone when a bot must be
 * changed for one match. PlayerManager keeps a single persistent instance: Awake runs Init, which
 * initialises the user, builds the bot roster from PlayerManagerConfig and restores the saved
 * avatar. GetAllPlayersForMatch adds the user first, then adds notorious, seasonal, friend-skinned
 * or random roster bots depending on the spot type. Avatar lookups read the same id scheme back,
 * and the User* properties write through to UserInfo and raise change events.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using IxdeTo.PokerWorld.Items;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing.Security;

[Serializable]
public class PlayerInfo
{
    public bool IsHuman = false;
    public int PlayerId;
    public string Name;
    public PlayerTypes PlayerType;
    public int Level;
    public int matchesPlayed = 0;
    public bool selectable;
    public Sprite avatar;    
    [SerializeField]
    float _reputation;
    [SerializeField]
    long _totalChips;
    [SerializeField]
    int _totalTickets = 0;

    public override string ToString()
    {
        return string.Format("PlayerId:{0},Name:{1},Reputation:{2},TotalChips:{3}", PlayerId, Name, Reputation, TotalChips);
    }

    /// <summary>
    /// Copies every field. The avatar Sprite reference is shared, but overwriting avatar or Name on
    /// the clone leaves this instance unchanged.
    /// </summary>
    public PlayerInfo Clone()
    {
        var cloned = new PlayerInfo();
        cloned.IsHuman = IsHuman;
        cloned.PlayerId = PlayerId;
        cloned.Name = Name;
        cloned.PlayerType = PlayerType;
        cloned.Level = Level;
        cloned.matchesPlayed = matchesPlayed;
        cloned.selectable = selectable;
        cloned.avatar = avatar;
        cloned.Reputation = Reputation;
        cloned.TotalChips = TotalChips;
        cloned.TotalTickets = TotalTickets;
        return cloned;
    }

    public virtual float Reputation
    {
        get { return _reputation; }
        set
        {
            _reputation = value;
        }
    }
    public virtual long TotalChips{
        get { return _totalChips; }
        set
        {
            _totalChips = value;
        }
    }

    public virtual int TotalTickets{
        get { return _totalTickets; }
        set
        {
            _totalTickets = value;
        }
    }
}

[RequireComponent(typeof(PlayerManagerConfig))]
public class PlayerManager : MonoBehaviour
{
    public delegate void UserInfoChangedDelegate(UserInfo userInfo);

    /// <summary>
    /// Saved avatar name that marks a Facebook picture. Init skips bot and inventory matching for
    /// it.
    /// </summary>
    public static string FACEBOOK_AVATAR_NAME = "facebookAvatar";
    /// <summary>
    /// RemoteSettings key whose JSON describes the seasonal bot event.
    /// </summary>
    public static string SEASONAL_BOTS_REMOTE_KEY = "SEASONAL_BOTS";

    public static UserInfoChangedDelegate OnUserInfoChanged;
    
    PlayerManagerConfig _playerConfig;
    public UserInfo _userInfo;
    public List<PlayerInfo> _playerInfoList;
    public Sprite FacebookAvatar;

    static PlayerManager _instance;

    /// <summary>
    /// Seasonal bot ids are encoded as start + season * rate + avatar number. AddSeasonalPlayer
    /// builds them and GetSeasonalPlayerAvatar reads them back.
    /// </summary>
    int m_SeasonalBotIdsStartAt = 1000000;
    int m_SeasonalBotIncreaseRate = 1000;

    public static PlayerManager Instance { get { return _instance; } }

    bool _userIsUpdated = false;

    void Awake()
    {
        // The first instance keeps itself across scene loads. Any later copy destroys its own
        // GameObject, so Instance stays the first one.
        if (_instance == null)
        {
            _instance = this;
            Init();
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Init()
    {
        // User data is initialised first because the bot roster is built for the user's PlayerId.
        _userInfo.Init();

        _playerConfig = GetComponent<PlayerManagerConfig>();
        _playerInfoList = _playerConfig.GetPlayerList(_userInfo.PlayerId);

        if (OnUserInfoChanged != null)
            OnUserInfoChanged(_userInfo);

        string avatarName = UserInfo.AvatarName;

        // A saved avatar name is first matched against bot sprite names, then against the ids of
        // AVATARS items in the inventory. If neither matches, the current avatar is left as it is.
        if (avatarName != FACEBOOK_AVATAR_NAME)
        {
            bool found = false;
            foreach (var bot in Instance.PlayerInfoList)
            {
                if (bot.avatar.name == avatarName)
                {
                    UserAvatar = bot.avatar;
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                //Check custom avatars
                var unlockedAvatars = Inventory.Instance.GetAllItemsOfCategory(Category.AVATARS);

                foreach (var avatar in unlockedAvatars)
                {
                    if (avatar.id == avatarName)
                    {
                        UserAvatar = avatar.Icon;
                        found = true;
                        break;
                    }
                }
            }
        }

        
    }

    /// <summary>
    /// Picks the roster entry whose sprite is named avatar_player. Nothing changes if no entry has
    /// that name.
    /// </summary>
    public void SetDefaultAvatar()
    {
        foreach (var player in Instance.PlayerInfoList)
        {
            if (player.avatar.name == "avatar_player")
            {
                UserAvatar = player.avatar;
                break;
            }
        }
    }

    public void SetAvatarAfterLogout()
    {
        string avatarName = UserInfo.AvatarName;

        // Only a Facebook avatar is replaced with the avatar_player sprite; any other choice is
        // kept.
        if (avatarName == FACEBOOK_AVATAR_NAME)
        {
            foreach (var player in Instance.PlayerInfoList)
            {
                if (player.avatar.name == "avatar_player")
                {
                    UserAvatar = player.avatar;
                    break;
                }
            }
        }

        
    }

    void OnDestroy()
    {
    }

    void HandleListeners(bool add)
    {
        if (add)
        {
        }
    }

    void OnSceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        // The avatar-info check runs only once the stored IntroAnimationDone value is 1.
        if(SaveAndLoadProxy.Instance.LoadInt("IntroAnimationDone", -1) == 1)
        {
            CheckForShowAvatarInfo();
        }
    }

    void CheckForShowAvatarInfo()
    {
        //Show this when a new version is installed and the user has not selected an avatar
        if (SaveAndLoadProxy.Instance.HasKey("APPLICATION_VERSION") && Application.version == SaveAndLoadProxy.Instance.Load("APPLICATION_VERSION"))
        {
            return;
        }

        // The info is shown only in the world scene while the user still has the avatar_player
        // avatar. Storing the version afterwards stops it from showing again until
        // Application.version changes.
        if (SceneManager.GetActiveScene().name == SceneNames.WORLD_SCENE && UserInfo.AvatarName == "avatar_player")
        {
            // we get to the world view for the first time from an older version.
            MenuManager.Instance.Show<DecisionMenu>(DecisionMenuType.NEW_AVATARS_INFO);

            SaveAndLoadProxy.Instance.Save("APPLICATION_VERSION", Application.version);
        }
    }

    void Update()
    {

    }

    public bool IsUser(int id)
    {
        return (id == UserInfo.PlayerId);
    }

    private UserInfo GetUserInfo()
    {
        return _userInfo;
    }

    public List<PlayerInfo> PlayerInfoList
    {
        get { return _playerInfoList; }
        set { _playerInfoList = value; }
    }

    public Sprite GetRandomAvatar()
    {
        // Range(int, int) excludes the upper bound, so every index from 0 to Count-1 can be
        // chosen.
        return _playerInfoList[UnityEngine.Random.Range(0, _playerInfoList.Count)].avatar;
    }

    public Sprite GetAvatar(int playerId)
    {
        // Lookup order is the user, the buddy, notorious players (id = list position + 1000),
        // roster bots, then seasonal bots (id >= 1000000). Ids matching none of these fall back to
        // a random roster avatar.
        if (playerId == _userInfo.PlayerId)
        {
            return _userInfo.avatar;
        }

        // check for buddy
        if(Singleton<BuddyManager>.Instance != null)
        {
            if(playerId == Singleton<BuddyManager>.Instance.buddy.notoriousListPosition + 1000)
            {
                // found buddy. return buddy avatar.
                return Singleton<BuddyManager>.Instance.buddy.avatar;
            }
        }
        
        List<NotoriousPlayer> notoriousList = NotoriousList.Instance.GetList();
        for (int i = 0; i < notoriousList.Count; i++)
        {
            if(notoriousList[i].notoriousListPosition + 1000 == playerId)
            {
                // found notorious player. return notorious avatar.
                return notoriousList[i].avatar;
            }
        }

        for(int i = 0; i < _playerInfoList.Count; i++)
        {
            if(_playerInfoList[i].PlayerId == playerId)
            {
                return _playerInfoList[i].avatar;
            }
        }

        if(playerId >= m_SeasonalBotIdsStartAt)
        {
            Sprite avatar = GetSeasonalPlayerAvatar(playerId);
            if(avatar != null)
            {
                return avatar;
            }
        }
        
        return _playerInfoList[UnityEngine.Random.Range(0, _playerInfoList.Count)].avatar;
    }

    public Sprite GetAvatarByName(string playerName)
    {
        // check for buddy
        if (Singleton<BuddyManager>.Instance != null)
        {
            // Uses the same order as GetAvatar but matches on display name, without the user or
            // seasonal checks.
            if (playerName == Singleton<BuddyManager>.Instance.buddy.playerName)
            {
                // found buddy. return buddy avatar.
                return Singleton<BuddyManager>.Instance.buddy.avatar;
            }
        }

        List<NotoriousPlayer> notoriousList = NotoriousList.Instance.GetList();
        for (int i = 0; i < notoriousList.Count; i++)
        {
            if (notoriousList[i].playerName == playerName)
            {
                // found notorious player. return notorious avatar.
                return notoriousList[i].avatar;
            }
        }

        for (int i = 0; i < _playerInfoList.Count; i++)
        {
            if (_playerInfoList[i].Name == playerName)
            {
                return _playerInfoList[i].avatar;
            }
        }
        

        return _playerInfoList[UnityEngine.Random.Range(0, _playerInfoList.Count)].avatar;
    }

    public Sprite GetAvatarByAvatarName(string avatarName)
    {
        // Compares sprite names, not player names, and falls back to a random roster avatar.
        foreach (var bot in Instance.PlayerInfoList)
        {
            if (bot.avatar.name == avatarName)
            {
                return bot.avatar;
            }
        }

        return _playerInfoList[UnityEngine.Random.Range(0, _playerInfoList.Count)].avatar;
    }

    public List<PokerPlayerInfo> GetAllPlayersForMatch(Spot spot)
    {
        List<PokerPlayerInfo> playerInfoList = new List<PokerPlayerInfo>();

        // The user is added first, so the user counts toward the table size when bots are filled.
        PokerPlayerInfo userPokerPlayerInfo = new PokerPlayerInfo(UserInfo);
        playerInfoList.Add(userPokerPlayerInfo);

        if (spot.spotType == SpotType.NotoriousSpot)
        {
            // A notorious spot seats just the user and that spot's notorious player.
            AddNotoriousPlayer(NotoriousList.Instance.GetPlayer(spot.spotId), playerInfoList);
        }
        else if(spot.spotType == SpotType.DailyChallengeSpot)
        {
            // The copy is shuffled so the roster order itself is kept. The first two entries
            // become level-20 opponents. An entry whose avatar equals the user's is skipped, which
            // leaves fewer than two opponents.
            var players = new List<PlayerInfo>(_playerInfoList);

            players.Shuffle();

            for (int i = 0; i < 2; i++)
            {
                if(players[i].avatar != Instance.UserAvatar)
                {
                    PokerPlayerInfo localPokerPlayerInfo = new PokerPlayerInfo(players[i]);
                    localPokerPlayerInfo.Level = 20;
                    playerInfoList.Add(localPokerPlayerInfo);
                }
            }

            playerInfoList.Shuffle();
        }
        else
        {
            TryAddingNotoriousPlayers(playerInfoList);

            TryAddingSeasonalPlayers(playerInfoList, spot.matchInfo.players);

            #region Facebook friends logic
            // Friends whose LastPlayedMatch equals this spot's id lend their picture and name to
            // the bots filled below.
            var facebookFriends = Singleton<FriendManager>.Instance.GetPlayerFriendsList;
            // Gets the amount of facebook friends that played the current table
            var playerFBFriendsList = new List<PlayerItem>();
            for(int i = 0; i < facebookFriends.Count; i++)
            {
                if( spot.spotId == facebookFriends[i].scriptData.playerData.LastPlayedMatch )
                {
                    playerFBFriendsList.Add(facebookFriends[i]);
                }
            }
            #endregion

            // Counts the seats still free after notorious and seasonal players. For example, a
            // 6-seat table holding the user and one notorious player needs 4 bots.
            int localBotsNumberCount = spot.matchInfo.players - playerInfoList.Count;

            // Clones are used because friend data overwrites avatar and Name, and those changes
            // must not reach the shared roster.
            var playerCopy = new List<PlayerInfo>();
            foreach (var player in _playerInfoList)
            {
                playerCopy.Add(player.Clone());
            }

            playerCopy.Shuffle();

            for (int i = 0; i < localBotsNumberCount; i++)
            {
                // Makes sure that the player is not the same as the user
                if (playerCopy[i].avatar != Instance.UserAvatar)
                {
                    #region Checks if the player friends list > 0      
                    // Friends are taken from the end of the list and removed, so each friend skins
                    // at most one bot.
                    if (playerFBFriendsList.Count > 0)
                    {
                        playerCopy[i].avatar = playerFBFriendsList[playerFBFriendsList.Count - 1].facebookAvatar;
                        playerCopy[i].Name = playerFBFriendsList[playerFBFriendsList.Count - 1].displayName;
                        playerFBFriendsList.RemoveAt(playerFBFriendsList.Count - 1);
                    }
                    #endregion

                    var localPokerPlayerInfo = new PokerPlayerInfo(playerCopy[i]);

                    // The level range grows with the cluster. Cluster 2 gives Range(14, 40), which
                    // yields 14 to 39.
                    localPokerPlayerInfo.Level = UnityEngine.Random.Range(10 + (int)spot.clusterId*2, 20 + 10 * (int)spot.clusterId);

                    playerInfoList.Add(localPokerPlayerInfo);
                }
                else
                {
                    // Raising the bound makes the loop check one more roster entry to replace the
                    // skipped bot.
                    localBotsNumberCount++;
                }
            }
            playerInfoList.Shuffle();
        }

        return playerInfoList;
    }

    void TryAddingSeasonalPlayers(List<PokerPlayerInfo> playerList, int tableSize)
    {
        // The MIAMI and DALLAS spots get no seasonal bots.
        if (Singleton<MatchManager>.Instance.CurrentSpot.spotId == "MIAMI" || Singleton<MatchManager>.Instance.CurrentSpot.spotId == "DALLAS")
            return;
        // Get the reward structure from the remote config
        string json = RemoteSettings.GetString(SEASONAL_BOTS_REMOTE_KEY);
        // If the key is not set, return right away to prevent any weirdness
        if (string.IsNullOrEmpty(json))
            return;

        // Deserialize the json string
        SeasonalBotsData data = JsonUtility.FromJson<SeasonalBotsData>(json);

        if (data == null)
            return;

        // Convert the strings we got in the json to DateTime objects
        DateTime startTimeAsDateTime = DateTime.Parse(data.startTime);
        DateTime endTimeAsDateTime = DateTime.Parse(data.endTime);

        // If it's time for the bots to appear, this is where they're spawned
        if (DateTime.Now > startTimeAsDateTime && DateTime.Now < endTimeAsDateTime)
        {
            // Without scaling, one bot is added. With scaling, 1, 2, 4, 6 or 8 bots are added for
            // tables of up to 8, 16, 32 and 48 seats and for tables above 48.
            int botCountPerTableType = 1;

            // See it the bots should be scale by the size of the table
            if (data.scaleByTableSize)
            {
                if (tableSize <= 8)
                {
                    botCountPerTableType = 1;
                }
                else if (tableSize > 8 && tableSize <= 16)
                {
                    botCountPerTableType = 2;
                }
                else if (tableSize > 16 && tableSize <= 32)
                {
                    botCountPerTableType = 4;
                }
                else if (tableSize > 32 && tableSize <= 48)
                {
                    botCountPerTableType = 6;
                }
                else if (tableSize > 48)
                {
                    botCountPerTableType = 8;
                }
            }

            // An integer roll from 0 to 99 is compared with the configured join percentage.
            float randomJoinChance = UnityEngine.Random.Range(0, 100);

            // See if it's time to join
            if (randomJoinChance <= data.joinTablePercentage)
            {
                TryRemovingDuplicates(data.avatars);
                TryRemovingPlayerAvatar(data.avatars);
                // This converts the bot count per table type into a number that the there is atleast one of
                botCountPerTableType = Mathf.Clamp(botCountPerTableType, 1, data.avatars.Count);
                // Each AddSeasonalPlayer call removes the picked avatar from data.avatars. The
                // clamp above keeps the bot count within the avatars available when the loop
                // starts.
                for (int i = 0; i < botCountPerTableType; i++)
                {
                    AddSeasonalPlayer(data, playerList);
                }
            }
        }
    }

    /// <summary>
    /// Removes an avatar whose id equals the user's saved avatar name, so a seasonal bot does not
    /// wear the user's avatar.
    /// </summary>
    void TryRemovingPlayerAvatar(List<Avatar> avatars)
    {
        for (int i = 0; i < avatars.Count; i++)
        {
            if (UserInfo.AvatarName == avatars[i].id)
            {
                avatars.Remove(avatars [i]);
            }
        }
    }

    void TryRemovingDuplicates(List<Avatar> avatars)
    {
        avatars = avatars.Distinct().ToList();
    }

    void AddSeasonalPlayer(SeasonalBotsData data, List<PokerPlayerInfo> playerList)
    {
        // A null or empty avatar list, or an empty pick, throws instead of adding a bot.
        if (data.avatars == null)
        {
            throw new NullReferenceException("The list of seasonal avatars is null");
        }

        if (data.avatars.Count <= 0)
        {
            throw new Exception("The list \"data.avatars\" contains no avatars");
        }

        var avatarName = GetRandomSeasonalAvatar(data.avatars);

        if(string.IsNullOrEmpty(avatarName))
        {
            throw new NullReferenceException("The random seasonal avatar you tried to get is null");
        }

        var item = ItemLibrary.GetItem(avatarName, 1);
        // The number after the last underscore of the item id is the avatar number; a non-numeric
        // last part makes Convert.ToInt32 throw. For example, season 2 and an id ending in _5 give
        // 1000000 + 2 * 1000 + 5 = 1002005.
        string[] avatarNameParts = item.id.Split('_');

        int seasonId = (int)data.season;
        // We only read the last part since we're not interested in what the avatar is called. att gets the number
        int avatarId = Convert.ToInt32(avatarNameParts[avatarNameParts.Length - 1]);

        int id = m_SeasonalBotIdsStartAt;
        seasonId *= m_SeasonalBotIncreaseRate;
        id += seasonId + avatarId;

        PokerPlayerInfo botInfo = new PokerPlayerInfo()
        {
            PlayerId = id,
            Name = item.name,
            Level = UnityEngine.Random.Range(10 + (int)Singleton<GameProgressInfo>.Instance.ClusterID * 2, 20 + 10 * (int)Singleton<GameProgressInfo>.Instance.ClusterID),
            PlayerType = (PlayerTypes)UnityEngine.Random.Range(0, 4)
        };

        playerList.Add(botInfo);
    }

    string GetRandomSeasonalAvatar(List<Avatar> avatars)
    {
        // Sorting ascending and then reversing gives descending order, so walking from the end
        // visits the smallest weights first. With weights 50, 30 and 20 and a roll of 35, the
        // cumulative totals reach 20 and then 50, which picks the 30 entry.
        avatars.Sort((p1, p2) => p1.percentage.CompareTo(p2.percentage));
        avatars.Reverse();

        float currentChance = 0f;
        // The roll spans the summed weights. If no cumulative total exceeds the roll, an empty
        // string is returned.
        float randomNumber = UnityEngine.Random.Range(0f, GetMaxChance(avatars));
        for (int i = avatars.Count - 1; i >= 0; i--)
        {
            currentChance += avatars[i].percentage;
            if (randomNumber < currentChance)
            {
                string avatarId = avatars[i].id;
                // Removing the pick stops the same avatar from being chosen twice for one table.
                avatars.Remove(avatars[i]);
                return avatarId;
            }
        }

        return string.Empty;
    }

    float GetMaxChance(List<Avatar> possibleAvatars)
    {
        float chanceCount = 0f;
        for (int i = 0; i < possibleAvatars.Count; i++)
        {
            chanceCount += possibleAvatars[i].percentage;
        }
        return chanceCount;
    }

    Sprite GetSeasonalPlayerAvatar(int playerId)
    {
        // Reverses the AddSeasonalPlayer encoding: 1002005 gives botId 2005, season 2 and avatar
        // 5, looked up as the lowercased season name plus _avatar_5. A negative season becomes 0
        // and an avatar number below 1 becomes 1.
        int botId = playerId - m_SeasonalBotIdsStartAt;
        int seasonId = botId / m_SeasonalBotIncreaseRate;
        int avatarId = botId % m_SeasonalBotIncreaseRate;
        if (seasonId < 0)
        {
            seasonId = 0;
        }
        if (avatarId < 1)
            avatarId = 1;

        Season season = (Season)seasonId;
        string param1 = season.ToString().ToLower() + "_avatar_" + avatarId.ToString();
        Sprite sprite = ItemLibrary.GetIcon(param1);
        if (sprite != null)
            return sprite;

        return null;
    }

    void TryAddingNotoriousPlayers(List<PokerPlayerInfo> playerList)
    {
        // clusterId counts from 1, so cluster 1 reads index 0 of percentagePerCluster.
        int clusterIndex = (int)Singleton<MatchManager>.Instance.CurrentSpot.clusterId - 1;

        // Disable notorious player spawning for the Miami (MTT) map
        if (Singleton<MatchManager>.Instance.CurrentSpot.spotId != "MIAMI" && Singleton<MatchManager>.Instance.CurrentSpot.spotId != "DALLAS")
        {
            // Randomly decides if notorious players should be part of this match
            for (int i = 0; i < 10; i++)
            {
                // Each of the notorious players at indices 0 to 9 gets its own roll. A roll from 0
                // to 99 at or below its cluster percentage seats it, so several can join one
                // table.
                NotoriousPlayer notoriousPlayer = NotoriousList.Instance.GetPlayer(i);
                int playerPercentage = notoriousPlayer.percentagePerCluster[clusterIndex];
                if (notoriousPlayer.percentagePerCluster[clusterIndex] > 0)
                {
                    int randomNumber = UnityEngine.Random.Range(0, 100);
                    if (randomNumber <= playerPercentage)
                    {
                        AddNotoriousPlayer(notoriousPlayer, playerList);
                    }
                }
            }
        }

        // The buddy roll runs on every map, including MIAMI and DALLAS, but only when a
        // BuddyManager exists.
        if (Singleton<BuddyManager>.Instance == null)
            return;

        // randomly assign the buddy to the notorious list
        NotoriousPlayer buddyPlayer = Singleton<BuddyManager>.Instance.buddy;
        int buddyPercentage = buddyPlayer.percentagePerCluster[clusterIndex];
        if (buddyPlayer.percentagePerCluster[clusterIndex] > 0)
        {
            int randomNumber = UnityEngine.Random.Range(0, 100);
            if (randomNumber <= buddyPercentage)
            {
                AddNotoriousPlayer(buddyPlayer, playerList);
            }
        }
    }

    /// <summary>
    /// Notorious ids are 1000 + list position, which GetAvatar uses to map an id back to the
    /// avatar.
    /// </summary>
    void AddNotoriousPlayer(NotoriousPlayer player, List<PokerPlayerInfo> playerList)
    {
        PokerPlayerInfo notPlayerInfo = new PokerPlayerInfo();
        // notorious id is index in the list + 1000
        notPlayerInfo.PlayerId = 1000 + player.notoriousListPosition;
        notPlayerInfo.Name = player.playerName;
        notPlayerInfo.Level = player.level;
        notPlayerInfo.PlayerType = player.PlayerType;
        playerList.Add(notPlayerInfo);
    }

    public long UserChips
    {
        get { return _userInfo.TotalChips; }
        set
        {
            // A negative total is logged and clamped to 0 before the events fire. UserChipsChanged
            // receives the old value and the clamped new value.
            var oldValue = _userInfo.TotalChips;
            _userInfo.TotalChips = value;
            if (_userInfo.TotalChips < 0)
            {
                Debug.LogError("PlayerManager; Setting chips to negative value! _userInfo.TotalChips:" + _userInfo.TotalChips);
                _userInfo.TotalChips = 0;
            }
            
            if(OnUserInfoChanged != null)
            {
                OnUserInfoChanged(_userInfo);
            }

            GameEvents.UserChipsChanged(oldValue, _userInfo.TotalChips);
        }
    }

    public int UserTickets
    {
        get { return _userInfo.TotalTickets; }
        set
        {
            var oldValue = _userInfo.TotalTickets;
            // Tickets are stored as given with no clamp. Listeners receive the old and new values.
            _userInfo.TotalTickets = value;

            if (OnUserInfoChanged != null)
                OnUserInfoChanged(_userInfo);

            GameEvents.UserTicketsChanged(oldValue, _userInfo.TotalTickets);
        }
    }

    public float UserReputation
    {
        get { return _userInfo.Reputation; }
        set
        {
            var oldValue = _userInfo.Reputation;
            _userInfo.Reputation = value;

            if (OnUserInfoChanged != null)
            {
                OnUserInfoChanged(_userInfo);
            }

            GameEvents.UserReputationChanged(oldValue, _userInfo.Reputation);
        }
    }


    public Sprite UserAvatar
    {
        get { return UserInfo.avatar; }
        set
        {
            // OnUserInfoChanged fires before AvatarName is updated, so its listeners still read
            // the previous name. The stored name is the sprite's name, which Init matches on the
            // next start.
            UserInfo.avatar = value;
            if (OnUserInfoChanged != null)
                OnUserInfoChanged(_userInfo);

            UserInfo.AvatarName = value.name;
            GameEvents.UserAvatarChanged(value);
        }
    }

    public UserInfo UserInfo
    {
        get { return _userInfo; }
    }

    public List<BlackjackPlayerInfo> GetBlackjackPlayers()
    {
        List<BlackjackPlayerInfo> players = new List<BlackjackPlayerInfo>();
        // Only the user is seated, so the list holds one entry.
        players.Add(new BlackjackPlayerInfo(_userInfo));

        return players;
    }

    public void Reset()
    {
        // Listeners are notified after the reset, so they read the reset values.
        _userInfo.Reset();
        if (OnUserInfoChanged != null)
            OnUserInfoChanged(_userInfo);
    }

    public void Save()
    {
    }
}

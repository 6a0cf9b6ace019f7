// Stand-in for Easy Steam Leaderboards: Steam is not running, so every leaderboard request answers SteamworksNotInitialized at once.
using System;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

namespace EasySteamLeaderboard
{
    public enum ESL_ResultCode
    {
        Success,
        SteamworksNotInitialized,
        TimedOut
    }

    public class ESL_LeaderboardEntry
    {
        public string PlayerName;
        public int GlobalRank;
        public int Score;
        public Texture2D PlayerAvatar;
    }

    public class ESL_Leaderboard
    {
        public string ID;
        public ESL_ResultCode resultCode;
        public ESL_LeaderboardEntry SteamUserEntry;
        public List<ESL_LeaderboardEntry> GlobalEntries = new List<ESL_LeaderboardEntry>();
        public List<ESL_LeaderboardEntry> FriendsEntries = new List<ESL_LeaderboardEntry>();
    }

    public class ESL_LeaderboardUI : MonoBehaviour
    {
        public enum LeaderboardFilter
        {
            Global,
            Friends
        }
    }

    public class ESL_LeaderboardFilterSelector : MonoBehaviour
    {
        public static event Action<ESL_LeaderboardUI.LeaderboardFilter> onFilterSelected;
    }

    /// <summary>One leaderboard row: shows the name, rank and score it is given.</summary>
    public class ESL_LeaderboardEntryUI : MonoBehaviour
    {
        public Text PlayerNameText;
        public Text RankText;
        public Text ScoreText;
        public Image UserBackground;

        public void Initialize(ESL_LeaderboardEntry entry)
        {
            Initialize(entry.PlayerName, entry.GlobalRank, entry.Score, entry.PlayerAvatar);
        }

        public void Initialize(string playerName, int rank, int score, Texture2D avatar)
        {
            Initialize(playerName, rank, score.ToString(), avatar);
        }

        public void Initialize(string playerName, int rank, string score, Texture2D avatar)
        {
            SetText(PlayerNameText, playerName);
            SetText(RankText, rank.ToString());
            SetText(ScoreText, score);
        }

        public void Reset()
        {
            SetText(PlayerNameText, string.Empty);
            SetText(RankText, string.Empty);
            SetText(ScoreText, string.Empty);
        }

        private static void SetText(Text text, string value)
        {
            if (text != null)
            {
                text.text = value;
            }
        }
    }

    public class ESL_Manager : MonoBehaviour
    {
        /// <summary>Steam gives no avatars while it is not running.</summary>
        public Texture2D GetAvatar(CSteamID steamId)
        {
            return null;
        }
    }

    public class EasySteamLeaderboards : MonoBehaviour
    {
        private static EasySteamLeaderboards _instance;

        public static EasySteamLeaderboards Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameObject("EasySteamLeaderboards").AddComponent<EasySteamLeaderboards>();
                    DontDestroyOnLoad(_instance.gameObject);
                }
                return _instance;
            }
        }

        /// <summary>
        /// onDone runs before this method returns and the rank range is ignored, whereas a real
        /// leaderboard download waits on Steam's asynchronous call results.
        /// </summary>
        public void GetLeaderboard(string leaderboardId, Action<ESL_Leaderboard> onDone, int rangeStart, int rangeEnd)
        {
            onDone(new ESL_Leaderboard { ID = leaderboardId, resultCode = ESL_ResultCode.SteamworksNotInitialized });
        }
    }
}

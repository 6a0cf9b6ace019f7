// Stand-in for Google Play Games: sign-in answers a local user; achievements and scores are kept in memory; the UIs are no-ops.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    public class Achievement
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public bool IsUnlocked { get; set; }

        public int CurrentSteps { get; set; }

        public int TotalSteps { get; set; }

        public ulong Points { get; set; }

        public string UnlockedImageUrl { get; set; }

        internal Achievement Copy()
        {
            return (Achievement)MemberwiseClone();
        }
    }
}

namespace GooglePlayGames
{
    /// <summary>The signed-in player; signed out until Authenticate.</summary>
    public class PlayGamesLocalUser
    {
        public const string LocalUserId = "local-gpgs-user";

        public bool authenticated { get; internal set; }

        public string id { get { return authenticated ? LocalUserId : string.Empty; } }

        /// <summary>
        /// Sign-in succeeds at once here, with no UI; the plugin runs the Google sign-in flow,
        /// which can fail or be cancelled.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            if (callback != null)
            {
                callback(true);
            }
        }
    }

    public class PlayGamesPlatform
    {
        /// <summary>
        /// The stand-in gives every achievement 100 steps, so ReportProgress (percent) and
        /// IncrementAchievement (steps) count alike.
        /// </summary>
        private const int StepsPerAchievement = 100;

        private static PlayGamesPlatform _instance;

        private readonly PlayGamesLocalUser _localUser = new PlayGamesLocalUser();
        private readonly Dictionary<string, Achievement> _achievements = new Dictionary<string, Achievement>();
        private readonly Dictionary<string, long> _scores = new Dictionary<string, long>();

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get { return _instance ?? (_instance = new PlayGamesPlatform()); }
        }

        /// <summary>
        /// Activate only hands back the shared instance here; the plugin's Activate also makes the
        /// platform Social.Active.
        /// </summary>
        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }

        public PlayGamesLocalUser localUser { get { return _localUser; } }

        /// <summary>The best score reported to each leaderboard.</summary>
        public IReadOnlyDictionary<string, long> ReportedScores { get { return _scores; } }

        /// <summary>A copy of the achievement's current state (made on first use, locked, no steps).</summary>
        public Achievement GetAchievement(string achievementId)
        {
            return Stored(achievementId).Copy();
        }

        /// <summary>
        /// The plugin sends progress to the Play Games service; here it only moves the in-memory
        /// steps, and never lowers them.
        /// </summary>
        public void ReportProgress(string achievementId, double progress, Action<bool> callback)
        {
            if (_localUser.authenticated)
            {
                Achievement achievement = Stored(achievementId);
                SetSteps(achievement, Math.Max(achievement.CurrentSteps, (int)Math.Round(progress * StepsPerAchievement / 100.0)));
            }
            Answer(callback);
        }

        public void IncrementAchievement(string achievementId, int steps, Action<bool> callback)
        {
            if (_localUser.authenticated)
            {
                Achievement achievement = Stored(achievementId);
                SetSteps(achievement, achievement.CurrentSteps + steps);
            }
            Answer(callback);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (_localUser.authenticated)
            {
                long best;
                if (!_scores.TryGetValue(board, out best) || score > best)
                {
                    _scores[board] = score;
                }
            }
            Answer(callback);
        }

        public void ShowAchievementsUI()
        {
        }

        public void ShowLeaderboardUI()
        {
        }

        public void SignOut()
        {
            _localUser.authenticated = false;
        }

        /// <summary>Calls succeed while signed in and fail when signed out.</summary>
        private void Answer(Action<bool> callback)
        {
            if (callback != null)
            {
                callback(_localUser.authenticated);
            }
        }

        private Achievement Stored(string achievementId)
        {
            Achievement achievement;
            if (!_achievements.TryGetValue(achievementId, out achievement))
            {
                achievement = new Achievement
                {
                    Id = achievementId,
                    Name = achievementId,
                    TotalSteps = StepsPerAchievement,
                    UnlockedImageUrl = string.Empty
                };
                _achievements[achievementId] = achievement;
            }
            return achievement;
        }

        private static void SetSteps(Achievement achievement, int steps)
        {
            achievement.CurrentSteps = Math.Min(steps, achievement.TotalSteps);
            achievement.IsUnlocked = achievement.IsUnlocked || achievement.CurrentSteps >= achievement.TotalSteps;
        }
    }
}

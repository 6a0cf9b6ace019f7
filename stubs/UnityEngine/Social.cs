// Stand-in for the Unity engine: UnityEngine.SocialPlatforms, a plain sign-in stand-in (a local user signs in at once).
using System;

namespace UnityEngine.SocialPlatforms
{
    public enum UserState
    {
        Online = 0,
        OnlineAndAway = 1,
        OnlineAndBusy = 2,
        Offline = 3,
        Playing = 4
    }

    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        bool isFriend { get; }
        UserState state { get; }
        Texture2D image { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        void Authenticate(Action<bool, string> callback);
        void LoadFriends(Action<bool> callback);
        IUserProfile[] friends { get; }
        bool authenticated { get; }
        bool underage { get; }
    }

    /// <summary>The device's player: Authenticate succeeds at once.</summary>
    public class LocalUser : ILocalUser
    {
        public string userName { get; set; } = "Local Player";
        public string id { get; set; } = "local-player";
        public bool isFriend => false;
        public UserState state => authenticated ? UserState.Online : UserState.Offline;
        public Texture2D image => null;
        public IUserProfile[] friends => new IUserProfile[0];
        public bool authenticated { get; private set; }
        public bool underage => false;

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback?.Invoke(true);
        }

        public void Authenticate(Action<bool, string> callback)
        {
            authenticated = true;
            callback?.Invoke(true, null);
        }

        public void LoadFriends(Action<bool> callback) => callback?.Invoke(true);
    }

    public static class Social
    {
        public static ILocalUser localUser { get; set; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback) => callback?.Invoke(localUser.authenticated);
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback?.Invoke(localUser.authenticated);
        public static void ShowAchievementsUI() { }
        public static void ShowLeaderboardUI() { }
    }
}

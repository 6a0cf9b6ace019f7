using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LeaderboardInfo {
    public LeaderboardType type;
    public string GPGS_id;
    public long progress;
    public string steam_id;
    public string GC_id;
}
public class LeaderboardData {
    public List<LeaderboardInfo> leaderboardInfo;
    public int tournamentsWonInARow;
}

public class LeaderboardManager : MonoBehaviour {
    public static LeaderboardManager instance;
    GameServicesManager gameService;

    public List<LeaderboardInfo> leaderboardInfo = new List<LeaderboardInfo>();
    LeaderboardData data;

    #region Startup
    void Awake() {
        if (LeaderboardManager.instance == null) {
            LeaderboardManager.instance = this;
        }
        else {
            // As in GPGSManager, only the component is destroyed, and the duplicate still loads
            // data and subscribes to the events below.
            GameObject.Destroy(this);
        }
        Load();
        MapEvents.OnClickedTrophy += OnTournamentCompleted;
        GameEvents.OnTournamentLost += OnTournamentLost;
        GameEvents.OnBustedPlayer += OnBustedPlayer;
        GameEvents.OnUserChipsChanged += OnUserChipsChanged;
    }

    void OnDestroy() {
        MapEvents.OnClickedTrophy -= OnTournamentCompleted;
        GameEvents.OnTournamentLost -= OnTournamentLost;
        GameEvents.OnBustedPlayer -= OnBustedPlayer;
        GameEvents.OnUserChipsChanged -= OnUserChipsChanged;
    }

    public void Reset() {
        Load();
    }
    #endregion

    #region Events
    /// <summary>
    /// User finished a tournament and got a spot
    /// </summary>
    /// <param name="spot"></param>
    void OnTournamentCompleted(Spot spot) {
        for (int i = 0; i < leaderboardInfo.Count; i++) {
            if (leaderboardInfo[i].type == LeaderboardType.WinStreak) {
                // The streak grows once for each WinStreak entry in the list, so two such entries
                // would add 2 for a single tournament.
                data.tournamentsWonInARow++;
                //we found a new streak!
                if (leaderboardInfo[i].progress < data.tournamentsWonInARow) {
                    //update the info
                    SetLeaderboardProgress(leaderboardInfo[i], data.tournamentsWonInARow);
                }
            }
        }
        Save();
    }
    /// <summary>
    /// User didnt make it to the first places and bust
    /// </summary>
    void OnTournamentLost(MatchInfo matchInfo, int placeNumber) {
        // Resetting the streak is written to storage right away.
        data.tournamentsWonInARow = 0;
        Save();
    }

    /// <summary>
    /// User busted (0 chips left without tournament) 
    /// </summary>
    void OnBustedPlayer(int amount) {
        for (int i = 0; i < leaderboardInfo.Count; i++) {
            if (leaderboardInfo[i].type == LeaderboardType.BustedPlayers) {
                // Busted counts are sent right away and saved after the loop.
                SetLeaderboardProgress(leaderboardInfo[i], leaderboardInfo[i].progress + amount);
            }
        }
        Save();
    }

    /// <summary>
    /// Users chips changed (the changedAmount)
    /// </summary>
    void OnUserChipsChanged(long before, long current) {
        for (int i = 0; i < leaderboardInfo.Count; i++) {
            if (leaderboardInfo[i].type == LeaderboardType.Chips) {
                // Only new highs are sent, e.g. stored 5000 then 4000 sends nothing, then 6000
                // sends 6000.
                if (current > leaderboardInfo[i].progress) { //current is bigger than the last logged
                    SetLeaderboardProgress(leaderboardInfo[i], current);
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Set a new leaderboard progress and save it for future use
    /// </summary>
    void SetLeaderboardProgress(LeaderboardInfo leaderboardInfo, long progress) {
        leaderboardInfo.progress = progress;
        UpdateLeaderboard(leaderboardInfo);
    }

    void UpdateLeaderboard(LeaderboardInfo info) {
        if (GameServicesManager.instance != null) {
            // progress is a long and is cut to int, so a chip count above int.MaxValue is sent as
            // a wrapped value.
            GameServicesManager.instance.SubmitToLeaderboard((int)info.progress, info.GPGS_id);
        }
    }


    #region Data Handling
    void Save() {
        // Copies the live list into data so the JSON holds each entry's current progress.
        data.leaderboardInfo = leaderboardInfo;
        SaveAndLoadProxy.Instance.Save("LeaderboardData", JsonUtility.ToJson(data));
    }

    void Load() {
        string json = SaveAndLoadProxy.Instance.Load("LeaderboardData");
        if (string.IsNullOrEmpty(json)) {
            data = new LeaderboardData();
            data.leaderboardInfo = leaderboardInfo;
        }
        else {
            data = JsonUtility.FromJson<LeaderboardData>(json);
            // Stored data replaces the list set in the Inspector, including any ids that were
            // edited after the first save.
            leaderboardInfo = data.leaderboardInfo;
        }
    }
    #endregion
}

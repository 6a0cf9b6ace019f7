/*
 * Tracks the player's furthest progress through the world and saves it as JSON under one key. Init
 * loads or creates the data, then recomputes on every trophy click and on world scene loads while
 * no region is recorded. UpdateProgress reads the active cluster and its fraction from
 * WorldManager and stores both. It raises OnGameProgressChanged only when the overall percentage
 * rises, so gameProgress never falls even when region or regionProgress do.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameProgressInfo : Singleton<GameProgressInfo>
{
    [Serializable]
    public class GameProgressData
    {
        public int region;
        public int regionProgress;
        public int gameProgress;
    }

    /// <summary>
    /// Subscribers receive the new overall game progress percentage.
    /// </summary>
    public delegate void ProgressChanged(int sessionCount);
    public static ProgressChanged OnGameProgressChanged;

    GameProgressData _progressData;
    const string SAVE_KEY = "ProgressSaveData"; 

    public void Init()
    {
        Load();
        SceneManager.sceneLoaded += OnSceneLoaded;
        MapEvents.OnClickedTrophy += OnClickedTrophy;
    }

    void OnClickedTrophy(Spot spot)
    {
        UpdateProgress();
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode arg1)
    {
        // Region 0 is what a new save holds, so the first world visit fills it in and later loads
        // skip this.
        if (scene.name == SceneNames.WORLD_SCENE && _progressData.region == 0)
        {
            UpdateProgress();
        }
    }

    public void UpdateProgress()
    {
        var activeCluster = WorldManager.Instance.GetActiveCluster();
        var clusterProgress = WorldManager.Instance.GetClusterProgress(activeCluster);

        _progressData.region = (int)activeCluster;
        _progressData.regionProgress = (int)(clusterProgress * 100);

        var gameProgress = CalculateGameProgress(_progressData.region, clusterProgress);

        if (gameProgress > _progressData.gameProgress)
        {
            _progressData.gameProgress = gameProgress;

            if (OnGameProgressChanged != null)
            {
                OnGameProgressChanged(_progressData.gameProgress);
            }
        }
        
        // Saves even without an increase, so the current region and regionProgress are stored.
        Save();
    }

    int CalculateGameProgress(int region, float clusterProgress)
    {
        // Treats the world as six regions worth 100/6 each. Region 3 at 0.5 gives 200/6 + 50/6,
        // about 41.67, which truncates to 41. Region 6 at 1.0 gives 100.
        var totalProgress = (((region - 1) * 100f) / 6f) + ((clusterProgress * 100f) / 6f);
        return (int)totalProgress;
    }

    public ClusterID ClusterID
    {
        get { return (ClusterID)_progressData.region; } 
    }

    public int Region
    {
        get { return _progressData.region; }
    }

    public int RegionProgress
    {
        get { return _progressData.regionProgress; }
    }

    public int GameProgress
    {
        get { return _progressData.gameProgress; }
    }

    private void Load()
    {
        string saveData = Singleton<SaveAndLoadProxy>.Instance.Load(SAVE_KEY);

        if (string.IsNullOrEmpty(saveData))
        {
            _progressData = new GameProgressData();
            // A new save is written at once, so the key exists from then on.
            Save();
        }
        else
        {
            _progressData = JsonUtility.FromJson<GameProgressData>(saveData);
        }
    }

    private void Save()
    {
        Singleton<SaveAndLoadProxy>.Instance.Save(SAVE_KEY, JsonUtility.ToJson(_progressData));
    }
}

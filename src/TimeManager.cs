/*
 * Tracks wall-clock time as Unix seconds in RealTime and refreshes it every second with
 * InvokeRepeating. Each change raises OnTimeValueUpdated. On first run it stores the install time
 * through SaveAndLoadProxy, so later code can measure time since install.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

public class TimeManager : Singleton<TimeManager>
{
    private DateTime epochStart;
    public static Action OnTimeValueUpdated;

    private const string TIME_CHEAT_SAVE_KEY = "timeCheat";
    private bool _showTimeCheatingWarning;

    private int realTime;

    public int RealTime
    {
        get
        {
            return realTime;
        }
        set
        {
            // Raises the event only when the value actually changes, which at one-second polling
            // is about once per call.
            if (realTime != value)
            {
                realTime = value;
                if (OnTimeValueUpdated != null)
                    OnTimeValueUpdated();
            }
        }
    }

    void Awake()
    {
        GameEvents.OnGameActivated += OnGameActivated;
        SceneManager.sceneLoaded += OnSceneLoaded;

        epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        // RealTime must be set before the install-time check, or a first run would record 0 as its
        // install time.
        SetTime();

        if (!Singleton<SaveAndLoadProxy>.Instance.HasKey("InstallTime"))
        {
            InstallTime = RealTime;
        }

        InvokeRepeating("SetTime", 1, 1);
    }

    public override void OnDestroy()
    {
        GameEvents.OnGameActivated -= OnGameActivated;
        SceneManager.sceneLoaded -= OnSceneLoaded;

        CancelInvoke("SetTime");

        base.OnDestroy();
    }

    void OnGameActivated(int durationInactive)
    {

    }

    void OnSceneLoaded(Scene loadedScene, LoadSceneMode arg1)
    {
    }

    void ShowTimeCheatingWarning()
    {
        MenuManager.Instance.Show<MessageMenu>(LanguageManager.GetText("TIME_CHEAT_WARNING_TITLE").ToUpper(), LanguageManager.GetText("TIME_CHEAT_WARNING_MESSAGE"));
        _showTimeCheatingWarning = false;
    }

    public void SetTime()
    {
        RealTime = (int)(DateTime.UtcNow - epochStart).TotalSeconds; // in seconds since 1 jan 1970
    }

    /// <summary>
    /// Returns seconds since install. If no install time is stored, InstallTime is 0 and the result
    /// is the full Unix time.
    /// </summary>
    public float GetTimeElapsedAfterInstall()
    {
        return RealTime - InstallTime;
    }

    public int IngameTime
    {
        get
        {
            // Whole seconds since the game started, from Time.time, truncated toward zero.
            return (int)Time.time;
        }
    }

    public int InstallTime
    {
        get
        {
            if (Singleton<SaveAndLoadProxy>.Instance.HasKey("InstallTime"))
            {
                return Singleton<SaveAndLoadProxy>.Instance.LoadInt("InstallTime");
            }

            return 0;
        }
        set
        {
            Singleton<SaveAndLoadProxy>.Instance.SaveInt("InstallTime", value);
        }
    }

}

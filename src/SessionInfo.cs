using UnityEngine;

/// <summary>
/// Counts play sessions and their length for analytics. A session starts at launch and again when
/// the game comes back after more than SESSION_TIMEOUT seconds in the background; each start
/// raises OnSessionCountChanged with the new count and the length of the session before it.
/// </summary>
public class SessionInfo : Singleton<SessionInfo>
{
    public delegate void SessionCountChanged(int sessionCount, int previousSessionTime);

    public static SessionCountChanged OnSessionCountChanged;

    private const int SESSION_TIMEOUT = 1800;
    private const string SAVE_KEY_SESSION_COUNT = "SessionInfoCount";
    private const string SAVE_KEY_SESSION_TIME = "SessionInfoTime";
    private const string SAVE_KEY_SESSION_TIME_TOTAL = "SessionInfoTimeTotal";

    private float _sessionTime;
    private int _previousSessionTime;
    private bool _sessionPending;

    public int SessionCount
    {
        get { return Singleton<SaveAndLoadProxy>.Instance.LoadInt(SAVE_KEY_SESSION_COUNT); }
        private set { Singleton<SaveAndLoadProxy>.Instance.SaveInt(SAVE_KEY_SESSION_COUNT, value); }
    }

    /// <summary>
    /// Seconds played in the current session.
    /// </summary>
    public int SessionTime
    {
        get { return (int)_sessionTime; }
    }

    /// <summary>
    /// Seconds played in all sessions, this one included.
    /// </summary>
    public int SessionTimeTotal
    {
        get { return Singleton<SaveAndLoadProxy>.Instance.LoadInt(SAVE_KEY_SESSION_TIME_TOTAL) + SessionTime; }
    }

    public void Init()
    {
        GameEvents.OnGameActivated += OnGameActivated;
        GameEvents.OnGameDeactivated += OnGameDeactivated;

        // The last session's length was saved when the game was last sent away or closed.
        StartSession(Singleton<SaveAndLoadProxy>.Instance.LoadInt(SAVE_KEY_SESSION_TIME));
    }

    public override void OnDestroy()
    {
        GameEvents.OnGameActivated -= OnGameActivated;
        GameEvents.OnGameDeactivated -= OnGameDeactivated;
        base.OnDestroy();
    }

    private void Update()
    {
        _sessionTime += Time.unscaledDeltaTime;

        // Raised from the first frame, so the connectors started during boot hear the launch session.
        if (_sessionPending)
        {
            _sessionPending = false;
            if (OnSessionCountChanged != null)
            {
                OnSessionCountChanged(SessionCount, _previousSessionTime);
            }
        }
    }

    private void StartSession(int previousSessionTime)
    {
        _previousSessionTime = previousSessionTime;
        _sessionTime = 0f;
        SessionCount++;
        _sessionPending = true;
    }

    private void OnGameDeactivated()
    {
        SaveSessionTime();
    }

    private void OnGameActivated(int secondsInactive)
    {
        // The focus that comes with the launch finds the launch's session still pending: it is not started twice.
        if (secondsInactive > SESSION_TIMEOUT && !_sessionPending)
        {
            int previousSessionTime = SessionTime;
            AddToTotal();
            StartSession(previousSessionTime);
        }
    }

    private void OnApplicationQuit()
    {
        SaveSessionTime();
        AddToTotal();
    }

    private void SaveSessionTime()
    {
        Singleton<SaveAndLoadProxy>.Instance.SaveInt(SAVE_KEY_SESSION_TIME, SessionTime);
    }

    private void AddToTotal()
    {
        Singleton<SaveAndLoadProxy>.Instance.SaveInt(SAVE_KEY_SESSION_TIME_TOTAL, SessionTimeTotal);
        _sessionTime = 0f;
    }
}

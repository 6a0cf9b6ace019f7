using System;
using IxdeTo.PokerWorld;
using IxdeTo.PokerWorld.Chests;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Calendar button class
/// </summary>
public class CalendarButton : MonoBehaviour
{
    #region Varaibles

    #region Private

    /// <summary>
    /// Set once by any activation path and cleared only on calendar completion; TryToSetActive
    /// re-shows the button only while this is true.
    /// </summary>
    private bool _active;

    [SerializeField] 
    private Text _dateText;
    
    [SerializeField]
    private GameObject _alert;
    
    [SerializeField]
    private CalendarButtonMessage _buttonMessage;

    private bool _showNewProgress;
    private int _lastProgressShown = -1;
    
    #endregion
    #endregion

    /// <summary>
    /// Subscribes before hiding, so the button can still learn about remote settings while
    /// inactive; Awake runs once even if the object is disabled right after.
    /// </summary>
    private void Awake()
    {
        CalendarEvents.OnRemoteSettingsLoaded += OnRemoteSettingsLoaded;    
        // A HUD made after the settings were loaded (each World load) hears of the calendar at once, and keeps its
        // button once the calendar has been brought up this session.
        OnRemoteSettingsLoaded();
        _active = Singleton<CalendarManager>.Instance.IsCalendarActive() && Singleton<CalendarManager>.Instance.ShownOnStartUp;
        // Hidden until one of the activation events or the calendar menu closing turns it on.
        gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Handle Calendar Initialization
    /// </summary>
    private void OnRemoteSettingsLoaded()
    {
        // The other handlers are attached only when the calendar is active, so a disabled calendar
        // leaves the button hidden and deaf to progress events.
        if (Singleton<CalendarManager>.Instance.IsCalendarActive())
        {
            BaseMenu.OnMenuClosed += OnMenuClosed;
            CalendarEvents.OnCalendarDayObjectiveUpdated += OnCalendarDayObjectiveUpdated;
            CalendarEvents.OnCalendarDayObjectiveCompleted += OnCalendarDayObjectiveCompleted;
            
            // will be called during the intro or if the calendar is completed, then when loading is completed
            CalendarEvents.OnCalendarActivatedDuringIntro += OnCalendarActivatedDuringIntro;
            CalendarEvents.OnRemoteImagesNotLoadedCorrectly += OnRemoteImagesNotLoadedCorrectly;
            CalendarEvents.OnCalendarActiveNoInternet += OnCalendarActiveNoInternet;
            
            CalendarEvents.OnCalendarCompleted += OnCalendarCompleted;
        }
    }

    private void OnDestroy()
    {
        BaseMenu.OnMenuClosed -= OnMenuClosed;
        CalendarEvents.OnCalendarDayObjectiveUpdated -= OnCalendarDayObjectiveUpdated;
        CalendarEvents.OnCalendarDayObjectiveCompleted -= OnCalendarDayObjectiveCompleted;
        CalendarEvents.OnCalendarActivatedDuringIntro -= OnCalendarActivatedDuringIntro;
        CalendarEvents.OnRemoteImagesNotLoadedCorrectly -= OnRemoteImagesNotLoadedCorrectly;
        CalendarEvents.OnCalendarActiveNoInternet -= OnCalendarActiveNoInternet;
        CalendarEvents.OnCalendarCompleted -= OnCalendarCompleted;
        CalendarEvents.OnRemoteSettingsLoaded -= OnRemoteSettingsLoaded;
    }

    /// <summary>
    /// If the Remote Images are not loaded correctly it will host the node locally
    /// </summary>
    private void OnRemoteImagesNotLoadedCorrectly()
    {
        // Each activation path is guarded by _active so repeated events do not re-enable the
        // object; OnEnable would otherwise refresh alert and date again.
        if (_active)
            return;
        
        _active = true;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// During opening with internet we loaded the calendar opening calendar map but
    /// the player closed the game or the internet. So, we only show the calendar node.
    /// </summary>
    private void OnCalendarActiveNoInternet()
    {
        if (_active)
            return;
        
        _active = true;
        gameObject.SetActive(true);
    }

    private void OnCalendarActivatedDuringIntro()
    {
        if (_active)
            return;
        
        _active = true;
        gameObject.SetActive(true);
    }
    
    /// <summary>
    /// Handle Day Completed
    /// </summary>
    /// <param name="day">Calendar Day</param>
    private void OnCalendarDayObjectiveCompleted(CalendarDay day)
    {
        HandleAlert();
    }

    /// <summary>
    /// Handle Day Progress
    /// </summary>
    /// <param name="obj">Calendar Day</param>
    private void OnCalendarDayObjectiveUpdated(CalendarDay obj)
    {
        // Shows the popup now and also marks it pending, so TryToSetActive shows it again when the
        // button comes back from being hidden.
        ShowProgress();
        _showNewProgress = true;
    }
    
    /// <summary>
    /// Check When Progress To Show And Also Waiting For Daily Bonus Menu and Show Alert
    /// </summary>
    /// <param name="menuName"></param>
    private void OnMenuClosed(string menuName)
    {
        // Menus are matched by type name, so renaming CalendarMenu or ChestPopupMenu changes which
        // branch runs.
        if (menuName == typeof(CalendarMenu).Name)
        {
            if (!_active)
            {
                _active = true;
                gameObject.SetActive(true);
            }
            HandleAlert();
        }
        else if (menuName == typeof(ChestPopupMenu).Name)
        {
            HandleAlert();

            // Claiming the last chest can end the calendar, so the button hides once the chest
            // popup closes.
            if (!Singleton<CalendarManager>.Instance.IsCalendarActive())
            {
                gameObject.SetActive(false);
            }
        }
    }

    private void OnCalendarCompleted(Chest chest)
    {
        Debug.Log("CalendarButton; OnCalendarCompleted");
        // Clearing _active stops TryToSetActive from bringing the button back after completion.
        _active = false;
        gameObject.SetActive(false);
        
        // Drops every subscription, including remote settings, so a later settings load cannot
        // reattach handlers to a finished calendar.
        BaseMenu.OnMenuClosed -= OnMenuClosed;
        CalendarEvents.OnCalendarDayObjectiveUpdated -= OnCalendarDayObjectiveUpdated;
        CalendarEvents.OnCalendarDayObjectiveCompleted -= OnCalendarDayObjectiveCompleted;
        CalendarEvents.OnCalendarActivatedDuringIntro -= OnCalendarActivatedDuringIntro;
        CalendarEvents.OnRemoteImagesNotLoadedCorrectly -= OnRemoteImagesNotLoadedCorrectly;
        CalendarEvents.OnCalendarActiveNoInternet -= OnCalendarActiveNoInternet;
        CalendarEvents.OnCalendarCompleted -= OnCalendarCompleted;
        CalendarEvents.OnRemoteSettingsLoaded -= OnRemoteSettingsLoaded;
    }

    /// <summary>
    /// Try to Set the Button Active
    /// </summary>
    /// <param name="active">Is Active</param>
    public void TryToSetActive(bool active)
    {
        //Check if Already Active
        if (active)
        {
            // Returning early while visible keeps a pending progress popup for the next real
            // re-show.
            if (gameObject.activeSelf)
                return;

            if (_active)
            {
                gameObject.SetActive(true);
                
                //Show If Progress If Is New Progress
                if (_showNewProgress)
                {
                    ShowProgress();
                    _showNewProgress = false;
                }
            }
        }
        else
        {
            // Hiding does not touch _active, so a later TryToSetActive(true) can restore the
            // button.
            gameObject.SetActive(false);
        }
    }


    public void OnClick()
    {
        Singleton<CalendarManager>.Instance.CheckInternet(true);
    }

    /// <summary>
    /// Handle Alert And Date 
    /// </summary>
    public void OnEnable()
    {
        // Runs on every enable, so the badge and date are refreshed each time the button
        // reappears.
        HandleAlert();
        HandleDate();
    }

    /// <summary>
    /// Handle The Date Based In System Time
    /// </summary>
    private void HandleDate()
    {
        // Uses the device's local clock day of month, e.g. 7 for the seventh, not a server date.
        _dateText.text = DateTime.Now.Day.ToString();
    }

    /// <summary>
    /// Handle The Alert Based In How Much About To Claim
    /// </summary>
    private void HandleAlert()
    {
        // A zero or negative count hides the badge.
        var rewardAvailableToClaim = Singleton<CalendarManager>.Instance.GetAmountOfRewardsToClaim();
        
        //If Have Something To Claim
        if (rewardAvailableToClaim > 0)
        {
            _alert.SetActive(true);
        
            //Show How Many Rewards Need To Claim
            _alert.GetComponentInChildren<Text>().text = rewardAvailableToClaim.ToString();
        }
        else
        {
            _alert.SetActive(false);
        }
    }

    /// <summary>
    /// Show Current Day Progress
    /// </summary>
    private void ShowProgress()
    {
        var currentCalendarDay = Singleton<CalendarManager>.Instance.GetCurrentDay();

        // A claimed day shows no popup, and a missing current day is skipped.
        if (currentCalendarDay != null && currentCalendarDay.claimed == false)
        {
            ShowProgress(currentCalendarDay.objective);        
        }
    }

    /// <summary>
    /// Show Progress
    /// </summary>
    /// <param name="calendarObjective"></param>
    private void ShowProgress(CalendarObjective calendarObjective)
    {
        //Get Progress %
        var percentage =
            Mathf.CeilToInt((100f * calendarObjective.progress) / calendarObjective.target);

        // Ceiling rounds any partial progress up, e.g. 1 of 300 gives 1%, 299 of 300 gives 100%;
        // the clamp covers progress above target.
        if (percentage > 100)
            percentage = 100;

        // Only a changed percentage reopens the popup, so repeated events at the same value stay
        // silent.
        if (_lastProgressShown != percentage)
        {
            _lastProgressShown = percentage;
            _buttonMessage.Show(percentage);
        }
    }
}

/*
 * Keeps a calendar of one objective per day in step with remote settings, a local save and the
 * connection state. On each remote settings update, Load, LoadCalendar and CheckInternet run in
 * that order. The stored save is read first. The days are then rebuilt from the remote JSON, given
 * states from the current day index and merged with the save. A connection check then sets Online,
 * which gates Save and the day event handlers. Objective, completion and claim events change the
 * shared day list, write it back through Save and, on claims, open chests through ChestManager,
 * while an extra end day indexed one past the last day counts the claimed days and gets a chest
 * whose level grows with that count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using IxdeTo.PokerWorld.Chests;
using IxdeTo.PokerWorld.Chests.Spines;
using IxdeTo.PokerWorld.Items;

/// <summary>
/// Reached through Singleton&lt;CalendarManager&gt;; most of its state only means something after
/// LoadCalendar has run with a non-empty settings string, since _settings stays null until then.
/// </summary>
public class CalendarManager : Singleton<CalendarManager>
{
	/// <summary>
	/// Key under which SaveAndLoadProxy stores the CalendarSaveData JSON; ClearSave deletes it once
	/// the calendar window has passed.
	/// </summary>
	private const string SAVE_KEY = "CalendarSaveData";
	/// <summary>
	/// Remote settings keys read by LoadCalendar; an empty value under SETTINGS_KEY leaves the
	/// calendar unloaded.
	/// </summary>
	private const string SETTINGS_KEY = "CALENDAR";
	private const string OBJECTIVES_KEY = "CALENDAR_OBJECTIVES";
	private const string TRANSLATIONS_KEY = "CALENDAR_TRANSLATIONS";

	/// <summary>
	/// Set by Load, set to null by LoadCalendar when its id or day count does not match the remote
	/// calendar, and rebuilt by Save.
	/// </summary>
	private CalendarSaveData _saveData;
    private CalendarSettings _settings;
    private RewardsSettings _rewardsSettings;
    private ObjectivesSettings _objectivesSettings;
    private CalendarTranslations _calendarTranslations;
    /// <summary>
    /// One entry per remote objective, indexed by days from the start date; LoadCalendar replaces
    /// the list on each run.
    /// </summary>
    private List<CalendarDay> _calendarDays = new List<CalendarDay>();
    /// <summary>
    /// Extra day whose index equals the day count; its objective target is the number of days and
    /// its progress the number of claimed days.
    /// </summary>
    private CalendarDay _endDay;
    public CalendarSettings Settings
    {
        get { return _settings; }
    }
    public CalendarDay EndDay
    {
        get { return _endDay; }
    }
    public string AllDaysClaimedReward
    {
        get { return _rewardsSettings.allClaimsReward; }
    }
    public bool ClaimsAvailable
    {
        get { return _claimsAvailable; }
    }
    /// <summary>
    /// True once this session's first scene after the start has brought the calendar up (its menu or its button), so
    /// a HUD made by a later scene shows the button at once.
    /// </summary>
    public bool ShownOnStartUp
    {
        get { return shownOnStartUp; }
    }
    /// <summary>
    /// Parsed from the remote start and end times; the calendar is active from the start,
    /// inclusive, to the end, exclusive.
    /// </summary>
    private DateTime _startDateTime;
    private DateTime _endDateTime;
    private bool shownOnStartUp;
    /// <summary>
    /// Whole days since the start, fixed when LoadCalendar runs; it can exceed the last daily
    /// index, which makes the end day active.
    /// </summary>
    public int CurrentDayIndex;
    /// <summary>
    /// Result of the last connection check; while false, Save and the three day event handlers do
    /// nothing.
    /// </summary>
    public bool Online;
    
	#region SPRITES
    /// <summary>
    /// Filled by LoadLocalImages or by the download callbacks of LoadExternalImages; the matching
    /// m_...Loaded flag is set as each one is assigned.
    /// </summary>
    public Sprite regularSpecialBorderPatternSprite;
    public Sprite weekendSpecialBorderPatternSprite;
    public Sprite festiveSpecialBorderPatternSprite;
    public Sprite chipsImageSprite;
    public Sprite topImageSprite;
    public Sprite specialImageFinalDaySprite;
    public Sprite[] specialImageSprites;
	#endregion

	/// <summary>
	/// True when at least one day is COMPLETED but not claimed; recomputed in LoadCalendar and
	/// DayClaimed, and set by DayCompleted.
	/// </summary>
	private bool _claimsAvailable;

	#region COLORS

    /// <summary>
    /// Overwritten from the hex strings in the remote settings at the end of LoadCalendar.
    /// </summary>
    public Color32 titleColor;
    public Color32 activeDayColor;

    public Color32 activeDayBgColor;
    public Color32 standardDayBgColor;
    public Color32 weekendDayBgColor;
    public Color32 festiveDayBgColor;
    public Color32 missedDayBgColor;

    public Color32 standardDayFillColor;
    public Color32 weekendDayFillColor;
    public Color32 festiveDayFillColor;
    
    #endregion
    
    #region KEYS

    /// <summary>
    /// Reward JSON is spread over these five remote keys; LoadRewards joins their values in this
    /// order into one text before parsing.
    /// </summary>
    private readonly string[] REWARD_KEYS = new string[]
	{
		"CALENDAR_REWARDS_1", "CALENDAR_REWARDS_2", "CALENDAR_REWARDS_3", "CALENDAR_REWARDS_4", "CALENDAR_REWARDS_5"
	};
    
    #endregion

	#region IMAGES LOADED

    /// <summary>
    /// HasLoadedRemoteImages needs all eight flags set; m_RewardsLoaded also depends on the reward
    /// data covering every day that needs a chest.
    /// </summary>
    private bool m_RewardsLoaded;
    
    private bool m_BorderPattern1Loaded;

    private bool m_BorderPattern2Loaded;

    private bool m_BorderPattern3Loaded;

    private bool m_ChipsImageLoaded;

    private bool m_TopImageLoaded;

    private bool m_SpecialImageLoaded;

    private bool m_SpecialImageFinalDayLoaded;

    #endregion

    /// <summary>
    /// Set when any saved day has progress above zero; a failed connection check then shows the
    /// offline popup even when the button did not ask for it.
    /// </summary>
    private bool m_HasProgress;

    /// <summary>
    /// Hooks scene loads, day events, language changes, remote settings updates and key input; in
    /// this class the calendar is built by LoadCalendar, which runs from RemoteSettingsUpdated and
    /// from the connection button path.
    /// </summary>
    private void Start()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
        CalendarEvents.OnCalendarDayObjectiveUpdated += DayUpdated;
        CalendarEvents.OnCalendarDayObjectiveCompleted += DayCompleted;
        CalendarEvents.OnCalendarDayClaimed += DayClaimed;
        LanguageManager.OnLanguageChanged += OnLanguageChanged;
        RemoteSettings.Updated += RemoteSettingsUpdated;
        InputManager.OnKeyDownInput += OnKeyDownInput;
    }

    /// <summary>
    /// Pressing V builds a level 4 chest from a fixed item list and opens it through ChestManager
    /// with the gold ribbon ornament skin, source "calendar" and region 4, tied to no calendar day.
    /// </summary>
    private void OnKeyDownInput(KeyCode key)
    {
        if (key == KeyCode.V)
        {
            int level = 4;
            List<Item> items = new List<Item>();
            items.Add(ItemLibrary.GetItem("custom_avatar_1"));
            items.Add(ItemLibrary.GetItem("superSpinToken", 2));
            items.Add(ItemLibrary.GetItem("custom_avatar_2"));
            items.Add(ItemLibrary.GetItem("megaSpinToken"));
            items.Add(ItemLibrary.GetItem("currency_chips", 100000));
            items.Add(ItemLibrary.GetItem("currency_tickets", 4));
            Chest debugChest = new Chest(level, items);
            Singleton<ChestManager>.Instance.OpenChest(debugChest.level, debugChest.items, SkinName.gold_ribbon_ornament, "calendar", 4);
        }
    }

    public override void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        CalendarEvents.OnCalendarDayObjectiveUpdated -= DayUpdated;
        CalendarEvents.OnCalendarDayObjectiveCompleted -= DayCompleted;
        CalendarEvents.OnCalendarDayClaimed -= DayClaimed;
        LanguageManager.OnLanguageChanged -= OnLanguageChanged;
        RemoteSettings.Updated -= RemoteSettingsUpdated;
    }

    public void Init()
    {
	    
    }
	
    /// <summary>
    /// Order matters: Load reads the save that LoadCalendar merges into the days, and CheckInternet
    /// needs the loaded calendar to decide whether it is active and which day gets listeners.
    /// </summary>
    public void RemoteSettingsUpdated()
    {
        Load();
        LoadCalendar();
        CheckInternet();
    }

    /// <summary>
    /// Acts on the first loaded scene other than StartScreen while the calendar is active;
    /// shownOnStartUp is set whichever branch runs, so later scene loads skip this block.
    /// </summary>
    private void OnSceneLoaded(Scene scene, LoadSceneMode arg1)
    {
        if (scene.name == "StartScreen")
        {
	        return;
        }

        if (IsCalendarActive() && !shownOnStartUp)
        {
            // Missing images take priority over the intro and offline cases; the menu opens only
            // in the world scene, after the intro animation and while online.
            if (!HasLoadedRemoteImages())
            {
                CalendarEvents.OnRemoteImagesNotLoadedCorrectly?.Invoke();
            }
            else if (!ClusterAnimationManager.IsIntroAnimationDone || scene.name != SceneNames.WORLD_SCENE)
            {
                CalendarEvents.OnCalendarActivatedDuringIntro?.Invoke();
            }
            else
            {
                if (Online)
                {
	                MenuManager.Instance.Show<CalendarMenu>();
                }
                else
                {
                    CalendarEvents.OnCalendarActiveNoInternet?.Invoke();
                }
            }

            shownOnStartUp = true;
        }
    }

    /// <summary>
    /// Persists each progress change as a single-day save; ignored while offline.
    /// </summary>
    private void DayUpdated(CalendarDay day)
    {
        if (!Online)
        {
            return;
        }

        Save(day);
    }

    /// <summary>
    /// Only the day matching CurrentDayIndex is marked COMPLETED and records the region, but a
    /// completion for any other day still saves the current day; GetDay gives null past the last
    /// day, and Save then copies every day.
    /// </summary>
    private void DayCompleted(CalendarDay day)
    {
        if (Online == false)
        {
            return;
        }

        CalendarDay currentDay = GetDay(CurrentDayIndex);
        if (day == currentDay)
        {
            currentDay.state = CalendarDayState.COMPLETED;
            currentDay.completedInRegion = Singleton<GameProgressInfo>.Instance.Region;
            _claimsAvailable = true;
        }
        Save(currentDay);
        HandleClaimRewardNotification();
    }

    /// <summary>
    /// Opens the day's chest, then either finishes the calendar for the end day or marks a daily
    /// day claimed, updates the end day's progress and checks whether more claims remain; a
    /// repeated claim or a day without a chest is logged and ignored before anything opens.
    /// </summary>
    private void DayClaimed(CalendarDay day)
    {
        if (!Online)
        {
            return;
        }
	    
	    if (day.claimed)
	    {
		    Debug.LogError("Calendar day " + day.index + " is already claimed!");
		    return;
	    }

	    if (day.chest == null)
	    {
		    Debug.LogError("Calendar day " + day.index + " has no chest reward!");
		    return;
	    }

	    Singleton<ChestManager>.Instance.OpenChest(day.chest.level,
		    day.chest.items,
		    day.skin,
		    "calendar",
		    day.completedInRegion
		    );

	    // Only _endDay carries an index equal to the day count, since daily indexes run from 0 to
	    // Count - 1.
	    if (day.index == _calendarDays.Count)
	    {
		    // it's the last day
		    _endDay.claimed = true;
		    _endDay.state = CalendarDayState.COMPLETED;

		    CalendarEvents.OnCalendarCompleted?.Invoke(day.chest);
		    // Full save so the end day's claimed flag is written; IsCalendarActive then reports
		    // inactive because the saved end day is claimed.
		    Save();
	    }
	    else
	    {
		    day.claimed = true;

		    // The end day's progress is the number of claimed days, e.g. 3 claimed of 24 gives
		    // progress 3 against target 24.
		    int claimedCount = 0;
		    for (int i = 0; i < _calendarDays.Count; i++)
		    {
			    if (_calendarDays[i].claimed)
					claimedCount++;
		    }

		    _endDay.objective.progress = claimedCount;
			// update final progress state
		    CalendarEvents.OnFinalDayProgressUpdated?.Invoke();
		    
		    Save(day);

		    // Recomputed over every day rather than just cleared, because other completed days may
		    // still wait for a claim.
		    _claimsAvailable = false;
		    for (int i = 0; i < _calendarDays.Count; i++)
		    {
			    if (_calendarDays[i].state == CalendarDayState.COMPLETED && !_calendarDays[i].claimed)
			    {
				    _claimsAvailable = true;
				    break;
			    }
		    }

		    if (!_claimsAvailable)
		    {
				// The end chest is recalculated only once no claims remain and the claimed day is
				// not ahead of the current day index.
				if (CurrentDayIndex >= day.index)
				{
					// update the end day reward
					CalculateEndReward();
				}

			    CalendarEvents.OnAllClaimableDaysClaimed?.Invoke();
		    }

		    HandleClaimRewardNotification();
		    // Progress is 1 only right after the first claim, so the end reward reminder is
		    // scheduled then, and only while the end reward day is still ahead.
		    if (_endDay.objective.progress == 1 && DateTime.Now < GetEndRewardDay())
		    {
			    ScheduleEndRewardNotification();
		    }
	    }
    }
    
    private void OnLanguageChanged()
    {	// the title is not directly in the day
        // No calendar is loaded until the remote settings carry one; nothing to translate then.
        if (_settings == null) return;
        // Only the title, special day names and image URLs are refreshed; states and skins stay as
        // LoadCalendar set them.
        _settings.title = GetTitleTranslation();

        for (int i = 0; i < _calendarDays.Count; i++)
        {
            CalendarDay day = _calendarDays[i];
            // specialIndex lists the day indexes that are special; the position found there
            // selects the matching entry in specialImages and specialNames.
            int specialIndex = _settings.specialIndex.IndexOf(i);
            
            if (specialIndex != -1)
            {
                day.imageUrl = _settings.specialImages[specialIndex];
                day.dayName = GetSpecialTranslation(specialIndex);
            }
        }
    }

    /// <summary>
    /// Parses settings, objectives and translations, fixes CurrentDayIndex, builds one day per
    /// objective plus the end day, merges the save, loads images and rewards, applies colors and
    /// saves. It stops early, leaving an empty day list, when the settings string is empty or the
    /// calendar is not active.
    /// </summary>
    public void LoadCalendar()
    {
		_calendarDays = new List<CalendarDay>();
		
        string settingsString = RemoteSettings.GetString(SETTINGS_KEY);
        string objectivesString = RemoteSettings.GetString(OBJECTIVES_KEY);
        string translationsString = RemoteSettings.GetString(TRANSLATIONS_KEY);

        Debug.Log("settingsString:" + settingsString + ", objectivesString:" + objectivesString + ", translationsString:" + translationsString);
        
        if (string.IsNullOrEmpty(settingsString))
        {
            return;
        }

        _settings = JsonUtility.FromJson<CalendarSettings>(settingsString);

        if (DateTime.TryParse(_settings.startTime,out _startDateTime))
        {
            _startDateTime = DateTime.Parse(_settings.startTime);
        }
        
        if (DateTime.TryParse(_settings.endTime,out _endDateTime))
        {
            _endDateTime = DateTime.Parse(_settings.endTime);
        }
        Debug.Log("CalendarManager; startDate:" + _startDateTime.ToLongDateString() + ", endDate:" + DateTime.Parse(_settings.endTime).ToLongDateString());
        _objectivesSettings = JsonUtility.FromJson<ObjectivesSettings>(objectivesString);
        _calendarTranslations = JsonUtility.FromJson<CalendarTranslations>(translationsString);

        // Must be set before IsCalendarActive, which compares it with the objective count.
        CurrentDayIndex = GetCurrentDayIndex();
        
        if (!IsCalendarActive())
        {
	        return;
        }

        CalendarEvents.OnRemoteSettingsLoaded?.Invoke();
        
        // A save from a different calendar id is dropped, so progress does not carry over between
        // calendars.
        if (_saveData!= null && _settings.id != _saveData.id)
        {
            Debug.Log("Set save data to null because id doesn't match");
            _saveData = null;
        }

        _settings.title = GetTitleTranslation();
        
        // A save whose day count differs from the objectives is dropped too; this keeps
        // _saveData.days no longer than _calendarDays for the merge loop below.
        if (_saveData != null && _objectivesSettings != null && _saveData.days != null && _objectivesSettings.objectives.Count != _saveData.days.Count)
        {
            Debug.Log("Set save data to null because objective count doesn't match");
            _saveData = null;
        }
        
        for (int i = 0; i < _objectivesSettings.objectives.Count; i++)
        {
            CalendarObjective o = _objectivesSettings.objectives[i];
            var day = new CalendarDay
	        {
		        objective = o
	        };

            // Day i falls i days after the start; Saturdays and Sundays get the weekend flag and
            // ornament skin, which special days also get.
            DateTime date = _startDateTime.AddDays(i);
            System.DayOfWeek weekDay = date.DayOfWeek;

            day.date = date;
            day.index = i;
            day.skin = SkinName.black_ribbon;
            
            if (weekDay == DayOfWeek.Saturday || weekDay == DayOfWeek.Sunday)
            {
                day.weekend = true;
                day.skin = SkinName.black_ribbon_ornament;
            }

            int specialIndex = _settings.specialIndex.IndexOf(i);
            
            if (specialIndex != -1)
            {
                day.imageUrl = _settings.specialImages[specialIndex];
                day.dayName = GetSpecialTranslation(specialIndex);
                day.special = true;
                day.skin = SkinName.black_ribbon_ornament;
            }

            // State comes from the index alone: with CurrentDayIndex 5, days 0 to 4 are MISSED
            // with the black skin, day 5 is ACTIVE and day 6 on are INACTIVE; the save merge below
            // can still make a day COMPLETED.
            if (i == CurrentDayIndex)
            {
                day.state = CalendarDayState.ACTIVE;
            }
            else if (i > CurrentDayIndex)
            {
                day.state = CalendarDayState.INACTIVE;
            }
            else if (i < CurrentDayIndex)
            {
                day.state = CalendarDayState.MISSED;
            }

            if (day.state == CalendarDayState.MISSED)
            {
                day.skin = SkinName.black;
            }

            _calendarDays.Add(day);
        }
        
        // final day
        _endDay = new CalendarDay
        {
	        objective = new CalendarObjective {progress = 0, target =  _calendarDays.Count},
	        index = _calendarDays.Count,
			state = CalendarDayState.INACTIVE
        };
        
        _endDay.skin = SkinName.gold_ribbon_ornament;
        
        if (CurrentDayIndex >= _calendarDays.Count)
        {
            _endDay.state = CalendarDayState.ACTIVE;
        }

        // Sets the image flags that HasLoadedRemoteImages checks; needs _settings.specialImages to
        // hold at least one entry.
        LoadImages();

        // Update data from save
        _claimsAvailable = false;
        int totalClaimed = 0;
        if (_saveData != null && _saveData.days != null)
        {
	        int latestProgressedDayIndex = 0;
            for (int i = 0; i < _saveData.days.Count; i++)
            {
	            CalendarDaySaveData d = _saveData.days[i];
	            CalendarDay day = _calendarDays[i];
	            day.claimed = d.claimed;

	            if (day.claimed)
	            {
		            totalClaimed += 1;
	            }

	            if (d.state == CalendarDayState.COMPLETED)
	            {
		            day.state = d.state;
	            }

	            day.objective.progress = d.objective.progress;
                day.completedInRegion = d.completedInRegion;
                
				// check progress for completion, in case it was updated via RemoteSettings instead of gameplay completion
                if (day.state == CalendarDayState.ACTIVE && day.objective.progress >= day.objective.target)
                {
                    day.state = CalendarDayState.COMPLETED;
                }
                if (day.state == CalendarDayState.COMPLETED && !day.claimed)
                {
                    _claimsAvailable = true;
                }

                // Later days overwrite latestProgressedDayIndex, so it ends as the highest index
                // with saved progress.
                if (day.objective.progress > 0)
                {
                    m_HasProgress = true;
                    latestProgressedDayIndex = i;
                }
            }

            // The end day's progress is rebuilt from the claimed count rather than read back; the
            // save only stores the end day's claimed flag.
            _endDay.claimed = _saveData.endDay.claimed;
            _endDay.objective.progress = totalClaimed; 
            // mark days before the latest progress as missed
            for (int i = 0; i < _calendarDays.Count; i++)
            {
	            // With progress saved on day 7, every earlier day not COMPLETED becomes MISSED
	            // with the black skin, whatever state the date gave it.
	            if (i < latestProgressedDayIndex)
	            {
		            CalendarDay d = _calendarDays[i];
		            var completed = d.state == CalendarDayState.COMPLETED;
		            if (!completed)
		            {
			            d.state = CalendarDayState.MISSED;
			            d.skin = SkinName.black;
		            }
	            }
            }
        }

        // Runs after the save merge because chests go only to the current day and to COMPLETED
        // days not yet claimed.
        LoadRewards();

        // UITools.HexToColor turns each remote hex string into the public color fields.
        titleColor = UITools.HexToColor(_settings.titleColor);
        activeDayColor = UITools.HexToColor(_settings.activeDayColor);

        activeDayBgColor = UITools.HexToColor(_settings.activeDayBgColor);
        standardDayBgColor = UITools.HexToColor(_settings.standardDayBgColor);
        weekendDayBgColor = UITools.HexToColor(_settings.weekendDayBgColor);
        festiveDayBgColor = UITools.HexToColor(_settings.festiveDayBgColor);
        missedDayBgColor = UITools.HexToColor(_settings.missedDayBgColor);

        standardDayFillColor = UITools.HexToColor(_settings.standardDayFillColor);
        weekendDayFillColor = UITools.HexToColor(_settings.weekendDayFillColor);
        festiveDayFillColor = UITools.HexToColor(_settings.festiveDayFillColor);
        
        // Writes the merged state back; Save does nothing unless Online is true.
        Save();
    }

    /// <summary>
    /// Runs one connection check at a time, guarded by m_InternetCheckBusy, and returns at once
    /// when the calendar is inactive; the first callback sets Online false, the second sets it
    /// true, and each clears the busy flag.
    /// </summary>
    public void CheckInternet(bool calledFromButton = false)
    {
	    if (!IsCalendarActive())
	    {
		    return;
	    }

	    if (m_InternetCheckBusy)
	    {
		    return;
	    }

	    m_InternetCheckBusy = true;

	    // Past the last daily day GetCurrentDay gives null and the end day takes its place; the
	    // active check above keeps the index from being negative.
	    CalendarDay day = GetCurrentDay();
	    if (day == null)
	    {
		    day = _endDay;
	    }

	    Singleton<InternetConnection>.Instance.CheckConnection(() =>
	    {
		    m_InternetCheckBusy = false;
		    // Offline, the popup appears only with saved progress or a button press; the day's
		    // listeners are switched off either way.
		    if (m_HasProgress || calledFromButton)
		    {
			    ShowInternetPopup();
		    }

		    Online = false;
		    day.EnableListeners(false);
	    }, () =>
	    {
		    m_InternetCheckBusy = false;
		    Online = true;
		    // Listeners are turned on only for an ACTIVE day; a day in any other state is left as
		    // it is.
		    if (day.state == CalendarDayState.ACTIVE)
		    {
			    day.EnableListeners(true);
		    }

		    if (calledFromButton)
		    {
			    if (!HasLoadedRemoteImages())
			    {	// reload the calendar and its images
				    LoadCalendar();
			    }
			    MenuManager.Instance.Show<CalendarMenu>();
		    }
	    });
    }

    public void ShowInternetPopup()
    {
	    MenuManager.Instance.Show<MessageMenu>(LanguageManager.GetText("NO_INTERNET_CONNECTION").ToUpper(), LanguageManager.GetText("LOAD_CALENDAR_FAILED"));
    }

    /// <summary>
    /// Picks the end chest level from the share of days claimed. levels holds the distinct
    /// endReward levels in first-seen order. All days claimed gives the last level; otherwise step
    /// j adds (int)(j / (Count - 1) * 100) to a running threshold, and the level is kept while the
    /// claimed percentage reaches it. With levels 1, 2, 3, 4 and 10 of 24 days claimed, the
    /// percentage is 41 and the thresholds are 0, 33 and 99, so the level is 2.
    /// </summary>
    private void CalculateEndReward()
    {
	    float totalClaimed = 0;
	    for (int i = 0; i < _calendarDays.Count; i++)
	    {
		    if (_calendarDays[i].claimed)
			    totalClaimed++;
	    }

	    int rewardLevel = 0;
	    List<int> levels = new List<int>();
	    
	    for (int i = 0; i < _rewardsSettings.endReward.Count; i++)
	    {
		    if (levels.IndexOf(_rewardsSettings.endReward[i].level) == -1)
			    levels.Add(_rewardsSettings.endReward[i].level);
	    }

	    // Every level but the last is reached through the loop, and the last needs every day
	    // claimed; with a single distinct level the loop does not run and rewardLevel stays 0
	    // unless all days are claimed.
	    if (totalClaimed == _calendarDays.Count)
	    {
		    rewardLevel = levels[levels.Count - 1];
	    }
	    else
	    {
		    // Float division keeps the fraction until the cast truncates it to a whole percentage.
		    int totalProgression = (int)((totalClaimed / (float)_calendarDays.Count) * 100);
		    
		    int processedProgression = 0;
		    for (int i = levels.Count - 1, j = 0; j < i; j++)
		    {
			    processedProgression += (int)(((float)j/(float)(i))*100);
			    
			    if (totalProgression >= processedProgression)
				rewardLevel = levels[j];
			    else
				break;
		    }
	    }

	    // CalculateReward receives the whole endReward list together with the chosen level.
	    _endDay.chest = Singleton<ChestManager>.Instance.CalculateReward(_rewardsSettings.endReward, rewardLevel);
    }

    /// <summary>
    /// True only once all seven image flags and the rewards flag are set; OnSceneLoaded and the
    /// connection button path check it before showing the calendar.
    /// </summary>
    public bool HasLoadedRemoteImages()
    {
	    if (m_RewardsLoaded
	        && m_BorderPattern1Loaded
	        && m_BorderPattern2Loaded
	        && m_BorderPattern3Loaded
	        && m_ChipsImageLoaded
	        && m_TopImageLoaded
	        && m_SpecialImageLoaded
	        && m_SpecialImageFinalDayLoaded)
	    {
		    return true;
	    }

	    return false;
    }

	/// <summary>
	/// Starts from the base title in _settings and swaps in the selected language's title when it
	/// exists and is non-empty; languages without a case keep the base title.
	/// </summary>
	private string GetTitleTranslation()
    {
	    string headerTitle = _settings.title;
        if (_calendarTranslations != null)
        {
            switch (LanguageManager.SelectedLanguage)
            {
                case SystemLanguage.English:
                    if (TitleTranslationExists(_calendarTranslations.english)) headerTitle = _calendarTranslations.english.title;
                    break;
                case SystemLanguage.Spanish:
                    if (TitleTranslationExists(_calendarTranslations.spanish)) headerTitle = _calendarTranslations.spanish.title;
                    break;
                case SystemLanguage.German:
                    if (TitleTranslationExists(_calendarTranslations.german)) headerTitle = _calendarTranslations.german.title;
                    break;
                case SystemLanguage.French:
                    if (TitleTranslationExists(_calendarTranslations.french)) headerTitle = _calendarTranslations.french.title;
                    break;
                case SystemLanguage.Italian:
                    if (TitleTranslationExists(_calendarTranslations.italian)) headerTitle = _calendarTranslations.italian.title;
                    break;
                case SystemLanguage.Portuguese:
                    if (TitleTranslationExists(_calendarTranslations.portuguese)) headerTitle = _calendarTranslations.portuguese.title;
                    break;
                case SystemLanguage.Russian:
                    if (TitleTranslationExists(_calendarTranslations.russian)) headerTitle = _calendarTranslations.russian.title;
                    break;
            }
        }

        return headerTitle;
    }

    private bool TitleTranslationExists(CalendarTranslation translation)
    {
        if (translation != null && !string.IsNullOrEmpty(translation.title))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same pattern for a special day's name: index is the position in _settings.specialNames, and
    /// a translation list too short for that index falls back to the base name.
    /// </summary>
    private string GetSpecialTranslation(int index)
    {
	    string specialName = _settings.specialNames[index];
	    if (_calendarTranslations != null)
	    {
		    switch (LanguageManager.SelectedLanguage)
		    {
			    case SystemLanguage.English:
				    if (SpecialTranslationExists(_calendarTranslations.english, index)) specialName = _calendarTranslations.english.specialNames[index];
				    break;
			    case SystemLanguage.Spanish:
				    if (SpecialTranslationExists(_calendarTranslations.spanish, index)) specialName = _calendarTranslations.spanish.specialNames[index];
				    break;
			    case SystemLanguage.German:
				    if (SpecialTranslationExists(_calendarTranslations.german, index)) specialName = _calendarTranslations.german.specialNames[index];
				    break;
			    case SystemLanguage.French:
				    if (SpecialTranslationExists(_calendarTranslations.french, index)) specialName = _calendarTranslations.french.specialNames[index];
				    break;
			    case SystemLanguage.Italian:
				    if (SpecialTranslationExists(_calendarTranslations.italian, index)) specialName = _calendarTranslations.italian.specialNames[index];
				    break;
			    case SystemLanguage.Portuguese:
				    if (SpecialTranslationExists(_calendarTranslations.portuguese, index)) specialName = _calendarTranslations.portuguese.specialNames[index];
				    break;
			    case SystemLanguage.Russian:
				    if (SpecialTranslationExists(_calendarTranslations.russian, index)) specialName = _calendarTranslations.russian.specialNames[index];
				    break;
		    }
	    }

	    return specialName;
    }

    private bool SpecialTranslationExists(CalendarTranslation translation, int index)
    {
	    if (translation != null && translation.specialNames != null && translation.specialNames.Count > index &&!string.IsNullOrEmpty(translation.specialNames[index]))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The five values, read in key order, must join into one JSON document; an empty value adds
    /// nothing to the text.
    /// </summary>
    private void LoadRewards()
    {
	    string rewards = string.Empty;
	    for (int i = 0; i < REWARD_KEYS.Length; i++)
	    {
		    rewards += RemoteSettings.GetString(REWARD_KEYS[i]);
	    }
	    ProcessRewardsJSON(rewards);
    }

    /// <summary>
    /// useLocal is true, so sprites come from Resources and every image flag is set before this
    /// returns.
    /// </summary>
    private void LoadImages()
    {
	    bool useLocal = true;
	    if (useLocal)
	    {
		    LoadLocalImages();
	    }
	    else
	    {
		    LoadExternalImages();
	    }
    }

    /// <summary>
    /// Loads each sprite from Resources under Calendar/ and sets its flag right after, whether or
    /// not Resources.Load found the asset, since it returns null for a missing path.
    /// </summary>
    private void LoadLocalImages()
    {
	    string basePath = "Calendar/";
	    regularSpecialBorderPatternSprite =
		    Resources.Load(basePath + "border_xmas01", typeof(Sprite)) as Sprite;
	    m_BorderPattern1Loaded = true;
	    
	    weekendSpecialBorderPatternSprite =
		    Resources.Load(basePath + "border_xmas02", typeof(Sprite)) as Sprite;
	    m_BorderPattern2Loaded = true;

	    festiveSpecialBorderPatternSprite =
		    Resources.Load(basePath + "border_xmas03", typeof(Sprite)) as Sprite;
	    m_BorderPattern3Loaded = true;

	    chipsImageSprite =
		    Resources.Load(basePath + "ornamentleft_christmas", typeof(Sprite)) as Sprite;
	    m_ChipsImageLoaded = true;

	    topImageSprite =
		    Resources.Load(basePath + "headerbg_snow", typeof(Sprite)) as Sprite;
	    m_TopImageLoaded = true;

	    specialImageFinalDaySprite =
		    Resources.Load(basePath + "briefcase_ornament_gold", typeof(Sprite)) as Sprite;
	    m_SpecialImageFinalDayLoaded = true;

	    // The array is sized to the special image count, and every slot holds the single sprite
	    // loaded into slot 0.
	    specialImageSprites = new Sprite[_settings.specialImages.Count];
	    specialImageSprites[0] =
		    Resources.Load(basePath + "cell_ornament_xmas01", typeof(Sprite)) as Sprite;
	    m_SpecialImageLoaded = true;
	    for (int i = 0; i < _settings.specialImages.Count; i++)
	    {
			specialImageSprites[i] = specialImageSprites[0];
	    }
    }
    
    /// <summary>
    /// Starts every download without waiting; each callback builds a sprite and sets its flag, so
    /// HasLoadedRemoteImages stays false until all have returned. With fewer than three border
    /// images, the missing border flags are not set here.
    /// </summary>
    private void LoadExternalImages()
    {
	    // Borders of 40 pixels on left, bottom, right and top, passed to Sprite.Create so a sliced
	    // border sprite keeps its edges and stretches only its centre.
	    Vector4 borderSliceRect = new Vector4(40, 40, 40, 40);
	    
	    if (_settings.borderImages.Count > 0)
	    {
		    Singleton<LoadFileFromURL>.Instance.Load(_settings.baseURL + _settings.borderImages[0], www =>
		    {
			    regularSpecialBorderPatternSprite = CreateSpriteFromTexture(CreateTextureFromWWW(www), borderSliceRect);
			    m_BorderPattern1Loaded = true;
		    });
	    }
	    
	    if (_settings.borderImages.Count > 1)
	    {
		    Singleton<LoadFileFromURL>.Instance.Load(_settings.baseURL + _settings.borderImages[1], www =>
		    {
			    weekendSpecialBorderPatternSprite = CreateSpriteFromTexture(CreateTextureFromWWW(www), borderSliceRect);
			    m_BorderPattern2Loaded = true;
		    });
	    }
	    
	    if (_settings.borderImages.Count > 2)
	    {
		    Singleton<LoadFileFromURL>.Instance.Load(_settings.baseURL + _settings.borderImages[2], www =>
		    {
			    festiveSpecialBorderPatternSprite = CreateSpriteFromTexture(CreateTextureFromWWW(www), borderSliceRect);
			    m_BorderPattern3Loaded = true;
		    });
	    }
	    
	    Singleton<LoadFileFromURL>.Instance.Load(_settings.baseURL + _settings.chipsImageURL, www =>
	    {
		    chipsImageSprite = CreateSpriteFromTexture(CreateTextureFromWWW(www));
		    m_ChipsImageLoaded = true;
	    });
	    
	    Singleton<LoadFileFromURL>.Instance.Load(_settings.baseURL + _settings.topImageURL, www =>
	    {
		    topImageSprite = CreateSpriteFromTexture(CreateTextureFromWWW(www));
		    m_TopImageLoaded = true;
	    });
	    
	    Singleton<LoadFileFromURL>.Instance.Load(_settings.baseURL + _settings.specialImageFinalDay, www =>
	    {
		    specialImageFinalDaySprite = CreateSpriteFromTexture(CreateTextureFromWWW(www));
		    m_SpecialImageFinalDayLoaded = true;
	    });

	    // only load one image from URL, because it's the same for all special images
	    specialImageSprites = new Sprite[_settings.specialImages.Count];
	    Singleton<LoadFileFromURL>.Instance.Load(_settings.baseURL + _settings.specialImages[0], www =>
	    {
		    specialImageSprites[0] = CreateSpriteFromTexture(CreateTextureFromWWW(www));
		    m_SpecialImageLoaded = true;
		    
		    // note: the other indexes will contains the same loaded image
		    for (int i = 0; i < _settings.specialImages.Count; i++)
		    {
			    specialImageSprites[i] = specialImageSprites[0];
		    }
	    });
    }

    /// <summary>
    /// Makes a 32-bit RGBA texture without mipmaps at the downloaded image's size and copies the
    /// image into it.
    /// </summary>
    private Texture2D CreateTextureFromWWW(WWW www)
    {
	    Texture2D texture = new Texture2D(www.texture.width, www.texture.height, TextureFormat.RGBA32, false);
	    www.LoadImageIntoTexture(texture);
	    return texture;
    }
    
    /// <summary>
    /// Pivot (0,0) puts the sprite's origin at its bottom-left corner; the rect covers the whole
    /// texture.
    /// </summary>
    private Sprite CreateSpriteFromTexture(Texture2D tex)
    {
	    return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));
    }

    /// <summary>
    /// Same sprite with 100 pixels per unit, extrude 1, a full-rect mesh and the given border for
    /// 9-slicing.
    /// </summary>
    private Sprite CreateSpriteFromTexture(Texture2D tex, Vector4 sliceRect)
    {
	    return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0), 100, 1,
		    SpriteMeshType.FullRect, sliceRect);
    }

    /// <summary>
    /// Assigns a chest to the current day and to each completed, unclaimed day. A parse exception
    /// is logged and leaves m_RewardsLoaded and earlier chests as they were; a day without usable
    /// reward data sets the flag false and stops the loop, so later days get no chest.
    /// </summary>
    private void ProcessRewardsJSON(string json)
    {
        Debug.Log("ProcessRewardsJSON; json:" + json);
        try
        {
	        _rewardsSettings = JsonUtility.FromJson<RewardsSettings>(json);
        }
        catch
        {
	        Debug.LogError("CalendarManager; Error parsing rewards! json: " + json);
	        GameEvents.LogError("CalendarManager; Error parsing rewards! json: " + json);
	        return;
        }
        
        for (int i = 0; i < _calendarDays.Count; i++)
        {
	        CalendarDay day = _calendarDays[i];
	        // ensure rewards are available for completed and current day
            if ((day.state == CalendarDayState.COMPLETED && !day.claimed) || i == CurrentDayIndex)
            {
                // Day i reads rewards[i], so the reward list needs an entry for every index that
                // needs a chest.
                if (_rewardsSettings == null || _rewardsSettings.rewards.Count <= i || _rewardsSettings.rewards[i] == null || _rewardsSettings.rewards[i].chests == null || _rewardsSettings.rewards[i].chests.Count == 0)
                {
	                Debug.LogError("CalendarManager; Couldn't calculate chest reward for day " + i);
                    m_RewardsLoaded = false;
                    break;
                }
                
                m_RewardsLoaded = true;
                day.chest = Singleton<ChestManager>.Instance.CalculateReward(_rewardsSettings.rewards[i].chests);
            }
        }

        // Once the current day index reaches the end day, its chest is calculated and the rewards
        // count as loaded.
        if (CurrentDayIndex >= _endDay.index)
        {
			CalculateEndReward();
			m_RewardsLoaded = true;
        }
    }

    /// <summary>
    /// Returns the manager's own list, so changes made by callers change its state.
    /// </summary>
    public List<CalendarDay> GetDays()
    {
        return _calendarDays;
    }

    public void OnComplete(WWW file)
    {
        Debug.Log("OnCompleteOnCompleteOnCompleteOnComplete");
    }

    /// <summary>
    /// An index at or past the day count gives null, which marks the end day period; a negative
    /// index is not handled, so callers pass indexes from after the start.
    /// </summary>
    public CalendarDay GetDay(int day)
    {
        return day >= _calendarDays.Count ? null : _calendarDays[day];
    }

    /// <summary>
    /// Recomputes the index from the current time instead of reading CurrentDayIndex, so it can
    /// differ once another 24 hours have passed since LoadCalendar.
    /// </summary>
    public CalendarDay GetCurrentDay()
    {
	    int dayIndex = GetCurrentDayIndex();

	    return GetDay(dayIndex);
    }

    /// <summary>
    /// Active from the start, inclusive, to the end, exclusive, unless the saved end day is
    /// claimed, or the daily days are over and no saved day reached its target. Outside the window
    /// the stored save is deleted as a side effect.
    /// </summary>
    public bool IsCalendarActive()
    {
        if (_settings == null)
        {
	        return false;
        }
        
        if (DateTime.Now >= _startDateTime && DateTime.Now < _endDateTime)
        {
            if (_saveData != null && _saveData.endDay != null && _saveData.endDay.claimed)
            {
                Debug.Log("CalendarManager; Calendar not active; Final reward has been claimed");
                return false;
            }
            // After the last daily day the calendar stays open only when at least one saved day's
            // progress met its target.
            if (CurrentDayIndex >= _objectivesSettings.objectives.Count)
            {
                int totalCompleted = 0;
                if (_saveData != null && _saveData.days != null)
                {
                    for (int i = 0; i < _saveData.days.Count; i++)
                    {
                        if (_saveData.days[i].objective.progress >= _saveData.days[i].objective.target)
                            totalCompleted++;
                    }
                }

                if (totalCompleted == 0)
                {
                    Debug.Log("CalendarManager; Calendar not active; Final reward is available but no days have been completed");
                    return false;
                }
            }
            
            return true;
        }
        
        ClearSave();
        
        return false;
    }

    /// <summary>
    /// Compares a fresh day index with the last daily index; any other index, before or past it,
    /// gives false.
    /// </summary>
    private bool IsLastCalendarDay()
    {
        if (_calendarDays == null)
        {
            return false;
        }
        if (GetCurrentDayIndex() == _calendarDays.Count - 1)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Whole days elapsed, from TimeSpan.Days, which drops the fraction: 2 days 10 hours after the
    /// start gives 2, and half a day before it gives 0.
    /// </summary>
    private int GetCurrentDayIndex()
    {
	    DateTime now = DateTime.Now;
	    return (now - _startDateTime).Days ;
    }

    /// <summary>
    /// Counts completed unclaimed days, plus one for the end day when it is ACTIVE, unclaimed and
    /// no daily claim is pending.
    /// </summary>
    public int GetAmountOfRewardsToClaim()
    {
        int amount = 0;
        foreach (CalendarDay day in _calendarDays)
        {
            if (day.state == CalendarDayState.COMPLETED && day.claimed == false)
            {
                amount++;
            }
        }
        if (_claimsAvailable == false && _endDay.state == CalendarDayState.ACTIVE && _endDay.claimed == false)
        {
            amount++;
        }
        return amount;
    }

    private bool AreThereRewardsToClaim 
    {
        get
        {
            if (GetAmountOfRewardsToClaim() > 0)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// The end reward opens one day after the last daily day: with 24 days, start plus 24 days.
    /// </summary>
    public DateTime GetEndRewardDay()
    {
        return _startDateTime.AddDays(_calendarDays.Count);
    }

    public void UnScheduleRemindMeNotification()
    {
        Singleton<LocalNotificationManager>.Instance.UnScheduleNotification(LocalNotificationType.CALENDAR_PLAY_NEXT_DAY);
    }

    /// <summary>
    /// Delay is RealTime plus 84600, i.e. 23.5 hours in seconds. Before 08:00 it is 86400 plus
    /// (hour - 9) * 3600, so at 03:00 it is 86400 - 21600 = 64800. Non-release builds use RealTime
    /// plus 60.
    /// </summary>
    public void ScheduleRemindMeNotification()
    {
		var title = LanguageManager.GetText("POKER_WORLD");
        string msg = LanguageManager.GetText("CALENDAR_PLAY_NEXT_DAY_NOTIFICATION");
        int inSeconds = Singleton<TimeManager>.Instance.RealTime + 82800 + 1800;
        DateTime now = DateTime.Now;
        if (now.Hour < 8)
        {
	        inSeconds = Singleton<TimeManager>.Instance.RealTime + 86400 + (DateTime.Now.Hour - 9) * 3600;
        }
        Debug.Log("######### ScheduleRemindMeNotification on " + inSeconds);

        if (!GameManager.Instance.releaseBuild)
        {
            inSeconds = Singleton<TimeManager>.Instance.RealTime + 60;
        }

        Singleton<LocalNotificationManager>.Instance.ScheduleLocalNotification(LocalNotificationType.CALENDAR_PLAY_NEXT_DAY, title, msg, inSeconds);
    }

    /// <summary>
    /// Schedules the claim reminder at RealTime plus 86400, or 120 outside release builds, while
    /// the calendar is active, today is not the last daily day and a reward is claimable; otherwise
    /// it removes the reminder.
    /// </summary>
    private void HandleClaimRewardNotification()
    {
		Debug.Log("######### HandleClaimRewardNotification ");
        var title = LanguageManager.GetText("POKER_WORLD");
        if (IsCalendarActive() && !IsLastCalendarDay() && AreThereRewardsToClaim)
        {
	        Debug.Log("######### HandleClaimRewardNotification : there are rewards to claim");
	        
            int inSeconds = Singleton<TimeManager>.Instance.RealTime + 86400;

            if (!GameManager.Instance.releaseBuild)
            {
                inSeconds = Singleton<TimeManager>.Instance.RealTime + 120;
            }
            
            string msg = LanguageManager.GetText("CALENDAR_CLAIM_REWARD_NOTIFICATION");
            
            Singleton<LocalNotificationManager>.Instance.ScheduleLocalNotification(LocalNotificationType.CALENDAR_CLAIM_REWARD, title, msg, inSeconds);
        }
        else
        {
            Singleton<LocalNotificationManager>.Instance.UnScheduleNotification(LocalNotificationType.CALENDAR_CLAIM_REWARD);
        }
    }

    /// <summary>
    /// Targets the end reward day at the current hour, minute zero: at 14:25 the target is that day
    /// at 14:00, and the seconds from now until then are added to RealTime.
    /// </summary>
    private void ScheduleEndRewardNotification()
    {
        var title = LanguageManager.GetText("POKER_WORLD");
        string msg = LanguageManager.GetText("CALENDAR_CLAIM_END_REWARD_NOTIFICATION");
        DateTime endRewardTime = GetEndRewardDay();
        int inSeconds = Singleton<TimeManager>.Instance.RealTime + (int)(new DateTime(endRewardTime.Year, endRewardTime.Month, endRewardTime.Day, DateTime.Now.Hour,0,0) - DateTime.Now).TotalSeconds;
        Singleton<LocalNotificationManager>.Instance.ScheduleLocalNotification(LocalNotificationType.CALENDAR_CLAIM_END_REWARD, title, msg, inSeconds);
    }

	/// <summary>
	/// An empty stored string gives a fresh CalendarSaveData; otherwise the stored JSON is parsed.
	/// </summary>
	private void Load()
	{
		string saveDataAsString = Singleton<SaveAndLoadProxy>.Instance.Load(SAVE_KEY);

		if (string.IsNullOrEmpty(saveDataAsString))
		{
			_saveData = new CalendarSaveData();
		}
		else
		{
			_saveData = JsonUtility.FromJson<CalendarSaveData>(saveDataAsString);
		}
	}

	/// <summary>
	/// Without a day, or when the save holds no days yet, every day is copied and the end day entry
	/// recreated; with a day, only its slot and the end day's claimed flag change before the JSON
	/// is written. Nothing is written while offline or before any day exists.
	/// </summary>
	public void Save(CalendarDay day = null)
	{
		if (Online == false)
		{
			return;
		}

		if (_calendarDays == null || _calendarDays.Count == 0)
		{
			return;
		}

		if (day == null || _saveData == null || _saveData.days == null || _saveData.days.Count == 0)
		{	// copy everything
			if (_saveData == null)
			{
				_saveData = new CalendarSaveData();
				_saveData.id = _settings.id;
			}

			_saveData.days = new List<CalendarDaySaveData>();
			
			for (int i = 0; i < _calendarDays.Count; i++)
			{
				CalendarDay d = _calendarDays[i];
				_saveData.days.Add(new CalendarDaySaveData
					{
						claimed = d.claimed,
						objective = d.objective,
						state = d.state,
						completedInRegion = d.completedInRegion
					}
				);
			}
			
			 _saveData.endDay = new CalendarDaySaveData
			{
				claimed = _endDay.claimed,
			};
		}
		else
		{
			// A day whose index is past the saved list, such as the end day, only updates the end
			// day's claimed flag.
			if (day.index < _saveData.days.Count)
			{	// if a day has the correct index, overwrite the save day
				_saveData.days[day.index] = new CalendarDaySaveData
				{
					claimed = day.claimed,
					objective = day.objective,
					state = day.state,
					completedInRegion = day.completedInRegion
				};
			}

			_saveData.endDay.claimed = _endDay.claimed;
		}

		Singleton<SaveAndLoadProxy>.Instance.Save(SAVE_KEY, JsonUtility.ToJson(_saveData));
	}

	private void ClearSave()
	{
		Singleton<SaveAndLoadProxy>.Instance.Delete(SAVE_KEY);
	}

	public void DebugUpdateProgress()
	{
		_calendarDays[CurrentDayIndex].DebugUpdate();
	}

	/// <summary>
	/// Set while a connection check is pending, so CheckInternet ignores further calls until a
	/// callback clears it.
	/// </summary>
	private bool m_InternetCheckBusy;
}

/*
 * Renders one cell of a daily reward calendar as a Unity UI element and keeps it in step with
 * claims. Init stores the day and settings, decides whether the cell is the final reward day, then
 * styles it either from the day's state or as the final gift, writes its date and sets the chest
 * animation. Styling is built from helpers that toggle the bottom area, the borders and the
 * colours, reading colours and sprites from the CalendarManager singleton. A claim raises
 * CalendarEvents.OnCalendarDayClaimed and adds a listener that restyles the cell and then removes
 * itself. The final-day cell also listens to progress, all-claimed and menu events until it is
 * disabled.
 */
using System;
using IxdeTo.PokerWorld.Chests;
using IxdeTo.PokerWorld.Chests.Spines;
using UnityEngine;
using UnityEngine.UI;

public class CalendarDayItem : MonoBehaviour
{
    [SerializeField] private Image m_Background;
    [SerializeField] private Text m_DayText;
    [SerializeField] private Text m_DateText;
    [SerializeField] private Button m_ClaimButton;
    [SerializeField] private GameObject m_Objective;
    [SerializeField] private Text m_BottomText;
    [SerializeField] private Text m_ObjectiveText;
    [SerializeField] private Text m_ProgressText;
    [SerializeField] private Text m_TextFill;
    /// <summary>
    /// Width of this mask is set to a fraction of m_FillImage's width to show objective progress.
    /// </summary>
    [SerializeField] private RectTransform m_FillMask;
    [SerializeField] private RectTransform m_FillImage;
    [SerializeField] private Image m_FillBorder;
    [SerializeField] private Text m_DaysClaimedText;
    [SerializeField] private Text m_ClaimPreviousText;
    [SerializeField] private Image m_Border;
    [SerializeField] private GameObject m_SpecialBorder;
    [SerializeField] private Image m_SpecialBorderPattern;
    [SerializeField] private Image m_SpecialImage;
    [SerializeField] private GameObject m_CurrentDayBorder;
    [SerializeField] private Image m_BorderGlow;
    [SerializeField] private Image m_BorderHighlight;
    [Space(20)]
    [SerializeField] private ChestVisual m_ChestVisual;
    /// <summary>
    /// Shown only on the final-day cell; it is hidden while the chest popup menu is open and when
    /// the cell is disabled.
    /// </summary>
    [SerializeField] private ParticleSystem m_FinalDayParticles;

    /// <summary>
    /// Day model this cell shows; its state, claimed flag, objective and special/weekend flags
    /// drive all styling.
    /// </summary>
    private CalendarDay m_CalendarDay;
    private CalendarSettings m_CalendarSettings;
    /// <summary>
    /// True when this cell is the final reward day rather than a regular day; it chooses between
    /// the two styling paths and whether OnDisable unsubscribes.
    /// </summary>
    private bool m_EndDay;

    public CalendarDay calendarDay => m_CalendarDay;

    public bool EndDay => m_EndDay;
    
    /// <summary>
    /// Must be called before the cell is used, since every other method reads m_CalendarDay and
    /// m_CalendarSettings set here.
    /// </summary>
    public void Init(CalendarDay calendarDay, CalendarSettings calendarSettings)
    {
        m_CalendarDay = calendarDay;
        m_CalendarSettings = calendarSettings;
        
        // A day whose index equals the number of days from GetDays is treated as the final reward
        // day.
        if (CalendarManager.Instance.GetDays().Count == calendarDay.index)
            m_EndDay = true;

        // The end day is styled by SetEndDay, which also subscribes to events, while regular days
        // are styled purely from their state.
        if (!m_EndDay)
            AdjustToCalendarState();
        else
            SetEndDay();

        SetDate();

        // The cell is activated before the chest animation is set.
        gameObject.SetActive(true);
        
        UpdateChestVisual();
    }

    /// <summary>
    /// Picks the chest animation from the day's state: closed for inactive or missed days, a
    /// glowing closed chest for the active day, and for completed days a wiggling closed chest
    /// until claimed, then an open chest. The delay is passed on to the chest visual, so a claim
    /// can start the new animation after half a second.
    /// </summary>
    private void UpdateChestVisual(float delay = 0)
    {
        if (m_ChestVisual != null)
        {
            switch (m_CalendarDay.state)
            {
                case CalendarDayState.INACTIVE:
                case CalendarDayState.MISSED:
                    m_ChestVisual.SetValues(AnimationName.idle_closed, m_CalendarDay.skin, true, delay);
                    break;
                case CalendarDayState.COMPLETED:
                    if (!m_CalendarDay.claimed)
                        m_ChestVisual.SetValues(AnimationName.idle_closed_wiggle, m_CalendarDay.skin, true, delay);
                    else
                        m_ChestVisual.SetValues(AnimationName.open_idle, m_CalendarDay.skin, true, delay);
                    break;
                case CalendarDayState.ACTIVE:
                    m_ChestVisual.SetValues(AnimationName.idle_closed_glow, m_CalendarDay.skin, true, delay);
                    break;
            }
        }
    }

    /// <summary>
    /// Final day shows the end reward date, or nothing once that date has passed; the current day
    /// shows weekday plus date, for example "Monday, 3 March", and other days show only "3 March".
    /// </summary>
    private void SetDate()
    {
        CalendarDay currentCalendarDay = CalendarManager.Instance.GetDay(CalendarManager.Instance.CurrentDayIndex);

        if (m_DateText != null)
        {
            if (m_EndDay)
            {
                DateTime endDayDate = CalendarManager.Instance.GetEndRewardDay();
                if (DateTime.Now >= endDayDate)
                    m_DateText.text = string.Empty;
                else
                    m_DateText.text = ConvertedDateTime(endDayDate, "d MMMM", true);
            }
            else if (m_CalendarDay == currentCalendarDay)
                m_DateText.text = ConvertedDateTime(m_CalendarDay.date, "dddd, d MMMM", true);
            else
                m_DateText.text = ConvertedDateTime(m_CalendarDay.date, "d MMMM", true);
        }
    }

    /// <summary>
    /// Formats the date with the current language's culture; for title case the text is lowercased
    /// first so ToTitleCase capitalises each word uniformly, for example "MONDAY, 3 MARCH" becomes
    /// "Monday, 3 March".
    /// </summary>
    private string ConvertedDateTime(DateTime dateTime, string format, bool toTitleCase)
    {
        string dateTimeString = dateTime.ToString(format, LanguageManager.CultureInfoByCurrentLanguage);
        if (toTitleCase)
            return LanguageManager.CultureInfoByCurrentLanguage.TextInfo.ToTitleCase(dateTimeString.ToLower());

        return dateTimeString;
    }

    /// <summary>
    /// Styles a regular day: the header reads TODAY for the current day, the day's own name for
    /// special days, otherwise the weekday. The special image is hidden first and shown again only
    /// by branches that find a sprite, so a reused cell does not keep an old image.
    /// </summary>
    private void AdjustToCalendarState()
    {
        CalendarDay currentCalendarDay = CalendarManager.Instance.GetDay(CalendarManager.Instance.CurrentDayIndex);
        if (m_CalendarDay == currentCalendarDay)
        {
            m_DayText.text =  LanguageManager.GetText("TODAY").ToUpper();
        }
        else if (m_CalendarDay.special)
        {
            m_DayText.text = m_CalendarDay.dayName;
        }
        else
        {
            m_DayText.text =  ConvertedDateTime(m_CalendarDay.date,"dddd", true);
        }

        m_SpecialImage.gameObject.SetActive(false);
        
        // Each state chooses a bottom area (objective, claim button or status text), a border and
        // a colour scheme; special days take priority over weekend days, which take priority over
        // standard days.
        switch (m_CalendarDay.state)
        {
            case CalendarDayState.INACTIVE:
                ActivateBottomPart(false, true, false);
                if (m_CalendarDay.special)
                {
                    ActivateBorder(true, false, CalendarManager.Instance.festiveSpecialBorderPatternSprite);
                    ColorFestiveDay();
                    // The sprite for a special day is found by the day's position in the settings'
                    // list of special indices, so specialImageSprites is expected to follow the
                    // same order.
                    int index = m_CalendarSettings.specialIndex.IndexOf(m_CalendarDay.index);
                    if (CalendarManager.Instance.specialImageSprites[index] != null)
                    {
                        m_SpecialImage.gameObject.SetActive(true);
                        m_SpecialImage.sprite = CalendarManager.Instance.specialImageSprites[index];
                    }
                }
                else if (m_CalendarDay.weekend)
                {
                    ActivateBorder(true, false, CalendarManager.Instance.weekendSpecialBorderPatternSprite);
                    ColorWeekendDay();
                }
                else
                {
                    ActivateBorder(true, false, CalendarManager.Instance.regularSpecialBorderPatternSprite);
                    ColorStandardDay();
                }
                break;
            case CalendarDayState.ACTIVE:
                ActivateBottomPart(false, true, false);
                ActivateBorder(false, true);
                IncreaseSizeCurrentDay();
                ColorCurrentDay();
                break;
            // A completed day shows the claim button until claimed, then the text "CLAIMED!"; if
            // it is also today it keeps the current-day highlight and enlarged size.
            case CalendarDayState.COMPLETED:
                if (!m_CalendarDay.claimed)
                    ActivateBottomPart(true, false, false);
                else
                    ActivateBottomPart(false, false, true, LanguageManager.GetText("CLAIMED")+"!");
                if (m_CalendarDay != currentCalendarDay)
                {
                    if (m_CalendarDay.special)
                    {
                        ActivateBorder(true, false, CalendarManager.Instance.festiveSpecialBorderPatternSprite);
                        ColorFestiveDay();
                        int index = m_CalendarSettings.specialIndex.IndexOf(m_CalendarDay.index);
                        if (CalendarManager.Instance.specialImageSprites[index] != null)
                        {
                            m_SpecialImage.gameObject.SetActive(true);
                            m_SpecialImage.sprite = CalendarManager.Instance.specialImageSprites[index];
                        }
                    }
                    else if (m_CalendarDay.weekend)
                    {
                        ActivateBorder(true, false, CalendarManager.Instance.weekendSpecialBorderPatternSprite);
                        ColorWeekendDay();
                    }
                    else
                    {
                        ActivateBorder(true, false, CalendarManager.Instance.regularSpecialBorderPatternSprite);
                        ColorStandardDay();
                    }
                }
                else
                {
                    ActivateBorder(false, true);
                    IncreaseSizeCurrentDay();
                    ColorCurrentDay();
                }
                break;
            // Missed days get the plain border and no highlight; only non-special, non-weekend
            // missed days use the missed background colour.
            case CalendarDayState.MISSED:
                ActivateBottomPart(false, false, true, LanguageManager.GetText("MISSED")+"!");
                ActivateBorder(false, false);
                if (m_CalendarDay.special)
                {
                    ColorFestiveDay();
                    int index = m_CalendarSettings.specialIndex.IndexOf(m_CalendarDay.index);
                    if (CalendarManager.Instance.specialImageSprites[index] != null)
                    {
                        m_SpecialImage.gameObject.SetActive(true);
                        m_SpecialImage.sprite = CalendarManager.Instance.specialImageSprites[index];
                    }
                }
                else if (m_CalendarDay.weekend)
                {
                    ColorWeekendDay();
                }
                else
                {
                    ColorMissedDay();
                }
                break;
        }
    }

    /// <summary>
    /// Styles the final reward day and subscribes to the events it needs while shown; these
    /// subscriptions are removed in OnDisable.
    /// </summary>
    private void SetEndDay()
    {
        CalendarEvents.OnFinalDayProgressUpdated += OnFinalDayProgressUpdated;
        CalendarEvents.OnAllClaimableDaysClaimed += OnAllClaimableDaysClaimed;
        BaseMenu.OnMenuOpened += OnMenuOpened;
        BaseMenu.OnMenuClosed += OnMenuClosed;
        
        m_DayText.text = LanguageManager.GetText("FINAL_GIFT").ToUpper();

        m_Objective.SetActive(false);
        m_BottomText.gameObject.SetActive(false);
        m_DaysClaimedText.color = Singleton<CalendarManager>.Instance.activeDayColor;

        m_SpecialImage.gameObject.SetActive(true);
        m_SpecialImage.sprite = Singleton<CalendarManager>.Instance.specialImageFinalDaySprite;

        m_FinalDayParticles.gameObject.SetActive(true);
        
        m_ClaimPreviousText.color = Singleton<CalendarManager>.Instance.activeDayColor;
        // Only INACTIVE and ACTIVE are handled here. While inactive, the cell shows claimed-days
        // progress such as "DAYS CLAIMED: 5/7"; while active, it shows a prompt to claim earlier
        // days if claims remain, otherwise the claim button.
        switch (m_CalendarDay.state)
        {
            case CalendarDayState.INACTIVE:
                ActivateBorder(true, false, CalendarManager.Instance.festiveSpecialBorderPatternSprite);
                m_DayText.color = Singleton<CalendarManager>.Instance.activeDayColor;
                ColorFestiveDay();
                m_ClaimButton.gameObject.SetActive(false);
                m_DaysClaimedText.gameObject.SetActive(true);
                m_DaysClaimedText.text = string.Format("{0}: {1}/{2}", LanguageManager.GetText("DAYS_CLAIMED").ToUpper(), m_CalendarDay.objective.progress, m_CalendarDay.objective.target);
                break;
            case CalendarDayState.ACTIVE:
                ActivateBorder(false, true);
                IncreaseSizeCurrentDay();
                ColorCurrentDay();
                m_DaysClaimedText.gameObject.SetActive(false);
                if (CalendarManager.Instance.ClaimsAvailable)
                {
                    m_ClaimPreviousText.text = LanguageManager.GetText("CLAIM_PREVIOUS_DAYS");
                    m_ClaimPreviousText.gameObject.SetActive(true);
                    m_ClaimButton.gameObject.SetActive(false);
                }
                else
                {
                    m_ClaimPreviousText.gameObject.SetActive(false);
                    m_ClaimButton.gameObject.SetActive(true);
                }
                break;
        }
    }

    /// <summary>
    /// Sets which bottom element is visible and always hides the days-claimed text, which only the
    /// final day uses.
    /// </summary>
    private void ActivateBottomPart(bool showClaimButton, bool showObjective, bool showText, string text = "")
    {
        m_ClaimButton.gameObject.SetActive(showClaimButton);
        m_Objective.SetActive(showObjective);
        m_BottomText.gameObject.SetActive(showText);
        m_DaysClaimedText.gameObject.SetActive(false);
        if (showObjective)
        {
            string targetText = m_CalendarDay.objective.target.ToString();
            if (m_CalendarDay.objective.type == CalendarObjectiveType.WIN_CHIPS)
            {
                targetText = "$" + UITools.ShortFormatNumber(m_CalendarDay.objective.target,false);
            }
            m_ObjectiveText.text = GetObjectiveText(m_CalendarDay.objective);
            m_ProgressText.text = m_CalendarDay.objective.progress + "/" + m_CalendarDay.objective.target;
            m_TextFill.text = m_CalendarDay.objective.progress + "/" + m_CalendarDay.objective.target;
            // Fill width is the image width times progress over target, with a fixed height of 56;
            // for example a 400-wide image with progress 3 of 4 gives a mask 300 wide.
            m_FillMask.sizeDelta = new Vector2(m_FillImage.sizeDelta.x * ((float) m_CalendarDay.objective.progress / m_CalendarDay.objective.target), 56);
        }
        if (showText)
        {
            m_BottomText.text = text;
        }
    }

    /// <summary>
    /// Builds the objective label from localized text: tournament and gold objectives pick a
    /// singular key for a target of 1 and a plural key with the amount otherwise, and every other
    /// type uses its enum name as the key with the target as argument.
    /// </summary>
    private string GetObjectiveText(CalendarObjective objective)
    {
        string targetText = m_CalendarDay.objective.target.ToString();
        switch (objective.type)
        {
            case CalendarObjectiveType.WIN_TOURNAMENT:
            {
                if (m_CalendarDay.objective.target > 1)
                    return LanguageManager.GetText("WIN_TOURNAMENTS", new[] { targetText });
                return LanguageManager.GetText("WIN_TOURNAMENT");
            }
            case CalendarObjectiveType.WIN_GOLD:
            {
                if (m_CalendarDay.objective.target > 1)
                    return LanguageManager.GetText("WIN_GOLDEN_TROPHIES").Replace("{amount}", targetText);
                return LanguageManager.GetText("WIN_GOLDEN_TROPHY");
            }
            default:
                return LanguageManager.GetText(m_CalendarDay.objective.type.ToString(), new[] { targetText });
        }
    }

    /// <summary>
    /// The regular border is shown only when neither the special border nor the current-day
    /// highlight is on. With no pattern sprite the special border is switched back off.
    /// </summary>
    private void ActivateBorder(bool showSpecialBorder, bool showBorderHighlight, Sprite specialBorderPattern = null)
    {
        m_SpecialBorder.SetActive(showSpecialBorder);
        m_Border.gameObject.SetActive(!showSpecialBorder);
        
        if (showSpecialBorder)
        {
            if (specialBorderPattern != null)
                m_SpecialBorderPattern.sprite = specialBorderPattern;
            else
                m_SpecialBorder.SetActive(!showSpecialBorder);
        }
        
        m_CurrentDayBorder.gameObject.SetActive(showBorderHighlight);
        
        if (showBorderHighlight)
        {
            // Glow and highlight both take the active-day colour.
            m_BorderGlow.color = Singleton<CalendarManager>.Instance.activeDayColor;
            m_BorderHighlight.color = Singleton<CalendarManager>.Instance.activeDayColor;
            m_Border.gameObject.SetActive(!showBorderHighlight);
        }
    }

    private void ColorWeekendDay()
    {
        m_Background.color = Singleton<CalendarManager>.Instance.weekendDayBgColor;
        m_TextFill.color = Singleton<CalendarManager>.Instance.weekendDayFillColor;
    }

    private void ColorMissedDay()
    {
        m_Background.color = Singleton<CalendarManager>.Instance.missedDayBgColor;
    }

    private void ColorStandardDay()
    {
        m_Background.color = Singleton<CalendarManager>.Instance.standardDayBgColor;
    }

    private void ColorFestiveDay()
    {
        m_Background.color = Singleton<CalendarManager>.Instance.festiveDayBgColor;
        m_TextFill.color = Singleton<CalendarManager>.Instance.festiveDayFillColor;
    }

    /// <summary>
    /// Current-day colours keep the special or weekend background when those apply; then the
    /// header, progress fill, objective text, progress text and fill border all take the active-day
    /// colour.
    /// </summary>
    private void ColorCurrentDay()
    {
        if (m_CalendarDay.special)
        {
            ColorFestiveDay();
            int index = m_CalendarSettings.specialIndex.IndexOf(m_CalendarDay.index);
            if (CalendarManager.Instance.specialImageSprites[index] != null)
            {
                m_SpecialImage.gameObject.SetActive(true);
                m_SpecialImage.sprite = CalendarManager.Instance.specialImageSprites[index];
            }
        }
        else if (m_CalendarDay.weekend)
        {
            ColorWeekendDay();
        }
        else
        {
            m_Background.color = Singleton<CalendarManager>.Instance.activeDayBgColor;
            m_TextFill.color = Singleton<CalendarManager>.Instance.standardDayFillColor;
        }

        m_DayText.color = Singleton<CalendarManager>.Instance.activeDayColor;
        m_FillImage.GetComponent<Image>().color = Singleton<CalendarManager>.Instance.activeDayColor;
        m_ObjectiveText.color = Singleton<CalendarManager>.Instance.activeDayColor;
        m_ProgressText.color = Singleton<CalendarManager>.Instance.activeDayColor;
        m_FillBorder.color = Singleton<CalendarManager>.Instance.activeDayColor;
    }

    /// <summary>
    /// Enlarges the current day to 110% and widens its layout slot; the final day gets a square 704
    /// by 704 slot, other days 484 wide and 704 high.
    /// </summary>
    private void IncreaseSizeCurrentDay()
    {
        transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
        if (m_EndDay)
        {
            GetComponent<LayoutElement>().minWidth = 704;
            GetComponent<LayoutElement>().minHeight = 704;
        }
        else
        {
            GetComponent<LayoutElement>().minWidth = 484;
            GetComponent<LayoutElement>().minHeight = 704;
        }
    }

    /// <summary>
    /// Adds a listener that restyles this cell after the claim, disables the button to block repeat
    /// clicks, then raises the claim event with this day.
    /// </summary>
    public void OnClickClaim()
    {
        CalendarEvents.OnCalendarDayClaimed += OnCalendarDayClaimed;
        m_ClaimButton.interactable = false;
        if (CalendarEvents.OnCalendarDayClaimed != null)
            CalendarEvents.OnCalendarDayClaimed(m_CalendarDay);
        else
        {
            m_ClaimButton.interactable = true;
            CalendarEvents.OnCalendarDayClaimed -= OnCalendarDayClaimed;
        }
    }

    /// <summary>
    /// Runs when a claim is broadcast; regular days are restyled from their new state, the chest
    /// animation updates after half a second, and the handler removes itself so it runs once per
    /// click.
    /// </summary>
    private void OnCalendarDayClaimed(CalendarDay calendarDay)
    {
        if (!m_EndDay)
            AdjustToCalendarState();
        
        UpdateChestVisual(0.5f);

        CalendarEvents.OnCalendarDayClaimed -= OnCalendarDayClaimed;
    }

    /// <summary>
    /// Refreshes the final day's claimed-days counter from the objective's current progress and
    /// target.
    /// </summary>
    private void OnFinalDayProgressUpdated()
    {
        m_DaysClaimedText.text = string.Format("{0}: {1}/{2}", LanguageManager.GetText("DAYS_CLAIMED").ToUpper(), m_CalendarDay.objective.progress, m_CalendarDay.objective.target);
    }

    /// <summary>
    /// Once every claimable day is claimed, an active final day swaps the claim-previous prompt for
    /// its claim button.
    /// </summary>
    private void OnAllClaimableDaysClaimed()
    {
        if (m_EndDay)
        {
            if (m_CalendarDay.state == CalendarDayState.ACTIVE)
            {
                m_ClaimButton.gameObject.SetActive(true);
                m_ClaimPreviousText.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Menus are matched by type name; the final-day particles are hidden while the chest popup is
    /// open and shown again when it closes.
    /// </summary>
    private void OnMenuOpened(string menuName)
    {
        if (menuName == typeof(ChestPopupMenu).Name)
        {
            if (m_EndDay)
            {
                m_FinalDayParticles.gameObject.SetActive(false);
            }
        }
    }

    private void OnMenuClosed(string menuName)
    {
        if (menuName == typeof(ChestPopupMenu).Name)
        {
            if (m_EndDay)
            {
                m_FinalDayParticles.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Only the final-day cell subscribed to these events in SetEndDay, so only it unsubscribes
    /// here.
    /// </summary>
    private void OnDisable()
    {
        if (m_EndDay)
        {
            m_FinalDayParticles.gameObject.SetActive(false);
            
            CalendarEvents.OnFinalDayProgressUpdated -= OnFinalDayProgressUpdated;
            CalendarEvents.OnAllClaimableDaysClaimed -= OnAllClaimableDaysClaimed;
            BaseMenu.OnMenuOpened -= OnMenuOpened;
            BaseMenu.OnMenuClosed -= OnMenuClosed;
        }
    }
}

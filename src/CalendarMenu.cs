/*
 * Shows a daily-reward calendar menu. On Show it copies the current day index, settings and day
 * list from CalendarManager, counts the claimed days and syncs the remind-me toggle with the local
 * notification state. It then builds one item per day plus a final end-day item. If the remote
 * images are not loaded yet, LoadingImages polls every 0.1 s and builds once they arrive, or hides
 * the menu with a timeout message. After building, PrepareForAnimation hides the parts and Animate
 * scrolls to the current day and pops them in one by one. OnDisable kills the tweens, destroys the
 * items and resets the counters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using IxdeTo.PokerWorld.Items;
using UnityEngine;
using UnityEngine.UI;

public class CalendarMenu : BaseMenu
{
    [Header("> TOP BAR <")]
    [SerializeField] Image m_TopImage;
    [SerializeField] Text m_TitleText;
    [SerializeField] Toggle remindMeToggle;
    [SerializeField] RectTransform m_RemindMeRect;
    [SerializeField] RectTransform m_CloseButtonRect;
     
    [Header("> MIDDLE BAR <")]
    [SerializeField] CalendarDayItem m_CalendarDayItemToCopy;
    [SerializeField] Transform m_ContentHolder;
    [SerializeField] ScrollRectEx m_ScrollRectEx;
    [SerializeField] CalendarDayItem m_EndDayItem;
    [SerializeField] CanvasGroup m_ScrollBar;

    [Header("> BOTTOM BAR <")]
    [SerializeField] Text m_BottomText;
    [SerializeField] Image m_BottomLeftImage;
    [SerializeField] GameObject m_ChestVisual;

    /// <summary>
    /// Child index of the current day in the content holder, used as the scroll target and as the
    /// centre of the animated window.
    /// </summary>
    int m_CurrentDay;

    CalendarSettings m_CalendarSettings;
    int m_ClaimedDays;
    /// <summary>
    /// Never reset in ClearMenu, so once set, later Show calls on this instance skip scheduling the
    /// reminder again.
    /// </summary>
    bool m_PlayNextDayNotificationIsAlreadyScheduled;
    /// <summary>
    /// Half-width of the window of children that are animated, so up to eleven children (current
    /// day minus 5 to plus 5) get tweens. With current day 7 that is children 2 to 12.
    /// </summary>
    int m_AnimatingDays;

    [Header("> OTHER <")]
    [SerializeField] Image m_Loader;
    int m_LoadTimes;
    /// <summary>
    /// Seconds before loading gives up. Combined with the 0.1 s wait per attempt, the limit is 60
    /// attempts.
    /// </summary>
    readonly int m_MaxLoadTime = 6;

    [Space(20)]
    List<CalendarDay> m_CalendarDays = new List<CalendarDay>();
    /// <summary>
    /// Holds only the per-day items. The end-day item is a child of the content holder but is not
    /// added here.
    /// </summary>
    List<CalendarDayItem> m_CalendarDayItems = new List<CalendarDayItem>();

    public void OnEnable()
    {
        // Paired with the removal in OnDisable, so only an enabled menu recounts claims.
        CalendarEvents.OnCalendarDayClaimed += OnCalendarDayClaimed;
    }

    /// <summary>
    /// The claimed day passed in is not used; the count is rebuilt from every day's claimed flag,
    /// then the bottom text is redrawn with it.
    /// </summary>
    void OnCalendarDayClaimed(CalendarDay calendarDay)
    {
        m_ClaimedDays = 0;
        for (int i = 0; i < m_CalendarDays.Count; i++)
        {
            if (m_CalendarDays[i].claimed)
            {
                m_ClaimedDays++;
            }
        }
        UpdateBottomText();
    }

    public override void Show(params object[] args)
    {
        base.Show(args);

        m_CurrentDay = CalendarManager.Instance.CurrentDayIndex;
        m_CalendarSettings = CalendarManager.Instance.Settings;
        m_CalendarDays = new List<CalendarDay>(CalendarManager.Instance.GetDays());

        m_ClaimedDays = 0;
        // Set here rather than at declaration, so PrepareForAnimation, Animate and KillTweens all
        // see the same window.
        m_AnimatingDays = 5;
        for (int i = 0; i < m_CalendarDays.Count; i++)
        {
            if (m_CalendarDays[i].claimed)
            {
                m_ClaimedDays++;
            }
        }

        if (CalendarManager.Instance.topImageSprite != null)
        {
            m_TopImage.gameObject.SetActive(true);
            m_TopImage.sprite = CalendarManager.Instance.topImageSprite;
        }

        Debug.Log("############ Remind me = " + LocalNotificationManager.Instance.IsNotificationActive(LocalNotificationType.CALENDAR_PLAY_NEXT_DAY));
        // Setting isOn to the notification state makes the two equal, which is exactly the case
        // where OnClickToggleRemindMe returns early.
        remindMeToggle.isOn = LocalNotificationManager.Instance.IsNotificationActive(LocalNotificationType.CALENDAR_PLAY_NEXT_DAY);

        // An active reminder is dropped once the last reward day has passed; before that it is
        // rescheduled, at most once per instance.
        if (remindMeToggle.isOn == true && m_PlayNextDayNotificationIsAlreadyScheduled == false)
        {
            if (DateTime.Now >= CalendarManager.Instance.GetEndRewardDay())
            {
                CalendarManager.Instance.UnScheduleRemindMeNotification();
            }
            else
            {
                m_PlayNextDayNotificationIsAlreadyScheduled = true;
                CalendarManager.Instance.ScheduleRemindMeNotification();
            }
        }

        CreateCalendarDays();
    }

    void CreateCalendarDays()
    {
        // Half the safe-area x offset moves the close button left and the remind-me toggle right,
        // away from screen cutouts.
        float addX = SafeAreaManager.Instance.SafeArea.x / 2;
        m_CloseButtonRect.anchoredPosition = new Vector3(-15 - addX, -15);
        m_RemindMeRect.anchoredPosition = new Vector3(25 + addX, -55);

        if (CalendarManager.Instance.HasLoadedRemoteImages())
        {
            // Cleanup if this is ran not first time.
            for (int i = 0; i < m_ContentHolder.childCount; i++)
            {
                // Destroy takes effect at the end of the frame, so childCount does not shrink
                // while this loop runs.
                Destroy(m_ContentHolder.GetChild(i).gameObject);
            }

            m_TitleText.text = m_CalendarSettings.title.ToUpper();
            m_TitleText.color = CalendarManager.Instance.titleColor;

            UpdateBottomText();

            m_BottomLeftImage.sprite = CalendarManager.Instance.chipsImageSprite;

            // Items are added in day order, so child i is day i. The animation window and
            // ScrollToPos depend on this, and the end-day item lands last at index
            // m_CalendarDays.Count.
            for (int i = 0; i < m_CalendarDays.Count; i++)
            {
                CalendarDayItem dayItem = Instantiate(m_CalendarDayItemToCopy, Vector3.zero, Quaternion.identity);
                dayItem.transform.SetParent(m_ContentHolder, false);
                dayItem.Init(m_CalendarDays[i], m_CalendarSettings);

                m_CalendarDayItems.Add(dayItem);
            }

            // Create the last dayitem meaning "Claim" next day on the last reward day that user still has the opportunity to claim.
            CalendarDayItem endDayItem = Instantiate(m_EndDayItem, Vector3.zero, Quaternion.identity);
            endDayItem.transform.SetParent(m_ContentHolder, false);
            endDayItem.Init(Singleton<CalendarManager>.Instance.EndDay, m_CalendarSettings);

            // Passing false also shrinks the title, which Animate scales back in.
            PrepareForAnimation(false);
            StartCoroutine(Animate());
        }
        else
        {
            // No day items exist yet, so only the top image, toggle, scrollbar, bottom image and
            // chest are hidden. The title keeps its scale.
            PrepareForAnimation(true);
            m_Loader.gameObject.SetActive(true);
            // Resetting the counter gives each load attempt the full time limit.
            m_LoadTimes = 0;
            StartCoroutine(LoadingImages());
        }
    }

    void UpdateBottomText()
    {
        float headingSize = 50;
        float decorationSize = 40;

        string text = string.Empty;

        RectTransform rectTransform = (RectTransform)m_BottomText.gameObject.transform;

        // A 4:3 screen gets a 120-high text box; every other ratio gets 200.
        if (GameManager.Instance.IsAspectRatio(4 /* V */, 3 /* H */))
        {
            rectTransform.sizeDelta = new Vector2(0, 120);
        }
        else
        {
            // 16:9, 18:9, 2:1 
            rectTransform.sizeDelta = new Vector2(0, 200);
        }

        // Builds two uppercase heading lines at size 50, then a red counter line at size 40, for
        // example "DAYS CLAIMED: 3/14".
        text += "<size=" + headingSize + ">";
        text += LanguageManager.GetText("CLAIM_DAYS_GIFT").ToUpper();
        text += "\n";

        // The all-days reward item's name is localized, uppercased and inserted as the argument of
        // the CLAIM_ALL_DAYS_GIFT text.
        text += LanguageManager.GetText("CLAIM_ALL_DAYS_GIFT", new string[]
        {
            LanguageManager.GetText(ItemLibrary.GetName(Singleton<CalendarManager>.Instance.AllDaysClaimedReward)).ToUpper()
        }).ToUpper();
        text += "</size>\n";

        text += "<size=" + decorationSize + "><color=#D20C21FF>";
        // The denominator counts only the day entries, not the end-day item.
        text += LanguageManager.GetText("DAYS_CLAIMED").ToUpper() + ": " + m_ClaimedDays + "/" + m_CalendarDays.Count;
        text += "</color></size>";

        m_BottomText.text = text;
    }

    IEnumerator LoadingImages()
    {
        // The counter is raised before the check, so the 60th call fails straight away without
        // waiting.
        m_LoadTimes++;
        if (m_LoadTimes >= m_MaxLoadTime * 10 /* 1 second = 10 * WaitForSeconds(0.1f) : Loader fails after 6 seconds*/)
        {
            Debug.LogWarning("Could not load menu assets... Closing menu.");
            Hide();
            MenuManager.Instance.Show<MessageMenu>(LanguageManager.GetText("TIMED_OUT").ToUpper(), LanguageManager.GetText("LOAD_CALENDAR_FAILED"));
            yield break;
        }

        yield return new WaitForSeconds(0.1f);

        if (Singleton<CalendarManager>.Instance.HasLoadedRemoteImages() == true)
        {
            m_Loader.gameObject.SetActive(false);
            // Images are now loaded, so CreateCalendarDays takes the building branch.
            CreateCalendarDays();
            StopCoroutine(LoadingImages());
        }
        else
        {
            // Each retry starts a fresh coroutine that repeats the count, wait and check.
            StartCoroutine(LoadingImages());
        }
    }

    public override void Hide()
    {
        base.Hide();
    }

    public void CloseClicked()
    {
        Hide();
    }

    public void OnClickToggleRemindMe(bool on)
    {
        Debug.Log("############## OnClickToggleRemindMe Play next day " + on);

        // Set from script, listen not needed
        if (remindMeToggle.isOn == LocalNotificationManager.Instance.IsNotificationActive(LocalNotificationType.CALENDAR_PLAY_NEXT_DAY))
        {
            return;
        }

        if (on == true)
        {
            // Marks the reminder as scheduled so Show does not schedule it a second time.
            m_PlayNextDayNotificationIsAlreadyScheduled = true;
            CalendarManager.Instance.ScheduleRemindMeNotification();
        }
        else
        {
            CalendarManager.Instance.UnScheduleRemindMeNotification();
        }
    }

    void PrepareForAnimation(bool onlyShowTitle)
    {
        // The top image starts 600 units above its resting point and fully transparent; Animate
        // slides it to (0, 0) and fades it in.
        m_TopImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 600);
        m_TopImage.GetComponent<CanvasGroup>().alpha = 0;

        if (onlyShowTitle == false)
        {
            m_TitleText.transform.localScale = Vector3.zero;
        }
        
        remindMeToggle.transform.localScale = Vector3.zero;

        for (int i = 0; i < m_ContentHolder.childCount; i++)
        {
            // Animate a few days, preserve the view behind sides.
            if (i >= (m_CurrentDay - m_AnimatingDays) && i <= (m_CurrentDay + m_AnimatingDays))
            {
                // Only children inside the window start at scale 0. Children outside it keep full
                // size so the edges of the view stay filled. With current day 2, children from
                // index -3 to 7 qualify, so 0 to 7 are hidden.
                m_ContentHolder.GetChild(i).gameObject.transform.localScale = Vector3.zero;
            }
        }

        m_ScrollBar.alpha = 0;

        // Parks the bottom-left image off screen until Animate slides it in.
        m_BottomLeftImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(-600, -615);

        m_ChestVisual.transform.localScale = Vector3.zero;
    }

    IEnumerator Animate()
    {
        Rect safeAreaRect = SafeAreaManager.Instance.SafeArea;
        float addY = safeAreaRect.y / 2;
        float addX = SafeAreaManager.Instance.SafeArea.x / 2;
        float halfAddY = addY / 2;
        float halfAddX = addX / 2;
        float twoThirdY = addY / 1.5f;
        float twoThirdX = addX / 1.5f;

        // Make the first and last dayitem be fairly larger so they are not stuck to edges
        m_ContentHolder.GetComponent<HorizontalLayoutGroup>().padding.left = (int)(35 + twoThirdX);
        m_ContentHolder.GetComponent<HorizontalLayoutGroup>().padding.right = (int)(35 + twoThirdX);

        ScrollToPos(m_CurrentDay);
        // Wait for layout and padding modifs to update
        yield return new WaitForEndOfFrame();

        // After the last reward day the toggle stays at scale 0 and so remains hidden.
        if (DateTime.Now < CalendarManager.Instance.GetEndRewardDay())
        {
            remindMeToggle.transform.DOScale(1f, 0.33f).SetEase(Ease.OutBack);
        }

        yield return new WaitForSeconds(0.1f);

        m_TopImage.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), 0.5f).SetEase(Ease.OutExpo);
        m_TopImage.GetComponent<CanvasGroup>().DOFade(1f, 2f);
        yield return new WaitForSeconds(0.1f);


        m_TitleText.transform.DOScale(1f, 0.33f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.1f);

        // Uses the same index window as PrepareForAnimation, so every item hidden there pops back
        // in, 0.1 s apart.
        for (int i = 0; i < m_ContentHolder.childCount; i++)
        {
            // Animate a few days, preserve the view behind sides.
            if (i >= (m_CurrentDay - m_AnimatingDays) && i <= (m_CurrentDay + m_AnimatingDays))
            {
                CalendarDayItem dayItem = m_ContentHolder.GetChild(i).GetComponent<CalendarDayItem>();
                // Pop the current day item a bit larger.
                if ((dayItem.calendarDay != null && dayItem.calendarDay == CalendarManager.Instance.GetDay(CalendarManager.Instance.CurrentDayIndex)) ||
                    (dayItem.EndDay == true && DateTime.Now >= CalendarManager.Instance.GetEndRewardDay()))
                {
                    m_ContentHolder.GetChild(i).gameObject.transform.DOScale(1.1f, 0.33f).SetEase(Ease.OutBack);
                }
                else
                {
                    m_ContentHolder.GetChild(i).gameObject.transform.DOScale(1f, 0.33f).SetEase(Ease.OutBack);
                }
                yield return new WaitForSeconds(0.1f);
            }
        }

        m_ScrollBar.DOFade(1, 0.33f);
        m_ScrollBar.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 208);
        yield return new WaitForSeconds(0.1f);

        // The slide target shifts right by addX to stay inside the safe area.
        m_BottomLeftImage.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-140 + addX, -15), 0.33f).SetEase(Ease.OutExpo);
        yield return new WaitForSeconds(0.05f);

        // The chest pops to half size and is placed addX further left of its base offset.
        m_ChestVisual.transform.DOScale(0.5f, 0.33f).SetEase(Ease.OutBack);
        m_ChestVisual.GetComponent<RectTransform>().anchoredPosition = new Vector3(-160 - addX, 120);
    }

    void ScrollToPos(int index)
    {
        // Raises an exception for an empty content holder, because there would be no child to snap
        // to.
        if (m_ScrollRectEx.content.childCount <= 0)
        {
            throw new Exception($"Calendar Menu is trying to scroll its ScrollRect to its " +
                $"content's child at index {index}. The content holder has no childs.");
        }
        // Clamps out-of-range days. With 15 children, index 20 becomes 14, the end-day item.
        index = Mathf.Clamp(index, 0, m_ScrollRectEx.content.childCount - 1);
        SnapTo((RectTransform)m_ScrollRectEx.content.GetChild(index).transform, true, false);
        // Clearing velocity stops leftover inertia from moving the content after the snap.
        m_ScrollRectEx.velocity = Vector2.zero;
    }

    void SnapTo(RectTransform target, bool snapHorizontal = true, bool snapVertical = true)
    {
        // Forces a layout pass so the child positions read below reflect the new padding and
        // items.
        Canvas.ForceUpdateCanvases();

        // Offset between the content's and the target's positions, both measured in the scroll
        // view's local space, used as the content's new anchored position.
        Vector2 targetPosition = (Vector2)m_ScrollRectEx.transform.InverseTransformPoint(m_ScrollRectEx.content.position) - (Vector2)m_ScrollRectEx.transform.InverseTransformPoint(target.position);

        // Only the requested axes change; ScrollToPos snaps horizontally, so y keeps its current
        // value.
        float x = snapHorizontal == false ? m_ScrollRectEx.content.anchoredPosition.x : targetPosition.x;
        float y = snapVertical == false ? m_ScrollRectEx.content.anchoredPosition.y : targetPosition.y;

        Rect viewRect = ((RectTransform)m_ScrollRectEx.transform).rect;

        // Don't over-snap past the content's edges.
        if (snapHorizontal == true)
        {
            float viewWidth = viewRect.width;
            // Limits x to within half the difference between content and view widths. For example,
            // content 2000 wide and view 1000 wide allows x from -500 to 500.
            float maxSnapHorizontal = (m_ScrollRectEx.content.rect.width / 2f) - (viewWidth / 2f);
            if (x > maxSnapHorizontal)
            {
                x = maxSnapHorizontal;
            }
            else if (x < -maxSnapHorizontal)
            {
                x = -maxSnapHorizontal;
            }
        }

        if (snapVertical == true)
        {
            float viewHeight = viewRect.height;
            float maxSnapVertical = (m_ScrollRectEx.content.rect.height / 2f) - (viewHeight / 2f);
            if (y > maxSnapVertical)
            {
                y = maxSnapVertical;
            }
            else if (y < -maxSnapVertical)
            {
                y = -maxSnapVertical;
            }
        }

        m_ScrollRectEx.content.anchoredPosition = new Vector2(x, y);
    }

    void OnDisable()
    {
        // Clears before unsubscribing; the claim handler stays attached until the menu is fully
        // cleared.
        ClearMenu();

        CalendarEvents.OnCalendarDayClaimed -= OnCalendarDayClaimed;
    }

    void ClearMenu()
    {
        // Tweens are killed first, while m_CurrentDay still marks the animated window that
        // KillTweens checks.
        KillTweens();

        // Destroy menu items to not mess up animations with same dayitems
        for (int i = 0; i < m_ContentHolder.childCount; i++)
        {
            Destroy(m_ContentHolder.GetChild(i).gameObject);
        }

        StopCoroutine(Animate());
        StopCoroutine(LoadingImages());

        // Resetting the day list and counters keeps the next Show from mixing in old days.
        m_CalendarDays.Clear();
        m_CalendarDayItems.Clear();
        m_CurrentDay = 0;
        m_ClaimedDays = 0;
    }

    void KillTweens()
    {
        remindMeToggle.transform.DOKill();
        m_TitleText.transform.DOKill();
        m_TopImage.GetComponent<CanvasGroup>().DOKill();
        m_TopImage.GetComponent<RectTransform>().DOKill();

        // Only children in the animation window received tweens, so only they are killed here.
        for (int i = 0; i < m_ContentHolder.childCount; i++)
        {
            // Animate a few days, preserve the view behind sides.
            if (i >= (m_CurrentDay - m_AnimatingDays) && i <= (m_CurrentDay + m_AnimatingDays))
            {
                m_ContentHolder.GetChild(i).gameObject.transform.DOKill();
            }
        }

        m_ScrollBar.DOKill();

        m_BottomLeftImage.GetComponent<RectTransform>().DOKill();

        m_ChestVisual.transform.DOKill();
    }
}

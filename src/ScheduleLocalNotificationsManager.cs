using UnityEngine;

/// <summary>
/// When the game goes to the background, schedules again the reminders whose timers are running
/// and that the player keeps switched on: the next free spin and the next objectives. Their times
/// are taken fresh then, so a reminder never fires for a timer that moved while playing.
/// </summary>
public class ScheduleLocalNotificationsManager : Singleton<ScheduleLocalNotificationsManager>
{
    private void Awake()
    {
        GameEvents.OnGameDeactivated += OnGameDeactivated;
    }

    public override void OnDestroy()
    {
        GameEvents.OnGameDeactivated -= OnGameDeactivated;
        base.OnDestroy();
    }

    private void OnGameDeactivated()
    {
        LocalNotificationManager notifications = Singleton<LocalNotificationManager>.Instance;

        if (notifications.IsNotificationActive(LocalNotificationType.BONUS_SPIN)
            && Singleton<SpinnerManager>.Instance.spinButtonState == SpinState.Cooldown)
        {
            Singleton<SpinnerManager>.Instance.ScheduleNotification();
        }

        int objectivesRefill = ObjectivesManager.Instance.GetRefillDuration();
        if (notifications.IsNotificationActive(LocalNotificationType.OBJECTIVES_AVAILABLE) && objectivesRefill > 0)
        {
            notifications.ScheduleLocalNotification(LocalNotificationType.OBJECTIVES_AVAILABLE,
                LanguageManager.GetText("POKER_WORLD"),
                LanguageManager.GetText("OBJECTIVES_AVAILABLE_NOTIFICATION"),
                Singleton<TimeManager>.Instance.RealTime + objectivesRefill);
        }
    }
}

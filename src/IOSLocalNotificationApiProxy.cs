using System;
using System.Collections.Generic;
using UnityEngine.iOS;

/// <summary>
/// Local notifications on iOS builds, the sibling of AndroidLocalNotificationAPIProxy, through the
/// engine's iOS notification services. Each notification carries its data's id in userInfo, so
/// that a clear can find it among the scheduled ones.
/// </summary>
public class IOSLocalNotificationApiProxy : IAPIProxy
{
    private const string ID_KEY = "id";

    private int _instanceId;

    private List<string> _interestedActions = new List<string>() {APIActionList.LN_SCHEDULE_NOTIFICATION, APIActionList.LN_CLEAR_ALL_NOTIFICATIONS, APIActionList.LN_CLEAR_NOTIFICATION};

    public int instanceId
    {
        get { return _instanceId; }
        set { _instanceId = value; }
    }

    public List<string> interestedActions { get { return _interestedActions; } }

    public void Start()
    {
        Singleton<APIManager>.Instance.APIReady(this, true, string.Empty);
    }

    /// <summary>
    /// Same arguments as the Android connector: a LocalNotificationData, or for clear-all a
    /// List&lt;LocalNotificationData&gt;.
    /// </summary>
    public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
    {
        switch (actionName)
        {
            case APIActionList.LN_SCHEDULE_NOTIFICATION:
                ScheduleNotification((LocalNotificationData)args[0]);
                break;
            case APIActionList.LN_CLEAR_ALL_NOTIFICATIONS:
                NotificationServices.CancelAllLocalNotifications();
                Singleton<APIManager>.Instance.CompleteAPIAction(APIActionList.LN_CLEAR_ALL_NOTIFICATIONS, this, string.Empty);
                break;
            case APIActionList.LN_CLEAR_NOTIFICATION:
                ClearNotification((LocalNotificationData)args[0]);
                break;
        }
    }

    private void ScheduleNotification(LocalNotificationData localNotificationData)
    {
        // As on Android, the delay is the notification time minus the current real time.
        var notification = new LocalNotification();
        notification.fireDate = DateTime.Now.AddSeconds(localNotificationData.notifyTime - Singleton<TimeManager>.Instance.RealTime);
        notification.alertTitle = localNotificationData.title;
        notification.alertBody = localNotificationData.message;
        notification.userInfo = new Dictionary<string, int>() {{ID_KEY, localNotificationData.id}};
        NotificationServices.ScheduleLocalNotification(notification);
    }

    private void ClearNotification(LocalNotificationData notification)
    {
        foreach (var scheduled in NotificationServices.scheduledLocalNotifications)
        {
            if (scheduled.userInfo != null && scheduled.userInfo.Contains(ID_KEY) && Convert.ToInt32(scheduled.userInfo[ID_KEY]) == notification.id)
            {
                NotificationServices.CancelLocalNotification(scheduled);
            }
        }
        Singleton<APIManager>.Instance.CompleteAPIAction(APIActionList.LN_CLEAR_NOTIFICATION, this, string.Empty, notification);
    }
}

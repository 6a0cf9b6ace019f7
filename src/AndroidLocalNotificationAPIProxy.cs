/*
 * Schedules and cancels Android local notifications through EtceteraAndroid when APIManager
 * forwards one of the three notification actions in interestedActions. The id returned on
 * scheduling is written back onto the LocalNotificationData object, and the cancel paths read it
 * from there. Clearing therefore depends on passing the same objects that were scheduled.
 */
using System.Collections.Generic;
using Prime31;
using UnityEngine;

public class AndroidLocalNotificationAPIProxy : IAPIProxy
{
    private int _instanceId;

    private List<string> _interestedActions = new List<string>() {APIActionList.LN_SCHEDULE_NOTIFICATION, APIActionList.LN_CLEAR_ALL_NOTIFICATIONS, APIActionList.LN_CLEAR_NOTIFICATION};

    public int instanceId
    {
        get { return _instanceId; }
        set { _instanceId = value; }
    }

    public List<string> interestedActions { get { return _interestedActions;} }


    void IAPIProxy.Start()
    {
    }

    public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
    {
        switch (actionName)
        {
            case APIActionList.LN_SCHEDULE_NOTIFICATION:
                // args[0] is cast without checks, so a missing or wrongly typed argument throws
                // here.
                ScheduleNotification((LocalNotificationData)args[0]);
                break;
            case APIActionList.LN_CLEAR_ALL_NOTIFICATIONS:
                ClearAllNotifications((List<LocalNotificationData>)args[0]);
                break;
            case APIActionList.LN_CLEAR_NOTIFICATION:
                ClearNotification((LocalNotificationData)args[0]);
                break;
        }
    }

    private void ScheduleNotification(LocalNotificationData localNotificationData)
    {
        // The delay is the notification time minus TimeManager's current time, so both must share
        // one unit, and a past time gives a negative value.
        var dif = localNotificationData.notifyTime - Singleton<TimeManager>.Instance.RealTime;
        var config = new AndroidNotificationConfiguration(dif, localNotificationData.title, localNotificationData.message, string.Empty);
        config.smallIcon = "ln_small_icon";
        config.largeIcon = string.Empty;
        config.color = 0xD92153;
        localNotificationData.id = EtceteraAndroid.scheduleNotification(config);
    }

    private void ClearNotification(LocalNotificationData notification)
    {
        EtceteraAndroid.cancelNotification(notification.id);
        Singleton <APIManager>.Instance.CompleteAPIAction(APIActionList.LN_CLEAR_NOTIFICATION, this, string.Empty, notification);
    }

    private void ClearAllNotifications(List<LocalNotificationData> notificationList)
    {
        for (var i = 0; i < notificationList.Count; i++)
        {
            EtceteraAndroid.cancelNotification(notificationList[i].id);
        }
        // Completion is reported once for the whole list, after every cancel has run.
        Singleton <APIManager>.Instance.CompleteAPIAction(APIActionList.LN_CLEAR_ALL_NOTIFICATIONS, this, string.Empty);
    }
}

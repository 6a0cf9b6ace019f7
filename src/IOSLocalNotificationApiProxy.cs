using System.Collections.Generic;

/// <summary>
/// Local notifications on iOS builds, the sibling of AndroidLocalNotificationAPIProxy. No iOS
/// notification service is linked in, so scheduling does nothing and clears are answered at once.
/// </summary>
public class IOSLocalNotificationApiProxy : IAPIProxy
{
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
            case APIActionList.LN_CLEAR_ALL_NOTIFICATIONS:
                Singleton<APIManager>.Instance.CompleteAPIAction(APIActionList.LN_CLEAR_ALL_NOTIFICATIONS, this, string.Empty);
                break;
            case APIActionList.LN_CLEAR_NOTIFICATION:
                Singleton<APIManager>.Instance.CompleteAPIAction(APIActionList.LN_CLEAR_NOTIFICATION, this, string.Empty, args[0]);
                break;
        }
    }
}

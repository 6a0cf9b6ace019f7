/*
 * Keeps one saved record per LocalNotificationType and turns schedule and unschedule requests into
 * APIManager actions. Init loads the records from SaveAndLoadProxy and adds a record for any enum
 * value that has none; every change is written straight back. Start subscribes to APIManager
 * completions and to SocialManager.OnGSAuthenticated. After authentication it asks for a push
 * token, and when that action completes the token is reported for registration. A completed
 * clear-all schedules every record still marked active again.
 */
using System;
using UnityEngine;

public class LocalNotificationManager : Singleton<LocalNotificationManager>
{
    /// <summary>
    /// The whole notification list is stored as one JSON string under this key.
    /// </summary>
    private const string SAVE_KEY = "PushNotificationSaveData";
    /// <summary>
    /// Filled by Load, so every method that reads the list needs Init to have run first.
    /// </summary>
    LocalNotificationSaveData _data;
    bool listenForToken;

    #region Methods
    /// <summary>
    /// Singleton Init
    /// </summary>
    /// 
    public void Init()
    {
        Load();
    }

    void Start()
    {
        APIManager.OnAPIActionComplete += OnAPIActionComplete;
        SocialManager.OnGSAuthenticated += OnGSAuthenticated;
    }


    public void GetNotificationToken()
    {
        Debug.Log("PushNotificationManager; OnGSAuthenticated");

       Singleton<APIManager>.Instance.
            ReportAPIAction("pushMessageInit");
    }

    public void OnGSAuthenticated()
    {
        GetNotificationToken();
    }

    // --------------------------------
    #region Debug Help
    void Update()
    {
      
    }
#endregion
    // --------------------------------

    #region Messages
    // --------------------------------
    void OnAPIActionComplete(string actionName, IAPIProxy apiProxy, string message, object[] args)
    {
        switch (actionName)
        {
            case "lnClearAllNotification":
                // After a clear-all completes, the records still marked active are scheduled
                // again.
                ResendAllActiveNotifications();
                break;
            case "lnClearNotification":
                break;
            case "pushMessageInit":
              
                // The completed init action carries the token as its first argument. It is
                // forwarded with "FCM" as the provider label.
                string pushToken = (string)args[0];
                Singleton<APIManager>.Instance.
                ReportAPIAction("registerPushToken", pushToken, "FCM");
                break;
        }
    }

    void ResendAllActiveNotifications()
    {
        for (int i = 0; i < _data.notificationList.Count; i++)
        {
            if (_data.notificationList[i].active)
                ScheduleLocalNoticication(_data.notificationList[i]);
        }
    }
    #endregion

    // --------------------------------

    #region Help
    public void UnScheduleNotification(LocalNotificationType type)
    {
        Debug.Log("############# UnScheduleNotification " + type);
        // Find returns null for a type with no record. Load adds a record for each enum value, so
        // every type normally has one.
        LocalNotificationData notificationData = GetPushNotificationData(type);
        notificationData.active = false;
        ClearNotification(notificationData);
        Save();
    }

    public void ScheduleLocalNotification(LocalNotificationType type, string title, string message, int notifyTime)
    {
        Debug.Log("############# ScheduleLocalNotification " + type);
        LocalNotificationData notificationData = GetPushNotificationData(type);
        // An active type is cleared before it is rescheduled. UnScheduleNotification also saves,
        // so this path saves twice.
        if (notificationData.active == true)
            UnScheduleNotification(type);
        notificationData.active = true;
        notificationData.title = title;
        notificationData.message = message;
        notificationData.notifyTime = notifyTime;
        // The id is the enum's numeric value, so a type whose value is 3 always gets id 3.
        notificationData.id = (int)type;
        ScheduleLocalNoticication(notificationData);
        Save();
    }

    public bool IsNotificationActive(LocalNotificationType type)
    {
        return GetPushNotificationData(type).active;
    }

    void ClearNotification(LocalNotificationData localNotificationData)
    {
        Singleton<APIManager>.Instance.
        ReportAPIAction("lnClearNotification", localNotificationData);
    }

    void ClearAllLocalNotifications()
    {
        Singleton<APIManager>.Instance.
        ReportAPIAction("lnClearAllNotification", _data.notificationList);
    }

    void ScheduleLocalNoticication(LocalNotificationData localNotificationData)
    {
        Singleton<APIManager>.Instance.
        ReportAPIAction("lnScheduleNotification", localNotificationData);
    }

    LocalNotificationData GetPushNotificationData(LocalNotificationType type)
    {
        return _data.notificationList.Find(p => p.type == type);

    }

    void Load()
    {
        string jsonString = Singleton<SaveAndLoadProxy>.Instance.Load(SAVE_KEY);
        // A string of two characters or fewer, such as "{}", counts as no saved data and starts a
        // fresh record set.
        if (string.IsNullOrEmpty(jsonString) || jsonString.Length <= 2)
        {
            _data = new LocalNotificationSaveData();
            TryToAddNewNotificationTypes();
            Save();
        }
        else
        {
            _data = JsonUtility.FromJson<LocalNotificationSaveData>(jsonString);
            // If parsing yields null, the code starts from empty records, which still receive the
            // defaults added below.
            if (_data == null)
            {
                _data = new LocalNotificationSaveData();
            }
            TryToAddNewNotificationTypes();
            // Saving here keeps any records added for new enum values.
            Save();
        }

    }

    void TryToAddNewNotificationTypes()
    {
        var values = Enum.GetValues(typeof(LocalNotificationType));
        foreach (LocalNotificationType val in values)
        {
            // Records that already exist keep their stored state. New ones start active, with no
            // title, message or time.
            if (_data.notificationList.Find(x => x.type == val) == null)
            {
                LocalNotificationData notificationData = new LocalNotificationData();
                notificationData.type = val;
                notificationData.active = true;
                _data.notificationList.Add(notificationData);
            }
        }
    }

    void Save()
    {
        string jsonString = JsonUtility.ToJson(_data);
        Singleton<SaveAndLoadProxy>.Instance.Save(SAVE_KEY, jsonString);
    }
    #endregion
    #endregion
}

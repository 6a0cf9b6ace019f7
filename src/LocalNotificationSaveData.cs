/*
 * Serializable containers for saving local notifications: a list of entries, each with a default
 * title, a type, an active flag, a message, a time and an id.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LocalNotificationSaveData
{
    public List<LocalNotificationData> notificationList = new List<LocalNotificationData>();
}

[System.Serializable]
public class LocalNotificationData
{
    public string title = "Poker World";
    public LocalNotificationType type;
    public bool active;
    public string message;
    public int notifyTime;
    public int id;
}

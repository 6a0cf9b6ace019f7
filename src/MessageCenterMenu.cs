using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Inbox of messages from the notorious players and the buddy. Messages are kept in the save, so
/// the inbox survives restarts; newMessages counts the ones not yet seen in the menu.
/// </summary>
public class MessageCenterMenu : BaseMenu
{
    [Serializable]
    private class MessageCenterSaveData
    {
        public List<MessageObject> messages = new List<MessageObject>();
        public int newMessages;
    }

    private const string SAVE_KEY = "MessageCenterData";

    private static MessageCenterMenu _instance;

    public MessageObjectUI messagePrefab;
    public Transform contentHolder;

    private MessageCenterSaveData _data;
    private readonly List<MessageObjectUI> _rows = new List<MessageObjectUI>();

    /// <summary>
    /// Messages can arrive before the menu was ever opened, so the menu is made (hidden) on demand.
    /// </summary>
    public static MessageCenterMenu Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = MenuManager.Instance.GetMenu<MessageCenterMenu>();
            }

            return _instance;
        }
    }

    public int newMessages
    {
        get { return Data.newMessages; }
    }

    private MessageCenterSaveData Data
    {
        get
        {
            if (_data == null)
            {
                Load();
            }

            return _data;
        }
    }

    private void Awake()
    {
        // The row template only serves to be copied.
        messagePrefab.gameObject.SetActive(false);
    }

    /// <summary>
    /// Stores a message from the player; with notify it also slides in as a notification for
    /// notificationTime seconds. A spot id as action gives the row a button to that spot.
    /// </summary>
    public void AddMessage(NotoriousPlayer player, string messageKey, bool notify = false, float notificationTime = 3f, string action = "")
    {
        MessageObject message = new MessageObject();
        message.messageKey = messageKey;
        message.message = LanguageManager.GetText(messageKey);
        message.playerIndex = player.notoriousListPosition;
        message.action = action;

        Data.messages.Add(message);
        Data.newMessages++;
        Save();

        if (notify)
        {
            Singleton<NotificationManager>.Instance.AddNotification(new Notification(typeof(MessageNotification), player.avatar, player, message.message, notificationTime, action));
        }
    }

    public override void Show(params object[] args)
    {
        base.Show(args);
        BuildRows();

        // Everything listed now counts as seen; the rows keep their new look until the menu closes.
        for (int i = 0; i < Data.messages.Count; i++)
        {
            Data.messages[i].shown = true;
        }

        Save();
    }

    public override void Hide()
    {
        Data.newMessages = 0;
        Save();

        base.Hide();
    }

    /// <summary>
    /// Newest message on top.
    /// </summary>
    private void BuildRows()
    {
        for (int i = 0; i < _rows.Count; i++)
        {
            Destroy(_rows[i].gameObject);
        }
        _rows.Clear();

        for (int i = Data.messages.Count - 1; i >= 0; i--)
        {
            MessageObject message = Data.messages[i];
            MessageObjectUI row = Instantiate(messagePrefab, contentHolder, false);
            FillBlankReferences(row);

            row.messageData = message;
            row.SetMessageText(message.messageKey, message.playerIndex);
            row.LinkCallToAction(message.action);
            if (message.shown)
            {
                row.Shown();
            }

            row.gameObject.SetActive(true);
            _rows.Add(row);
        }
    }

    private void Load()
    {
        string json = Singleton<SaveAndLoadProxy>.Instance.Load(SAVE_KEY);
        _data = string.IsNullOrEmpty(json) ? null : JsonUtility.FromJson<MessageCenterSaveData>(json);

        if (_data == null)
        {
            _data = new MessageCenterSaveData();
        }
    }

    private void Save()
    {
        Singleton<SaveAndLoadProxy>.Instance.Save(SAVE_KEY, JsonUtility.ToJson(Data));
    }
}

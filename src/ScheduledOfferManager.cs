/*
 * Turns the remote schedule into one-time offers whose shared state is the schedule list and the
 * saved set of activated offer ids. CheckSchedule runs whenever the remote settings or the game
 * clock update, and it fires only for entries whose window contains the current time and whose id
 * is not yet recorded. Load has to run before the first check, because the check reads the saved
 * ids.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Starts offers at set times (e.g. spin token deals). The schedule comes from the remote setting
/// "SCHEDULED_OFFERS" ({"offers":[{"offer":{OfferData},"startTime","endTime"}]}, Unix seconds); each
/// offer is handed to OfferManager once, running until its end time, and remembered in the save.
/// </summary>
public class ScheduledOfferManager : Singleton<ScheduledOfferManager>
{
    [Serializable]
    public class ScheduledOffer
    {
        public OfferData offer;
        /// <summary>
        /// The window includes startTime and excludes endTime, so an entry is live while startTime
        /// &lt;= now &lt; endTime.
        /// </summary>
        public int startTime;
        public int endTime;
    }

    [Serializable]
    public class ScheduledOfferList
    {
        public List<ScheduledOffer> offers = new List<ScheduledOffer>();
    }

    [Serializable]
    public class ScheduledOfferSaveData
    {
        public List<string> activatedOfferIds = new List<string>();
    }

    private const string REMOTE_SETTINGS_KEY = "SCHEDULED_OFFERS";
    private const string SAVE_KEY = "ScheduledOfferSaveData";

    public static Action<OfferData> OnScheduledOfferActivated;

    private List<ScheduledOffer> _remoteSchedule = new List<ScheduledOffer>();
    private ScheduledOfferSaveData _data;

    /// <summary>
    /// GameManager only creates this manager, so it starts itself.
    /// </summary>
    private void Awake()
    {
        // Load comes first because GetRemoteData ends in CheckSchedule, which dereferences _data.
        Load();
        GetRemoteData();
        RemoteSettings.Updated += GetRemoteData;
        TimeManager.OnTimeValueUpdated += CheckSchedule;
    }

    public override void OnDestroy()
    {
        RemoteSettings.Updated -= GetRemoteData;
        TimeManager.OnTimeValueUpdated -= CheckSchedule;
        base.OnDestroy();
    }

    private void GetRemoteData()
    {
        // The schedule is reset first, so an empty or unparseable setting leaves no entries from
        // an earlier schedule.
        _remoteSchedule = new List<ScheduledOffer>();

        string json = RemoteSettings.GetString(REMOTE_SETTINGS_KEY);
        if (!string.IsNullOrEmpty(json))
        {
            ScheduledOfferList list = JsonUtility.FromJson<ScheduledOfferList>(json);
            if (list != null && list.offers != null)
            {
                _remoteSchedule = list.offers;
            }
        }

        CheckSchedule();
    }

    private void CheckSchedule()
    {
        int now = TimeManager.Instance.RealTime;

        for (int i = 0; i < _remoteSchedule.Count; i++)
        {
            ScheduledOffer scheduledOffer = _remoteSchedule[i];
            OfferData offerData = scheduledOffer.offer;

            // For example, with start 100, end 200 and now 150, the entry passes, and its duration
            // later becomes 200 - 150 = 50. With now at 200, the entry is skipped.
            if (offerData == null || scheduledOffer.startTime > now || now >= scheduledOffer.endTime)
            {
                continue;
            }

            // Entries are deduplicated by offer id across sessions, so a second entry sharing an
            // id never activates.
            if (_data.activatedOfferIds.Contains(offerData.id))
            {
                continue;
            }

            _data.activatedOfferIds.Add(offerData.id);
            Save();

            // The offer runs until the schedule's end, however late it was picked up.
            offerData.duration = scheduledOffer.endTime - now;
            if (!string.IsNullOrEmpty(offerData.titleKey))
            {
                // The title and subtitle are translated at activation, in the language current at
                // that moment.
                offerData.title = LanguageManager.GetText(offerData.titleKey);
            }
            if (!string.IsNullOrEmpty(offerData.subTitleKey))
            {
                offerData.subTitle = LanguageManager.GetText(offerData.subTitleKey);
            }

            if (OnScheduledOfferActivated != null)
            {
                OnScheduledOfferActivated(offerData);
            }
        }
    }

    private void Save()
    {
        Singleton<SaveAndLoadProxy>.Instance.Save(SAVE_KEY, JsonUtility.ToJson(_data));
    }

    private void Load()
    {
        string json = Singleton<SaveAndLoadProxy>.Instance.Load(SAVE_KEY);
        // An empty save gives an empty id list, so every in-window entry can fire once.
        _data = string.IsNullOrEmpty(json) ? new ScheduledOfferSaveData() : JsonUtility.FromJson<ScheduledOfferSaveData>(json);
    }
}

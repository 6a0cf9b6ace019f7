using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs shop discounts at set times. The schedule comes from the remote setting
/// "SCHEDULED_DISCOUNTS" ({"discounts":[{"id","imageUrl","percentage","startTime","endTime"}]}, Unix
/// seconds); while one runs, the shop's packs give its percentage more.
/// </summary>
public class ScheduledDiscountManager : Singleton<ScheduledDiscountManager>
{
    [Serializable]
    public class ScheduledDiscount
    {
        public string id;
        public string imageUrl;
        public int percentage;
        public int startTime;
        public int endTime;
    }

    [Serializable]
    public class ScheduledDiscountList
    {
        public List<ScheduledDiscount> discounts = new List<ScheduledDiscount>();
    }

    private const string REMOTE_SETTINGS_KEY = "SCHEDULED_DISCOUNTS";

    /// <summary>
    /// Raised when a discount starts running.
    /// </summary>
    public static Action<DiscountItem> OnScheduledDiscountActivated;

    private List<ScheduledDiscount> _remoteSchedule = new List<ScheduledDiscount>();
    private ScheduledDiscount _announcedDiscount;

    public void Init()
    {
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

    /// <summary>
    /// Seconds left of the running discount; below zero when none runs.
    /// </summary>
    public int GetDiscountActiveTimer
    {
        get
        {
            ScheduledDiscount discount = GetRunningDiscount();
            if (discount == null)
            {
                return -1;
            }

            return discount.endTime - TimeManager.Instance.RealTime;
        }
    }

    /// <summary>
    /// Percentage of the running discount; 0 when none runs.
    /// </summary>
    public int GetDiscountPercentage
    {
        get
        {
            ScheduledDiscount discount = GetRunningDiscount();
            return discount == null ? 0 : discount.percentage;
        }
    }

    private void GetRemoteData()
    {
        _remoteSchedule = new List<ScheduledDiscount>();

        string json = RemoteSettings.GetString(REMOTE_SETTINGS_KEY);
        if (!string.IsNullOrEmpty(json))
        {
            ScheduledDiscountList list = JsonUtility.FromJson<ScheduledDiscountList>(json);
            if (list != null && list.discounts != null)
            {
                _remoteSchedule = list.discounts;
            }
        }

        CheckSchedule();
    }

    /// <summary>
    /// The first entry whose time covers now; entries are not expected to overlap.
    /// </summary>
    private ScheduledDiscount GetRunningDiscount()
    {
        int now = TimeManager.Instance.RealTime;

        return _remoteSchedule.Find(d => d.startTime <= now && now < d.endTime);
    }

    /// <summary>
    /// Announces each discount once, when it is first seen running.
    /// </summary>
    private void CheckSchedule()
    {
        ScheduledDiscount discount = GetRunningDiscount();
        if (discount == null || discount == _announcedDiscount)
        {
            return;
        }

        _announcedDiscount = discount;

        if (OnScheduledDiscountActivated != null)
        {
            DiscountItem discountItem = new DiscountItem();
            discountItem.id = discount.id;
            discountItem.imageUrl = discount.imageUrl;
            discountItem.percentage = discount.percentage;
            OnScheduledDiscountActivated(discountItem);
        }
    }
}

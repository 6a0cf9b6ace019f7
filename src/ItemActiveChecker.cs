/*
 * Tracks whether timed offers or a scheduled discount are running and shows a countdown for
 * whichever ends first. Offer and discount activation events set the item active, and offer events
 * also collect offers into a list. Each time tick runs Check, which drops expired offers, decides
 * whether an offer or the discount ends sooner and finds the soonest offer, then shows or hides
 * the timer image. Purchases remove offers whose type matches the bought product. Awake subscribes
 * to the static events and OnDestroy removes the same handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemActiveChecker : MonoBehaviour
{
    /// <summary>
    /// Raised only when IsActive actually flips, with the new value.
    /// </summary>
    public System.Action<bool> OnActiveStateChanged;

    private bool chipLabelIsOn;

    [SerializeField]
    private GameObject m_TimerImage;
    [SerializeField]
    private Text m_ShortestTimerText;

    private bool m_ItemIsActive;
    private bool m_OfferIsShortest;
    private int m_ShortestTimePos;

    /// <summary>
    /// Holds offers reported by OfferManager, both restored ones and newly activated ones; entries
    /// are appended without a duplicate check.
    /// </summary>
    private List<OfferData> m_ListWithOffers = new List<OfferData>();

    void Awake()
    {    
        OfferManager.OnFoundActivatedOffers += OnFoundActivatedOffers;
        ScheduledDiscountManager.OnScheduledDiscountActivated += OnScheduledDiscountActivated;
        OfferManager.OnOfferActivated += OnOfferActivated;
        TimeManager.OnTimeValueUpdated += OnTimeValueUpdated;
        ShopManager.OnShopProductBought += OnShopProductBought;
    }

    void OnDestroy()
    {
        OfferManager.OnFoundActivatedOffers -= OnFoundActivatedOffers;
        ScheduledDiscountManager.OnScheduledDiscountActivated -= OnScheduledDiscountActivated;
        OfferManager.OnOfferActivated -= OnOfferActivated;
        TimeManager.OnTimeValueUpdated -= OnTimeValueUpdated;
        ShopManager.OnShopProductBought -= OnShopProductBought;
    }

    private void OnFoundActivatedOffers(OfferData offerData)
    {            
        IsActive = true;
        m_ListWithOffers.Add(offerData);   
    }

    private void OnScheduledDiscountActivated(DiscountItem discountItem)
    {
        // A discount only sets the active flag; its remaining time is read from
        // ScheduledDiscountManager in Check and ShowShortestTime rather than stored here.
        IsActive = true;        
    }

    private void OnOfferActivated(OfferData offerData)
    {
        IsActive = true;
        m_ListWithOffers.Add(offerData);   
    }

    private void OnTimeValueUpdated()
    {
        // Check must run first so m_OfferIsShortest and m_ShortestTimePos match the current list
        // before ShowShortestTime reads them.
        Check();
        if (m_ItemIsActive)
        {
            m_TimerImage.SetActive(true);
            m_ShortestTimerText.text = ShowShortestTime;
        }
        else
        {
            m_TimerImage.SetActive(false);
        }
    }

    private void OnShopProductBought(ShopProduct shopProduct)
    {
        for (int i = m_ListWithOffers.Count - 1; i >= 0; i--)
        {
            // Matches on the type name, not the id; counts downward so removal skips no item.
            if (shopProduct.type == m_ListWithOffers[i].type.ToString())
            {
                m_ListWithOffers.RemoveAt(i);
            }
            
        }
    }

    /// <summary>
    /// Any live offer with less time left than the discount, or any offer when no discount runs,
    /// sets m_OfferIsShortest.
    /// </summary>
    private void Check()
    {        
        // Both results are rebuilt from scratch on each call.
        m_ShortestTimePos = 0;
        m_OfferIsShortest = false;

        // Walks backward because expired entries are removed during the loop.
        for (int i = m_ListWithOffers.Count - 1; i >= 0; i--)
        {
            if (m_ListWithOffers[i].expireTime <= TimeManager.Instance.RealTime)
            {
                m_ListWithOffers.RemoveAt(i);
            }
            else if (ScheduledDiscountManager.Instance.GetDiscountActiveTimer > 0 && i < m_ListWithOffers.Count)
            {                
                if (m_ListWithOffers[i].expireTime - TimeManager.Instance.RealTime < ScheduledDiscountManager.Instance.GetDiscountActiveTimer)
                {
                    m_OfferIsShortest = true;                    
                }
            }
            else
            {
                // A discount timer of 0 or less lands here, so any live offer wins.
                m_OfferIsShortest = true;
            }
        }

        if (m_OfferIsShortest)
        {
            // Linear search for the entry with the least remaining time, starting from index 0.
            for (int i = 0; i < m_ListWithOffers.Count; i++)
            {
                if (m_ListWithOffers[i].expireTime - TimeManager.Instance.RealTime < m_ListWithOffers[m_ShortestTimePos].expireTime - TimeManager.Instance.RealTime)
                {
                    m_ShortestTimePos = i;
                }
            }
        }

        // With no offers left, the countdown falls back to the discount timer.
        if (m_ListWithOffers.Count == 0)
        {
            m_OfferIsShortest = false;
        }

        // Deactivation needs an empty list and a negative discount timer; a timer of exactly 0
        // leaves the item active.
        if (m_ListWithOffers.Count <= 0 && ScheduledDiscountManager.Instance.GetDiscountActiveTimer < 0)
        {
            IsActive = false;
        }


    }

    private string ShowShortestTime
    {
        get
        {
            if (m_OfferIsShortest)
            {
                // The expiry time is cast to int before the subtraction, and the remaining seconds
                // are formatted.
                return UITools.FormatTimeSeconds((int)m_ListWithOffers[m_ShortestTimePos].expireTime - TimeManager.Instance.RealTime);
            }
            else
            {
                return UITools.FormatTimeSeconds(ScheduledDiscountManager.Instance.GetDiscountActiveTimer);
            }
        }
    }

    public bool IsActive
    {
        get { return m_ItemIsActive; }
        private set
        {
            // The old value is kept so the event fires only on a real change, not on repeated sets
            // to the same value.
            bool oldIsActive = m_ItemIsActive;

            m_ItemIsActive = value;

            if (oldIsActive != m_ItemIsActive && OnActiveStateChanged != null)
            {
                OnActiveStateChanged(m_ItemIsActive);
            }
        }
    }
}

/*
 * Drives the sponsor button's alert dot and pops up sponsor messages. The dot is recomputed on
 * every sponsor or reputation event and shows only when there is an empty slot and at least one
 * offered deal. A message that arrives while the button is inactive is stored instead of shown.
 * Each time the object is enabled, the message view is hidden. After a two-second wait, the stored
 * deal is shown if no notifications are queued and is discarded otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SponsorButton : MonoBehaviour
{
    [SerializeField]
    private GameObject _alert;
    [SerializeField]
    private SponsorMessage _sponsorMessage;

    /// <summary>
    /// Holds the latest deal received while inactive; a newer deal overwrites it.
    /// </summary>
    private SponsorDeal _pendingSponsorMessage;

    #region UNITY

    private void Start()
    {
        SponsorManager.OnSponsorActivated += OnSponsorActivated;
        SponsorManager.OnSponsorOffered += OnSponsorAdded;
        SponsorManager.OnSponsorRemoved += OnSponsorRemoved;
        SponsorManager.OnSponsorMessage += OnSponsorMessage;
        
        GameEvents.OnUserReputationChanged += OnUserReputationChanged;
        // Sets the dot right away instead of waiting for the first event.
        CheckShowingRedDot();
    }

    /// <summary>
    /// Removes the handlers from the static events so they stop calling this component once it is
    /// destroyed.
    /// </summary>
    private void OnDestroy()
    {
        SponsorManager.OnSponsorActivated -= OnSponsorActivated;
        SponsorManager.OnSponsorOffered -= OnSponsorAdded;
        SponsorManager.OnSponsorRemoved -= OnSponsorRemoved;
        SponsorManager.OnSponsorMessage -= OnSponsorMessage;
        
        GameEvents.OnUserReputationChanged -= OnUserReputationChanged;
    }

    private void OnEnable()
    {
        _sponsorMessage.gameObject.SetActive(false);
        StartCoroutine(ShowPendingMessage());
    }

    IEnumerator ShowPendingMessage()
    {
        yield return new WaitForSeconds(2f);

        if(_pendingSponsorMessage != null)
        {
            // Keeps to one popup at a time: if any notifications are reported, the pending deal is
            // dropped instead of shown.
            if(NotificationManager.Instance.GetNotificationAmount() == 0)
            {
                OnSponsorMessage(_pendingSponsorMessage);
            }
            else
            {   
                _pendingSponsorMessage = null;
            }
        }
    }

    #endregion

    void OnSponsorMessage(SponsorDeal sponsorDeal)
    {
        if(!gameObject.activeSelf)
        {
            _pendingSponsorMessage = sponsorDeal;
            return;
        }

        // States other than OFFERED and REMOVED show nothing, but they still clear the pending
        // deal below.
        switch(sponsorDeal.state)
        {
            case SponsorState.OFFERED:
                _sponsorMessage.ShowOffer(sponsorDeal);
            break;
            
            case SponsorState.REMOVED:
                _sponsorMessage.ShowExpired(sponsorDeal);
            break;
        }

        _pendingSponsorMessage = null;
    }

    #region CALLBACKS

    private void OnUserReputationChanged(float arg1, float arg2)
    {
        CheckShowingRedDot();
    }

    private void OnSponsorAdded(SponsorDeal obj)
    {
        CheckShowingRedDot();
    }

    private void OnSponsorRemoved(SponsorDeal obj)
    {
        CheckShowingRedDot();
    }

    private void OnSponsorActivated(SponsorDeal arg1, int arg2)
    {
        CheckShowingRedDot();
    }

    #endregion

    #region PRIVATE METHODS

    void CheckShowingRedDot()
    {
        int emptySlots = SponsorManager.Instance.GetEmptySlotAmount();
        int offerAmount = SponsorManager.Instance.GetOfferedSponsors().Count;
       
        // With 0 empty slots and 2 offers, the dot is hidden because no offer could be accepted.
        if(emptySlots > 0 && offerAmount > 0)
        {
            _alert.SetActive(true);
        }
        else
        {
            _alert.SetActive(false);
        }
    }
   
    #endregion
}

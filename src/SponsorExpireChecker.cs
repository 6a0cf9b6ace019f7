/*
 * Once a second, starting one second after Start, compares TimeManager's real time with the expiry
 * time of each deal in the active list fetched from SponsorManager in Awake. Any deal found
 * expired is set to REMOVED.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(SponsorManager))]
public class SponsorExpireChecker : MonoBehaviour
{
    private SponsorManager _sponsorManager;

    private List<SponsorDeal> _activeSponsors;
    private List<SponsorDeal> _offeredSponsors;

    private void Awake()
    {
        _sponsorManager = GetComponent<SponsorManager>();
        _activeSponsors = _sponsorManager.GetActiveSponsors();
        _offeredSponsors = _sponsorManager.GetOfferedSponsors();
    }

    private void Start()
    {
        InvokeRepeating(nameof(Heartbeat), 1, 1);
    }

    private void Heartbeat()
    {
        int curTime = Singleton<TimeManager>.Instance.RealTime;
        CheckExpireTime(curTime, _activeSponsors);
    }

    private void CheckExpireTime(int realTime, List<SponsorDeal> sponsorList)
    {
        if (sponsorList is null) return;
        // Walks from the end so the scan stays valid if SetState takes the deal out of this list.
        // Only a time strictly later than the expiry counts, and a state other than ACTIVE or
        // OFFERED gives -1, so such a deal expires at once.
        for (int i = sponsorList.Count - 1; i >= 0; i--)
        {
            SponsorDeal sponsorDeal = sponsorList[i];
            if (sponsorDeal is null || string.IsNullOrEmpty(sponsorDeal.id)) continue;
            if (realTime > sponsorDeal.CalculatedExpireTime)
            {
                SponsorExpired(sponsorDeal);
                continue;
            }
        }
    }

    private void SponsorExpired(SponsorDeal sponsorDeal)
    {
        bool removingActive = sponsorDeal.state == SponsorState.ACTIVE;
        _sponsorManager.SetState(sponsorDeal, SponsorState.REMOVED);
        if (removingActive)
        {
        }
    }
}

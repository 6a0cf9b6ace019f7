/*
 * Menu that lists offered sponsor deals and the fixed active slots. Refresh runs on every enable.
 * It parks all offered rows under OfferedInactiveHolder, then reuses or instantiates one row per
 * offered deal under OfferedHolder and fills each active slot from the manager's active list.
 * While the menu is active in the hierarchy, SponsorManager events patch the view piece by piece
 * instead of rebuilding it. Show plays a staggered scale-in of the active slots and then the
 * offered rows, and the "no sponsors" text tracks whether OfferedHolder has children.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SponsorMenu : BaseMenu
{
    public Image Background;
    public Transform sponsorMenuItemOffered;
    /// <summary>
    /// Slot order matters: Awake gives each slot its list index, and activation events use that
    /// index to pick the slot directly.
    /// </summary>
    public List<SponsorMenuItemActive> activeSlots;
    public Transform OfferedHolder;
    public Transform OfferedInactiveHolder;
    public LanguageText noSponsorsAvailableText;
    
    /// <summary>
    /// Holds every offered row ever instantiated, whether parked or in use; Animate scales all of
    /// these.
    /// </summary>
    private List<Transform> offeredSlots = new List<Transform>();
    private List<Transform> mActivatedTransforms = new List<Transform>();
    private List<Transform> mSponsorTransforms = new List<Transform>();

    #region UNITY
    
    private void Awake()
    {
        for(int i = 0; i < activeSlots.Count; i++)
        {
            activeSlots[i].slotIndex = i;
        }
        
        // Handlers are added in Awake and removed in OnDestroy, so events still arrive while the
        // menu is disabled; each handler ignores them unless the menu is active in the hierarchy.
        HandleListeners(true);
    }

    private void OnDestroy()
    {
        HandleListeners(false);
    }

    void HandleListeners(bool add)
    {
        if(add)
        {
            SponsorManager.OnSponsorActivated += OnSponsorActivated;
            SponsorManager.OnSponsorOffered += OnSponsorAdded;
            SponsorManager.OnSponsorRemoved += OnSponsorRemoved;
        }
        else
        {
            SponsorManager.OnSponsorActivated -= OnSponsorActivated;
            SponsorManager.OnSponsorOffered -= OnSponsorAdded;
            SponsorManager.OnSponsorRemoved -= OnSponsorRemoved;
        }
    }

    /// <summary>
    /// With 3 active slots, the slots pop in at 0.1, 0.2 and 0.3 s. After a further 0.4 s, all
    /// offered rows scale up together, and each tween lasts 0.5 s with an overshoot.
    /// </summary>
    IEnumerator Animate()
    {
        // RESET
        for(int i = 0; i < activeSlots.Count; i++)
        {
            activeSlots[i].transform.localScale = Vector3.zero;
        }

        for(int i = 0; i < offeredSlots.Count; i++)
        {
            offeredSlots[i].transform.localScale = Vector3.zero;
        }
        // END RESET

        for(int i = 0; i < activeSlots.Count; i++)
        {
            yield return new WaitForSeconds(0.1f);
            activeSlots[i].transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        }

        yield return new WaitForSeconds(0.4f);
       
        for(int i = 0; i < offeredSlots.Count; i++)
        {
            offeredSlots[i].transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        }
    }

    #endregion

    #region PUBLIC

    void OnEnable()
    {
        Refresh();
    }

    public override void Show(params object[] args)
    {
        base.Show(args);
        Debug.Log("SHOW SPONSOR");
        StartCoroutine(Animate());
    }

    public override void Hide()
    {
        base.Hide();
    }

    void Update()
    {
        
    }

    #endregion

    #region PRIVATE
    private void Refresh()
    {
        // move every offered item to the inactive holder
        int i;
        Transform slot;
        // Always takes child 0, because reparenting removes it from OfferedHolder; the loop simply
        // runs once per original child.
        for(i = OfferedHolder.childCount - 1; i >= 0; i--)
        {
            slot = OfferedHolder.GetChild(0);
            slot.SetParent(OfferedInactiveHolder, false);
            slot.gameObject.SetActive(false);
        }

        List<SponsorDeal> list = SponsorManager.Instance.GetOfferedSponsors();
        foreach(var item in list)
        {
            AddSponsor(item);
        }

        var active = SponsorManager.Instance.GetActiveSponsors();
        // Indexes the active list by slot position, so that list needs one entry per slot. An
        // entry that is null or has an empty id makes the slot show as empty or locked.
        for(i = 0; i < activeSlots.Count; i++)
        {
            var deal = active[i];
            if(deal != null && !string.IsNullOrEmpty(deal.id))
            {
                activeSlots[i].UpdateInfo(active[i]);
            }
            else
            {
                activeSlots[i].UpdateInfo(null);
            }
        }

        HandleMessageNoOfferAvailable();
    }

    private void AddSponsor(SponsorDeal sponsorDeal)
    {
        SponsorMenuItemsOffered item = null;

        // Reuses the first parked row if one exists; otherwise it instantiates a new row from the
        // prefab and records it in offeredSlots.
        if(OfferedInactiveHolder.childCount > 0)
        {
            item = OfferedInactiveHolder.GetChild(0).GetComponent<SponsorMenuItemsOffered>();
        }
        else
        {
            var t = Instantiate(sponsorMenuItemOffered);
            item = t.GetComponent<SponsorMenuItemsOffered>();
            offeredSlots.Add(item.transform);
        }

        item.transform.SetParent(OfferedHolder, false);
        item.gameObject.SetActive(true);

        item.UpdateInfo(sponsorDeal);
    }

    private void RemoveOfferedDeal(SponsorDeal sponsorDeal)
    {
        for(int i = 0; i < OfferedHolder.childCount; i++)
        {
            var deal = OfferedHolder.GetChild(i).GetComponent<SponsorMenuItemsOffered>();
            // Matches deals by id, not by reference, and stops at the first match.
            if(deal.SponsorDeal.id == sponsorDeal.id)
            {
                deal.transform.SetParent(OfferedInactiveHolder);
                OfferedInactiveHolder.gameObject.SetActive(false);
                break;
            }
        }

        HandleMessageNoOfferAvailable();
    }

    private void RemoveActiveDeal(SponsorDeal sponsorDeal)
    {
        for(int i = 0; i < activeSlots.Count; i++)
        {
            // Clears every slot that holds a deal with this id, unlike the offered list, which
            // stops at the first match.
            if(activeSlots[i].SponsorDeal != null && activeSlots[i].SponsorDeal.id == sponsorDeal.id)
            {
                activeSlots[i].UpdateInfo();
            }
        }

        HandleMessageNoOfferAvailable();
    }

    private void HandleMessageNoOfferAvailable()
    {
        noSponsorsAvailableText.gameObject.SetActive(OfferedHolder.childCount == 0);
    }
    #endregion

    #region CALLBACKS

    /// <summary>
    /// Ignored while the menu is hidden, because OnEnable's Refresh rebuilds the whole view from
    /// the manager.
    /// </summary>
    private void OnSponsorRemoved(SponsorDeal sponsorDeal)
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }

        RemoveOfferedDeal(sponsorDeal);
        RemoveActiveDeal(sponsorDeal);
    }

    private void OnSponsorAdded(SponsorDeal sponsorDeal)
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }

        AddSponsor(sponsorDeal);
    }

    private void OnSponsorActivated(SponsorDeal sponsorDeal, int index)
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }

        RemoveOfferedDeal(sponsorDeal);
        // The event's index picks the slot directly and must fall within activeSlots.
        activeSlots[index].UpdateInfo(sponsorDeal);
        SoundManager.Instance.PlaySound("SponsorshipSign");
    }

    private void OnSponsorObjectiveAmountChanged(SponsorDeal sponsorDeal)
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
        
        for(int i = 0; i < activeSlots.Count; i++)
        {
            // Compares by reference, unlike the id comparisons used on removal.
            if((object)sponsorDeal == (object)activeSlots[i].SponsorDeal)
            {
                activeSlots[i].UpdateInfo(sponsorDeal);
                break;
            }
        }
    }

    #endregion

}

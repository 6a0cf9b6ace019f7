/*
 * Sponsor notification popup, driven by Show with a deal and a notification type. Offer and
 * expired notices colour and fill the base panel, then pass on to NotificationMenu with a 3 s
 * argument. A reward notice hides that panel and runs a timed sequence on a separate reward panel:
 * it resets the tweens, grows and spins the glow and rays, reveals the chips or tickets and texts,
 * fades everything and hides. Clicking opens the sponsor menu. The small reward images are
 * refreshed for every type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SponsorNotificationMenu : NotificationMenu
{
    [Header("Default")]
    public Color offerTitleColor;
    public Color offerMessageColor;
    public Color expiredTitleColor;
    public Color expiredMessageColor;
    
    public TicketRewardImages ticketHolder;
    public ChipRewardImages chipStackHolder;

    [Header("Reward")]
    public RectTransform rewardPanel;
    public TicketRewardImages rewardTicketHolder;
    public ChipRewardImages rewardChipStackHolder;
    public Text amountReward;
    public Text sponsorBonusText;
    public Text reasonText;
    public Image glow;
    public Image rays1;
    public Image rays2;
    public MoveParticlesComp particles;

    #region PUBLIC

    public override void Show(params object[] args)
    {
        // args must hold a SponsorDeal at index 0 and a SponsorNotificationType at index 1, or
        // these casts throw.
        var deal = (SponsorDeal)args[0];
        var type = (SponsorNotificationType)args[1];
    
        switch(type)
        {
            case SponsorNotificationType.REWARD:
                menuPanel.gameObject.SetActive(false);
                ShowReward(deal);
            break;

            case SponsorNotificationType.EXPIRED:
                menuPanel.gameObject.SetActive(true);
                ShowExpired(deal);
                base.Show(deal, type, null, 3f);
            break;

            case SponsorNotificationType.OFFER:
                menuPanel.gameObject.SetActive(true);
                ShowOffer(deal);
                base.Show(deal, type, null, 3f);
            break;
        }

        // Runs for all three types after the switch, including rewards whose base panel is hidden.
        ShowRewardImages(deal);
    }

    #endregion

    protected override void OnClick()
    {
        MenuManager.Instance.Show<SponsorMenu>();
    }

    #region PRIVATE

    void ShowExpired(SponsorDeal sponsorDeal)
    {
        title.color = expiredTitleColor;
        message.color = expiredMessageColor;

        ShowTexts("SPONSOR DEAL EXPIRED", SponsorManager.Instance.GetTotalText(sponsorDeal));
    }

    void ShowOffer(SponsorDeal sponsorDeal)
    {
        title.color = offerTitleColor;
        message.color = offerMessageColor;

        ShowTexts("NEW SPONSOR OFFER", SponsorManager.Instance.GetTotalText(sponsorDeal));
    }

    void ShowReward(SponsorDeal sponsorDeal)
    {
        gameObject.SetActive(true);
        SoundManager.Instance.PlaySound("SponsorshipReward");
        StartCoroutine(ShowRewardRoutine(sponsorDeal));
    }

    /// <summary>
    /// Zero-duration tweens apply the starting state instantly. Killing the rays' tweens stops the
    /// endless rotation left over from an earlier reward.
    /// </summary>
    IEnumerator ShowRewardRoutine(SponsorDeal sponsorDeal)
    {
        // RESET
        amountReward.DOFade(0f, 0f);
        sponsorBonusText.DOFade(0f, 0f);
        reasonText.DOFade(0f, 0f);
        glow.transform.DOScale(0f, 0f);
        rays1.transform.DOKill();
        rays2.transform.DOKill();
        rays1.transform.DOScale(0f, 0f);
        rays2.transform.DOScale(0f, 0f);
        
        if(sponsorDeal.rewardType == SponsorRewardType.CHIPS)
        {
            // Only the holder that matches the reward type starts at scale 0.66; the other stays
            // at 0 and never appears.
            rewardChipStackHolder.transform.DOScale(0.66f, 0f);
            rewardTicketHolder.transform.DOScale(0f, 0f);
        }
        else
        {
            rewardChipStackHolder.transform.DOScale(0f, 0f);
            rewardTicketHolder.transform.DOScale(0.66f, 0f);
        }
        // END RESET
        
        reasonText.text = SponsorManager.Instance.GetObjectiveText(sponsorDeal).ToUpper();
        amountReward.text = UITools.ShortFormatNumber(sponsorDeal.CalculatedRewardAmount, true).ToUpper();

        // Timeline: the panel appears at 0.1 s, the reward is revealed at 0.225 s, fading starts
        // at 1.725 s and Hide runs at 3.725 s.
        yield return new WaitForSeconds(0.1f);
        rewardPanel.gameObject.SetActive(true);
        glow.transform.DOScale(1f, 0.25f).SetEase(Ease.OutSine);
        rays1.transform.DOScale(1f, 0.25f).SetEase(Ease.OutSine);
        rays2.transform.DOScale(1f, 0.25f).SetEase(Ease.OutSine);
        // Infinite incremental loops turn the rays 1° every 0.1 s, clockwise and counter-clockwise
        // in turn, until the next reward's reset kills them.
        rays1.transform.DORotate(rays1.transform.localRotation.eulerAngles + new Vector3(0f, 0f, 1f), 0.1f, RotateMode.Fast).SetLoops(-1, LoopType.Incremental);
        rays2.transform.DORotate(rays2.transform.localRotation.eulerAngles + new Vector3(0f, 0f, -1f), 0.1f, RotateMode.Fast).SetLoops(-1, LoopType.Incremental);

        yield return new WaitForSeconds(0.125f);
        
        if(sponsorDeal.rewardType == SponsorRewardType.CHIPS)
        {
            rewardChipStackHolder.Show((long)sponsorDeal.CalculatedRewardAmount, 0.33f);
            // The amount text fades in only for chips; for tickets it stays transparent from the
            // reset.
            amountReward.DOFade(1f, 0.25f);
        }
        else
        {
            rewardTicketHolder.Animate(sponsorDeal.CalculatedRewardAmount, 0.33f);
        }

        sponsorBonusText.DOFade(1f, 0.25f);
        // The reason text rises only to half opacity.
        reasonText.DOFade(0.5f, 0.25f);

        yield return new WaitForSeconds(1.5f);
        sponsorBonusText.DOFade(0f, 0.25f);
        reasonText.DOFade(0f, 0.25f);
        glow.transform.DOScale(0f, 0.25f);
        rays1.transform.DOScale(0f, 0.25f);
        rays2.transform.DOScale(0f, 0.25f);

        if(sponsorDeal.rewardType == SponsorRewardType.CHIPS)
        {
            rewardChipStackHolder.transform.DOScale(0f, 0.25f);
            amountReward.DOFade(0f, 0.25f);
        }
        else
        {
            rewardTicketHolder.transform.DOScale(0f, 0.25f);
        }

        // The holders are cleared as soon as their 0.25 s scale-out tweens start, not when those
        // tweens finish.
        if(sponsorDeal.rewardType == SponsorRewardType.CHIPS)
        {
            rewardChipStackHolder.Reset();
        }
        else
        {
            rewardTicketHolder.HideAll();
        }

        yield return new WaitForSeconds(2f);
        Hide();
        // The reward panel is turned off after Hide, leaving it inactive until the next reward's
        // routine turns it on again.
        rewardPanel.gameObject.SetActive(false);   
    }

    void ShowRewardImages(SponsorDeal sponsorDeal)
    {
        ticketHolder.gameObject.SetActive(false);
        chipStackHolder.gameObject.SetActive(false);

        switch(sponsorDeal.rewardType)
        {
            case SponsorRewardType.CHIPS:
                chipStackHolder.gameObject.SetActive(true);
                chipStackHolder.Show((long)sponsorDeal.CalculatedRewardAmount);
            break;
            
            case SponsorRewardType.TICKETS:
                ticketHolder.gameObject.SetActive(true);
                ticketHolder.Show(sponsorDeal.CalculatedRewardAmount);
            break;
        }
    }

    #endregion
}

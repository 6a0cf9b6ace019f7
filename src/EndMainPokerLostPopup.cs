/*
 * Shows the popup that follows a lost poker match and plays it as a timed sequence of fades and
 * scale tweens. Show reads the placement from args[3] and the Spot from args[4], collapses every
 * element, takes a notification lock under the object's name and starts ShowMatchLost. That
 * coroutine picks the subtitle and unlock lines from the spot's cluster and completion state.
 * OkClicked runs HideLostRoutine, which scales the elements out, gives back the HUD buttons,
 * releases the lock, exits the match and finally calls Hide.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EndMainPokerLostPopup : BaseMenu
{
    public LanguageText title;
    public LanguageText subtitle;
    public LanguageText unlock;
    public Color winTextColor;
    public Color loseTextColor;
    public Button continueButton;
    
    public CanvasGroup background;
    
    public Image darkTop;
    public Image darkBottom;
    
    private long currentAmount;
    private long targetAmount;
    float timer;
    float duration;
    private long chipsWonLast;
    private int ticketsWonLast;
    private long reputationWonLast;

    public override void Show(params object[] args)
    {
        HUD.Instance.HideCloseButton();
        
        // Collapses everything before base.Show so that the tweens in ShowMatchLost grow each
        // element from zero instead of popping it in.
        HideAll();
        
        // The lock is keyed by the GameObject name and is released again in both HideLostRoutine
        // and Hide.
        Singleton<NotificationManager>.Instance.AddLock(name);

        // args[3] must be a boxed int and args[4] a Spot, or these casts throw.
        int placement = (int) args[3];
        Spot spot = (Spot) args[4];

        
        base.Show(args);

        SoundManager.Instance.PlayMusic("PokerEndLost");
        
        StartCoroutine(ShowMatchLost(spot, placement));
    }

    private void HideAll()
    {
        // White with zero alpha, so the later DOFade calls only raise the alpha to 1.
        Color tempColor = new Color(1, 1, 1, 0);
        
        continueButton.transform.localScale = Vector3.zero;
        background.alpha = 0;
        darkTop.color = tempColor;
        darkBottom.color = tempColor;
        title.transform.localScale = Vector3.zero;
        subtitle.GetComponent<RectTransform>().localScale = Vector3.zero;
        unlock.GetComponent<RectTransform>().localScale = Vector3.zero;
        
    }

    void Update()
    {
        
    }
    
    private IEnumerator ShowMatchLost(Spot spot, int placement)
    {
        continueButton.interactable = true;
        
        HUD.Instance.EnableShopButtons(false);
        HUD.Instance.EnableProfileButton(false);

        Text titleText = title.GetComponent<Text>();
        
        // Tweens start only after the first shown frame has rendered; titleText is fetched before
        // the wait.
        yield return new WaitForEndOfFrame();
        background.DOFade(1f, 0.15f);
        darkTop.DOFade(1f, 0.15f);
        darkBottom.DOFade(1f, 0.15f);
        
        titleText.rectTransform.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.15f);
        // This is about two thirds of the title size, using integer division, e.g. fontSize 31
        // gives 31 - 10 = 21.
        float titleSuffixFontSize = titleText.fontSize - titleText.fontSize / 3;
        subtitle.GetComponent<RectTransform>().DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.2f);

        // -1 means no placement was passed, so the player is given last place, the match's player
        // count.
        if (placement == -1)
        {
            placement = Singleton<MatchManager>.Instance.CurrentMatchInfo.players;
        }
        // The second argument wraps the ordinal suffix in a rich-text size tag at the reduced
        // size, e.g. placement 3 gets the "RD" text.
        title.ShowText("TOO_BAD_X_PLACE", true, "", new string[] {placement.ToString(), "<size=" + titleSuffixFontSize + ">" + GetSuffixOf(placement) + "</size>"});
        titleText.color = loseTextColor;
        
        // Cluster ids below 6 are regular spots and the rest are handled as tournaments.
        if (spot.matchInfo.clusterId < 6)
        {
            if (Singleton<MatchManager>.Instance.CanCompleteMainSpotWithoutGold(spot))
            {
                if (!spot.mainSpotAlreadyCompleted)
                {
                    // The name comes from the next cluster's key, e.g. clusterId 2 looks up
                    // "REGION_3".
                    string nextRegionName = LanguageManager.GetText("REGION_" + (spot.matchInfo.clusterId + 1));
                    subtitle.ShowText("CLUSTER_REMAIN_LOCKED", true, "", new string[] {nextRegionName});
        
                    yield return new WaitForSeconds(0.3f);
        
                    unlock.ShowText("UNLOCK_CLUSTER_TO_WIN", false, "", new string[] {nextRegionName});
                }
                else
                {
                    // Fourth place in a match of more than 5 players gets the "so close" line.
                    if (placement == 4 && spot.matchInfo.players > 5)
                    {
                        subtitle.ShowText("SO_CLOSE", true, "");
                    }
                    else
                    {
                        subtitle.ShowText("TRY_AGAIN", true, "");
                    }

                    yield return new WaitForSeconds(0.3f);
                    
                    unlock.ShowText("", false, "");
                }
            }
            else
            {
                string nextRegionName = LanguageManager.GetText("REGION_" + (spot.matchInfo.clusterId + 1));
                subtitle.ShowText("CLUSTER_REMAIN_LOCKED", true, "", new string[] {nextRegionName});
        
                yield return new WaitForSeconds(0.3f);
        
                unlock.ShowText("FINISH_FIRST_TO_UNLOCK_CLUSTER", false, "", new string[] {nextRegionName});
            }
        }
        else // IF TOURNAMENT
        {
            // GET CLUSTER IT'S IN
            string clusterName = LanguageManager.GetText("REGION_" + spot.matchInfo.clusterId);
            unlock.ShowText("FINISH_FIRST_TOURNAMENT_COMPLETE_CLUSTER", false, "", new string[] {clusterName});
            // The tournament branch blanks the subtitle directly, although its scale-in tween has
            // already started.
            subtitle.GetComponent<Text>().text = "";
        }

        // Unlock grows in only after its text is set, and the continue button follows about 0.3 s
        // later.
        unlock.GetComponent<RectTransform>().DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.2f);
        yield return new WaitForSeconds(0.3f);
        
        continueButton.transform.DOScale(1.0f, 0.5f).SetEase(Ease.OutBack);

    }

    
    /// <summary>
    /// 1, 2 and 3 map to the ST, ND and RD texts, and every other value maps to TH, including 0,
    /// negatives and 11 to 13.
    /// </summary>
    private string GetSuffixOf(int i)
    {
        string suffix = string.Empty;

        if (i == 1)
        {
            suffix = LanguageManager.GetText("ST");
        }
        else if (i == 2)
        {
            suffix = LanguageManager.GetText("ND");
        }
        else if (i == 3)
        {
            suffix = LanguageManager.GetText("RD");
        }
        else
        {
            suffix = LanguageManager.GetText("TH");
        }

        return suffix;
    }

    public void OkClicked()
    {
        // Disabling the button keeps a second click from starting a second HideLostRoutine.
        continueButton.interactable = false;
        SoundManager.Instance.PlaySound("ButtonClick");
        StartCoroutine(HideLostRoutine());
    }

    private IEnumerator HideLostRoutine()
    {
        title.transform.DOScale(0, 0.5f).SetEase(Ease.InBack);
        subtitle.transform.DOScale(0, 0.5f).SetEase(Ease.InBack);
        continueButton.transform.DOScale(0, 0.5f).SetEase(Ease.InBack);
        unlock.transform.DOScale(0, 0.5f).SetEase(Ease.InBack);
        // The wait matches the 0.5 s scale-out, so the HUD buttons come back only once the texts
        // are gone.
        yield return new WaitForSeconds(0.5f);
        HUD.Instance.EnableProfileButton(true);
        HUD.Instance.EnableShopButtons(true);
        Singleton<NotificationManager>.Instance.RemoveLock(name);
        Singleton<MatchManager>.Instance.ExitMatch();

        yield return new WaitForSeconds(0.6f);

        Hide();
    }

    public override void Hide()
    {
        // Releasing the lock here also covers closes that bypass OkClicked; on the OK path
        // RemoveLock runs twice.
        Singleton<NotificationManager>.Instance.RemoveLock(name);
        base.Hide();
    }
}

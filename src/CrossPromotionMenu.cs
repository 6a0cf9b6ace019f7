/*
 * Cross-promotion popup whose title, subtitle and link depend on an end-game flag passed to Show.
 * Install opens a link built from the player's region and paying segment, and hiding can raise the
 * map's end-animation event.
 */
using UnityEngine;
using UnityEngine.UI;

public class CrossPromotionMenu : BaseMenu
{
    bool m_IsEndGame = false;
    bool m_ShowEndAnimationMessages;

    [SerializeField]
    private Text m_TitleText;

    [SerializeField]
    private Text m_FirstSubTitle;

    public override void Show(params object[] args)
    {
        // Both flags are fields, so a Show call with fewer arguments keeps the values from the
        // previous Show.
        if(args.Length > 0)
            m_IsEndGame = (bool) args[0];
        if(args.Length > 1)
            m_ShowEndAnimationMessages = (bool) args[1];
        
        base.Show(args);

        if (!m_IsEndGame)
        {
            m_TitleText.text = LanguageManager.GetText("WELL_DONE");
            m_FirstSubTitle.text = LanguageManager.GetText("CROSS_PROMO_FIRST_SUBTITLE_1");
        }
        else
        {
            m_TitleText.text = LanguageManager.GetText("CONGRATS");
            m_FirstSubTitle.text = LanguageManager.GetText("CROSS_PROMO_FIRST_SUBTITLE_2");
        }

        CrossPromotionManager.Instance.PopupShown();
        AnimateInFromCenter();
    }

    public override void Hide()
    { 
        base.Hide();

        // Set from Show's second argument.
        if (m_ShowEndAnimationMessages)
        {
            MapEvents.ClickedEndAnimationPopup();
        }
    }

    public void OnClickExit()
    {
        GameEvents.ButtonClicked("crossPromoExit");
        Hide();
    }

    public void OnClickInstall()
    {
        Hide();
        GameEvents.ButtonClicked("crossPromoInstall");

        CrossPromotionManager.Instance.InstallClicked();

        Application.OpenURL(GetPromoURL());
    }

    int currentRegion = 0;
    int currentPayingSegment = 0;

    public string GetPromoURL()
    {
        if (m_IsEndGame)
        {
            // End-game uses the fixed region value 7 instead of the cluster ID. Otherwise cluster
            // 3 with paying segment 2 yields c=r3 and af_adset=p2 in the query.
            currentRegion = 7;
        }
        else
        {
            currentRegion = (int)GameProgressInfo.Instance.ClusterID;
        }

        currentPayingSegment = ShopManager.Instance.GetUserPayingSegment();

        return "https://promo.example/APP_ID_PLACEHOLDER?pid=partnerapp&c=r" + currentRegion + "&af_adset=p" + currentPayingSegment + "&affiliate_id=partnerapp";
    }
}

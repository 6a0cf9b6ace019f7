/*
 * Upsell popup for the social login. Show writes the login chip reward and hides the reward lines
 * when a refer-friend save key exists. The Yes button hides the popup, logs the click and starts
 * the login.
 */
using UnityEngine;
using UnityEngine.UI;

public class FacebookUpsellPopupMenu : BaseMenu
{
    [SerializeField]
    GameObject m_AllTexts;

    [SerializeField]
    Text m_ReceiveBonusText;

    [SerializeField]
    Text m_ChipRewardText;

	public override void Show(params object[] args)
	{
        base.Show(args);

        m_ChipRewardText.text = UITools.ShortFormatNumber(SocialManager.Instance.GetFacebookLoginRewardAmount(), true, 10000, 3) + " " + LanguageManager.GetText("CHIPS").ToUpper();

        // Resets position and visibility on every show, because the saved-key branch below may
        // have changed them during an earlier one.
        m_AllTexts.transform.localPosition = new Vector3(0, 0, 0);
        m_ReceiveBonusText.gameObject.SetActive(true);
        m_ChipRewardText.gameObject.SetActive(true);

        if(SaveAndLoadProxy.Instance.HasKey("saveKeyReferFriend"))
        {
            m_ReceiveBonusText.gameObject.SetActive(false);
            m_ChipRewardText.gameObject.SetActive(false);
            // With the reward lines hidden, the remaining text block moves down 55 units.
            m_AllTexts.transform.localPosition = new Vector3(0, -55, 0);
        }

        AnimateInFromCenter();
    }

    public override void Hide()
    {
        base.Hide();	
    }

    public void OnClickExit()
    {
        Hide();
    }

    public void OnClickYesPlease()
    {
        Hide();
        GameEvents.ButtonClicked("fbLoginBtnUpsell");
        SocialManager.Instance.FacebookLogin();
    }
}

/*
 * Offers a one-time Facebook login reward button. Show hides it when the save key exists and
 * otherwise displays the reward amount from SocialManager. OnClick starts the login unless that
 * key exists. When SocialManager signals the reward is complete, the button shrinks over 0.33
 * seconds and then deactivates. The handler is attached in Start and removed in OnDestroy, so it
 * keeps listening while the object is inactive.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FreeChipsFBLogin : MonoBehaviour
{
    public Text chipAmountText;
    public MoveParticlesComp rewardParticles;

    private int[] _chipsAmountPerCluster = new int[] { 1000, 6000, 20000, 50000, 100000, 150000 };

    private string SaveKey
    {
        get { return "saveKeyReferFriend"; }
    }

    void Start()
    {
        SocialManager.OnFBLoginRewardComplete += OnFBLoginRewardComplete;
    }

    void OnDestroy()
    {
        SocialManager.OnFBLoginRewardComplete -= OnFBLoginRewardComplete;
    }

    public void Show()
    {
        if (Singleton<SaveAndLoadProxy>.Instance.HasKey(SaveKey))
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
            chipAmountText.text = UITools.ShortFormatNumber(Singleton<SocialManager>.Instance.GetFacebookLoginRewardAmount(), true, 10000) + " " + LanguageManager.GetText("FREE");
        }
    }

    public void OnClick()
    {
        if (Singleton<SaveAndLoadProxy>.Instance.HasKey(SaveKey))
        {
            return;
        }

        GameEvents.ButtonClicked("fbLoginBtnFreeChips");
        Singleton<SocialManager>.Instance.FacebookLogin();
    }

    void OnFBLoginRewardComplete()
    {
        transform.DOScale(0, 0.33f).SetEase(Ease.InBack).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }
}

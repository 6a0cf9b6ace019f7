/*
 * Sends a referral invite and blocks the button until the request settles. OnClick, only while
 * enabled, switches to a loading label with an overlay and calls ReferralManager.SendReferral. The
 * button comes back two seconds after ReferralManager.OnInviteSend, or right away on
 * GameEvents.OnGameActivated. The _enabled flag ignores clicks while loading and makes repeated
 * enables do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FreeChipsReferFriend : MonoBehaviour
{
    private int[] _chipsAmountPerCluster;
    
    bool _enabled;

    public Button button;
    public GameObject disableOverlay;
    public Text chipAmountText;

    void Awake()
    {
        GameEvents.OnGameActivated += OnGameActivated;
        ReferralManager.OnInviteSend += OnInviteSend;
    }

    void OnDestroy()
    {
        GameEvents.OnGameActivated -= OnGameActivated;
        ReferralManager.OnInviteSend -= OnInviteSend;
    }

    void OnInviteSend()
    {
        StartCoroutine(DelayedEnableButton());
    }

    void OnGameActivated(int obj)
    {
        EnableButton();
    }

    public void Show()
    {
        _chipsAmountPerCluster = Singleton<ReferralManager>.Instance.ChipsAmountPerCluster;

        gameObject.SetActive(true);

        // The reward text comes from ReferralManager, not from a local table.
        chipAmountText.text = UITools.ShortFormatNumber(Singleton<ReferralManager>.Instance.GetRewardAmount(), true, 10000, 3) + " " + LanguageManager.GetText("FREE");

        EnableButton();
    }

    IEnumerator DelayedEnableButton()
    {
        yield return new WaitForSeconds(2f);

        EnableButton();
    }

    void EnableButton()
    {
        // Already enabled, so the label and overlay are not reset again.
        if (_enabled)
            return;

        _enabled = true;

        button.interactable = true;
        button.GetComponentInChildren<Text>().text = LanguageManager.GetText("REFER_FRIEND");

        disableOverlay.SetActive(false);
    }

    void DisableButton()
    {
        _enabled = false;

        button.interactable = false;
        button.GetComponentInChildren<Text>().text = LanguageManager.GetText("LOADING");

        disableOverlay.SetActive(true);
    }

    public void OnClick()
    {
        if (_enabled)
        {
            DisableButton();
            Singleton<ReferralManager>.Instance.SendReferral();
        }
    }
}

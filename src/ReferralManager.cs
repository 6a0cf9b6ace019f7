using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Refer a friend. The inviter shares a link holding their referral code; a friend who installs
/// through it (the invitee) is written to the database under that code, once per Firebase user,
/// and both get chips by their cluster. The code, link and rewarded invitees are saved, so each
/// invitee pays the inviter once.
/// </summary>
public class ReferralManager : Singleton<ReferralManager>
{
    public const string SAVE_KEY_REFERRAL_CODE = "referralCode";
    public const string SAVE_KEY_REFERRAL_LINK = "referralLink";
    public const string SAVE_KEY_PROCESSED_INVITEES = "referralProcessedInvitees";
    public const string SAVE_KEY_INVITER_REWARD_COUNT = "referralInviterRewardCount";
    public const string SAVE_KEY_INSTALLED_WITH_CODE = "referralInstalledWithCode";

    /// <summary>Raised when the share of the link has been opened.</summary>
    public static Action OnInviteSend;
    /// <summary>Raised with the number of new invitees the inviter is paid for.</summary>
    public static Action<int> OnInviterReceivedReward;
    public static Action OnInviteeReceivedReward;
    /// <summary>Raised with what became of an install code: new, ownCode, alreadyReceived, alreadyUsed.</summary>
    public static Action<string> OnReceivedInviteCode;
    /// <summary>Raised when the invitee is shown what the invite gives them.</summary>
    public static Action OnRequirementShown;

    /// <summary>Chips per invitee, for clusters 1 to 6.</summary>
    private int[] _chipsAmountPerCluster = new int[6] { 1000, 6000, 20000, 50000, 100000, 150000 };

    private bool _isFeatureAvailable;
    /// <summary>New invitees whose reward popup has not been shown yet.</summary>
    private int _unshownInvitees;

    public int[] ChipsAmountPerCluster
    {
        get { return _chipsAmountPerCluster; }
    }

    /// <summary>
    /// Set by FirebaseAPIProxy: true once Firebase's dependencies are there.
    /// </summary>
    public bool IsFeatureAvailable
    {
        get { return _isFeatureAvailable; }
        set { _isFeatureAvailable = value; }
    }

    /// <summary>
    /// A remote switch, so the feature can be turned off without an update.
    /// </summary>
    public bool AllowFriendReferral
    {
        get { return RemoteSettings.GetBool("AllowFriendReferral", true); }
    }

    /// <summary>
    /// The device's id. The Firebase login is made from it, so a reinstall on the same device
    /// finds its referral code again.
    /// </summary>
    public string ReferralIdentifier
    {
        get { return SystemInfo.deviceUniqueIdentifier; }
    }

    public string ReferralCode
    {
        get { return Singleton<SaveAndLoadProxy>.Instance.Load(SAVE_KEY_REFERRAL_CODE); }
        private set { Singleton<SaveAndLoadProxy>.Instance.Save(SAVE_KEY_REFERRAL_CODE, value); }
    }

    public string ReferralLink
    {
        get { return Singleton<SaveAndLoadProxy>.Instance.Load(SAVE_KEY_REFERRAL_LINK); }
        private set { Singleton<SaveAndLoadProxy>.Instance.Save(SAVE_KEY_REFERRAL_LINK, value); }
    }

    public int ReceivedInviterRewardCount
    {
        get { return Singleton<SaveAndLoadProxy>.Instance.LoadInt(SAVE_KEY_INVITER_REWARD_COUNT); }
        private set { Singleton<SaveAndLoadProxy>.Instance.SaveInt(SAVE_KEY_INVITER_REWARD_COUNT, value); }
    }

    /// <summary>
    /// A player who shared a code before listens for invitees from the start.
    /// </summary>
    public void Init()
    {
        APIManager.OnAPIActionComplete += OnAPIActionComplete;
        APIManager.OnAPIActionFail += OnAPIActionFail;

        Singleton<APIManager>.Instance.ReportAPIAction(APIActionList.REFER_FRIEND_AUTHENTICATE_USER);
        Singleton<APIManager>.Instance.ReportAPIAction(APIActionList.INIT_DB, !string.IsNullOrEmpty(ReferralCode));
    }

    public override void OnDestroy()
    {
        APIManager.OnAPIActionComplete -= OnAPIActionComplete;
        APIManager.OnAPIActionFail -= OnAPIActionFail;
        base.OnDestroy();
    }

    /// <summary>
    /// Cluster 1 is the first entry; clusters outside the table take the nearest end.
    /// </summary>
    public int GetRewardAmount()
    {
        int index = (int)Singleton<GameProgressInfo>.Instance.ClusterID - 1;
        index = Mathf.Clamp(index, 0, _chipsAmountPerCluster.Length - 1);
        return _chipsAmountPerCluster[index];
    }

    /// <summary>
    /// Gets the link (made, with a new code, the first time) and shares it when it arrives.
    /// </summary>
    public void SendReferral()
    {
        Singleton<APIManager>.Instance.ReportAPIAction(APIActionList.REFER_FRIEND_CREATE_REFERRAL_LINK);
    }

    /// <summary>
    /// The game was opened through a referral link holding this code.
    /// </summary>
    public void InstalledWithReferralCode(string code)
    {
        if (string.IsNullOrEmpty(code) || code == ReferralCode)
        {
            RaiseReceivedInviteCode("ownCode");
            return;
        }

        if (Singleton<SaveAndLoadProxy>.Instance.HasKey(SAVE_KEY_INSTALLED_WITH_CODE))
        {
            RaiseReceivedInviteCode("alreadyReceived");
            return;
        }

        RaiseReceivedInviteCode("new");
        Singleton<APIManager>.Instance.ReportAPIAction(APIActionList.REFER_FRIEND_CHECK_INVITE_USED_ALREADY, code);
    }

    /// <summary>
    /// The database already has this player as an invitee: no second reward.
    /// </summary>
    public void InstallCodeAlreadyUsed()
    {
        RaiseReceivedInviteCode("alreadyUsed");
    }

    /// <summary>
    /// First use of an invite by this player: it is written to the database, which tells the
    /// inviter, and the invitee is rewarded once that is done.
    /// </summary>
    public void InstallCodeNotUsedBefore(string code)
    {
        Singleton<SaveAndLoadProxy>.Instance.Save(SAVE_KEY_INSTALLED_WITH_CODE, code);
        Singleton<APIManager>.Instance.ReportAPIAction(APIActionList.REFER_FRIEND_SAVE_INVITEE_TO_DB, code);
    }

    /// <summary>
    /// Invitees that installed with this player's code; those not rewarded before pay the inviter
    /// one cluster reward each, credited when the menu closes.
    /// </summary>
    public void OnReferralCodeUsed(List<string> invitees)
    {
        int newInvitees = AddProcessedInvitees(invitees);
        if (newInvitees == 0)
        {
            return;
        }

        Singleton<APIManager>.Instance.ReportAPIAction(APIActionList.REFER_FRIEND_SAVE_PROCESSED_INVITEES_TO_DB);

        _unshownInvitees += newInvitees;
        if (_unshownInvitees == newInvitees)
        {
            StartCoroutine(ShowInviterReward());
        }

        if (OnInviterReceivedReward != null)
        {
            OnInviterReceivedReward(newInvitees);
        }
    }

    /// <summary>
    /// One popup pays the invitees not shown yet. It waits for the menus (the database may answer while the game
    /// starts) and for an open reward popup to close, as showing the menu again would replace its amount.
    /// </summary>
    private IEnumerator ShowInviterReward()
    {
        while (MenuManager.Instance == null || MenuManager.Instance.MenuOpen("ReferFriendMenu"))
        {
            yield return null;
        }

        int amount = GetRewardAmount() * _unshownInvitees;
        _unshownInvitees = 0;

        MenuManager.Instance.Show<ReferFriendMenu>(
            LanguageManager.GetText("REFER_FRIEND").ToUpper(),
            LanguageManager.GetText("REFER_FRIEND_INVITER_REWARD_TITLE"),
            LanguageManager.GetText("REFER_FRIEND_INVITER_REWARD_MESSAGE").Replace("{amount}", UITools.StringFormatCurrency(amount)),
            null,
            amount);
    }

    /// <summary>
    /// Saves the invitees not processed before as processed and counts them as rewarded; returns how many. Also used
    /// for the invitees the database says were rewarded before (on this device's earlier save), so a fresh save pays
    /// none of them again.
    /// </summary>
    private int AddProcessedInvitees(List<string> invitees)
    {
        SavedProcessedInvitees processed = LoadProcessedInvitees();
        int added = 0;
        for (int i = 0; i < invitees.Count; i++)
        {
            if (!processed.list.Contains(invitees[i]))
            {
                processed.list.Add(invitees[i]);
                added++;
            }
        }

        if (added > 0)
        {
            Singleton<SaveAndLoadProxy>.Instance.Save(SAVE_KEY_PROCESSED_INVITEES, JsonUtility.ToJson(processed));
            ReceivedInviterRewardCount += added;
        }
        return added;
    }

    private void OnAPIActionComplete(string actionName, IAPIProxy apiProxy, string message, params object[] args)
    {
        switch (actionName)
        {
            case APIActionList.REFER_FRIEND_AUTHENTICATE_USER:
                // After a reinstall the code is only in the database.
                if (string.IsNullOrEmpty(ReferralCode))
                {
                    Singleton<APIManager>.Instance.ReportAPIAction(APIActionList.REFER_FRIEND_GET_REFERRAL_CODE);
                }
                break;
            case APIActionList.REFER_FRIEND_GET_REFERRAL_CODE:
                ReferralCode = (string)args[0];
                AddProcessedInvitees((List<string>)args[1]);
                // Saving the inviter again starts listening for its invitees.
                Singleton<APIManager>.Instance.ReportAPIAction(APIActionList.REFER_FRIEND_SAVE_INVITER_TO_DB, ReferralCode);
                break;
            case APIActionList.REFER_FRIEND_CREATE_REFERRAL_LINK:
                OnReferralLinkCreated(message, (string)args[0]);
                break;
            case APIActionList.REFER_FRIEND_SAVE_INVITEE_TO_DB:
                RewardInvitee();
                break;
        }
    }

    private void OnAPIActionFail(string actionName, IAPIProxy apiProxy, string message, params object[] args)
    {
        switch (actionName)
        {
            case APIActionList.REFER_FRIEND_CREATE_REFERRAL_LINK:
                Debug.LogError("ReferralManager; link not created: " + message);
                MenuManager.Instance.Show<MessageMenu>(LanguageManager.GetText("NO_INTERNET_CONNECTION").ToUpper(), LanguageManager.GetText("NO_INTERNET_CONNECTION_MESSAGE"));
                break;
            case APIActionList.REFER_FRIEND_SAVE_INVITEE_TO_DB:
                // The code may be tried again from a later invite.
                Singleton<SaveAndLoadProxy>.Instance.Delete(SAVE_KEY_INSTALLED_WITH_CODE);
                break;
        }
    }

    /// <summary>
    /// A new code is written to the database as this player's inviter code before the link is
    /// shared, so invitees can be matched to it.
    /// </summary>
    private void OnReferralLinkCreated(string link, string code)
    {
        if (code != ReferralCode)
        {
            ReferralCode = code;
            Singleton<APIManager>.Instance.ReportAPIAction(APIActionList.REFER_FRIEND_SAVE_INVITER_TO_DB, code);
        }

        ReferralLink = link;

        NativeShare.Share(LanguageManager.GetText("REFER_FRIEND_SHARE_SUBJECT"), LanguageManager.GetText("REFER_FRIEND_SHARE_MESSAGE"), link);

        if (OnInviteSend != null)
        {
            OnInviteSend();
        }
    }

    private void RewardInvitee()
    {
        int amount = GetRewardAmount();

        MenuManager.Instance.Show<ReferFriendMenu>(
            LanguageManager.GetText("REFER_FRIEND").ToUpper(),
            LanguageManager.GetText("REFER_FRIEND_INVITEE_REWARD_TITLE"),
            LanguageManager.GetText("REFER_FRIEND_INVITEE_REWARD_MESSAGE").Replace("{amount}", UITools.StringFormatCurrency(amount)),
            (Action)RaiseInviteeReceivedReward,
            amount);

        if (OnRequirementShown != null)
        {
            OnRequirementShown();
        }
    }

    private void RaiseInviteeReceivedReward()
    {
        if (OnInviteeReceivedReward != null)
        {
            OnInviteeReceivedReward();
        }
    }

    private void RaiseReceivedInviteCode(string situation)
    {
        if (OnReceivedInviteCode != null)
        {
            OnReceivedInviteCode(situation);
        }
    }

    private SavedProcessedInvitees LoadProcessedInvitees()
    {
        string saved = Singleton<SaveAndLoadProxy>.Instance.Load(SAVE_KEY_PROCESSED_INVITEES);
        if (string.IsNullOrEmpty(saved))
        {
            return new SavedProcessedInvitees();
        }
        return JsonUtility.FromJson<SavedProcessedInvitees>(saved);
    }
}

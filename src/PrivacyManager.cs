using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// GDPR consent for the game's backend. Players from the EU/EEA (by the country of their backend
/// account) must accept the privacy policy before their data goes to the backend; the buddy asks
/// them once, and the answer is saved.
/// </summary>
public class PrivacyManager : Singleton<PrivacyManager>
{
    public static Action OnPolicyAccepted;
    public static Action OnPolicyDeclined;

    public const string SAVE_KEY_CONSENT_GIVEN = "PrivacyConsentGiven";
    public const string SAVE_KEY_PENDING_CONSENT = "PrivacyPendingConsent";

    private const string CONSENT_MESSAGE_KEY = "CONSENT_MESSAGE";

    private static readonly List<string> CONSENT_COUNTRIES = new List<string>
    {
        "AT", "BE", "BG", "HR", "CY", "CZ", "DK", "EE", "FI", "FR", "DE", "GR", "HU", "IE", "IT", "LV",
        "LT", "LU", "MT", "NL", "PL", "PT", "RO", "SK", "SI", "ES", "SE", "GB", "IS", "LI", "NO",
    };

    /// <summary>
    /// False only for an account that needs consent and has not given it.
    /// </summary>
    public bool BackendAllowed(UserAccountDetails accountDetails)
    {
        return !ConsentNeeded(accountDetails) || Singleton<SaveAndLoadProxy>.Instance.HasKey(SAVE_KEY_CONSENT_GIVEN);
    }

    /// <summary>
    /// Asks for consent when the account needs it and none is saved; the question stays pending in
    /// the save until it is answered.
    /// </summary>
    public void CheckSaveDataIfConsentIsNeeded(UserAccountDetails accountDetails)
    {
        // With no question to ask, the login goes on as if the policy had been accepted.
        if (!ConsentNeeded(accountDetails) || Singleton<SaveAndLoadProxy>.Instance.HasKey(SAVE_KEY_CONSENT_GIVEN))
        {
            if (OnPolicyAccepted != null)
            {
                OnPolicyAccepted();
            }
            return;
        }

        Singleton<SaveAndLoadProxy>.Instance.SaveInt(SAVE_KEY_PENDING_CONSENT, 1);

        Singleton<PersonalMessageManager>.Instance.ForceShowMessage(new PersonalMessageParams(
            PersonalMessageType.Buddy, CONSENT_MESSAGE_KEY, null,
            "ACCEPT", AcceptPolicy,
            "DECLINE", DeclinePolicy));
    }

    public void AcceptPolicy()
    {
        Singleton<SaveAndLoadProxy>.Instance.SaveInt(SAVE_KEY_CONSENT_GIVEN, 1);
        Singleton<SaveAndLoadProxy>.Instance.Delete(SAVE_KEY_PENDING_CONSENT);
        MenuManager.Instance.Hide("PersonalMessageMenu");

        if (OnPolicyAccepted != null)
        {
            OnPolicyAccepted();
        }
    }

    public void DeclinePolicy()
    {
        Singleton<SaveAndLoadProxy>.Instance.Delete(SAVE_KEY_PENDING_CONSENT);
        MenuManager.Instance.Hide("PersonalMessageMenu");

        if (OnPolicyDeclined != null)
        {
            OnPolicyDeclined();
        }
    }

    private bool ConsentNeeded(UserAccountDetails accountDetails)
    {
        return accountDetails != null
            && !string.IsNullOrEmpty(accountDetails.countryCode)
            && CONSENT_COUNTRIES.Contains(accountDetails.countryCode.ToUpperInvariant());
    }
}

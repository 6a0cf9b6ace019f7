/*
 * Fetches the player's account details from GameSparks and returns them as UserAccountDetails. Any
 * action routed here sends the request, and the reply completes or fails that same action name.
 */
using System.Collections.Generic;
using UnityEngine;

using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class GSAccountDetailsAPIProxy : IAPIProxy {
    private int _instanceId = 0;
    private List<string> _interestedActions = new List<string>() { "backendAccountDetails" };

    public GSAccountDetailsAPIProxy() { }

    public List<string> interestedActions {
        get {
            return _interestedActions;
        }
    }

    public int instanceId {
        get {
            return _instanceId;
        }
        set {
            _instanceId = value;
        }
    }

    /// <summary>
    /// actionName and args are not checked; whatever action arrives is answered with account
    /// details under its own name.
    /// </summary>
    public void ReportAction(string actionName, BuildPlatform platform, params object[] args) {
        new AccountDetailsRequest().Send((response) =>
        {
            if (!response.HasErrors)
            {
                UserAccountDetails accountDetails = new UserAccountDetails();
                // A null or empty country is replaced with "UNKNOWN", so callers always get a
                // non-empty country code.
                accountDetails.countryCode = string.IsNullOrEmpty(response.Location.Country) ? "UNKNOWN" : response.Location.Country;
                accountDetails.userId = response.UserId;

                Singleton<APIManager>.Instance.CompleteAPIAction(actionName, this, string.Empty, accountDetails);
            }
            else
            {
                // On failure the GameSparks error JSON is passed on as the message.
                Singleton<APIManager>.Instance.FailAPIAction(actionName, this, response.Errors.JSON);
            }
        });
    }

    public void Start()
    {
    }
}

/*
 * Sends a GameSparks ADD_FRIEND_BY_CODE event carrying a friend code and an end time. The response
 * JSON is then passed back on success, and the error JSON on failure, under the action name that
 * came in.
 */
using System;
using System.Collections.Generic;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using UnityEngine;
using System.Globalization;

public class GSAddFriendByCodeAPIProxy : IAPIProxy {
    private int _instanceId = 0;
    private List<string> _interestedActions = new List<string>() { "backendAddFriendByCode" };

    public GSAddFriendByCodeAPIProxy() { }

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

    public void ReportAction(string actionName, BuildPlatform platform, params object[] args) {
        // The code is read with "as", so a non-string first argument becomes null instead of
        // throwing; an empty args array throws.
        string friendCode = args[0] as string;
        string endTime;
        // The sortable "s" format gives yyyy-MM-ddTHH:mm:ss in the current local time, ten years
        // ahead.
        endTime = DateTime.Now.AddYears(10).ToString("s", DateTimeFormatInfo.InvariantInfo);
        // Removing the last three characters drops ":ss", so the value becomes yyyy-MM-ddTHH:mmZ.
        endTime = endTime.Substring(0, endTime.Length - 3) + "Z";
        new LogEventRequest()
            .SetEventKey("ADD_FRIEND_BY_CODE")
            .SetEventAttribute("FriendCode", friendCode)
            .SetEventAttribute("EndTime", endTime)
            .Send((response) =>
            {
                if (!response.HasErrors)
                {
                    Debug.Log("Created friend request by code");
                    Singleton<APIManager>.Instance.CompleteAPIAction(actionName, this, response.JSONString);
                }
                else
                {
                    Debug.Log("Error creating friend request by code");
                    Singleton<APIManager>.Instance.FailAPIAction(actionName, this, response.Errors.JSON);
                }
            });
    }

    public void Start()
    {
    }
}

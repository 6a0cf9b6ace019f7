// Stand-in for the AppsFlyer SDK: calls are accepted and dropped; no conversion data ever arrives.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AppsFlyer : MonoBehaviour
{
    public static void init(string devKey)
    {
    }

    public static void setAppID(string appId)
    {
    }

    public static void setIsDebug(bool shouldEnable)
    {
    }

    public static void setCurrencyCode(string currencyCode)
    {
    }

    public static void setCustomerUserID(string customerUserId)
    {
    }

    public static void loadConversionData(string callbackObject)
    {
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
    }
}

public class AppsFlyerTrackerCallbacks : MonoBehaviour
{
    public static event Action<string> OnReceiveConversionData;
    public static event Action<string> OnReceiveConversionDataWithError;
}

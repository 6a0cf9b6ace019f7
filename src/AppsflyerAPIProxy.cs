/*
 * Sends attribution events to AppsFlyer from game events rather than from APIManager actions. Its
 * interestedActions list is empty, so ReportAPIAction never reaches it. Start configures the SDK
 * and then subscribes to purchase completions and session-count changes, which become purchase and
 * first-session events.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class AppsflyerAPIProxy : IAPIProxy
{
    int _instanceId;
    
    private List<string> _interestedActions = new List<string>() { };
    
    public List<string> interestedActions { get { return _interestedActions;} }

    public int instanceId
    {
        get { return _instanceId; }
        set { _instanceId = value; }
    }
    
    public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
    {
    }


    void IAPIProxy.Start()
    {
        ConfigureSDK();
        HandleListeners(true);
        
    }

    private void ConfigureSDK()
    {
        // The name of this callback object is what loadConversionData receives below.
        GameObject go = new GameObject("AppsFlyerTrackerCallbacks"); // Create gameobject
        AppsFlyerTrackerCallbacks callbackHandler = go.AddComponent<AppsFlyerTrackerCallbacks>(); // Add the tracker
        AppsFlyer.setIsDebug(Debug.isDebugBuild);
        AppsFlyer.setCurrencyCode("USD");
        // Uses DeltaDNA's user id, so both services see the player under one id.
        AppsFlyer.setCustomerUserID(DeltaDNA.DDNA.Instance.UserID);
        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.setAppID("com.youdagames.pokerworld");
        AppsFlyer.loadConversionData(callbackHandler.name);
    }

    /// <summary>
    /// Passing false detaches the same two handlers that true attaches.
    /// </summary>
    private void HandleListeners(bool add)
    {
        if (add)
        {
            UnityInAppAPIProxy.OnTransactionCompleted += OnTransactionCompleted;
            SessionInfo.OnSessionCountChanged += OnSessionCountChanged;
        }
        else
        {
            UnityInAppAPIProxy.OnTransactionCompleted -= OnTransactionCompleted;
            SessionInfo.OnSessionCountChanged -= OnSessionCountChanged;
        }
    }
    
    private void OnSessionCountChanged(int sessionCount, int previousSessionTime)
    {
        // Fires only when the count reaches 2 and reports facts about the first session, which is
        // why every event name starts with session1.
        if (sessionCount == 2)
        {
            var eventName = string.Empty;
            var levelId = Singleton<LevelManager>.Instance.GetUserLevel();
            if (levelId >= 2)
            {
                // Example: level 7 gives session1_reachedLevel7, while levels below 2 send
                // nothing.
                eventName = "session1_reachedLevel" + levelId;
                AppsFlyer.trackRichEvent(eventName, new Dictionary<string, string>());
            }

            if (ShopManager.Instance.GetProductBoughtAmount() > 0)
            {
                eventName = "session1_paymentDone";
                AppsFlyer.trackRichEvent(eventName, new Dictionary<string, string>());
            }

            // Converts seconds to whole minutes and sends only the highest bucket passed. Example:
            // 3000 seconds is 50 minutes, which is not above 50, so only the 40-minute event goes
            // out. A session of 30 minutes or less sends none.
            var sessionTimeInMinutes = Mathf.FloorToInt(previousSessionTime / 60f);
            if (sessionTimeInMinutes > 60)
            {
                AppsFlyer.trackRichEvent("session1_sessionTimeGreater60",  new Dictionary<string, string>());
            }
            else if (sessionTimeInMinutes > 50)
            {
                AppsFlyer.trackRichEvent("session1_sessionTimeGreater50",  new Dictionary<string, string>());
            }
            else if (sessionTimeInMinutes > 40)
            {
                AppsFlyer.trackRichEvent("session1_sessionTimeGreater40", new Dictionary<string, string>());
            }
            else if (sessionTimeInMinutes > 30)
            {
                AppsFlyer.trackRichEvent("session1_sessionTimeGreater30", new Dictionary<string, string>());
            }
        }
    }

    private void OnGameProgressChanged(int sessionCount)
    {
        var eventName = "gameProgress_" + Singleton<GameProgressInfo>.Instance.GameProgress;
        
        AppsFlyer.trackRichEvent(eventName, new Dictionary<string,string>());
    }

    private void OnTransactionCompleted(ShopProduct shopProduct, PurchaseEventArgs e)
    {
        var eventValues = new Dictionary<string, string>();
        
        // Each completed transaction is reported as one unit at the product's price, in the
        // product's own currency.
        eventValues.Add("af_currency", shopProduct.priceCurrencyCode);
        eventValues.Add("af_revenue", shopProduct.price.ToString());
        eventValues.Add("af_quantity", "1");
        
        AppsFlyer.trackRichEvent("af_purchase", eventValues);
    }
}

/*
 * Forwards game analytics events to the GameAnalytics SDK through one persistent component. Awake
 * keeps the first instance in a static field and destroys later copies, so callers reach it
 * through Analytics.Instance. Design, resource-flow and custom-dimension calls pass straight to
 * the SDK, while purchases first have their receipt parsed for Google Play data.
 */
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.Purchasing;
using JsonUtility = UnityEngine.JsonUtility;

public class Analytics : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake to run and null until then.
    /// </summary>
    public static Analytics Instance;
    public Analytics()
    {
    }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            Debug.Log("Analytics Awake");
        }
        else
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }

    public void Log(string screen, string action)
    {
    }

    public void Log(string screenName)
    {
    }

    public void LogDesign(string eventName, float eventValue)
    {
        GameAnalytics.NewDesignEvent(eventName, eventValue);
    }

    public void LogBusiness(string currency, int amount, string itemType, string itemId, PurchaseEventArgs e)
    {
        // A purchase with no receipt, an unparsable receipt, or one lacking a "Payload" key sends
        // no business event.
        if (e.purchasedProduct.hasReceipt)
        {
            var receiptObj =
                MiniJsonExtensions.HashtableFromJson(e.purchasedProduct.receipt);
            if (receiptObj != null)
                if (receiptObj.ContainsKey("Payload"))
                {
                    var payload = receiptObj["Payload"].ToString();
                    // The Payload value is itself JSON, holding the purchase json and signature
                    // that the SDK call expects.
                    var googlePlayPayload = JsonUtility.FromJson<GooglePlayPayload>(payload);

                    GameAnalytics.NewBusinessEventGooglePlay(currency, amount, itemType, itemId,
                        "cartType",
                        googlePlayPayload.json, googlePlayPayload.signature);
                }
        }
    }

    public void LogSink(string resourceType, long difference, string id, string itemType)
    {
        // Sink and source differ only in flow type, and difference is passed on unchanged.
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, resourceType, difference, itemType, id);
    }

    public void LogSource(string resourceType, long difference, string id, string itemType)
    {
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, resourceType, difference, itemType, id);
    }

    public void SetCustomDimension(int dimensionNumber, string customDimension)
    {
        // Only dimension numbers 1 to 3 are handled; any other number is silently ignored.
        switch (dimensionNumber)
        {
            case 1:
                GameAnalytics.SetCustomDimension01(customDimension);
                break;
            case 2:
                GameAnalytics.SetCustomDimension02(customDimension);
                break;
            case 3:
                GameAnalytics.SetCustomDimension03(customDimension);
                break;
        }
    }
}

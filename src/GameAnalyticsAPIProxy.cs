/*
 * Adapter that forwards analytics actions routed by APIManager to the GameAnalytics SDK.
 * ReportAction handles only the names listed in interestedActions and ignores any other name. For
 * each one it unpacks the positional args and calls a matching Log or Set method, which makes a
 * single SDK call. Start reports the proxy ready at once, with no setup of its own.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using GameAnalyticsSDK;
using UnityEngine.Purchasing;


public class GameAnalyticsAPIProxy : IAPIProxy
{

    private int _instanceId;

    private List<String> _interestedActions = new List<String>()
    {
        "logDesignEvent",
        "logBusinessEvent",
        "logSinkEvent",
        "logSourceEvent",
        "SetCustomDimension",
    };

    public List<String> interestedActions
    {
        get
        {
            return _interestedActions;
        }
    }

    public int instanceId
    {
        get
        {
            return _instanceId;
        }
        set
        {
            _instanceId = value;
        }
    }

    /// <summary>
    /// Args are positional and cast directly. The (string) and (int) casts throw
    /// InvalidCastException unless the boxed value has exactly that type, and too few args throw
    /// IndexOutOfRangeException. Convert.ToSingle and Convert.ToInt64 accept any convertible
    /// number, so a design value passed as the int 5 becomes 5f.
    /// </summary>
    public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
    {
        switch (actionName)
        {
            case "logDesignEvent":
                LogDesign((string)args[0], Convert.ToSingle(args[1]));
                break;
            case "logBusinessEvent":
                LogBusiness((string)args[0], (int)args[1], (string)args[2], (string)args[3], (PurchaseEventArgs)args[4]);
                break;
            case "logSinkEvent":
                LogSink((string)args[0], Convert.ToInt64(args[1]), (string)args[2], (string)args[3]);
                break;
            case "logSourceEvent":
                LogSource((string)args[0], Convert.ToInt64(args[1]), (string)args[2], (string)args[3]);
                break;
            case "SetCustomDimension":
                SetCustomDimension((int)args[0], (string)args[1]);
                break;
        }
    }

    public void Start()
    {
        APIManager.Instance.APIReady( this, true, string.Empty );
    }

    public void LogDesign( string eventName, float eventValue )
    {
        GameAnalytics.NewDesignEvent( eventName, eventValue );
    }

    /// <summary>
    /// Logs only when the purchased product has a receipt whose JSON contains a Payload key. That
    /// payload string is parsed as a GooglePlayPayload, and its json and signature go to the Google
    /// Play business event. Any other receipt logs nothing.
    /// </summary>
    public void LogBusiness( string currency, int amount, string itemType, string itemId, PurchaseEventArgs e)
    {
        if ( e.purchasedProduct.hasReceipt )
        {
            Dictionary<string, object> dict = MiniJsonExtensions.HashtableFromJson( e.purchasedProduct.receipt );

            if( dict != null && dict.ContainsKey( "Payload" ) )
            {
                var receiptGooglePayload = dict[ "Payload" ].ToString();

                GooglePlayPayload gPayPayload = JsonUtility.FromJson<GooglePlayPayload>( receiptGooglePayload );

                GameAnalytics.NewBusinessEventGooglePlay( currency, amount, itemType, itemId, "cartType", gPayPayload.json, gPayPayload.signature );
            }
        }
    }

    /// <summary>
    /// The SDK receives itemType before id, the reverse of this method's parameter order; Sink and
    /// Source differ only in flow type.
    /// </summary>
    public void LogSink(string resourceType, long difference, string id, string itemType)
    {
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, resourceType, difference, itemType, id);
    }

    public void LogSource(string resourceType, long difference, string id, string itemType)
    {
        GameAnalytics.NewResourceEvent( GAResourceFlowType.Source, resourceType, difference, itemType, id );
    }

    /// <summary>
    /// Only dimension numbers 1 to 3 map to an SDK slot; any other number is ignored without error.
    /// </summary>
    public void SetCustomDimension( int dimensionNumber, string customDimension )
    {
        switch( dimensionNumber )
        {
            case 1: GameAnalytics.SetCustomDimension01( customDimension ); break;
            case 2: GameAnalytics.SetCustomDimension02( customDimension ); break;
            case 3: GameAnalytics.SetCustomDimension03( customDimension ); break;
        }
    }
}

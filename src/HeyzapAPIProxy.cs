/*
 * Ad proxy that drives Heyzap interstitial and incentivized ads for APIManager. ReportAction turns
 * show and fetch requests into SDK calls. Two display listeners registered in Start turn SDK state
 * strings back into CompleteAPIAction or FailAPIAction for the matching action name. A request
 * therefore usually returns at once and its outcome arrives later through a listener, unless an ad
 * is already cached or already missing. Every show path also starts fetching the next ad.
 */
using UnityEngine;
using Heyzap;
using System.Collections.Generic;
using System;

public class HeyzapAPIProxy : IAPIProxy
{
    private const string HEYZAP_PUBLISHER_ID = "YOUR_HEYZAP_PUBLISHER_ID";

    private int _instanceId;

    private List<String> _interestedActions = new List<String>()
    {
        "showInterstitialAd",
        "showIncentivizedAd",
        "fetchInterstitialAd",
        "fetchIncentivizedAd"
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
    /// A fetch request completes immediately when an ad is already cached, with no listener
    /// callback. Otherwise its outcome arrives later through the listener's available or
    /// fetch_failed state. Unknown action names are ignored.
    /// </summary>
    public void ReportAction( string actionName, BuildPlatform platform, params object[] args )
    {
        switch ( actionName )
        {
            case "showInterstitialAd":
                ShowInterstitial();
                break;
            case "showIncentivizedAd":
                ShowIncentivized();
                break;
            case "fetchIncentivizedAd":
                if ( HZIncentivizedAd.IsAvailable() )
                {
                    APIManager.Instance.CompleteAPIAction( "fetchIncentivizedAd", this, string.Empty );
                }
                else
                {
                    FetchIncentivized();
                }
                break;
            case "fetchInterstitialAd":

                if( HZInterstitialAd.IsAvailable() )
                    APIManager.Instance.CompleteAPIAction("fetchInterstitialAd", this, string.Empty);
                else
                    FetchInterstitial();

                break;

        }
    }

    public void Start()
    {
        // In the incentivized listener, available is rechecked with IsAvailable before completing,
        // so an available event with nothing loaded becomes a failure. A show ends through the
        // incentivized_result states with a success flag, not on hide.
        HZIncentivizedAd.AdDisplayListener listener1 = delegate ( string adState, string adTag )
        {
            if ( adState.Equals( "available" ) )
            {
                if ( HZIncentivizedAd.IsAvailable() )
                {
                    APIManager.Instance.CompleteAPIAction( "fetchIncentivizedAd", this, string.Empty );
                }
                else
                {
                    APIManager.Instance.FailAPIAction( "fetchIncentivizedAd", this, string.Empty );
                }
            }

            if ( adState.Equals( "fetch_failed" ) )
            {
                APIManager.Instance.FailAPIAction( "fetchIncentivizedAd", this, string.Empty );
            }

            if ( adState.Equals( "incentivized_result_complete" ) )
            {
                IncentivizedFinished( true );
            }

            if ( adState.Equals( "incentivized_result_incomplete" ) )
            {
                IncentivizedFinished( false );
            }
        };

        // Besides fetch results, the interstitial listener completes a pending showInterstitialAd
        // on hide and fails it on failed, so a show completes only once the ad is closed.
        HZInterstitialAd.AdDisplayListener listener2 = delegate ( string adState, string adTag )
        {
            if ( adState.Equals( "available" ) )
            {
                if ( HZInterstitialAd.IsAvailable() )
                {
                    APIManager.Instance.CompleteAPIAction( "fetchInterstitialAd", this, string.Empty );
                }
                else
                {
                    APIManager.Instance.FailAPIAction( "fetchInterstitialAd", this, string.Empty );
                }
            }

            if ( adState.Equals( "fetch_failed" ) )
            {
                APIManager.Instance.FailAPIAction( "fetchInterstitialAd", this, string.Empty );
            }

            if ( adState.Equals( "hide" ) )
            {
                APIManager.Instance.CompleteAPIAction( "showInterstitialAd", this, string.Empty );
            }

            if( adState.Equals("failed" ) )
            {
                APIManager.Instance.FailAPIAction("showInterstitialAd", this, String.Empty);
            }
        };

        // Listeners are set before HeyzapAds.Start, so state callbacks raised after the SDK starts
        // already have a handler.
        HZIncentivizedAd.SetDisplayListener( listener1 );
        HZInterstitialAd.SetDisplayListener( listener2 );

		HeyzapAds.Start( HEYZAP_PUBLISHER_ID, HeyzapAds.FLAG_NO_OPTIONS );

        // Readiness is reported right after starting, without waiting for any ad to load.
        APIManager.Instance.APIReady( this, true, string.Empty );
    }

    /// <summary>
    /// When no ad is cached, the show fails immediately; a fetch follows either way, so the next
    /// request can find an ad.
    /// </summary>
    void ShowInterstitial()
    {
        if (HZInterstitialAd.IsAvailable())
        {
	            HZInterstitialAd.Show();
        }
        else
        {
            APIManager.Instance.FailAPIAction("showInterstitialAd", this, string.Empty);
        }

        FetchInterstitial();
    }

    void ShowIncentivized()
    {
        if ( HZIncentivizedAd.IsAvailable() )
        {
            HZIncentivizedAd.Show();
        }
        else
        {
            APIManager.Instance.FailAPIAction( "showIncentivizedAd", this, string.Empty );
        }

        FetchIncentivized();
    }

    /// <summary>
    /// success is passed as an extra argument, so handlers of showIncentivizedAd can tell whether
    /// the incentivized_result_complete state was received.
    /// </summary>
    void IncentivizedFinished( bool success )
    {
        APIManager.Instance.CompleteAPIAction( "showIncentivizedAd", this, string.Empty, success );

        FetchIncentivized();
    }

    /// <summary>
    /// Fetches only when nothing is cached, so the fetch after a show does not request an ad that
    /// is already loaded.
    /// </summary>
    void FetchInterstitial()
    {
        if( !HZInterstitialAd.IsAvailable() )
            HZInterstitialAd.Fetch();
    }

    void FetchIncentivized()
    {
        if ( !HZIncentivizedAd.IsAvailable() )
        {
            HZIncentivizedAd.Fetch();
        }
    }
}

/*
 * Shows Unity Ads interstitial and rewarded videos and reports each result to the APIManager.
 * Start initializes the SDK with the Android or iOS game id for the matching build platform, then
 * declares the proxy ready. Rewarded results complete the action rather than fail it, with a flag
 * that is true only when the video finished.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsAPIProxy : IAPIProxy 
{
	
	List<string> _interestedActions = new List<string>() {"showInterstitialAd", "showIncentivizedAd", "fetchInterstitialAd", "fetchIncentivizedAd"};
	
	private int _instanceId;
	public List<string> interestedActions {get{return _interestedActions;}}
	public int instanceId { get { return _instanceId;} set { _instanceId = value; } }

	public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
	{
		switch(actionName)
		{
			// Interstitials complete without a flag, while rewarded ads add a bool.
			case "showInterstitialAd":
			ShowInterstitial();
			break;

			case "showIncentivizedAd":
			ShowIncentivized();
			break;

			//unity ads doesn't need to fetch ads separately, so we just upload api action result to test the flow
			case "fetchIncentivizedAd":
			Singleton<APIManager>.Instance.CompleteAPIAction("fetchIncentivizedAd", this, string.Empty);
			break;

			case "fetchInterstitialAd":
			Singleton<APIManager>.Instance.CompleteAPIAction("fetchInterstitialAd", this, string.Empty);

			break;
		}
	}

	public void Start()
	{
		if (GameManager.Instance.buildPlatform == BuildPlatform.GooglePlay)
		{
			Advertisement.Initialize( GameConfig.UNITY_ADS_GAMEID_ANDROID );
		}
		else
		if (GameManager.Instance.buildPlatform == BuildPlatform.iOS)
		{
			Advertisement.Initialize( GameConfig.UNITY_ADS_GAMEID_IOS );
		}

		// Called on every platform, including ones where the SDK was not initialized.
		Singleton<APIManager>.Instance.APIReady(this);	
	}

	void ShowInterstitial()
	{
        Debug.Log("UnityAds; ShowInterstitial");

		var options = new ShowOptions {resultCallback = ShowInterstitialComplete};
		// No readiness check; the callback completes the action whatever the result.
		Advertisement.Show("video", options);
	}

	void ShowInterstitialComplete(ShowResult result)
	{
        Debug.Log("ShowInterstitialComplete; result:" + result);
        
		Singleton<APIManager>.Instance.CompleteAPIAction("showInterstitialAd", this, string.Empty);
	}

	void ShowIncentivized()
	{
		Debug.Log("UnityAds; ShowIncentivized; Advertisement.IsReady(rewardedVideo):" + Advertisement.IsReady("rewardedVideo"));
		// When the rewardedVideo placement is not ready, the result is reported synchronously as
		// Failed.
		if (Advertisement.IsReady("rewardedVideo"))
		{
			var options = new ShowOptions {
				resultCallback = HandleShowResult
			};
			Advertisement.Show( "rewardedVideo", options );
		}
		else
		{
			HandleShowResult(ShowResult.Failed);
		}
	}

	void HandleShowResult (ShowResult result)
	{
		Debug.Log("HandleShowResult; result:"+result);
		// Skipped and Failed are both reported as completions with false, never through
		// FailAPIAction.
		switch (result)
		{
			case ShowResult.Finished:
				Debug.Log ("The ad was successfully shown.");
				Singleton<APIManager>.Instance.CompleteAPIAction("showIncentivizedAd", this, string.Empty, true);
				break;
			case ShowResult.Skipped:
				Debug.Log ("The ad was skipped before reaching the end.");
				Singleton<APIManager>.Instance.CompleteAPIAction("showIncentivizedAd", this, string.Empty, false);
				break;
			case ShowResult.Failed:
				Debug.LogError ("The ad failed to be shown.");
				Singleton<APIManager>.Instance.CompleteAPIAction("showIncentivizedAd", this, string.Empty, false);
				break;
		}
	}

}

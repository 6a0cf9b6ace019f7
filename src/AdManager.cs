/*
 * Wraps ad requests made as APIManager action names and turns their success or failure callbacks
 * into static events for incentivized and interstitial ads. Init attaches the handlers, then asks
 * for an interstitial fetch and an "abTest" reply that may lower the per-location match
 * thresholds. ShowInterstitialAd sets time scale to zero and requests an ad only when ads are
 * activated and the saved match count reaches the location's threshold; the API callbacks restore
 * time scale and raise OnInterstitialFinished. Incentivized availability is a cached flag set by
 * fetch replies and cleared on show or failed fetch.
 */
using System;
using System.Collections.Generic;

public class AdManager : Singleton<AdManager>
{
	public delegate void AdFinishedDelegate(bool success);
	public static AdFinishedDelegate OnIncentivizedFinished;
	
	public delegate void IncentivizedAvailable();
	public static IncentivizedAvailable OnIncentivizedAvailable;
	
	public delegate void InterstitialFinishedDelegate(bool showedAd);
	public static InterstitialFinishedDelegate OnInterstitialFinished;
	
	/// <summary>
	/// Minimum totalMatchesPlayed per ad location; the POKER_START value also gates every location
	/// through AreAdsActivated.
	/// </summary>
	private Dictionary<AdTiming, int> _matchesPlacedToAllowAd;
	private bool _incentivizedAdAvailable;
	
	public AdManager()
	{
		_matchesPlacedToAllowAd = new Dictionary<AdTiming, int>()
		                          {
			                          {AdTiming.POKER_START, 5},
			                          {AdTiming.POKER_START_SAVEGAME, 6},
			                          {AdTiming.POKER_END, 11},
			                          {AdTiming.BLACKJACK_START, 11}
		                          };
	}
	
	public bool IncentivedAdAvailable { get { return _incentivizedAdAvailable; } }
	
	public void Init()
	{
		// Handlers are attached before the requests below so a reply arriving during those calls
		// still reaches OnAPIActionComplete.
		AddListeners(true);
		APIManager.Instance.ReportAPIAction("fetchInterstitialAd");
		APIManager.Instance.ReportAPIAction("abTest", new object[]{"adInit"});
	}
	public override void OnDestroy()
	{
		AddListeners(false);
		base.OnDestroy();
	}
	
	private void AddListeners(bool add)
	{
		if(add)
		{
			APIManager.OnAPIActionComplete += OnAPIActionComplete;
			APIManager.OnAPIActionFail += OnAPIActionFail;
			
			GameEvents.OnMenuShown += OnMenuShown;
		}
		else
		{
			APIManager.OnAPIActionComplete -= OnAPIActionComplete;
			APIManager.OnAPIActionFail -= OnAPIActionFail;
			
			GameEvents.OnMenuShown -= OnMenuShown;
		}
	}
	
	private void OnAPIActionComplete(string actionName, IAPIProxy apiProxy, string message, object[] args)
	{
		switch(actionName)
		{
		case "showIncentivizedAd":
			if(args != null && args.Length > 0 && args[0] != null)
			{
				// A missing or null first argument skips the finished event, but a new
				// incentivized fetch is still requested.
				IncentivizedFinished((bool)args[0]);
			}
			APIManager.Instance.ReportAPIAction("fetchIncentivizedAd");
			break;
		case "fetchIncentivizedAd":
			_incentivizedAdAvailable = true;
			if(OnIncentivizedAvailable != null)
			{
				OnIncentivizedAvailable();
			}
			break;
		case "showInterstitialAd":
			// Undoes the zero time scale set in ShowInterstitialAd; the fail handler does the
			// same.
			UnityEngine.Time.timeScale = 1.0f;
			InterstitialShownCount++;
			if(OnInterstitialFinished != null)
			{
				OnInterstitialFinished(true);
			}
			break;
		case "abTest":
			// The fallback value 5 matches no case in HandleABCTest, so the constructor thresholds
			// stay in place.
			if(message == "adInit")
			{
				Dictionary<string, object> returnData = (Dictionary<string, object>)args[0];
				if(returnData != null && returnData.ContainsKey("itemAmount"))
				{
					HandleABCTest(Convert.ToInt32(returnData["itemAmount"]));
				}
				else
				{
					HandleABCTest(5);
				}
			}
			break;
		}
	}
	
	private void OnAPIActionFail(string actionName, IAPIProxy apiProxy, string message, object[] args)
	{
		switch(actionName)
		{
		case "fetchIncentivizedAd":
			_incentivizedAdAvailable = false;
			break;
		case "showInterstitialAd":
			UnityEngine.Time.timeScale = 1.0f;
			if(OnInterstitialFinished != null)
			{
				OnInterstitialFinished(false);
			}
			break;
		}
	}
	
	/// <summary>
	/// Replaces all four thresholds only for 3 or 4; e.g. 3 gives POKER_START 3,
	/// POKER_START_SAVEGAME 4, POKER_END 9, BLACKJACK_START 9. Any other value leaves them
	/// unchanged.
	/// </summary>
	private void HandleABCTest(int matchesPlayed)
	{
		switch(matchesPlayed)
		{
		case 3:
			_matchesPlacedToAllowAd[AdTiming.POKER_START] = 3;
			_matchesPlacedToAllowAd[AdTiming.POKER_START_SAVEGAME] = 4;
			_matchesPlacedToAllowAd[AdTiming.POKER_END] = 9;
			_matchesPlacedToAllowAd[AdTiming.BLACKJACK_START] = 9;
			break;
		case 4:
			_matchesPlacedToAllowAd[AdTiming.POKER_START] = 4;
			_matchesPlacedToAllowAd[AdTiming.POKER_START_SAVEGAME] = 5;
			_matchesPlacedToAllowAd[AdTiming.POKER_END] = 10;
			_matchesPlacedToAllowAd[AdTiming.BLACKJACK_START] = 10;
			break;
		}
	}
	
	private void OnMenuShown(string obj)
	{
		if(obj == "FreeChipsMenu")
		{
			APIManager.Instance.ReportAPIAction("fetchIncentivizedAd");
		}
	}
	
	public void ShowIncentivizedAd()
	{
		APIManager.Instance.ReportAPIAction("showIncentivizedAd");
		// Cleared at once, so the flag stays false until a later fetchIncentivizedAd completes.
		_incentivizedAdAvailable = false;
	}
	
	public void ShowInterstitialAd(AdTiming adLocation)
	{
		// Paths that show no ad raise OnInterstitialFinished(false) immediately.
		if(!AreAdsActivated)
		{
			if(OnInterstitialFinished != null)
			{
				OnInterstitialFinished(false);
			}
			return;
		}
		int currentMatchesPlayed = Statistics.Instance.data.totalMatchesPlayed;
		// adLocation must be one of the four keys, or the indexer throws KeyNotFoundException.
		// With defaults, 8 matches passes POKER_START (5) but not POKER_END (11).
		if(currentMatchesPlayed >= _matchesPlacedToAllowAd[adLocation])
		{
			UnityEngine.Time.timeScale = 0;
			APIManager.Instance.ReportAPIAction("showInterstitialAd");
		}
		else
		{
			if(OnInterstitialFinished != null)
			{
				OnInterstitialFinished(false);
			}
		}
	}
	
	public bool AreAdsActivated
	{
		get
		{
			if(CouponManager.Instance.RemoveAdsCouponUsed)
			{
				return false;
			}
			if(ShopManager.Instance == null || Statistics.Instance == null)
			{
				return false;
			}
			if(ShopManager.Instance.TotalMoneySpend > 0)
			{
				return false;
			}
			// With default thresholds, fewer than 5 matches disables ads at every location.
			if(Statistics.Instance.data.totalMatchesPlayed < _matchesPlacedToAllowAd[AdTiming.POKER_START])
			{
				return false;
			}
			return true;
		}
	}
	
	private void IncentivizedFinished(bool success)
	{
		if(OnIncentivizedFinished != null)
		{
			OnIncentivizedFinished(success);
		}
	}
	
	public int InterstitialShownCount
	{
		// Kept in saved storage under "InterstitialShownCount" rather than a field; each completed
		// interstitial reads it and writes back one more.
		get { return SaveAndLoadProxy.Instance.LoadInt("InterstitialShownCount"); }
		private set
		{
			SaveAndLoadProxy.Instance.SaveInt("InterstitialShownCount", value);
		}
	}
}

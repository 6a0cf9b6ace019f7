/*
 * Forwards the game's analytics to APIManager.ReportAPIAction as design, source, sink and business
 * events and custom dimensions, and also logs screen names to a GoogleAnalyticsV4 component found
 * in the scene. One persistent instance subscribes in Awake to static events on the game's
 * managers, and each handler builds a colon-separated event name from the current match, cluster,
 * scene or player values. Once-only events are guarded by keys in SaveAndLoadProxy, either as
 * numbered "analyticsFlow_" flags or as the event string itself, so they persist across sessions.
 * OnDestroy removes every subscription that SubscribeToEvents added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;

/// <summary>
/// Kept as a single instance: the first one sets the static instance, and any later copy destroys
/// its GameObject in Awake.
/// </summary>
public class AnalyticsManager : MonoBehaviour
{
	/// <summary>
	/// Assigned once in Init by a scene search; screen logging in Init and OnSceneLoaded needs a
	/// GoogleAnalyticsV4 to be present when the first instance wakes.
	/// </summary>
	private GoogleAnalyticsV4 _GAv4;

	public static AnalyticsManager instance;

	UserInfo lastInfo;

	/// <summary>
	/// Value of custom dimension 2 for players whose save has no "PlayingSince" key at first Start;
	/// it is written to that key so it is sent only once.
	/// </summary>
	const string DIMENSION02_PLAYING_SINCE_VERSION = "SINCE_1.0.8";
	/// <summary>
	/// Value of custom dimension 2 sent by OnRequirementShown each time it fires, replacing any
	/// earlier value of that dimension.
	/// </summary>
	const string DIMENSION02_RF_INVITEE = "RF_INVITEE";

	/// <summary>
	/// Last cluster sent as custom dimension 1, compared on every scene load so an unchanged
	/// cluster is not reported again.
	/// </summary>
	ClusterID _lastClusterId;


	/// <summary>
	/// Ascending upper bounds used to bucket chip balances; GetChipsCategory returns the first
	/// bound strictly above the balance.
	/// </summary>
	long[] chipsCategories = { 1000, 5000, 10000, 20000, 40000, 80000, 120000, 200000, 400000, 600000, 1000000, 3000000, 15000000, 75000000, 375000000, 2000000000 };
	/// <summary>
	/// Ascending upper bounds for reputation buckets, read the same way by GetReputationCategory.
	/// </summary>
	long[] reputationCategories = { 1000, 2000, 4000, 8000, 16000, 32000, 64000, 128000, 256000, 512000, 1000000 };

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
			Init();
			// DontDestroyOnLoad works only on root objects, so a nested instance stays tied to its
			// parent's scene.
			if (gameObject.transform.parent == null)
			{
				DontDestroyOnLoad(this);
			}
		}
		else
		{
			// The whole GameObject of the duplicate is destroyed, not only this component.
			Destroy(gameObject);
		}
	}

	void Init()
	{
		// Init runs only on the first instance, so the search and subscriptions happen once per
		// surviving manager.
		_GAv4 = FindObjectOfType<GoogleAnalyticsV4>();
		// Logs the scene active at startup directly, alongside the later scene loads that reach
		// OnSceneLoaded.
		_GAv4.LogScreen(SceneManager.GetActiveScene().name);
		SubscribeToEvents();
	}

	void Start()
	{	
		CheckToSetNewDimension02();
	}

	/// <summary>
	/// Only "WorldSceneNew" and "Poker" yield a cluster; any other scene leaves NONE and nothing is
	/// sent. Going from a world scene to a poker match in the same cluster sends nothing, because
	/// _lastClusterId already holds that cluster.
	/// </summary>
	void CheckToSetNewDimension01(Scene currentScene)
	{
		var clusterId = ClusterID.NONE;

		if (currentScene.name == "WorldSceneNew")
		{
			clusterId = WorldManager.Instance.GetActiveCluster();
		}
		else if (currentScene.name == "Poker")
		{
			clusterId = MatchManager.Instance.CurrentSpot.clusterId;
		}

		if (clusterId != ClusterID.NONE && _lastClusterId != clusterId)
		{
			_lastClusterId = clusterId;
			APIManager.Instance.ReportAPIAction("SetCustomDimension", new object[]{1, clusterId.ToString()});
		}
	}

	void CheckToSetNewDimension02()
	{
		// The key is written right after the report, so dimension 2 is set this way once per save,
		// not once per launch.
		if(!SaveAndLoadProxy.Instance.HasKey("PlayingSince"))
		{
			APIManager.Instance.ReportAPIAction("SetCustomDimension", new object[]{2, DIMENSION02_PLAYING_SINCE_VERSION});
			SaveAndLoadProxy.Instance.Save("PlayingSince", DIMENSION02_PLAYING_SINCE_VERSION);
		}
	}

	void SubscribeToEvents()
	{
		Debug.Log("AnalyticsManager SubscribeToEvents");
		StartScreen.LogoStart += OnLogoStart;
		StartScreen.LogoEnd += OnLogoEnd;
		MapEvents.OnIntroStarted += OnIntroStart;		
		MapEvents.OnIntroCompleted += OnIntroCompleted;

		GameEvents.OnTournamentStart += OnMatchStarted;
		GameEvents.OnTournamentFinished  += OnMatchEnded;
		GameEvents.OnUserChipsWon += OnUserChipsWon;
		GameEvents.OnUserTicketsWon += OnUserTicketsWon;
		GameEvents.OnStatusSymbolBought+=OnBoughtStatusSymbol;
		GameEvents.OnFreeChipsEarned += OnFreeChipsEarned;
		GameEvents.OnLikeUs += OnLikeUs;
		GameEvents.OnShare += OnShare;
		GameEvents.OnRateUs += OnRateUs;	
		GameEvents.OnMenuShown += OnMenuShown;
		GameEvents.OnShopShown += OnShopShown;
		DailyChallengeManager.OnChallengeChanged += OnChallengeChanged;
		SceneManager.sceneLoaded += OnSceneLoaded;

		MatchManager.OnMatchPlayed += OnMatchPlayed;
		ReferralManager.OnInviteSend += OnInviteSend;
		ReferralManager.OnInviteeReceivedReward += OnInviteeReceivedReward;
		ReferralManager.OnInviterReceivedReward += OnInviterReceivedReward;
		ReferralManager.OnReceivedInviteCode += OnReceivedInviteCode;
		ReferralManager.OnRequirementShown += OnRequirementShown;
		CouponManager.OnPromoCodeUsed += OnPromoCodeUsed;
	}
	/// <summary>
	/// Delegate removal matches both target and method, so when a destroyed duplicate runs this,
	/// the surviving instance keeps its handlers.
	/// </summary>
	void OnDestroy()
	{
		UnSubscribeToEvents();
	}
	void UnSubscribeToEvents()
	{
		Debug.Log("AnalyticsManager UnSubscribeToEvents");
		StartScreen.LogoStart -= OnLogoStart;
		StartScreen.LogoEnd -= OnLogoEnd;
		MapEvents.OnIntroStarted -= OnIntroStart;		
		MapEvents.OnIntroCompleted -= OnIntroCompleted;

		GameEvents.OnTournamentStart -= OnMatchStarted;
		GameEvents.OnTournamentFinished -= OnMatchEnded;
		GameEvents.OnUserChipsWon -= OnUserChipsWon;
		GameEvents.OnUserTicketsWon -= OnUserTicketsWon;
		GameEvents.OnStatusSymbolBought -= OnBoughtStatusSymbol;
		GameEvents.OnFreeChipsEarned -= OnFreeChipsEarned;
		GameEvents.OnLikeUs -= OnLikeUs;
		GameEvents.OnShare -= OnShare;
		GameEvents.OnRateUs -= OnRateUs;	
		GameEvents.OnMenuShown -= OnMenuShown;
		GameEvents.OnShopShown -= OnShopShown;
		DailyChallengeManager.OnChallengeChanged -= OnChallengeChanged;
		SceneManager.sceneLoaded -= OnSceneLoaded;
		MatchManager.OnMatchPlayed -= OnMatchPlayed;
		ReferralManager.OnInviteSend -= OnInviteSend;
		ReferralManager.OnInviteeReceivedReward -= OnInviteeReceivedReward;
		ReferralManager.OnInviterReceivedReward -= OnInviterReceivedReward;
		ReferralManager.OnReceivedInviteCode -= OnReceivedInviteCode;
		ReferralManager.OnRequirementShown -= OnRequirementShown;
		CouponManager.OnPromoCodeUsed -= OnPromoCodeUsed;
	}

	void OnPromoCodeUsed(string promoCode, string promoType)
	{
		Debug.Log("AnalyticsManager; OnPromoCodeUsed");
		// Reports a count of 1 under "promos:" plus the promo type, then sets custom dimension 3
		// to that type; the code itself is not sent.
		APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{"promos:"+promoType, 1});
		APIManager.Instance.ReportAPIAction("SetCustomDimension", new object[]{3, promoType});
	}

	void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
	{
		_GAv4.LogScreen(scene.name);
		CheckToSetNewDimension01(scene);
	}

	void OnChallengeChanged(DailyChallengeNotificationType dailyChallengeType, DailyChallengeData challengeData)
	{		
		// Converts the zero-based index to one-based, so index 0 is reported as "challenge1".
		int challengeIndex = challengeData.challengeIndex + 1;
		switch (dailyChallengeType)
        {
           // Only these two notification types are logged; any other type falls through the switch
           // and sends nothing.
           case DailyChallengeNotificationType.COOLDOWN_STARTED:
				APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{"dailyChallenges:challenge"+ challengeIndex +":unlocked", 1});
               	break;

            case  DailyChallengeNotificationType.AVAILABILITY_EXPIRED:
               	APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{"dailyChallenges:challenge"+ challengeIndex +":expired", 1});
               	break;
        }
	}

	/// <summary>
	/// Prefers the world manager's active cluster whenever a WorldManager exists and falls back to
	/// the current match spot, then to NONE.
	/// </summary>
	ClusterID GetClusterId()
	{
		if (WorldManager.Instance != null)
			return WorldManager.Instance.GetActiveCluster();
		else if (MatchManager.Instance.CurrentSpot != null)
			return MatchManager.Instance.CurrentSpot.clusterId;
		else
			return ClusterID.NONE;
	}

	void OnFreeChipsEarned(long chips)
	{
		APIManager.Instance.ReportAPIAction("logSourceEvent", new object[]{"Chips", chips, "freeChips", "FreeChips"});
	}

	void OnBoughtStatusSymbol(StatusSymbolInfo obj)
	{
		APIManager.Instance.ReportAPIAction("logSinkEvent", new object[]{"Chips", obj.chips, obj.id, "StatusSymbol"});
	}

	void OnSpotClicked(Spot spot)
	{
		Debug.Log("GA - Send Design");
		// The finishing position stored on the spot is sent as the event value instead of a count
		// of 1.
		APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{"spotCompleted:" + spot.spotId, spot.data.finishedAtPosition});
	}

	void OnMenuShown(string menuShown)
	{
		APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{"menuShown:" + menuShown, 1});
	}
	void OnShopShown(string from)
	{
		Debug.Log("GA - OnShopShown " + from);
		// Sends two events per shop opening, one keyed by the active scene and one by the
		// caller-supplied origin.
		APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{"shop:shown:scene:" + SceneManager.GetActiveScene().name, 1});
		APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{"shop:shown:from:" + from, 1});

	}

	void OnRateUs()
	{
		APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{"rateUs", 1});
	}
	void OnShare()
	{
		APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{"share", 1});
	}

	void OnLikeUs()
	{
		APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{"like", 1});
	}

	void OnInviteSend()
	{
		// The same string is both the event name and the save key; the "_unique" variant is sent
		// only the first time the key is missing.
		string key = "refer_friend:sendInvite";
		APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{key, 1});
		if(!(SaveAndLoadProxy.Instance.HasKey(key)))
		{
			APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{key+"_unique", 1});
			SaveAndLoadProxy.Instance.Save(key,"1");
		}
	}

	void OnReceivedInviteCode(string situation)
	{
		APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{"refer_friend:receivedInviteCode:"+situation, 1});
	}

	void OnRequirementShown()
	{
		APIManager.Instance.ReportAPIAction("SetCustomDimension", new object[]{2, DIMENSION02_RF_INVITEE});
		APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{"refer_friend:requirementShown", 1});
	}
	void OnInviteeReceivedReward()
	{
		APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{"refer_friend:inviteeReceivedReward", 1});
	}
	void OnInviterReceivedReward(int inviteeAmount)
	{
		APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{"refer_friend:inviterReceivedReward", inviteeAmount});
		// The first event carries the invitee amount as its value; the second puts the current
		// reward count into the name with a value of 1.
		APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{"refer_friend:inviterReceivedRewardCount:" + ReferralManager.Instance.ReceivedInviterRewardCount, 1});
	}

	public void LogPurchase(ShopProduct shopProduct, PurchaseEventArgs e = null)
	{
		// Strips the store prefix so only the short product id is reported; ids without the prefix
		// pass through unchanged.
		var productId = shopProduct.id.Replace("com.norvira.pokerworld.", string.Empty);
		var clusterId = GetClusterId();
		// Combines the numeric enum value of the cluster and the product type, for example cluster
		// value 2 gives "C2_" followed by the type.
		var designLog = "C" + (int) clusterId + "_" + shopProduct.type;
		// The price is sent in hundredths, cast to int, which truncates toward zero; e is passed
		// on as given, so it is null when the caller omits it.
		APIManager.Instance.ReportAPIAction("logBusinessEvent", new object[]{shopProduct.priceCurrencyCode, (int) (100*shopProduct.price), designLog, productId, e});
		Debug.Log("OnBoughtShopProduct " + designLog + " " + productId);
		// Anything not priced as CHIPS is logged as a tickets source, using the product's tickets
		// field.
		if (shopProduct.currencyType == ShopProductCurrencyType.CHIPS)
		{
			APIManager.Instance.ReportAPIAction("logSourceEvent", new object[]{"Chips", shopProduct.chips, "shopItemBought", "IAP"});
		}
		else
		{
			APIManager.Instance.ReportAPIAction("logSourceEvent", new object[]{"Tickets", shopProduct.tickets, "shopItemBought", "IAP"});
		}
		HandlePurchaseLog((int)clusterId, productId);
	}

	void HandlePurchaseLog(int clusterNumber, string productId)
	{
		// Records the player's chip bucket and raw ticket count at the time of purchase, plus a
		// per-cluster shop count.
		APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{"buy:" +  productId +":c_" + clusterNumber + ":chips:" + GetChipsCategory(PlayerManager.Instance.UserChips), 1});
		APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{"buy:" +  productId +":c_" + clusterNumber + ":tickets:" + PlayerManager.Instance.UserTickets, 1});
		APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{"shop:bought:cluster:" + clusterNumber, 1});
	}

	void OnMatchStarted(MatchInfo matchInfo)
	{
		// Flag 5 is shared by both spots, so only whichever of them starts first is ever logged as
		// a flow event.
		if (matchInfo.spotId == "MIAMI" || matchInfo.spotId == "DALLAS")
		{
			if (!GetFlow(5))
			{
				SaveFlow(5);
				APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{"flow:matchStarted:" + matchInfo.spotId, 1});
			}
		}

		if(MatchManager.Instance.CurrentSpot.spotType == SpotType.DailyChallengeSpot){
			int challengeIndex = DailyChallengeManager.Instance.GetDailyChallengeData().challengeIndex + 1;
			APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{"dailyChallenges:challenge"+ challengeIndex +":playStarted", 1});
		}

		// Spots whose id contains "daily" in any case spend nothing here; other matches log a
		// tickets sink when the buy-in has tickets, otherwise a chips sink.
		if (!matchInfo.spotId.ToLower().Contains("daily"))
		{
			if (matchInfo.buyinTickets > 0)
			{
				APIManager.Instance.ReportAPIAction("logSinkEvent", new object[]{"Tickets", matchInfo.buyinTickets, "C_" + matchInfo.clusterId+ "_" + matchInfo.spotId, "Poker"});
			}
			else
			{
				APIManager.Instance.ReportAPIAction("logSinkEvent", new object[]{"Chips", matchInfo.buyinChips, "C_" + matchInfo.clusterId+ "_"  + matchInfo.spotId, "Poker"});
			}
		} 

		var designLogString = "C_"+ matchInfo.clusterId + ":" + matchInfo.spotId +":start";
		APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{designLogString, 1});
		// The start event is counted every time, while its "_unique" form is sent once per save
		// through a save key equal to the event name.
		if(!(SaveAndLoadProxy.Instance.HasKey(designLogString)))
		{
			APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{designLogString+"_unique", 1});
			SaveAndLoadProxy.Instance.Save(designLogString,"1");
		}

		// Holds only when both counters are still zero at the moment this event arrives.
		if (Statistics.Instance.data.totalMatchesPlayed == 0 && Statistics.Instance.data.totalDailyChallengesPlayed == 0)
		{
			APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{"firstTournamentPlayed:"+matchInfo.spotId, 1});
		}

	}

	void OnMatchEnded(MatchInfo matchInfo, int amountOfMatchesFinished, int finished)
	{
		// Uses flow flag 6 the same way as flag 5 at match start; the finishing value is part of
		// the event name.
		if (matchInfo.spotId == "MIAMI" || matchInfo.spotId == "DALLAS")
		{
			if (!GetFlow(6))
			{
				SaveFlow(6);
				APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{"flow:matchEnded:" +matchInfo.spotId + ":" + finished, 1});
			}
		}
		// Daily challenge matches send the finishing value as the event value; other matches put
		// it into the event name with a value of 1.
		if(MatchManager.Instance.CurrentSpot.spotType == SpotType.DailyChallengeSpot){
			int challengeIndex = DailyChallengeManager.Instance.GetDailyChallengeData().challengeIndex + 1;
			APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{"dailyChallenges:challenge"+ challengeIndex +":playEnded", finished});
		}else{
			APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{"C_"+ matchInfo.clusterId + ":" + matchInfo.spotId +":end:" + finished, 1});
		}

		if (MatchManager.Instance.CheckMatchWon(MatchManager.Instance.CurrentSpot, finished))
		{
			var pfDesignLog = "C_"+ matchInfo.clusterId + ":" + matchInfo.spotId +":won";
			APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{pfDesignLog, 1});
			if(!(SaveAndLoadProxy.Instance.HasKey(pfDesignLog)))
			{
				APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{pfDesignLog+"_unique", 1});
				SaveAndLoadProxy.Instance.Save(pfDesignLog,"1");
			}
		} 

		// A finish value of 1 on one of these six spots counts its cluster as completed, numbered
		// 1 to 6 in the order of the cases.
		if (finished == 1)
		{
			switch (matchInfo.spotId)
			{
				case "ATLANTICCITY":
					HandleClusterCompleted(1);
					break;
				case "SAOPAULO":
					HandleClusterCompleted(2);
					break;
				case "MONACO":
					HandleClusterCompleted(3);
					break;
				case "MACAU":
					HandleClusterCompleted(4);
					break;
				case "MELBOURNE":
					HandleClusterCompleted(5);
					break;
				case "LASVEGAS":
					HandleClusterCompleted(6);
					break;
			}
		}
	}
	void OnMatchPlayed(object sender, MatchResultEventArgs e)
	{	
		StartCoroutine(SendClusterProgress(e));
	}
	/// <summary>
	/// Reads cluster progress at the end of the frame instead of inside the event. Progress 0.456
	/// rounds to 46; the save key leaves out the spot id, so each cluster and percentage pair is
	/// sent once, tagged with the spot of the match that reached it first.
	/// </summary>
	IEnumerator SendClusterProgress(MatchResultEventArgs e)
	{
		yield return new WaitForEndOfFrame();
		var clusterId = WorldManager.Instance.GetActiveCluster();
		var clusterProgress = WorldManager.Instance.GetClusterProgress(clusterId);
		var roundedProgress = Mathf.RoundToInt(100f*clusterProgress);
		var designLogString = "clusterProgress:"+ clusterId +":" + roundedProgress;
		if(!(SaveAndLoadProxy.Instance.HasKey(designLogString)))
		{
			APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{designLogString + ":"+ e.matchResult.spotId, 1});
			SaveAndLoadProxy.Instance.Save(designLogString,"1");
		}
	}
	
	/// <summary>
	/// Records the chip and reputation buckets, the tickets and the world position at completion.
	/// For clusters 1 to 5 it also sends the next cluster's zero-progress event once, under its own
	/// save key.
	/// </summary>
	void HandleClusterCompleted(int clusterNumber)
	{
		APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{"clusterCompleted:cluster"+ clusterNumber + ":chips:"+ GetChipsCategory(PlayerManager.Instance.UserChips), 1});
		APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{"clusterCompleted:cluster"+ clusterNumber + ":reputation:"+ GetReputationCategory(PlayerManager.Instance.UserReputation), 1});
		APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{"clusterCompleted:cluster"+ clusterNumber + ":tickets:"+ PlayerManager.Instance.UserTickets, 1});
		APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{"clusterCompleted:cluster"+ clusterNumber + ":WorldTopPos:" + NotoriousList.Instance.UserNotoriousPosition, 1});
		if (clusterNumber < 6)
		{
			var pfDesignLog = "clusterProgress:CLUSTER" + (clusterNumber+1) + ":0";
			if(!(SaveAndLoadProxy.Instance.HasKey(pfDesignLog)))
			{
				APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{pfDesignLog, 1});
				SaveAndLoadProxy.Instance.Save(pfDesignLog,"1");
			}
		}
	}

	void OnUserChipsWon(int chipsWon)
	{
		if (MatchManager.Instance.CurrentMatchInfo.spotId.ToLower().Contains("daily"))
		{
			APIManager.Instance.ReportAPIAction("logSourceEvent", new object[]{"Chips", chipsWon, "freeChips", "FreeChips"});
		}
		else
		{
			APIManager.Instance.ReportAPIAction("logSourceEvent", new object[]{"Chips", chipsWon, "tournamentWon", "Poker"});
		}
	}

	void OnUserTicketsWon(int ticketsWon)
	{
		if (ticketsWon > 0)
		{
			if (MatchManager.Instance.CurrentMatchInfo.spotId.ToLower().Contains("daily"))
			{
				APIManager.Instance.ReportAPIAction("logSourceEvent", new object[]{"Tickets", ticketsWon, "freeChips", "FreeChips"});
			}
			else
			{
				APIManager.Instance.ReportAPIAction("logSourceEvent", new object[]{"Tickets", ticketsWon, "tournamentWon", "Poker"});
			}
		}
	}

	/// <summary>
	/// Each intro and logo handler removes itself after running, so it fires at most once per
	/// session, while its numbered flow flag keeps the event from repeating in later sessions.
	/// </summary>
	void OnIntroCompleted()
	{
		if (!GetFlow(4))
		{
			APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{"flow:introCompleted", 1});
			SaveFlow(4);
		}

		MapEvents.OnIntroCompleted -= OnIntroCompleted;
	}

	void OnIntroStart()
	{
		if (!GetFlow(3))
		{
			APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{"flow:introStart", 1});
			SaveFlow(3);
		}
		MapEvents.OnIntroStarted -= OnIntroStart;

	}

	void OnLogoEnd(object sender, EventArgs e)
	{
		if (!GetFlow(2))
		{
			APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{"flow:logoEnd", 1});
			SaveFlow(2);
		}
		StartScreen.LogoEnd -= OnLogoEnd;
	}

	void OnLogoStart(object sender, EventArgs e)
	{
		if (!GetFlow(1))
		{
			APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{"flow:logoStart", 1});
			SaveFlow(1);
		}

		// Sends the zero-progress event for the first cluster once per save, since later clusters
		// get theirs from HandleClusterCompleted.
		var clusterPfDesignLog = "clusterProgress:CLUSTER1:0";
		if(!(SaveAndLoadProxy.Instance.HasKey(clusterPfDesignLog)))
		{
			APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{clusterPfDesignLog, 1});
			SaveAndLoadProxy.Instance.Save(clusterPfDesignLog,"1");
		}
		StartScreen.LogoStart -= OnLogoStart;
	}
	#region FLOW

	/// <summary>
	/// Writes 1 only when the flag is unset, with -1 as the unset default; an existing value is
	/// never overwritten.
	/// </summary>
	void SaveFlow(int number)
	{
		if (SaveAndLoadProxy.Instance.LoadInt("analyticsFlow_" + number, -1) == -1)
		{
			SaveAndLoadProxy.Instance.SaveInt("analyticsFlow_" + number, 1);
		}
	}
	
	/// <summary>
	/// Any stored value other than the -1 default counts as set.
	/// </summary>
	bool GetFlow(int number)
	{
		if (SaveAndLoadProxy.Instance.LoadInt("analyticsFlow_" + number, -1) != -1)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	#endregion
	#region helper

	/// <summary>
	/// Balances at or above the last bound get double that bound: reputation of 1500.5 returns
	/// 2000, and 1000000 or more returns 2000000.
	/// </summary>
	long GetReputationCategory(float reputationAmount)
	{
		foreach (var reputation in reputationCategories)
		{
			if (reputation > reputationAmount)
			{
				return reputation;
			}
		}
		return reputationCategories[reputationCategories.Length - 1] * 2;
	}
	
	/// <summary>
	/// The comparison is strict, so 1000 chips returns 5000 and 4500 returns 5000; a balance of
	/// 2000000000 or more returns five times the last bound, 10000000000.
	/// </summary>
	long GetChipsCategory(long chipsAmount)
	{
		foreach (var chips in chipsCategories)
		{
			if (chips > chipsAmount)
			{
				return chips;
			}
		}
		return chipsCategories[chipsCategories.Length - 1] * 5;
	}
	#endregion

	internal void LogCheatsWarning(int count,int durationInactive)
	{
		APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{"cheatwarning:" + count, 1});
		// The seconds are divided as integers before FloorToInt, so 5400 seconds reports
		// "cheattime:1".
		APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{"cheattime:" + Mathf.FloorToInt(durationInactive / 3600) , 1});
	}

	/// <summary>
	/// Passes any event name and float value straight through, with no prefix and no once-only
	/// guard.
	/// </summary>
	public void LogDesign(string eventName,float eventValue)
	{
		APIManager.Instance.ReportAPIAction("logDesignEvent", new object[]{eventName, eventValue});
	}
}

/*
 * Tracks achievement progress from gameplay events, stores it as JSON and reports unlocks to the
 * game service layer. Awake loads the saved list, or keeps the inspector list when nothing is
 * saved, and then subscribes the handlers. Each handler filters its event and advances progress
 * through one of the IncrementAchievementProgress overloads, which call UnlockAchievement once
 * progress reaches target; most handlers then call Save. The achievementInfo list is the shared
 * state: Load may replace it and Save writes it back through data. On scene loads, a one-time pass
 * credits tournament results already recorded on world spots.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AchievementManager : MonoBehaviour
{
	/// <summary>
	/// Singleton slot, set by the first instance's Awake.
	/// </summary>
	public static AchievementManager instance;

	/// <summary>
	/// Inspector-defined achievements. When saved data exists, the deserialized list replaces this
	/// one, so inspector edits reach only players with no save.
	/// </summary>
	public List<AchievementInfo> achievementInfo = new List<AchievementInfo>();
	private GameServicesManager gameService;
	/// <summary>
	/// Save container. After Load or Save, its achievementInfo refers to the same list as the field
	/// above, and it also carries the existingChecked flag.
	/// </summary>
	private AchievementData data;
	/// <summary>
	/// Consecutive tournament completions. It is kept outside data, so it starts at zero each time
	/// the component is created.
	/// </summary>
	private int tournamentsWonInARow;

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		else
		{
			Destroy(this);
		}

		// Loading happens before the subscriptions, so the first event already works on the saved
		// list.
		Load();

		SceneManager.sceneLoaded += OnSceneLoaded;
		GameServicesManager.GPGSSignedIn += OnSignedIn;
		GameEvents.OnTournamentFinished += OnTournamentFinished;
		GameEvents.OnTournamentCompleted += OnTournamentCompleted;
		GameEvents.OnTournamentLost += OnTournamentLost;
		GameEvents.OnStatusSymbolBought += OnStatusSymbolBought;
		GameEvents.OnFreeChipsEarned += OnFreeChipsEarned;
		GameEvents.OnBust3 += OnBust3;
		GameEvents.OnBluff4 += OnBluff4;
		GameEvents.OnDealUserCards += OnDealUserCards;
		GameEvents.OnWinHand += OnWinHand;
	}

	/// <summary>
	/// When saved data exists, this reloads it over in-memory progress; otherwise it keeps the
	/// current list and starts a fresh container.
	/// </summary>
	public void Reset()
	{
		Load();
	}
	
	void Start ()
	{
		gameService = GameServicesManager.instance;
	}

	/// <summary>
	/// Retries the one-time check on every scene load; the check returns early until WorldManager
	/// exists, and after existingChecked is set.
	/// </summary>
	private void OnSceneLoaded(Scene arg0, LoadSceneMode arg1)
	{
		CheckExistingUserProgress();
	}

	void OnDestroy()
	{
		SceneManager.sceneLoaded -= OnSceneLoaded;
		GameServicesManager.GPGSSignedIn -= OnSignedIn;
		GameEvents.OnTournamentFinished -= OnTournamentFinished;
		GameEvents.OnTournamentCompleted -= OnTournamentCompleted;
		GameEvents.OnTournamentLost -= OnTournamentLost;
		GameEvents.OnStatusSymbolBought -= OnStatusSymbolBought;
		GameEvents.OnFreeChipsEarned -= OnFreeChipsEarned;
		GameEvents.OnBust3 -= OnBust3;
		GameEvents.OnBluff4 -= OnBluff4;
		GameEvents.OnDealUserCards -= OnDealUserCards;
		GameEvents.OnWinHand -= OnWinHand;
	}

	/// <summary>
	/// Re-sends every completed achievement after sign-in, so unlocks recorded while signed out
	/// reach the service.
	/// </summary>
	private void OnSignedIn(object sender, EventArgs e)
	{
		for (int i = 0; i < achievementInfo.Count; i++)
		{
			if (achievementInfo[i].completed)
			{
				GameServicesManager.instance.UnlockAchievement(achievementInfo[i].GPGS_id);
			}
		}
	}

	/// <summary>
	/// Daily challenges are ignored. First place on a normal spot credits WinGoldenTrophies and the
	/// CompleteTournamentX entries for this spot; first place on a notorious spot credits
	/// BeatNotorious. Other places change nothing but still save.
	/// </summary>
	private void OnTournamentFinished(MatchInfo matchInfo, int amountMatchesFinished, int placeNumber)
	{
		if (MatchManager.Instance.CurrentSpot.spotType == SpotType.DailyChallengeSpot)
			return;

		if (placeNumber == 1 && MatchManager.Instance.CurrentSpot.spotType != SpotType.NotoriousSpot)
		{
			IncrementAchievementProgress(AchievementType.WinGoldenTrophies);

			for (int i = 0; i < achievementInfo.Count; i++)
			{
				if (achievementInfo[i].type == AchievementType.CompleteTournamentX && achievementInfo[i].spotId == matchInfo.spotId)
				{
					IncrementAchievementProgress(achievementInfo[i]);
				}
			}
		}
		if (placeNumber == 1 && MatchManager.Instance.CurrentSpot.spotType == SpotType.NotoriousSpot)
		{
			IncrementAchievementProgress(AchievementType.BeatNotorious);
		}

		Save();
	}

	private void OnTournamentCompleted(MatchInfo matchInfo, int amountMatchesCompleted)
	{
		if (MatchManager.Instance.CurrentSpot.spotType == SpotType.DailyChallengeSpot)
			return;

		if (MatchManager.Instance.CurrentSpot.spotType != SpotType.NotoriousSpot)
		{
			IncrementAchievementProgress(AchievementType.WinTournaments);
		}

		// Notorious spots also count toward the streak. It is reset only by OnTournamentLost, and
		// every completion at or past seven adds another step to Win7InARow.
		tournamentsWonInARow++;
		if (tournamentsWonInARow >= 7)
		{
			IncrementAchievementProgress(AchievementType.Win7InARow);
		}

		Save();
	}

	/// <summary>
	/// Only ends the streak; nothing is saved, because the streak is never stored.
	/// </summary>
	private void OnTournamentLost(MatchInfo matchInfo, int placeNumber)
	{
		if (MatchManager.Instance.CurrentSpot.spotType == SpotType.DailyChallengeSpot)
			return;

		tournamentsWonInARow = 0;
	}

	private void OnStatusSymbolBought(StatusSymbolInfo info)
	{
		// Adds the chips spent rather than a count, so the target here is a chip total.
		IncrementAchievementProgress(AchievementType.SpendChipsOnStatusSymbols, info.chips);
		Save();
	}

	private void OnFreeChipsEarned(long chips)
	{
		IncrementAchievementProgress(AchievementType.FreeChipsEarned, chips);
		Save();
	}

	private void OnBust3()
	{
		IncrementAchievementProgress(AchievementType.Bust3);
		Save();
	}

	private void OnBluff4()
	{
		IncrementAchievementProgress(AchievementType.Bluff4);
		Save();
	}

	/// <summary>
	/// Each GetHandCards entry whose card set is found among the dealt cards gains one step per
	/// deal.
	/// </summary>
	private void OnDealUserCards(List<CardInfo> cards)
	{
		for (int i = 0; i < achievementInfo.Count; i++)
		{
			AchievementInfo info = achievementInfo[i];
			if (info.type == AchievementType.GetHandCards && CheckCards(info.cards, cards, info.offSuit, info.offValue))
			{
				IncrementAchievementProgress(info);
			}
		}
		Save();
	}

	/// <summary>
	/// Entries with useHandValue compare the hand rank. Otherwise, two-card entries are matched
	/// against handCards and entries of any other size against cards.
	/// </summary>
	private void OnWinHand(List<CardInfo> cards, HandValue handValue, List<CardInfo> handCards)
	{
		for (int i = 0; i < achievementInfo.Count; i++)
		{
			AchievementInfo info = achievementInfo[i];
			if (info.type == AchievementType.WinWithHand)
			{
				if (info.useHandValue)
				{
					if (info.handValue == handValue)
					{
						IncrementAchievementProgress(info);
					}
				}
				else if (info.cards.Count == 2)
				{
					if (CheckCards(info.cards, handCards, info.offSuit, info.offValue))
					{
						IncrementAchievementProgress(info);
					}
				}
				else if (CheckCards(info.cards, cards, info.offSuit, info.offValue))
				{
					IncrementAchievementProgress(info);
				}
			}
		}
		Save();
	}

	/// <summary>
	/// Returns true when every required card in info pairs with a distinct card in result. Matches
	/// are removed from a copy, so the caller's list is untouched and one card can't satisfy two
	/// requirements. For example, info A,A with offSuit succeeds against A,K,A but fails against
	/// A,K. A null or empty info returns false.
	/// </summary>
	private bool CheckCards(List<CardInfo> info, List<CardInfo> result, bool offSuit, bool offValue)
	{
		if (info == null || info.Count == 0)
		{
			return false;
		}

		List<CardInfo> copyResult = new List<CardInfo>(result);
		for (int i = 0; i < info.Count; i++)
		{
			if (!FindAndRemoveCard(info[i], copyResult, offSuit, offValue))
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// offSuit compares value only and offValue compares colour only; offSuit wins when both are
	/// set, and otherwise value and colour must both match. The first match is removed and true is
	/// returned.
	/// </summary>
	private bool FindAndRemoveCard(CardInfo card, List<CardInfo> list, bool offSuit, bool offValue)
	{
		for (int j = 0; j < list.Count; j++)
		{
			if (offSuit)
			{
				if (card.cardValue == list[j].cardValue)
				{
					list.RemoveAt(j);
					return true;
				}
			}
			else if (offValue)
			{
				if (card.cardColor == list[j].cardColor)
				{
					list.RemoveAt(j);
					return true;
				}
			}
			else if (card.cardValue == list[j].cardValue && card.cardColor == list[j].cardColor)
			{
				list.RemoveAt(j);
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Adds one step to a specific entry; completed entries are left unchanged.
	/// </summary>
	private void IncrementAchievementProgress(AchievementInfo achievementInfo)
	{
		if (achievementInfo.completed)
			return;

		achievementInfo.progress++;

		if (achievementInfo.progress >= achievementInfo.target)
		{
			UnlockAchievement(achievementInfo);
		}
	}

	/// <summary>
	/// Steps every unfinished entry of the given type, so several tiers sharing a type advance
	/// together.
	/// </summary>
	private void IncrementAchievementProgress(AchievementType achType)
	{
		for (int i = 0; i < achievementInfo.Count; i++)
		{
			if (achievementInfo[i].type == achType && !achievementInfo[i].completed)
			{
				achievementInfo[i].progress++;
				if (achievementInfo[i].progress >= achievementInfo[i].target)
				{
					UnlockAchievement(achievementInfo[i]);
				}
			}
		}
	}

	/// <summary>
	/// Adds an arbitrary amount. It is used for chip totals and for the bulk credit of past
	/// results.
	/// </summary>
	private void IncrementAchievementProgress(AchievementType achType, long value)
	{
		for (int i = 0; i < achievementInfo.Count; i++)
		{
			if (achievementInfo[i].type == achType && !achievementInfo[i].completed)
			{
				achievementInfo[i].progress += value;
				if (achievementInfo[i].progress >= achievementInfo[i].target)
				{
					UnlockAchievement(achievementInfo[i]);
				}
			}
		}
	}

	/// <summary>
	/// Marks the entry completed before reporting it, which needs the service to be found already.
	/// It then sets every entry sharing either of the two fixed ids to completed with progress 1,
	/// so duplicates of that achievement finish together.
	/// </summary>
	private void UnlockAchievement(AchievementInfo info)
	{
		if (info.completed)
			return;

		info.completed = true;
		GameServicesManager.instance.UnlockAchievement(info.GPGS_id);

		if (info.GPGS_id == "GPGS_ACHIEVEMENT_ID_FIBONACCI" || info.steam_id == "ACH_FIBONACCI")
		{
			for (int i = 0; i < achievementInfo.Count; i++)
			{
				if (achievementInfo[i].GPGS_id == "GPGS_ACHIEVEMENT_ID_FIBONACCI" || achievementInfo[i].steam_id == "ACH_FIBONACCI")
				{
					achievementInfo[i].progress = 1;
					achievementInfo[i].completed = true;
				}
			}
		}
	}

	/// <summary>
	/// Points data at the live list and writes it as JSON under the AchievementData key, with
	/// existingChecked included.
	/// </summary>
	private void Save()
	{
		data.achievementInfo = achievementInfo;
		SaveAndLoadProxy.Instance.Save("AchievementData", JsonUtility.ToJson(data));
	}

	/// <summary>
	/// Leaves data ready for Save and CheckExistingUserProgress. A missing or empty save wraps the
	/// current list.
	/// </summary>
	private void Load()
	{
		string json = SaveAndLoadProxy.Instance.Load("AchievementData");
		if (string.IsNullOrEmpty(json))
		{
			data = new AchievementData();
			data.achievementInfo = achievementInfo;
		}
		else
		{
			data = JsonUtility.FromJson<AchievementData>(json);
			achievementInfo = data.achievementInfo;
		}
	}

	/// <summary>
	/// Credits results already stored on world spots, once per save. On a normal spot,
	/// finishedAtPosition 1 to 3 counts toward WinTournaments and 1 toward WinGoldenTrophies; on a
	/// notorious spot, 1 counts toward BeatNotorious. For example, spots finished at 1, 3 and 5
	/// plus a notorious spot at 1 give 2, 1 and 1.
	/// </summary>
	private void CheckExistingUserProgress()
	{
		if (data.existingChecked)
			return;

		if (WorldManager.Instance == null)
			return;

		int won1Place = 0;
		int won1PlaceGolden = 0;
		int won1PlaceNotorious = 0;
		List<Spot> list = WorldManager.Instance.GetAllSpots();
		for (int i = 0; i < list.Count; i++)
		{
			Spot spot = list[i];
			if (spot.spotType != SpotType.NotoriousSpot)
			{
				if (spot.data.finishedAtPosition > 0 && spot.data.finishedAtPosition < 4)
				{
					won1Place++;
				}
				if (spot.data.finishedAtPosition == 1)
				{
					won1PlaceGolden++;
				}
			}
			else
			{
				if (spot.data.finishedAtPosition == 1)
				{
					won1PlaceNotorious++;
				}
			}
		}

		for (int i = 0; i < achievementInfo.Count; i++)
		{
			if (achievementInfo[i].type == AchievementType.CompleteTournamentX)
			{
				// GetSpot must return a spot for every configured spotId, since the result is used
				// without a check.
				Spot spot = WorldManager.Instance.GetSpot(achievementInfo[i].spotId);
				if (spot.data.finishedAtPosition == 1)
				{
					IncrementAchievementProgress(achievementInfo[i]);
				}
			}
		}
		IncrementAchievementProgress(AchievementType.BeatNotorious, won1PlaceNotorious);
		IncrementAchievementProgress(AchievementType.WinTournaments, won1Place);
		IncrementAchievementProgress(AchievementType.WinGoldenTrophies, won1PlaceGolden);

		// The flag reaches storage only when a later handler calls Save.
		data.existingChecked = true;
	}
}

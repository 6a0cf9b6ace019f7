/*
 * Keeps the player's lifetime statistics in one serializable StatisticsData object and saves it
 * after each change. Start subscribes handlers to game, map and scene events, and OnDestroy
 * removes the same set. Most handlers bump a counter or keep a maximum, then call Save, which
 * writes the whole object as JSON under the "StatisticsData" key through SaveAndLoadProxy. Trophy
 * counts are rebuilt from the world's spots when a trophy is clicked, or when the world scene
 * loads with progress but no trophies recorded.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Statistics : Singleton<Statistics>
{
	[SerializeField]
	public StatisticsData data;

	/// <summary>
	/// Init and Reset both reload from storage, so any unsaved changes in memory are replaced by
	/// the saved state.
	/// </summary>
	public void Init()
	{
		Load();
	}

	public void Reset()
	{
		Load();
	}

	private void Start()
	{
		GameEvents.OnUserBustedPlayer += OnUserBustedPlayer;
		GameEvents.OnUserHandWon += OnUserHandWon;
		GameEvents.OnUserHandPlayed += OnUserHandPlayed;
		GameEvents.OnUserPotWon += OnUserPotWon;
		GameEvents.OnTournamentFinished += OnTournamentFinished;
		GameEvents.OnTournamentCompleted += OnTournamentCompleted;
		GameEvents.OnObjectiveStarted += OnObjectiveStarted;
		GameEvents.OnObjectiveCompleted += OnObjectiveCompleted;
		GameEvents.OnObjectiveFailed += OnObjectiveFailed;
		GameEvents.OnBlackjackEndRound += OnBlackjackEndRound;
		MapEvents.OnClickedTrophy += OnClickedTrophy;
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		GameEvents.OnUserBustedPlayer -= OnUserBustedPlayer;
		GameEvents.OnUserHandWon -= OnUserHandWon;
		GameEvents.OnUserHandPlayed -= OnUserHandPlayed;
		GameEvents.OnUserPotWon -= OnUserPotWon;
		GameEvents.OnTournamentFinished -= OnTournamentFinished;
		GameEvents.OnTournamentCompleted -= OnTournamentCompleted;
		GameEvents.OnObjectiveStarted -= OnObjectiveStarted;
		GameEvents.OnObjectiveCompleted -= OnObjectiveCompleted;
		GameEvents.OnObjectiveFailed -= OnObjectiveFailed;
		GameEvents.OnBlackjackEndRound -= OnBlackjackEndRound;
		MapEvents.OnClickedTrophy -= OnClickedTrophy;
		SceneManager.sceneLoaded -= OnSceneLoaded;
	}

	private void OnClickedTrophy(Spot spot)
	{
		SetTrophyData();
		Save();
		// The trophy click also pushes the player to the backend after the local save.
		Singleton<SocialManager>.Instance.BackendSavePlayer(false);
	}

	private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		// Rebuilds trophy counts only when the world scene loads, some progress exists, and all
		// three counts are still zero.
		if (scene.name == SceneNames.WORLD_SCENE && Singleton<GameProgressInfo>.Instance.GameProgress > 0 && data.trophyGoldCount == 0 && data.trophySilverCount == 0 && data.trophyBronzeCount == 0)
		{
			SetTrophyData();
			Save();
		}
	}

	private void OnObjectiveFailed(ObjectiveData obj)
	{
		data.objectivesFailed++;
		Save();
		ObjectivesManager.ObjectiveStatisticsSaved("ObjectiveFailed", obj);
	}

	private void OnObjectiveCompleted(ObjectiveData obj)
	{
		data.objectivesCompleted++;
		Save();
		ObjectivesManager.ObjectiveStatisticsSaved("ObjectiveCompleted", obj);
	}

	private void OnObjectiveStarted(ObjectiveData obj)
	{
		data.objectivesStarted++;
		Save();
		ObjectivesManager.ObjectiveStatisticsSaved("ObjectiveStarted", obj);
	}

	/// <summary>
	/// Completion counts as a win and finish counts as a play. The current spot's type decides
	/// whether the daily challenge counters or the match counters change.
	/// </summary>
	private void OnTournamentCompleted(MatchInfo arg1, int arg2)
	{
		if (Singleton<MatchManager>.Instance.CurrentSpot.spotType == SpotType.DailyChallengeSpot)
		{
			data.totalDailyChallengesWon++;
		}
		else
		{
			data.totalMatchesWon++;
		}
		Save();
	}

	private void OnTournamentFinished(MatchInfo arg1, int arg2, int arg3)
	{
		if (Singleton<MatchManager>.Instance.CurrentSpot.spotType == SpotType.DailyChallengeSpot)
		{
			data.totalDailyChallengesPlayed++;
		}
		else
		{
			data.totalMatchesPlayed++;
		}
		Save();
	}

	private void OnUserHandPlayed(bool userFolded)
	{
		data.totalHandsPlayed++;
		Save();
	}

	private void OnUserPotWon(long chipsWon)
	{
		// Saves only when a new record is set, so smaller pots cause no write.
		if (chipsWon > data.biggestPotWon)
		{
			data.biggestPotWon = (int)chipsWon;
			Save();
		}
	}

	private void OnUserHandWon(HandValue handWon)
	{
		// Stores the numeric HandValue, so "best" means the highest enum value seen so far.
		if ((int)handWon > data.bestHandWon)
		{
			data.bestHandWon = (int)handWon;
		}
		data.totalHandsWon++;
		Save();
	}

	/// <summary>
	/// Each entry is one hand: -1 lost, 0 tied, 1 won. For example, [1, -1, 1] adds 3 played, 2 won
	/// and 1 lost. Any other value still counts as played but adds to no outcome. One save follows
	/// the whole batch.
	/// </summary>
	private void OnBlackjackEndRound(List<int> results)
	{
		for (int i = 0; i < results.Count; i++)
		{
			data.blackjackHandsPlayed++;
			switch (results[i])
			{
			case -1:
				data.blackjackHandsLost++;
				break;
			case 0:
				data.blackjackHandsTied++;
				break;
			case 1:
				data.blackjackHandsWon++;
				break;
			}
		}
		Save();
	}

	/// <summary>
	/// Counts finishing positions 1 to 3 over all spots, skipping NotoriousSpot spots, and
	/// overwrites the three stored totals. It does not save; callers do.
	/// </summary>
	private void SetTrophyData()
	{
		List<Spot> allSpots = WorldManager.Instance.GetAllSpots();
		int goldCount = 0;
		int silverCount = 0;
		int bronzeCount = 0;
		foreach (Spot spot in allSpots)
		{
			if (spot.spotType == SpotType.NotoriousSpot)
			{
				continue;
			}
			switch (spot.data.finishedAtPosition)
			{
			case 1:
				goldCount++;
				break;
			case 2:
				silverCount++;
				break;
			case 3:
				bronzeCount++;
				break;
			}
		}
		data.trophyGoldCount = goldCount;
		data.trophySilverCount = silverCount;
		data.trophyBronzeCount = bronzeCount;
	}

	private void OnUserBustedPlayer()
	{
		data.playerBusted++;
		Save();
	}

	private void Save()
	{
		Singleton<SaveAndLoadProxy>.Instance.Save("StatisticsData", JsonUtility.ToJson(data));
	}

	/// <summary>
	/// An empty or missing entry gives a fresh StatisticsData, so a first run starts from defaults.
	/// </summary>
	private void Load()
	{
		string json = Singleton<SaveAndLoadProxy>.Instance.Load("StatisticsData");
		if (string.IsNullOrEmpty(json))
		{
			data = new StatisticsData();
		}
		else
		{
			data = JsonUtility.FromJson<StatisticsData>(json);
		}
	}
}

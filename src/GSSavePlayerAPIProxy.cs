/*
 * Saves the local player's progress to GameSparks as one SAVE_PLAYER log event. Chips, tickets,
 * level, statistics, last match, DeltaDNA user id, avatar and notorious ranking are read from
 * their managers at the moment of the call. Success, or failure with the error JSON, is reported
 * to APIManager once the reply arrives.
 */
using GameSparks.Api.Requests;
using GameSparks.Core;
using System.Collections.Generic;
using UnityEngine;

public class GSSavePlayerAPIProxy : IAPIProxy
{
	public List<string> interestedActions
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

	private int _instanceId;
	private List<string> _interestedActions = new List<string> (){ 
		"backendSaveProfile"
	};

	int trophyGoldCount;
	int trophySilverCount;
	int trophyBronzeCount;

	public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
	{
		// Uses the last played spot if set, otherwise the last tournament's spotId unless it
		// contains "DAILYCHALLENGE", otherwise the fixed "MIAMI".
		string lastMatch;
		if(!string.IsNullOrEmpty(TournamentManager.Instance.LastPlayedSpot))
		{
			lastMatch = TournamentManager.Instance.LastPlayedSpot;
		}
		else if(TournamentManager.Instance.LastPlayedTournament != null && !TournamentManager.Instance.LastPlayedTournament.spotId.Contains("DAILYCHALLENGE"))
		{
			lastMatch = TournamentManager.Instance.LastPlayedTournament.spotId;
		}
		else
		{
			lastMatch = "MIAMI";
		}

		// The statistics are converted with JsonUtility.ToJson and wrapped in GSRequestData, so
		// they travel as a nested data object inside the event.
		GSRequestData statData = new GSRequestData (JsonUtility.ToJson (Statistics.Instance.data));

		new LogEventRequest ()
			.SetEventKey ("SAVE_PLAYER")
			.SetEventAttribute("CHIPS", PlayerManager.Instance.UserChips)
			.SetEventAttribute("TICKETS", PlayerManager.Instance.UserTickets)
			.SetEventAttribute("LEVEL", LevelManager.Instance.GetUserLevel())
			.SetEventAttribute("STATS", statData)
			.SetEventAttribute("LASTPLAYEDMATCH", lastMatch)
			.SetEventAttribute("DDNAID", DeltaDNA.DDNA.Instance.UserID)
			.SetEventAttribute("AVATAR", PlayerManager.Instance.UserInfo.AvatarName)
			.SetEventAttribute("NOTORIOUSRANKING", NotoriousList.Instance.UserNotoriousPosition)
			.Send((response) =>
				{
					if (!response.HasErrors)
					{
						Debug.Log("Player Saved To GameSparks...");
						APIManager.Instance.CompleteAPIAction(actionName, this, string.Empty);
					}
					else
					{
						Debug.Log("Error Saving Player Data...");
						APIManager.Instance.FailAPIAction(actionName, this, response.Errors.JSON);
					}
				});
	}

	public void Start(){}
}

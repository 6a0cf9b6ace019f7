/*
 * Fetches leaderboard entries and maps them into GSLeaderboardData for APIManager. The raw
 * response JSON is rewritten so its "LAST-LEVEL" keys match the lastLevel field, then parsed by
 * JsonUtility. The result is sent back paired with the leaderboard short code.
 */
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GSLeaderboardData
{
	public List<GSLeaderboardPlayer> data;
}

[System.Serializable]
public class GSLeaderboardPlayer
{
	/// <summary>
	/// JsonUtility fills these by exact name from each entry of the response's "data" array.
	/// </summary>
	public string userId;
	public int lastLevel;
	public int rank;
}

public class GSRetrieveLeaderboardAPIProxy : IAPIProxy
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
		"backendRetrieveLeaderboard"
	};

	public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
	{
		// Arguments are the entry count (int), the social flag (bool) and the leaderboard short
		// code, in that order.
		int entryCount = (int)args[0];
		bool isSocial = (bool)args[1];
		string leaderboardShortCode = (string)args[2];
		
		new LeaderboardDataRequest()
			.SetEntryCount(entryCount)
			.SetLeaderboardShortCode(leaderboardShortCode)
			.SetSocial(isSocial)
			.Send((response) =>
				{
					if (!response.HasErrors)
					{
						string originalStr;

						// JsonUtility matches keys to field names, and a hyphen cannot appear in a
						// C# field name, so every "LAST-LEVEL" in the JSON is renamed to
						// "lastLevel" before parsing.
						if(response.JSONString.Contains("LAST-LEVEL"))
						{
							originalStr = response.JSONString.Replace("LAST-LEVEL", "lastLevel");
						}
						else
						{
							originalStr = response.JSONString;
						}

						GSEnumerable<LeaderboardDataResponse._LeaderboardData> players = response.Data;
						GSLeaderboardData leaderboardData = JsonUtility.FromJson<GSLeaderboardData>(originalStr);

						APIManager.Instance.CompleteAPIAction(actionName, this, string.Empty, new object[]{leaderboardShortCode, leaderboardData});
					}
					else
					{
						APIManager.Instance.FailAPIAction(actionName, this, response.Errors.JSON);
					}
				});
	}

	public void Start(){}
}

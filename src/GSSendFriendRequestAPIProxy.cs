/*
 * Creates a friend request to another player through the CREATE_FRIEND_REQUEST event, with an end
 * time ten years ahead, and on success reports the raw response JSON to APIManager.
 */
using GameSparks.Api.Requests;
using GameSparks.Core;
using System.Collections.Generic;
using UnityEngine;
using System;

public class GSSendFriendRequestAPIProxy : IAPIProxy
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
		"backendCreateFriendRequest"
	};

	public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
	{
		string playerId = args[0] as string;

		// The "s" format gives yyyy-MM-ddTHH:mm:ss; cutting the last three characters drops ":ss",
		// and appending "Z" yields yyyy-MM-ddTHH:mmZ.
		DateTime originalDate = DateTime.Now.AddYears(10);
        string endTime = originalDate.ToString("s", System.Globalization.DateTimeFormatInfo.InvariantInfo);
        endTime = endTime.Substring(0, endTime.Length - 3) + "Z";
		new LogEventRequest()
			.SetEventKey("CREATE_FRIEND_REQUEST")
			.SetEventAttribute("friendId", playerId)
			.SetEventAttribute("endTime", endTime)
			.Send((response) =>
				{
					if (!response.HasErrors)
					{
						Debug.Log("Created friend request");
						// The full response JSON is passed as the result string, not an empty
						// string.
						APIManager.Instance.CompleteAPIAction(actionName, this, response.JSONString);
					}
					else
					{
						Debug.Log("Error creating friend request");
						APIManager.Instance.FailAPIAction(actionName, this, response.Errors.JSON);
					}
				});
	}


	public void Start(){}
}

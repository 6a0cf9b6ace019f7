/*
 * Fetches the ids of declined friend requests through the GET_DECLINED_FRIEND_REQUESTS event and
 * passes them to APIManager as a list of strings. DeclinedFriendRequests is the shape JsonUtility
 * fills from the reply's script data.
 */
using GameSparks.Api.Requests;
using GameSparks.Core;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DeclinedFriendRequests
{
	/// <summary>
	/// Filled from the script data key of the same name; JsonUtility matches by field name, so
	/// renaming this field breaks the mapping.
	/// </summary>
	public List<string> declinedRequests;
}

public class GSGetDeclinedFriendRequestsAPIProxy : IAPIProxy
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
		"backendGetDeclinedFriendRequests"
	};

	public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
	{
		new LogEventRequest()
			.SetEventKey("GET_DECLINED_FRIEND_REQUESTS")
			.Send((response) =>
				{
					if (!response.HasErrors)
					{
						// Only the script data part of the reply is parsed, not the whole response
						// JSON.
						DeclinedFriendRequests declinedFriendRequests = JsonUtility.FromJson<DeclinedFriendRequests>(response.ScriptData.JSON);
						Debug.Log("declinedFriendRequests.friendIds.Count:" + declinedFriendRequests.declinedRequests.Count);
						for(int i=0; i<declinedFriendRequests.declinedRequests.Count; i++)
						{
							Debug.Log("declinedFriendRequests.friendIds[" + i + "]:" + declinedFriendRequests.declinedRequests[i]);
						}

						// The list is wrapped in a one-element object array so the listener
						// receives it as a single argument.
						APIManager.Instance.CompleteAPIAction(actionName, this, string.Empty, new object[]{declinedFriendRequests.declinedRequests});
					}
					else
					{
						APIManager.Instance.FailAPIAction(actionName, this, response.Errors.JSON);
					}
				});


	}


	public void Start(){}
}

/*
 * Turns a "backendCompleteFriendRequest" action into a GameSparks LogEventRequest that either
 * accepts or declines one friend request, chosen by a boolean argument. ReportAction unpacks the
 * arguments and hands off to AcceptRequest or DeclineRequest, which differ only in event key and
 * in the flag they report back. Each asynchronous reply ends in one call to APIManager:
 * CompleteAPIAction on success, or FailAPIAction with the error JSON.
 */
using GameSparks.Api.Requests;
using GameSparks.Core;
using System.Collections.Generic;
using UnityEngine;

public class GSCompleteFriendRequestAPIProxy : IAPIProxy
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
		"backendCompleteFriendRequest"
	};

	public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
	{
		// Expects args[0] as the request id string and args[1] as a bool; the direct casts throw
		// if either is missing or of another type.
		string friendRequestId = (string)args[0];
		bool accept = (bool)args[1];

		if(accept)
		{
			AcceptRequest(actionName, friendRequestId);
		}
		else
		{
			DeclineRequest(actionName, friendRequestId);
		}
	}

	void AcceptRequest(string actionName, string friendRequestId)
	{
		new LogEventRequest()
			.SetEventKey("ACCEPT_FRIEND_REQUEST")
			.SetEventAttribute("friendRequestId", friendRequestId)
			.Send((response) =>
				{
					if (!response.HasErrors)
					{
						Debug.Log("Accepted friend request");
						// The true flag lets the completion listener tell an accept from a
						// decline, which passes false.
						APIManager.Instance.CompleteAPIAction(actionName, this, string.Empty, new object[]{true});
					}
					else
					{
						Debug.Log("Error accepting friend request");
						APIManager.Instance.FailAPIAction(actionName, this, response.Errors.JSON);
					}
				});
	}

	void DeclineRequest(string actionName, string friendRequestId)
	{
		new LogEventRequest()
			.SetEventKey("DECLINE_FRIEND_REQUEST")
			.SetEventAttribute("friendRequestId", friendRequestId)
			.Send((response) =>
				{
					if (!response.HasErrors)
					{
						Debug.Log("Declined friend request");
						APIManager.Instance.CompleteAPIAction(actionName, this, string.Empty, new object[]{false});
					}
					else
					{
						Debug.Log("Error declining friend request");
						APIManager.Instance.FailAPIAction(actionName, this, response.Errors.JSON);
					}
				});
	}


	public void Start(){}
}

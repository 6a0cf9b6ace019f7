/*
 * Asks the backend to delete the current player through a DELETE_PLAYER log event with no
 * attributes, then reports success or the error JSON to APIManager when the asynchronous reply
 * arrives.
 */
using GameSparks.Api.Requests;
using GameSparks.Core;
using System.Collections.Generic;
using UnityEngine;

public class GSDeletePlayerAPIProxy : IAPIProxy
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
		"backendDeletePlayer"
	};

	/// <summary>
	/// Ignores platform and args; the action name is only carried through to the completion or
	/// failure call.
	/// </summary>
	public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
	{
		new LogEventRequest().SetEventKey("DELETE_PLAYER").Send ((response) =>
			{
				if (!response.HasErrors)
				{
					Debug.Log("Player Deleted From GameSparks...");
					APIManager.Instance.CompleteAPIAction(actionName, this, string.Empty);
				}
				else
				{
					Debug.LogError("Error Deleting Player...");
					APIManager.Instance.FailAPIAction(actionName, this, response.Errors.JSON);
				}
			});
	}

	public void Start(){}
}

/*
 * Requests a friend code for a given id through the GET_FRIEND_CODE event and reports the code
 * string to APIManager.
 */
using GameSparks.Api.Requests;
using GameSparks.Core;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PlayerFriendCode
{
	/// <summary>
	/// JsonUtility fills this from the reply's script data key with the same name.
	/// </summary>
	public string playerFriendCode;
}

public class GSGetFriendCodeAPIProxy : IAPIProxy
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
		"backendGetFriendCode"
	};
		
	public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
	{
		// args[0] must be a string; it is sent as the "FriendID" event attribute.
		string FriendID = (string)args[0];

		new LogEventRequest()
			.SetEventKey("GET_FRIEND_CODE")
			.SetEventAttribute("FriendID", FriendID)
			.Send((response) =>
				{
					if (!response.HasErrors)
					{
						PlayerFriendCode playerFriendCode = JsonUtility.FromJson<PlayerFriendCode>(response.ScriptData.JSON);
						// Only the code string is passed on, as the sole element of the result
						// array.
						APIManager.Instance.CompleteAPIAction(actionName, this, string.Empty, new object[]{playerFriendCode.playerFriendCode});
					}
					else
					{
						APIManager.Instance.FailAPIAction(actionName, this, response.Errors.JSON);
					}
				});
	}


	public void Start(){}
}

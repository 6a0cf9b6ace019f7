/*
 * Withdraws a friend request by sending a GameSparks log event keyed WITHDRAW_FRIEND_REQUEST with
 * the request id. It then reports the outcome to the APIManager singleton as completed or failed,
 * under the action name it was called with.
 */
using System.Collections.Generic;
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;

public class GSWithdrawFriendRequestAPIProxy : IAPIProxy 
{
	List<string> _interestedActions = new List<string> {"backendWithdrawFriendRequest"};

	private int _instanceId;
	public List<string> interestedActions {get{return _interestedActions;}}
	public int instanceId { get { return _instanceId;} set { _instanceId = value; } }

	public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
	{
		// Expects the request id as the first argument; a value that is not a string becomes null
		// through the as cast.
		string id = args[0] as string;

		new LogEventRequest()
			.SetEventKey("WITHDRAW_FRIEND_REQUEST")
			.SetEventAttribute("friendRequestId", id)
			.Send((response) => {
				if (!response.HasErrors)
				{
					UnityEngine.Debug.Log("Withdrawn friend request");
					Singleton<APIManager>.Instance.CompleteAPIAction(actionName, this, string.Empty);
				}
				else
				{
					UnityEngine.Debug.Log("Error withdrawing friend request");					
					Singleton<APIManager>.Instance.FailAPIAction(actionName, this, response.Errors.JSON);
				}
			});
	}

	public void Start()
	{

	}
}

/*
 * Lists friend requests through a ListChallengeRequest and converts them into FriendRequestItem
 * entries for APIManager. ReportAction filters by count, short code and state, then builds the
 * list from the challenged players or from the challengers, depending on that state. Each player
 * id appears at most once; later challenges involving the same player are logged and skipped. The
 * state and the list are reported together so a listener can tell sent requests from received
 * ones.
 */
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class FriendRequestItem
{
	public string id;
	public string challengeId;
	public string displayName;
	public PlayerIds externalIds;
	/// <summary>
	/// Not assigned when ReportAction builds items.
	/// </summary>
	public Sprite facebookAvatar;
}


public class GSGetFriendRequestsAPIProxy : IAPIProxy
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
		"backendGetFriendRequests"
	};

	public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
	{
		Debug.Log("GSGetFriendRequestsAPIProxy");
		// Arguments are the entry count (int), then the challenge short code and the state
		// (strings); the casts throw on a wrong type or too few arguments.
		int entryCount = (int)args[0];
		string challengeShortCode = (string)args[1];
		string state = (string)args[2];

		new ListChallengeRequest ()
			.SetEntryCount(entryCount)
			.SetShortCode(challengeShortCode)
			.SetState(state)
			.Send ((response) => 
				{
					if (!response.HasErrors) 
					{
						List<FriendRequestItem> friendRequestList = new List<FriendRequestItem>();

						GSEnumerable<ListChallengeResponse._Challenge> challengeEnumerable = response.ChallengeInstances;

						// For sent requests, every challenged player of every challenge becomes an
						// item; a state matching neither ISSUED nor RECEIVED leaves the list empty
						// but still completes.
						if(state == FriendRequestState.ISSUED)
						{
							List<string> userIds = new List<string>();
							foreach (ListChallengeResponse._Challenge challenge in challengeEnumerable)
							{
								GSEnumerable<ListChallengeResponse._Challenge._PlayerDetail> challenged = challenge.Challenged;
								foreach (ListChallengeResponse._Challenge._PlayerDetail challengedPlayer in challenged)
								{
									// If two challenges both name player X, only the first
									// challenge's id is kept for X.
									if(userIds.IndexOf(challengedPlayer.Id) == -1)
									{
										Debug.Log("GSGetFriendRequestsAPIProxy; friend request sent to: " + challengedPlayer.Name + ", id:" + challengedPlayer.Id);
										// The Facebook id is read from the external ids under key
										// "FB" and is the only external id copied.
										string facebook_id = challengedPlayer.ExternalIds.GetString("FB");

										friendRequestList.Add(new FriendRequestItem(){
											id = challengedPlayer.Id,
											challengeId = challenge.ChallengeId,
											displayName = challengedPlayer.Name,
											externalIds = new PlayerIds(){
												FB = facebook_id
											}
										});

										userIds.Add(challengedPlayer.Id);
									}
									else
									{
										Debug.Log("<color=red>GSGetFriendRequestsAPIProxy; FOUND DUPLICATE FRIEND REQUEST SENT!</color>" + " name:" + challengedPlayer.Name  + ", id:" + challengedPlayer.Id);
									}
								}
							}
						}

						// For received requests, the challenger of each challenge becomes the
						// item, with duplicates removed the same way.
						if(state == FriendRequestState.RECEIVED)
						{
							List<string> userIds = new List<string>();
							foreach (ListChallengeResponse._Challenge challenge in challengeEnumerable)
							{
								if(userIds.IndexOf(challenge.Challenger.Id) == -1)
								{
									Debug.Log("GSGetFriendRequestsAPIProxy; friend request from: " + challenge.Challenger.Name + ", id:" + challenge.Challenger.Id);
									string facebook_id = challenge.Challenger.ExternalIds.GetString("FB");
									friendRequestList.Add(new FriendRequestItem(){
										id = challenge.Challenger.Id,
										challengeId = challenge.ChallengeId,
										displayName = challenge.Challenger.Name,
										externalIds = new PlayerIds(){
											FB = facebook_id
										}
									});

									userIds.Add(challenge.Challenger.Id);
								}
								else
								{
									Debug.Log("<color=red>GSGetFriendRequestsAPIProxy; FOUND DUPLICATE FRIEND REQUEST RECEIVED!</color>" + " name:" + challenge.Challenger.Name  + ", id:" + challenge.Challenger.Id);
								}
							}
						}
						
						APIManager.Instance.CompleteAPIAction(actionName, this, string.Empty, new object[]{state, friendRequestList});

					}
					else
					{
						APIManager.Instance.FailAPIAction(actionName, this, response.Errors.JSON);
					}
				});
	}

	public void Start(){}
}

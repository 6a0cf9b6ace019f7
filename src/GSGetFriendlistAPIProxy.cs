/*
 * Builds friend lists as PlayerItem objects. ReportAction takes the local player's own game
 * friends when no id, an empty id or the user's own id is given, and otherwise asks the
 * GET_FRIENDS_LIST event for another player's friends. Both paths parse each entry with
 * JsonUtility and keep only entries that have player data and an id not yet seen. They give each
 * kept player a new avatar sprite and report the list together with the id it belongs to.
 * PlayerIds and GSLeaderboardRankings are nested shapes JsonUtility fills inside PlayerItem.
 */
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PlayerItem
{
	/// <summary>
	/// Overwritten after parsing: true only for the local user's entry in another player's list.
	/// </summary>
	public bool isUser;

	public string[] achievements;
	public string displayName;
	public PlayerIds externalIds;
	public string id;
	public bool online;
	public ScriptData scriptData;
	public string[] virtualGoods;

	public Sprite facebookAvatar;
	public string avatarString;

	public GSLeaderboardRankings leaderboardRankings;

	public bool isUserFriend;

	/// <summary>
	/// A property over a private field without SerializeField, so JsonUtility neither reads nor
	/// writes it.
	/// </summary>
	private List<PlayerItem> _friendList;
	public List<PlayerItem> friendList
	{
		get
		{
			return _friendList;
		}
		set
		{
			_friendList = value;
		}
	}
}

[System.Serializable]
public class GSLeaderboardRankings
{
	public int levelLeaderboardRank;
}

[System.Serializable]
public class PlayerIds
{
	public string FB;
}

public class GSGetFriendlistAPIProxy : IAPIProxy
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
		"backendGetSocialFriendlist"
	};


	public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
	{
		string playerId = string.Empty;

		if(args.Length > 0)
		{
			playerId = args[0] as string;
		}

		// Comparing with the signed-in user's id means a request for one's own list by id still
		// goes through ListGameFriendsRequest.
		if(playerId == string.Empty || playerId == SocialManager.Instance.UserAccountDetails.userId)
		{
			GetOwnFriends (actionName);
		}
		else
		{
			GetFriendsofFriend (actionName, playerId);
		}
	}

	void GetOwnFriends(string actionName)
	{
		new ListGameFriendsRequest()
			.Send((response) =>
				{
					if (!response.HasErrors)
					{
						List<PlayerItem> playerList = new List<PlayerItem>();

						GSEnumerable<ListGameFriendsResponse._Player> playerEnumerable = response.Friends;

						List<string> userIds = new List<string>();
						foreach (ListGameFriendsResponse._Player item in playerEnumerable)
						{
							PlayerItem playerItem = JsonUtility.FromJson<PlayerItem>(item.JSONString);

							// An entry is kept only when scriptData.playerData is present and its
							// id is new; entries failing either test are dropped with the same log
							// line.
							if(playerItem.scriptData.playerData != null && userIds.IndexOf(playerItem.id) == -1)
							{
								playerList.Add(playerItem);
								userIds.Add(playerItem.id);
							}
							else
							{
								Debug.Log("<color=red>GSGetFriendlistAPIProxy; FOUND DUPLICATE FRIEND!</color>" + " name:" + playerItem.displayName  + ", id:" + playerItem.id);
							}
						}

						for(int i=0; i<playerList.Count; i++)
						{
							playerList[i].isUser = false;
							// Every kept player gets its own new 100x100 texture sprite with a
							// centred pivot.
							playerList[i].facebookAvatar = Sprite.Create( new Texture2D(100, 100), new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f) ); 
						}

						// An empty second element marks the list as the local user's own.
						APIManager.Instance.CompleteAPIAction(actionName, this, string.Empty, new object[]{playerList, string.Empty});
					}
					else
					{
						APIManager.Instance.FailAPIAction(actionName, this, response.Errors.JSON);
					}
				});
	}



	void GetFriendsofFriend(string actionName, string playerId)
	{
		new LogEventRequest()
			.SetEventKey("GET_FRIENDS_LIST")
			.SetEventAttribute("friendId", playerId)
			.Send((response) =>
				{
					if (!response.HasErrors)
					{
						List<PlayerItem> playerList = new List<PlayerItem>();

						List<GSData> listOfPlayers = response.ScriptData.GetGSDataList("friends");

						List<string> userIds = new List<string>();
						foreach (GSData item in listOfPlayers)
						{
							PlayerItem playerItem = JsonUtility.FromJson<PlayerItem>(item.JSON);

							if(playerItem.scriptData.playerData != null && userIds.IndexOf(playerItem.id) == -1)
							{
								playerList.Add(playerItem);
								userIds.Add(playerItem.id);
							}
							else
							{
								Debug.Log("<color=red>GSGetFriendlistAPIProxy; FOUND DUPLICATE FRIEND!</color>" + " name:" + playerItem.displayName  + ", id:" + playerItem.id);
							}
						}

						for(int i=0; i<playerList.Count; i++)
						{
							// The local user can appear in a friend's list; flagging that entry
							// lets the listener single it out.
							if(playerList[i].id == SocialManager.Instance.UserAccountDetails.userId)
							{
								playerList[i].isUser = true;
							}
							else
							{
								playerList[i].isUser = false;
							}

							playerList[i].facebookAvatar = Sprite.Create( new Texture2D(100, 100), new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f) );
						}

						// Passing playerId back tells the listener whose friends these are.
						APIManager.Instance.CompleteAPIAction(actionName, this, string.Empty, new object[]{playerList, playerId});
					}
					else
					{
						APIManager.Instance.FailAPIAction(actionName, this, response.Errors.JSON);
					}
				});
	}

	public void Start(){}
}

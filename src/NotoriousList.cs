/*
 * Keeps the ranked list of notorious players and the user's rank, which is stored through
 * SaveAndLoadProxy. Index 0 is the top; when the user's rank is p, players 0 to p-1 are above the
 * user and player p-1 is the next rival. Match results and status symbol purchases move the user
 * up and queue personal messages about the next rival. Saved keys stop the same message from being
 * queued twice. Other code queries player states, challenge requirements, localized messages and
 * laurel sprites.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
 
public class NotoriousList : MonoBehaviour 
{
	/// <summary>
	/// Set by the first instance, which survives scene loads. Later copies destroy themselves, so
	/// Init and the event subscriptions run once.
	/// </summary>
	public static NotoriousList Instance;

	public List<Sprite> laurels;
	public List<Sprite> smallLaurels;

	[SerializeField]
	private List<NotoriousPlayer> _notoriousPlayers;	

	private void Awake()
	{
		if(Instance == null)
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);

			Init();
		}
		else
		{
			Destroy(gameObject);
		}
	}

	private void Update()
	{
	}

	public void Reset()
	{
		// Rank 10 puts player 9 directly above the user as the first rival.
		UserNotoriousPosition = 10;

		for(int i = 0; i < _notoriousPlayers.Count; i++)
		{
			_notoriousPlayers[i].notoriousListPosition = i;
		}
	}

	private void Init()
	{		
		// The default is written only when no rank is saved, so progress survives restarts.
		if(!Singleton<SaveAndLoadProxy>.Instance.HasKey("UserNotoriousPosition"))
		{			
			UserNotoriousPosition = 10;
		}

		for(int i = 0; i < _notoriousPlayers.Count; i++)
		{
			_notoriousPlayers[i].notoriousListPosition = i;
		}

		GameEvents.OnStatusSymbolBought += OnStatusSymbolBought;
		MatchManager.OnMatchPlayed += OnMatchPlayed;
	}

	void OnDestroy()
	{
		GameEvents.OnStatusSymbolBought -= OnStatusSymbolBought;
		MatchManager.OnMatchPlayed -= OnMatchPlayed;
	}

	void OnMatchPlayed(object sender, MatchResultEventArgs e)
    {		
		StartCoroutine(OnMatchPlayedDelayed(e));
	}

	IEnumerator OnMatchPlayedDelayed(MatchResultEventArgs e)
	{
		// Handling is delayed until the end of the frame instead of running inside the event.
		yield return new WaitForEndOfFrame();

		// Rank 0 means no one is above the user, so there is nothing to update or announce.
		if(UserNotoriousPosition == 0)
			yield break;

		Spot spot = Singleton<MatchManager>.Instance.CurrentSpot;

        // There are three cases. Winning against a notorious spot moves the user to that player's
        // position; for example, beating player 4 sets the rank to 4, so player 3 becomes the
        // rival. A daily challenge spot is ignored. Any other won match checks the rival above and
        // announces either the challenge or the missing requirement, unless that rival is
        // lockedByBeta.
        if(spot.spotType == SpotType.NotoriousSpot)
        {
            NotoriousPlayer notPlayer = GetPlayer(e.matchResult.spotId);

            if(Singleton<MatchManager>.Instance.CheckMatchWon(spot, e.matchResult.placeNumber))
            {
				//User won and can just beat it
                ShowMessage(NotoriousMessageType.CHALLENGE_USERWON, notPlayer);
                UserNotoriousPosition = notPlayer.notoriousListPosition;
            }
            else
            {
				//User lost can still try

                ShowMessage(NotoriousMessageType.CHALLENGE_USERLOST, notPlayer);
            }
        }
		else if(spot.spotType == SpotType.DailyChallengeSpot)
		{
			//nothing
		}		
        else if(Singleton<MatchManager>.Instance.CheckMatchWon(spot, e.matchResult.placeNumber))
        {
			//user won !!!
			
            NotoriousPlayer notPlayer = GetPlayer(UserNotoriousPosition -1);
			
            if(IsChallengeRequirementFulfilled(notPlayer) && !notPlayer.lockedByBeta)
            {
                ShowMessage(NotoriousMessageType.CHALLENGE, notPlayer);
            }
            else
            {
				if(!notPlayer.lockedByBeta)
					ShowMessage(NotoriousMessageType.REQUIREMENT_NEEDED, notPlayer);                
            }
        }
	}

	void OnStatusSymbolBought(StatusSymbolInfo obj)
	{
		if(obj == null)
		{
			Debug.LogError("[NotoriousList.cs]  OnStatusSymbolBought(StatusSymbolInfo obj) obj == null");
			return;
		}

		// Runs only while a rival remains above the user; a purchase may complete that rival's
		// requirement.
		if(UserNotoriousPosition == 0)
			return;

		NotoriousPlayer notPlayer = GetPlayer(UserNotoriousPosition - 1);

		if(notPlayer == null)
		{
			Debug.LogError("[NotoriousList.cs]  OnStatusSymbolBought(StatusSymbolInfo obj) notoriousPlayer == null");
			return;
		}
		
        if(IsChallengeRequirementFulfilled(notPlayer))
        {			
            ShowMessage(NotoriousMessageType.CHALLENGE, notPlayer);
        }
	}

	/// <summary>
	/// Each queued type remembers the list position it was last shown for. A repeat for the same
	/// position returns without queuing, so a rival's challenge or requirement message appears once
	/// until another rival overwrites the saved value. Won and lost messages return at once and
	/// queue nothing.
	/// </summary>
	private void ShowMessage(NotoriousMessageType messageType, NotoriousPlayer notPlayer)
	{
		string messageKey = string.Empty;

		switch (messageType)
		{
			case NotoriousMessageType.REQUIREMENT_NEEDED:
				if(Singleton<SaveAndLoadProxy>.Instance.LoadInt("LastNotoriousRequirement", -1) == notPlayer.notoriousListPosition)
				{				
					return;
				}
				else
				{					
					messageKey = GetMessageKey(messageType, notPlayer);
					Singleton<SaveAndLoadProxy>.Instance.SaveInt("LastNotoriousRequirement", notPlayer.notoriousListPosition);
				}				
				break;
			case NotoriousMessageType.CHALLENGE:
				if(Singleton<SaveAndLoadProxy>.Instance.LoadInt("LastNotoriousChallenge", -1) == notPlayer.notoriousListPosition)
				{					
					return;
				}
				else
				{					
					messageKey = GetMessageKey(messageType, notPlayer);
					Singleton<SaveAndLoadProxy>.Instance.SaveInt("LastNotoriousChallenge", notPlayer.notoriousListPosition);
				}
				break;
			case NotoriousMessageType.CHALLENGE_USERWON:
				return;
			case NotoriousMessageType.CHALLENGE_USERLOST:
				return;
		}
		
		// Both queued messages open the notorious menu from their first button and close from the
		// second; only the first label differs.
		switch (messageType)
		{
			case NotoriousMessageType.REQUIREMENT_NEEDED:

                Singleton<PersonalMessageManager>.Instance.EnqueueMessage(new PersonalMessageParams(PersonalMessageType.Notorious, messageKey, notPlayer, "OPEN_LIST", Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.OpenNotoriousMenu],
                                                                                        "CANCEL", Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessage]));
				break;
			case NotoriousMessageType.CHALLENGE:                

                Singleton<PersonalMessageManager>.Instance.EnqueueMessage(new PersonalMessageParams(PersonalMessageType.Notorious, messageKey, notPlayer, "CHALLENGE",                          
                                                                                        Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.OpenNotoriousMenu],
                                                                                        "CANCEL", Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessage]));
				break;
		}        
    }

	/// <summary>
	/// The key is a type prefix plus the list position; for example, CHALLENGE for position 4 gives
	/// "NOTORIOUS_CHALLENGE_4". An unmatched type gives an empty key.
	/// </summary>
	public string GetMessageKey(NotoriousMessageType messageType, NotoriousPlayer notPlayer)
	{
		switch (messageType)
		{
			case NotoriousMessageType.REQUIREMENT_NEEDED:
				return "NOTORIOUS_REQUIREMENT_" + notPlayer.notoriousListPosition;
			case NotoriousMessageType.CHALLENGE:
				return "NOTORIOUS_CHALLENGE_" + notPlayer.notoriousListPosition;
			case NotoriousMessageType.CHALLENGE_USERWON:
				return "NOTORIOUS_CHALLENGE_USERWON_" + notPlayer.notoriousListPosition;
			case NotoriousMessageType.CHALLENGE_USERLOST:
				return "NOTORIOUS_CHALLENGE_USERLOST_" + notPlayer.notoriousListPosition;
		}

		return string.Empty;
	}	

	/// <summary>
	/// Works only for the rival directly above the user. The saved challenge position is checked
	/// before the requirement position, so the challenge text wins when both match. Returns
	/// translated text, not a key.
	/// </summary>
	public string GetLatestNotoriousMessage(int notPlayerIndex)
	{			
		if(UserNotoriousPosition - 1 != notPlayerIndex)
			return string.Empty;

		string messageKey = string.Empty;
		NotoriousPlayer notPlayer = GetPlayer(notPlayerIndex);

		if(Singleton<SaveAndLoadProxy>.Instance.LoadInt("LastNotoriousChallenge", -1) == notPlayer.notoriousListPosition)
		{
			//last available message was CHALLENGE
			messageKey = GetMessageKey(NotoriousMessageType.CHALLENGE, notPlayer);
		}
		else if(Singleton<SaveAndLoadProxy>.Instance.LoadInt("LastNotoriousRequirement", -1) == notPlayer.notoriousListPosition)
		{
			//last available message was REQUIREMENT_NEEDED
			messageKey = GetMessageKey(NotoriousMessageType.REQUIREMENT_NEEDED, notPlayer);
		}
		
		if(!string.IsNullOrEmpty(messageKey))
		{
			return LanguageManager.GetText(messageKey);
		}
		else
		{
			return string.Empty;
		}
	}

	public string GetMessage(NotoriousMessageType messageType, NotoriousPlayer notPlayer)
	{
		string messageKey = GetMessageKey(messageType, notPlayer);
		return LanguageManager.GetText(messageKey);
	}

	public string GetMessage(NotoriousMessageType messageType, int notPlayerIndex)
	{		
		NotoriousPlayer notPlayer = GetPlayer(notPlayerIndex);
		string messageKey = GetMessageKey(messageType, notPlayer);
		return LanguageManager.GetText(messageKey);
	}

	public List<NotoriousPlayer> GetList()
	{
		return _notoriousPlayers;
	}

    public List<NotoriousPlayer> GetPlayerForMatch(MatchInfo matchInfo)
    {
        List<NotoriousPlayer> allPossiblePlayer = new List<NotoriousPlayer>();

        return allPossiblePlayer;
    }

    public NotoriousPlayer GetPlayer(int index)
	{
		// An out-of-range index logs an error and returns null.
		if(index < _notoriousPlayers.Count && index >= 0)
		{	
			return _notoriousPlayers[index];
		}

		Debug.LogError("Error: Notorious player not found with index " + index);
		return null;
	}

	public NotoriousPlayer GetPlayer(string spotId)
	{
		// Returns the first player whose spotId matches, or null without logging.
		for(int i = 0; i < _notoriousPlayers.Count; i++)
		{
			if(_notoriousPlayers[i].spotId == spotId)
			{
				return _notoriousPlayers[i];
			}
		}

		return null;
	}

	public NotoriousPlayer GetPlayerAboveUser()
	{
		NotoriousPlayer notPlayer = null;
		
		// Returns null at position 0, where the user has reached the top and no rival remains
		// above, so IsChallengeAvailable reports false there.
		if(UserNotoriousPosition > 0)
		{			
			notPlayer = GetPlayer(UserNotoriousPosition - 1);
		}

		return notPlayer;
	}

	public bool IsChallengeAvailable()
	{
		NotoriousPlayer notPlayer = GetPlayerAboveUser();	

		if(notPlayer == null)
		{
			return false;
		}

		if(IsChallengeRequirementFulfilled(notPlayer))
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Every read and write goes through SaveAndLoadProxy with no cached copy; callers that need
	/// the value several times read it into a local.
	/// </summary>
	public int UserNotoriousPosition
	{
		get { return Singleton<SaveAndLoadProxy>.Instance.LoadInt("UserNotoriousPosition"); }
		set { Singleton<SaveAndLoadProxy>.Instance.SaveInt("UserNotoriousPosition", value); }
	}

	public Sprite GetLaurelForIndex(int index)
	{
		return laurels[index];
	}

	public Sprite GetLaurelForPosition(int position)
	{		
		// Positions start at 1, so position 1 maps to laurels[0]; the Index variants take 0-based
		// indices.
		return laurels[position-1];
	}

	public Sprite GetSmallLaurelForIndex(int index)
	{
		return smallLaurels[index];
	}

	public Sprite GetSmallLaurelForPosition(int position)
	{		
		return smallLaurels[position-1];
	}

	public NotoriousPlayerState GetPlayerState(string spotId)
	{
		return GetPlayerState(GetPlayer(spotId));
	}

	public NotoriousPlayerState GetPlayerState(int index)
	{
		return GetPlayerState(GetPlayer(index));
	}

	/// <summary>
	/// A null player counts as NEXT_ON_THE_LIST. Players at or below the user's rank are BEATEN.
	/// The player exactly one above is AVAILABLE once the requirement is met, otherwise
	/// NEXT_ON_THE_LIST. Anyone higher is TOO_HIGH_ON_THE_LIST. For example, with the user at 5,
	/// player 4 is AVAILABLE or NEXT_ON_THE_LIST, player 2 is TOO_HIGH_ON_THE_LIST and player 5 is
	/// BEATEN.
	/// </summary>
	public NotoriousPlayerState GetPlayerState(NotoriousPlayer notoriousPlayer)
	{		
		if(notoriousPlayer == null)
		{
			return NotoriousPlayerState.NEXT_ON_THE_LIST;
		}

		int userNotoriousPosition = UserNotoriousPosition;

		if(notoriousPlayer.notoriousListPosition < userNotoriousPosition)
		{
			if(userNotoriousPosition - notoriousPlayer.notoriousListPosition == 1)
			{				
				if(IsChallengeRequirementFulfilled(notoriousPlayer))
				{
					return NotoriousPlayerState.AVAILABLE;
				}
				else
				{
					return NotoriousPlayerState.NEXT_ON_THE_LIST;
				}						
			}
			else
			{
				return NotoriousPlayerState.TOO_HIGH_ON_THE_LIST;
			}										
		}		
		else
		{
			return NotoriousPlayerState.BEATEN;
		}						
	}

	/// <summary>
	/// A missing player or manager logs an error and returns false. Players at or below the user
	/// always pass, as does requirement type NONE. The count types return true as soon as their
	/// count reaches requirement.amount. The other types set requirementFullfilled, which stays
	/// false for any type not listed.
	/// </summary>
	public bool IsChallengeRequirementFulfilled(NotoriousPlayer notoriousPlayer)
	{
		if(notoriousPlayer == null)
		{
			Debug.LogError("[NotoriousList.cs] IsChallengeRequirementFulfilled(NotoriousPlayer notoriousPlayer) notoriousPlayer == null");
			return false;
		}

		if(WorldManager.Instance == null)
		{
			Debug.LogError("[NotoriousList.cs] IsChallengeRequirementFulfilled(NotoriousPlayer notoriousPlayer) WorldManager.Instance == null");
			return false;
		}

		if(StatusSymbolManager.Instance == null)
		{
			Debug.LogError("[NotoriousList.cs] IsChallengeRequirementFulfilled(NotoriousPlayer notoriousPlayer) StatusSymbolManager.Instance == null");
			return false;
		}

		if(notoriousPlayer.notoriousListPosition >= UserNotoriousPosition)
		{
			return true;
		}

		if(notoriousPlayer.challengeRequirement.type == ChallengeRequirementType.NONE)
			return true;

		ChallengeRequirement requirement = notoriousPlayer.challengeRequirement;
		bool requirementFullfilled = false;

		Spot spot = null;
		ClusterID clusterId = ClusterID.NONE;
		WorldCluster cluster = null;
		List<Spot> spots = null;

		switch (requirement.type)
		{
			case ChallengeRequirementType.GOLDEN_TROPHY_AMOUNT_PER_CLUSTER:
			
				// requirement.name must spell a ClusterID member; System.Enum.Parse throws
				// otherwise.
				clusterId = (ClusterID)System.Enum.Parse(typeof(ClusterID), requirement.name);
				cluster = WorldManager.Instance.GetCluster(clusterId);
				spots = cluster.GetSpots(true);
				int gTrophieCount = 0;

				for(int i = 0; i < spots.Count; i++)
				{
					spot = spots[i];

					// Only a first-place finish counts as a golden trophy.
					if(spot.data.finishedAtPosition == 1)
						gTrophieCount++;
				}

				if(gTrophieCount >= requirement.amount)
					return true;

			break;
			case ChallengeRequirementType.TROPHY_AMOUNT_PER_CLUSTER:
			
				clusterId = (ClusterID)System.Enum.Parse(typeof(ClusterID), requirement.name);
				cluster = WorldManager.Instance.GetCluster(clusterId);
				spots = cluster.GetSpots(true);
				int trophieCount = 0;

				for(int i = 0; i < spots.Count; i++)
				{
					spot = spots[i];

					// Any completed spot counts, regardless of its finishing place.
					if(spot.state == SpotState.Completed)
						trophieCount++;
				}

				if(trophieCount >= requirement.amount)
					return true;				
			break;
			case ChallengeRequirementType.GOLDEN_TROPHY_AT_SPOT:

				string spotId = requirement.name;
				spot = WorldManager.Instance.GetSpot(spotId);

				// When the spot can be completed without gold, any finish from 1 to 3 satisfies
				// the requirement; otherwise only first place does.
				if(Singleton<MatchManager>.Instance.CanCompleteMainSpotWithoutGold(spot))
				{
					if(spot.data.finishedAtPosition >= 1 && spot.data.finishedAtPosition <= 3)
					{
						requirementFullfilled = true;
					}	
				}
				else if(spot.data.finishedAtPosition == 1)
				{
					requirementFullfilled = true;
				}

			break;
			case ChallengeRequirementType.STATUS_SYMBOL:
			
				string statusSymbolName = requirement.name;

				if(StatusSymbolManager.Instance.UserOwnsItem(statusSymbolName))
				{
					requirementFullfilled = true;
				}
			
			break;
			case ChallengeRequirementType.STATUS_SYMBOL_AMOUNT_PER_CATEGORY:
			
			    // requirement.name must spell a StatusSymbolType member. The check counts how many
			    // symbols of that category the user owns.
			    StatusSymbolType symbolCategory = (StatusSymbolType)System.Enum.Parse(typeof(StatusSymbolType), requirement.name);
				List<StatusSymbolInfo> StatusSymbols = StatusSymbolManager.Instance.GetStatusSymbolListByType(symbolCategory);
                int ownedStatusSymbols = 0;

				for(int i = 0; i < StatusSymbols.Count; i++)
				{
					if(StatusSymbolManager.Instance.UserOwnsItem(StatusSymbols[i]))
					{
						ownedStatusSymbols++;
					}
				}				

				if(ownedStatusSymbols >= requirement.amount)
					return true;
			
			break;
		}								
		
		return requirementFullfilled;
	}	

	/// <summary>
	/// Players at or below the user's rank move down one place because the user occupies a slot.
	/// For example, with the user at 3, player 2 stays at 2 and player 3 returns 4.
	/// </summary>
	public int GetCurrentNotoriousPlayerPlacement(int playerPosition)
	{		
		int userNotoriousPosition = UserNotoriousPosition;

		if(userNotoriousPosition == playerPosition
		|| userNotoriousPosition < playerPosition)
		{
			return playerPosition + 1;
		}
				
		return playerPosition;
	}

	public enum NotoriousMessageType
	{
		REQUIREMENT_NEEDED = 0,
		CHALLENGE = 1,
		CHALLENGE_USERLOST = 2,
		CHALLENGE_USERWON = 3
	}
}

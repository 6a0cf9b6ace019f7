/*
 * Authenticates against GameSparks with a Facebook token and reports the outcome to APIManager.
 * Start subscribes HandleGameSparksAuthenticated to GS.GameSparksAuthenticated, which marks
 * SocialManager as authenticated. ReportAction removes that subscription before sending the
 * FacebookConnectRequest.
 */
using GameSparks.Api;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using System.Collections.Generic;
using UnityEngine;

public class GSFacebookConnectAPIProxy : IAPIProxy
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
		"backendAuthenticate"
	};

	public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
	{
		// Detaching here means that once any action has been reported, later
		// GameSparksAuthenticated events no longer reach HandleGameSparksAuthenticated.
		GS.GameSparksAuthenticated -= HandleGameSparksAuthenticated;

		string FB_ID = args [0] as string;
		Debug.Log ("&&& GSFacebookConnectAPIProxy ReportAction " + FB_ID);

		// args[0] is sent as the access token; linking to the current player stays on and
		// switching to an existing player is allowed.
		new FacebookConnectRequest ()
			.SetAccessToken (FB_ID)
			.SetDoNotLinkToCurrentPlayer (false)
			.SetSwitchIfPossible (true)
			.Send ((AuthenticationResponse fbauth_response) => 
			{ 
				if 
					(!fbauth_response.HasErrors) {
					APIManager.Instance.CompleteAPIAction(actionName, this, string.Empty);
					Debug.Log("GameSparks Authenticated With Facebook");
				} 
				else 
				{
					APIManager.Instance.FailAPIAction(actionName, this, fbauth_response.Errors.JSON);
					Debug.Log("GameSparks Not Authenticated With Facebook");
				}
			});
	}

	void IAPIProxy.Start()
	{
		GS.GameSparksAuthenticated += HandleGameSparksAuthenticated;
	}

	void OnDestroy()
	{
		GS.GameSparksAuthenticated -= HandleGameSparksAuthenticated;
	}

	void HandleGameSparksAuthenticated(string userId)
	{
		SocialManager.Instance.SetGameSparksAuthentication(true);
	}

}

/*
 * Registers a device push token and its OS name with GameSparks through a PushRegistrationRequest.
 * The outcome of the asynchronous reply is only written to the log, and APIManager is not notified
 * in either case.
 */
using GameSparks.Api.Requests;
using GameSparks.Core;
using System.Collections.Generic;
using UnityEngine;

public class GSRegisterPushAPIProxy : IAPIProxy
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
		"registerPushToken"
	};

	public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
	{
		// args[0] is the token and args[1] the OS name, both cast straight to string, so a missing
		// or non-string argument throws.
		string pushToken = (string)args[0];
		string deviceOS = (string)args[1];
		
		Debug.Log("GSRegisterPushAPIProxy; " + deviceOS + " try to register token: " + pushToken);
		
		new PushRegistrationRequest()
					.SetPushId(pushToken)
					.SetDeviceOS(deviceOS)
					.Send((response) =>
					{						
						if (!response.HasErrors)
						{
							Debug.Log("GSRegisterPushAPIProxy; setup " + deviceOS + " GameSparks push notifications");
						}
						else
						{
							Debug.Log("GSRegisterPushAPIProxy; failed setup " + deviceOS + " GameSparks push notifications, errors: " + response.Errors);
						}
					});
	}

	public void Start(){}
}

/*
 * Turns GameSparks push messages into static friend-request events for the rest of the game. Start
 * subscribes to three challenge message types and to script messages. Each handler logs the
 * summary and raises its matching Action if anyone is subscribed. No actions are declared and
 * ReportAction does nothing, so Start is the only entry point.
 */
using System;
using System.Collections.Generic;
using GameSparks.Api.Messages;
using UnityEngine;

public class GSChallengeMessagesListenerAPIProxy : IAPIProxy {
    /// <summary>
    /// Compared with ExtCode on script messages; only this code raises OnFriendRequestAccepted.
    /// </summary>
    private const string FRIEND_REQUEST_ACCEPTED_MESSAGE = "FriendRequestAccepted";
    private int _instanceId = 0;
    /// <summary>
    /// Left empty on purpose, since the class only listens for messages and never handles actions.
    /// </summary>
    private List<string> _interestedActions = new List<string>() { };

    /// <summary>
    /// Static, so subscribers receive these events from any instance that Start has run on.
    /// </summary>
    public static Action OnFriendRequestReceived;
    public static Action OnFriendRequestWithdrawn;
    public static Action OnFriendRequestAccepted;
    public static Action OnFriendRequestDeclined;

    public GSChallengeMessagesListenerAPIProxy() { }

    public List<string> interestedActions {
        get {
            return _interestedActions;
        }
    }

    public int instanceId {
        get {
            return _instanceId;
        }
        set {
            _instanceId = value;
        }
    }

    public void ReportAction(string actionName, BuildPlatform platform, params object[] args) { }

    public void Start()
    {
        // Challenge message listeners
        ChallengeIssuedMessage.Listener += ChallengeIssuedListener;
        ChallengeDeclinedMessage.Listener += ChallengeDeclinedListener;
        ChallengeWithdrawnMessage.Listener += ChallengeWithdrawnListener;

        // For FriendRequestAccepted_Receiver
        ScriptMessage.Listener += ScriptMessagesListener;
    }

    private void ChallengeIssuedListener(ChallengeIssuedMessage message)
    {
        Debug.Log("ChallengeIssuedListener; message.summary:" + message.Summary);

        // The null check avoids invoking a delegate that has no subscribers.
        if (OnFriendRequestReceived != null)
        {
            OnFriendRequestReceived.Invoke();
        }
    }

    private void ChallengeDeclinedListener(ChallengeDeclinedMessage message)
    {
        Debug.Log("ChallengeDeclinedListener; message.summary:" + message.Summary);

        if (OnFriendRequestDeclined != null)
        {
            OnFriendRequestDeclined.Invoke();
        }
    }
    
    private void ChallengeWithdrawnListener(ChallengeWithdrawnMessage message)
    {
        Debug.Log("ChallengeWithdrawnListener; message.summary:" + message.Summary);

        if (OnFriendRequestWithdrawn != null)
        {
            OnFriendRequestWithdrawn.Invoke();
        }
    }

    private void ScriptMessagesListener(ScriptMessage message)
    {
        Debug.Log("ScriptMessagesListener; message.summary:" + message.Summary);

        // Script messages with any other ExtCode are logged and otherwise ignored.
        switch (message.ExtCode)
        {
            case FRIEND_REQUEST_ACCEPTED_MESSAGE:
                if (OnFriendRequestAccepted != null)
                {
                    OnFriendRequestAccepted.Invoke();
                }
                break;
        }
    }
}

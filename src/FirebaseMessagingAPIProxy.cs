/*
 * Connects Firebase Cloud Messaging when APIManager sends pushMessageInit. It first checks
 * Firebase dependencies asynchronously, and only when they are available does it subscribe to
 * token and message events. The action completes only when the token event fires, with the token
 * as its result, so a failed dependency check just logs an error and leaves the action unanswered.
 * Any incoming message is reported as a click on a leaderboard notification.
 */
using System;
using System.Collections.Generic;
using Firebase;
using Firebase.Messaging;
using UnityEngine;

public class FirebaseMessagingAPIProxy : IAPIProxy {
    private int _instanceId = 0;
    private List<string> _interestedActions = new List<string>() { "pushMessageInit" };

    public FirebaseMessagingAPIProxy() { }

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

    public void ReportAction(string actionName, BuildPlatform platform, params object[] args) {
        switch (actionName) {
            case "pushMessageInit":
                // The subscriptions are made inside the continuation, so no token or message
                // events are handled until the dependency check has finished.
                FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(
                    task => {
                        // Reading Result rethrows inside the continuation if the dependency task
                        // faulted.
                        DependencyStatus dependencyStatus = task.Result;
                        if (dependencyStatus == DependencyStatus.Available) {
                            Debug.Log("FirebaseMessagingAPIProxy; Start success");
                            FirebaseMessaging.TokenReceived += OnTokenReceived;
                            FirebaseMessaging.MessageReceived += OnMessageReceived;
                        }
                        else {
                            Debug.LogError(String.Format("Could not resolve all Firebase dependencies: {0}", dependencyStatus));
                        }
                    }
                );
                break;
        }
    }

    /// <summary>
    /// Does only logging; setup waits for the pushMessageInit action.
    /// </summary>
    void IAPIProxy.Start() {
        Debug.Log("FirebaseMessagingAPIProxy; Start");
    }

    public void OnTokenReceived(object sender, TokenReceivedEventArgs token) {
        Debug.Log("FirebaseMessagingAPIProxy; OnTokenReceived; token:" + token.Token);

        // Each token event completes pushMessageInit again, including later token refreshes.
        Singleton<APIManager>.Instance.CompleteAPIAction("pushMessageInit", this, "Token retreived", token.Token);
    }

    public void OnMessageReceived(object sender, MessageReceivedEventArgs e) {
        Debug.Log("FirebaseMessagingAPIProxy; OnMessageReceived");

        // Every message is reported with the same event name; the message content is not read.
        GameEvents.ButtonClicked("pushNotificationClicked_levelLeaderboard");
    }
}

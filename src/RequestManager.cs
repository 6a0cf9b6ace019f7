using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends the game's backend actions to the backend connectors through APIManager. A request made
/// before the backend is authenticated waits in a queue and goes out, in order, once it is; a
/// logout empties the queue. A request that is not forced is dropped when the same action with the
/// same arguments went out less than MIN_REPEAT_SECONDS ago, so the several callers that refresh
/// the same list on one scene load send it once.
/// </summary>
public class RequestManager : Singleton<RequestManager>
{
    public const float MIN_REPEAT_SECONDS = 30f;

    private class QueuedRequest
    {
        public string action;
        public object[] args;
        public string key;
        public bool forced;
    }

    private List<QueuedRequest> _queuedRequests = new List<QueuedRequest>();
    private Dictionary<string, float> _lastSentTimes = new Dictionary<string, float>();

    private void Awake()
    {
        APIManager.OnAPIActionComplete += OnAPIActionComplete;
    }

    public override void OnDestroy()
    {
        APIManager.OnAPIActionComplete -= OnAPIActionComplete;
        base.OnDestroy();
    }

    /// <summary>
    /// Queued requests are sent from here, so they leave as soon as every condition of
    /// SocialManager.HasAuthentication holds, whichever of them came last.
    /// </summary>
    private void Update()
    {
        if (_queuedRequests.Count > 0 && Singleton<SocialManager>.Instance.HasAuthentication())
        {
            SendQueuedRequests();
        }
    }

    public void SendRequest(string action, bool forced, params object[] args)
    {
        if (args == null)
        {
            args = new object[0];
        }

        string key = GetKey(action, args);

        if (!Singleton<SocialManager>.Instance.HasAuthentication())
        {
            // One copy of a request waits; a later equal one only repeats it, but may make it forced.
            QueuedRequest queued = _queuedRequests.Find(r => r.key == key);
            if (queued == null)
            {
                _queuedRequests.Add(new QueuedRequest { action = action, args = args, key = key, forced = forced });
            }
            else
            {
                queued.forced |= forced;
            }
            return;
        }

        Send(action, forced, key, args);
    }

    /// <summary>
    /// The login itself, so it never waits for authentication.
    /// </summary>
    public void SendAuthenticationRequest(string action, string token)
    {
        Singleton<APIManager>.Instance.ReportAPIAction(action, token);
    }

    /// <summary>
    /// Part of the login (the account id and country decide on privacy consent), so it never waits
    /// for authentication.
    /// </summary>
    public void SendAccountDetailsRequest(string action, bool forced)
    {
        Send(action, forced, GetKey(action, new object[0]));
    }

    /// <summary>
    /// Also sent when the player declines the privacy policy, so it never waits; nothing queued for
    /// the deleted player is sent afterwards.
    /// </summary>
    public void SendDeletePlayerRequest(string action)
    {
        _queuedRequests.Clear();
        Singleton<APIManager>.Instance.ReportAPIAction(action);
    }

    private void Send(string action, bool forced, string key, params object[] args)
    {
        float now = Time.realtimeSinceStartup;
        float lastSent;

        if (!forced && _lastSentTimes.TryGetValue(key, out lastSent) && now - lastSent < MIN_REPEAT_SECONDS)
        {
            Debug.Log("RequestManager; skipped repeated request " + action);
            return;
        }

        _lastSentTimes[key] = now;
        Singleton<APIManager>.Instance.ReportAPIAction(action, args);
    }

    /// <summary>
    /// The login's own refreshes usually go out just before, so an unforced queued copy of one of
    /// them is dropped as a repeat.
    /// </summary>
    private void SendQueuedRequests()
    {
        List<QueuedRequest> requests = _queuedRequests;
        _queuedRequests = new List<QueuedRequest>();

        for (int i = 0; i < requests.Count; i++)
        {
            Send(requests[i].action, requests[i].forced, requests[i].key, requests[i].args);
        }
    }

    private void OnAPIActionComplete(string actionName, IAPIProxy apiProxy, string message, params object[] args)
    {
        if (actionName == APIActionList.FACEBOOK_LOGOUT)
        {
            _queuedRequests.Clear();
            _lastSentTimes.Clear();
        }
    }

    private static string GetKey(string action, object[] args)
    {
        string key = action;
        for (int i = 0; i < args.Length; i++)
        {
            key += "|" + args[i];
        }
        return key;
    }
}

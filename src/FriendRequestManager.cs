/*
 * Keeps the player's received and sent friend requests, friend code and declined list in step with
 * the backend. Public methods send named actions through RequestManager, and the results come back
 * through APIManager.OnAPIActionComplete, where a switch on the action name updates state,
 * refreshes the HUD and raises the static events. Init must run first, since it subscribes to API
 * results, scene loads and push messages; OnDestroy removes those handlers. Every refreshed
 * request is queued for avatar loading, which fetches one picture at a time and stores it in
 * AvatarPool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using UnityEngine.SceneManagement;
using System;

/// <summary>
/// String constants sent as the request state filter and read back to decide which list a response
/// replaces.
/// </summary>
public class FriendRequestState{
    public static string RECEIVED = "RECEIVED";
    public static string ISSUED = "ISSUED";
}

public class FriendRequestManager : Singleton<FriendRequestManager> {

    /// <summary>
    /// Raised after m_PlayerFriendCode is set from a backendGetFriendCode result.
    /// </summary>
    public static Action OnFriendCodeRetrieved;
    /// <summary>
    /// Raised after a backendGetFriendRequests result has replaced one of the lists.
    /// </summary>
    public static Action OnFriendRequestsUpdated;

    private List<FriendRequestItem> m_FriendRequestsList = new List<FriendRequestItem>();
    private List<FriendRequestItem> m_SentRequestsList = new List<FriendRequestItem>();
    /// <summary>
    /// Non-generic queue of FriendRequestItem objects awaiting avatars; LoadAvatarInQueue casts
    /// each entry back on dequeue.
    /// </summary>
    private Queue m_LoadFriendAvatarQueue = new Queue();
    private string m_PlayerFriendCode;
    /// <summary>
    /// Stays null until backendGetDeclinedFriendRequests completes; IsRequestDeclined treats null
    /// as nothing declined.
    /// </summary>
    private List<string> m_DeclinedFriendRequests;
    /// <summary>
    /// Counts errorCode:102 replies; a successful send resets it only while it is below 3, so after
    /// three such failures it stays at 3 or more.
    /// </summary>
    private int m_FailedFriendRequestsSend;

    /// <summary>
    /// Returns the stored list itself; a refresh assigns a new list, so a held reference keeps the
    /// old contents.
    /// </summary>
    public List<FriendRequestItem> FriendRequestsList
    {
        get
        {
            return m_FriendRequestsList;
        }
    }

    public List<FriendRequestItem> SentRequestsList
    {
        get
        {
            return m_SentRequestsList;
        }
    }

    public string PlayerFriendCode
    {
        get
        {
            return m_PlayerFriendCode;
        }
    }

    public List<string> DeclinedFriendRequests
    {
        get
        {
            return m_DeclinedFriendRequests;
        }
    }

    public int FailedFriendRequestsSend
    {
        get
        {
            return m_FailedFriendRequestsSend;
        }
    }

    // Use this for initialization 
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Must be called before requests are sent, or their results are never handled; calling it
    /// twice would register each handler twice.
    /// </summary>
    public void Init() {
        APIManager.OnAPIActionComplete += OnAPIActionComplete;
        APIManager.OnAPIActionFail += OnAPIActionFail;

        SceneManager.sceneLoaded += OnSceneLoaded;

        GSChallengeMessagesListenerAPIProxy.OnFriendRequestReceived += OnFriendRequestReceived;
        GSChallengeMessagesListenerAPIProxy.OnFriendRequestAccepted += OnFriendRequestAccepted;
        GSChallengeMessagesListenerAPIProxy.OnFriendRequestDeclined += OnFriendRequestDeclined;
        GSChallengeMessagesListenerAPIProxy.OnFriendRequestWithdrawn += OnFriendRequestWithdrawn;
    }

    public override void OnDestroy()
    {
        APIManager.OnAPIActionComplete -= OnAPIActionComplete;
        APIManager.OnAPIActionFail -= OnAPIActionFail;

        SceneManager.sceneLoaded -= OnSceneLoaded;

        GSChallengeMessagesListenerAPIProxy.OnFriendRequestReceived -= OnFriendRequestReceived;
        GSChallengeMessagesListenerAPIProxy.OnFriendRequestAccepted -= OnFriendRequestAccepted;
        GSChallengeMessagesListenerAPIProxy.OnFriendRequestDeclined -= OnFriendRequestDeclined;
        GSChallengeMessagesListenerAPIProxy.OnFriendRequestWithdrawn -= OnFriendRequestWithdrawn;
    }

    /// <summary>
    /// Each backend method only queues a named request; outcomes arrive later in
    /// OnAPIActionComplete under the same action name.
    /// </summary>
    public void BackendSendFriendRequest(string friendId) {
        RequestManager.Instance.SendRequest("backendCreateFriendRequest", true, friendId);
    }

    public void BackendSendFriendRequestByCode(string friendCode) {
        RequestManager.Instance.SendRequest("backendAddFriendByCode", true, friendCode);
    }

    public void BackendCompleteFriendRequest(string friendRequestId, bool accept) {
        RequestManager.Instance.SendRequest("backendCompleteFriendRequest", true, friendRequestId, accept);
    }

    /// <summary>
    /// The result handler expects state back as args[0] and the request list as args[1].
    /// </summary>
    public void BackendGetFriendRequests(bool forced, int entryCount, string shortCode, string state) {
        RequestManager.Instance.SendRequest("backendGetFriendRequests", forced, entryCount, shortCode, state);
    }

    public void BackendGetFriendCode(string friendId) {
        RequestManager.Instance.SendRequest("backendGetFriendCode", true, friendId);
    }

    public void BackendWithdrawFriendRequest(string friendRequestId) {
        RequestManager.Instance.SendRequest("backendWithdrawFriendRequest", true, friendRequestId);
    }

    public void BackendGetDeclinedFriendRequests() {
        RequestManager.Instance.SendRequest("backendGetDeclinedFriendRequests", true);
    }

    private void OnAPIActionComplete(string actionName, IAPIProxy apiProxy, string message, object[] args) {
        switch (actionName) {
            case "backendGetFriendCode":
                // An empty argument array leaves the code unchanged and raises no event.
                if (args.Length > 0) {
                    m_PlayerFriendCode = (string)args[0];

                    if (OnFriendCodeRetrieved != null) {
                        OnFriendCodeRetrieved();
                    }
                }
                break;
            case "backendCompleteFriendRequest":
                // args[0] carries the accept choice; either way the received list is refetched,
                // and accepting also reloads the friend list.
                bool accepted = (bool)args[0];
                if (accepted) {
                    RequestManager.Instance.SendRequest("backendGetSocialFriendlist", true);
                    GameEvents.GameActionDone("friendRequest_accepted");
                } else {
                    GameEvents.GameActionDone("friendRequest_denied");
                }
                BackendGetFriendRequests(true, 50, "FRIEND_REQUEST", FriendRequestState.RECEIVED);
                break;
            case "backendWithdrawFriendRequest":
                // A withdrawn request was one this player sent, so only the sent list is
                // refetched.
                BackendGetFriendRequests(true, 50, "FRIEND_REQUEST", FriendRequestState.ISSUED);
                break;
            case "backendGetFriendRequests":
                // Copied before storing, so later changes to the response list do not reach the
                // stored one.
                List<FriendRequestItem> friendRequests = new List<FriendRequestItem>((List<FriendRequestItem>)args[1]);

                string state = (string)args[0];

                if (state == FriendRequestState.RECEIVED) {
                    m_FriendRequestsList = new List<FriendRequestItem>(friendRequests);

                    for (int i = 0; i < m_FriendRequestsList.Count; i++) {
                        // Every item is queued on every refresh; LoadAvatarInQueue skips those
                        // already pooled.
                        m_LoadFriendAvatarQueue.Enqueue(m_FriendRequestsList[i]);
                    }

                    if (m_FriendRequestsList.Count > 0) {
                        // The HUD message names only the first request along with the total count,
                        // e.g. 3 requests shown under the first sender's name.
                        HUD.Instance.ShowFriendInviteMessage(FriendInviteMessageType.FRIEND_INVITE_RECEIVED, m_FriendRequestsList.Count, m_FriendRequestsList[0].displayName);
                    }

                } else if (state == FriendRequestState.ISSUED) {
                    m_SentRequestsList = new List<FriendRequestItem>(friendRequests);

                    for (int i = 0; i < m_SentRequestsList.Count; i++) {
                        m_LoadFriendAvatarQueue.Enqueue(m_SentRequestsList[i]);
                    }
                }


                LoadAvatarInQueue();

                // Uses the received list whichever state came back, so an ISSUED refresh keeps the
                // alert as the last RECEIVED result set it.
                HUD.Instance.SetFriendInviteAlertActive(m_FriendRequestsList.Count > 0);
                if(OnFriendRequestsUpdated != null) {
                    OnFriendRequestsUpdated();
                }

                break;
            case "backendAddFriendByCode":
            case "backendCreateFriendRequest":
                // Outcome codes are read from the message text; any message without codes 100 to
                // 103 counts as a sent request.
                if (message.Contains("errorCode:100")) {
                    // Player is already a friend
                    MenuManager.Instance.Show<MessageMenu>(LanguageManager.GetText("ALREADY_FRIENDS").ToUpper(), LanguageManager.GetText("ALREADY_FRIENDS_CONTENT"));
                } else if (message.Contains("errorCode:101")) {
                    // Player already sent a friend request previously
                    MenuManager.Instance.Show<MessageMenu>(LanguageManager.GetText("FRIEND_REQUEST").ToUpper(), LanguageManager.GetText("ALREADY_SENT"));
                } else if (message.Contains("errorCode:102")) {
                    // Friend with friendid not found
                    m_FailedFriendRequestsSend++;
                    MenuManager.Instance.Show<MessageMenu>(LanguageManager.GetText("INVALID_FRIEND_ID").ToUpper(), LanguageManager.GetText("INVALID_FRIEND_ID_CONTENT"));
                } else if (message.Contains("errorCode:103")) {
                    // Player has friend request already pending from person with friendId
                    MenuManager.Instance.Show<MessageMenu>(LanguageManager.GetText("FRIEND_REQUEST").ToUpper(), LanguageManager.GetText("ALREADY_SENT_BY_FRIEND"));
                } else {
                    // Refetches sent requests so IsRequestSent sees the new one.
                    BackendGetFriendRequests(true, 50, "FRIEND_REQUEST", FriendRequestState.ISSUED);
                    // Example: after two 102 replies a success resets the count to 0; after three
                    // it stays 3.
                    if (m_FailedFriendRequestsSend < 3) {
                        m_FailedFriendRequestsSend = 0;
                    }

                    MenuManager.Instance.Show<MessageMenu>(LanguageManager.GetText("FRIEND_REQUEST").ToUpper(), LanguageManager.GetText("REQUEST_SENT"));

                    if (actionName == "backendAddFriendByCode") {
                        GameEvents.GameActionDone("friendRequest_sentWithID");
                    } else if (actionName == "backendCreateFriendRequest") {
                        GameEvents.GameActionDone("friendRequest_sentWithAddFriend");
                    }

                }

                break;

            case "backendGetDeclinedFriendRequests":
                List<string> declinedFriendRequests = (List<string>)args[0];
                // Stored as received, without a copy.
                m_DeclinedFriendRequests = declinedFriendRequests;
                break;
        }
    }

    /// <summary>
    /// Failed actions are ignored here; nothing is shown or retried.
    /// </summary>
    private void OnAPIActionFail(string actionName, IAPIProxy apiProxy, string message, object[] args) {
        
    }

    /// <summary>
    /// Entering the world scene loads both lists with forced set to false, unlike the push handlers
    /// below, which pass true.
    /// </summary>
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
        if (scene.name == SceneNames.WORLD_SCENE) {
            BackendGetFriendRequests(false, 50, "FRIEND_REQUEST", FriendRequestState.RECEIVED);
            BackendGetFriendRequests(false, 50, "FRIEND_REQUEST", FriendRequestState.ISSUED);
        }
    }

    /// <summary>
    /// Push handlers refetch only the list the message affects: incoming or withdrawn requests
    /// change the received list, and accepted or declined ones change the sent list.
    /// </summary>
    void OnFriendRequestReceived() {
        BackendGetFriendRequests(true, 50, "FRIEND_REQUEST", FriendRequestState.RECEIVED);
    }

    void OnFriendRequestAccepted() {
        BackendGetFriendRequests(true, 50, "FRIEND_REQUEST", FriendRequestState.ISSUED);
        // An accepted request also means a new friend, so the friend list is reloaded.
        FriendManager.Instance.BackendGetSocialFriendlist(true);
    }

    void OnFriendRequestDeclined() {
        BackendGetFriendRequests(true, 50, "FRIEND_REQUEST", FriendRequestState.ISSUED);
    }

    void OnFriendRequestWithdrawn() {
        BackendGetFriendRequests(true, 50, "FRIEND_REQUEST", FriendRequestState.RECEIVED);
    }

    private IEnumerator LoadAvatar(FriendRequestItem playerItem) {
        // The picture URL is built from the item's Facebook id and the size set in FriendManager.
        string url = "https://graph.facebook.com/" + playerItem.externalIds.FB + "/picture?type=square&width="
            +FriendManager.Instance.ImageWidth + "&height=" + FriendManager.Instance.ImageHeight;
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error)) {
            Texture2D fetchedTexture = www.texture;
            // The sprite covers the whole texture with a centred pivot.
            Sprite tempSprite = Sprite.Create(fetchedTexture, new Rect(0.0f, 0.0f, fetchedTexture.width, fetchedTexture.height), new Vector2(0.5f, 0.5f));
            playerItem.facebookAvatar = tempSprite;
            byte[] pngBytes = playerItem.facebookAvatar.texture.EncodeToPNG();
            // The pool stores both the sprite and a base64 PNG copy of it, keyed by the item id.
            string encodedAvatar = System.Convert.ToBase64String(pngBytes);
            AvatarPool.Instance.AddAvatarToPool(playerItem.id, playerItem.facebookAvatar, encodedAvatar);
            if(FriendManager.OnFriendAvatarLoaded != null) {
                FriendManager.OnFriendAvatarLoaded(playerItem.facebookAvatar, playerItem.id);
            }
        }

        // Runs whether or not the download failed, so one bad picture does not stop the queue.
        LoadAvatarInQueue();
    }

    /// <summary>
    /// Takes one item per call. A pooled avatar is assigned at once and the next item is handled by
    /// recursion, while a missing one starts a download whose coroutine calls back here when done,
    /// so downloads in one chain run one after another.
    /// </summary>
    private void LoadAvatarInQueue() {
        if (m_LoadFriendAvatarQueue.Count > 0) {
            FriendRequestItem friend = (FriendRequestItem)m_LoadFriendAvatarQueue.Dequeue();
            if (AvatarPool.Instance.AvatarExistsInPool(friend.id)) {
                friend.facebookAvatar = AvatarPool.Instance.RetrieveFacebookAvatarFromPool(friend.id);
                LoadAvatarInQueue();
            } else {
                StartCoroutine(LoadAvatar(friend));
            }
        }
    }

    public bool IsRequestDeclined(string friendId) {

        // Linear search by friend id; returns false while the declined list is still null.
        if(m_DeclinedFriendRequests != null && m_DeclinedFriendRequests.IndexOf(friendId) != -1) {
            return true;
        }

        return false;
    }

    public bool IsRequestSent(string friendId) {

        // Matches friendId against each item's id in the sent list from the last ISSUED refresh.
        if(m_SentRequestsList.Find(f => f.id == friendId) != null) {
            return true;
        }
         
        return false;
    }
}

/*
 * Sends a one-time tracking event as a JSON POST after the player leaves the start screen. Start
 * asks Unity for the advertising identifier and subscribes to scene loads. OnSceneLoaded checks
 * the previous scene and a remote flag, then calls OnLoadEvent, which builds the payload from the
 * Add* helpers and the GetKeyValueArray overloads. The identifier arrives through its own callback
 * and is read only when the payload is built. ReportAction is empty and no actions are listed, so
 * Start's subscriptions are the only way in.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DMPApiProxy : IAPIProxy {

    /// <summary>
    /// Both identifiers are placed into the query string of the request URL in OnLoadEvent.
    /// </summary>
    private const string CID = "YOUR_DMP_CUSTOMER_ID";
    private const string PID = "YOUR_DMP_CONTENT_ID";
    /// <summary>
    /// Set by the asynchronous callback requested in Start and null until it runs;
    /// AddAdvertisementID skips the entry while it is null or empty.
    /// </summary>
    private string _advertisingId;
    private int _instanceId = 0;
    /// <summary>
    /// Guards OnLoadEvent so that one instance builds at most one request, however many scenes load
    /// after it.
    /// </summary>
    private bool _loadEventSent = false;

    /// <summary>
    /// Never filled, so this proxy declares no actions of its own.
    /// </summary>
    private List<string> _interestedActions = new List<string>();
    public List<string> interestedActions {
        get {
            return _interestedActions;
        }
    }

    public DMPApiProxy() { }

    public int instanceId {
        get {
            return _instanceId;
        }
        set {
            _instanceId = value;
        }
    }

    public void ReportAction(string actionName, BuildPlatform platform, params object[] args) { }

    public void Start() {
        // The identifier request and the scene hook run independently, so the first qualifying
        // scene load can happen before the identifier has arrived.
        Application.RequestAdvertisingIdentifierAsync(OnAdvertisingIdentifierLoaded);
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene loadedScene, LoadSceneMode arg1) {
        // Both conditions must hold: the scene just left was StartScreen and the remote setting
        // DMP_ENABLED is true; otherwise this load sends nothing and a later qualifying load can
        // still send.
        if (SceneLoader.Instance.PreviousSceneName == "StartScreen" && RemoteSettings.GetBool("DMP_ENABLED")) {
            OnLoadEvent();
        }
    }

    private void OnAdvertisingIdentifierLoaded(string advertisingId, bool trackingEnabled, string error) {
        _advertisingId = advertisingId;
    }

    private void OnLoadEvent() {
        if (!_loadEventSent) {
            // The flag is set before the request is built, so a failed request is not retried.
            _loadEventSent = true;
            // The payload has the shape {profileAttrs:[...], eventAttrs:[...], uids:[...]}, and
            // each inner entry is a small array that starts with a numeric key.
            JSONObject root = new JSONObject();

            JSONObject profileAttrs = new JSONObject(JSONObject.Type.ARRAY);  // profileAttrs
            AddOS(profileAttrs);
            root.AddField("profileAttrs", profileAttrs);

            JSONObject eventAttrs = new JSONObject(JSONObject.Type.ARRAY);  // eventAttrs
            eventAttrs.Add(GetKeyValueArray(50001, "Poker World"));
            eventAttrs.Add(GetKeyValueArray(21002, 683));
            // Adds an entry only for the seven languages handled in AddContentLanguage; any other
            // language leaves this slot out.
            AddContentLanguage(eventAttrs);
            eventAttrs.Add(GetKeyValueArray(21004, 10003));
            root.AddField("eventAttrs", eventAttrs);

            JSONObject uids = new JSONObject(JSONObject.Type.ARRAY);
            // Leaves the uids array empty when the identifier is missing or the platform is not
            // GooglePlay.
            AddAdvertisementID(uids);
            root.AddField("uids", uids);

            // The payload is logged only in non-release builds.
            if (!GameManager.Instance.releaseBuild) { Debug.Log("%%%%%%%% postData = " + root); }

            string url = "https://dmp.mediaglacier.com/?dmpkit_cid=" + CID + "&dmpkit_tgt=tm.load&dmpkit_ctid=" + PID + "&dmpkit_evn=DMPKit.Track.Event";
            PostRequest request = PostRequest.Make(url, root.ToString());
            // Both handlers are empty, so the request's outcome has no effect on this class.
            request.OnComplete += OnLoadEventCompleted;
            request.OnError += OnLoadEventFailed;
        }
    }

    private void OnLoadEventFailed(string obj) { }

    private void OnLoadEventCompleted(string obj) { }

    private void AddOS(JSONObject container) {
        // Platforms other than GooglePlay and iOS add no OS entry, so profileAttrs stays empty for
        // them.
        switch (GameManager.Instance.buildPlatform) {
            case BuildPlatform.GooglePlay:
                container.Add(GetKeyValueArray(10118, 10001));
                break;
            case BuildPlatform.iOS:
                container.Add(GetKeyValueArray(10118, 10001));
                break;
        }
    }

    private void AddAdvertisementID(JSONObject container) {
        if (string.IsNullOrEmpty(_advertisingId)) {
            return;
        }
        // Only GooglePlay builds add the identifier, as a three-element entry [key, number,
        // identifier].
        switch (GameManager.Instance.buildPlatform) {
            case BuildPlatform.GooglePlay:
                container.Add(GetKeyValueArray(10008, 10006, _advertisingId));
                break;
        }
    }

    private void AddContentLanguage(JSONObject container) {
        // Uses the language chosen in LanguageManager, not the device language.
        switch (LanguageManager.SelectedLanguage) {
            case SystemLanguage.French:
                container.Add(GetKeyValueArray(21003, 10047));
                break;
            case SystemLanguage.German:
                container.Add(GetKeyValueArray(21003, 10032));
                break;
            case SystemLanguage.Portuguese:
                container.Add(GetKeyValueArray(21003, 10100));
                break;
            case SystemLanguage.Russian:
                container.Add(GetKeyValueArray(21003, 10101));
                break;
            case SystemLanguage.English:
                container.Add(GetKeyValueArray(21003, 10037));
                break;
            case SystemLanguage.Italian:
                container.Add(GetKeyValueArray(21003, 10072));
                break;
            case SystemLanguage.Spanish:
                container.Add(GetKeyValueArray(21003, 10039));
                break;
        }
    }

    /// <summary>
    /// Each overload returns a new array in argument order; for example (k, v) gives [k, v], and
    /// the three-argument form gives [k, v1, v2].
    /// </summary>
    private JSONObject GetKeyValueArray(int key, string value) {
        JSONObject devices = new JSONObject(JSONObject.Type.ARRAY);
        devices.Add(key);
        devices.Add(value);
        return devices;
    }

    private JSONObject GetKeyValueArray(int key, int value) {
        JSONObject devices = new JSONObject(JSONObject.Type.ARRAY);
        devices.Add(key);
        devices.Add(value);
        return devices;
    }

    private JSONObject GetKeyValueArray(int key, int value1, string value2) {
        JSONObject devices = new JSONObject(JSONObject.Type.ARRAY);
        devices.Add(key);
        devices.Add(value1);
        devices.Add(value2);
        return devices;
    }
}

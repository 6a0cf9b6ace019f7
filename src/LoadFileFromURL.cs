/*
 * Downloads a URL with a coroutine on the singleton and reports the finished WWW, or an error
 * string, through callbacks. An empty URL fails at once with "empty url". A download error is
 * logged to both GameEvents and the console before loadFailed runs. loadFailed may be null.
 */
using System;
using System.Collections;
using UnityEngine;

public class LoadFileFromURL : Singleton<LoadFileFromURL>
{

    public void Init()
    {
    }

    public void Load(string url, Action<WWW> loadSuccess, Action<string> loadFailed = null)
    {
        StartCoroutine(LoadFile(url, loadSuccess, loadFailed));
    }

    IEnumerator LoadFile(string url, Action<WWW> loadSuccess, Action<string> loadFailed = null)
    {
        if (string.IsNullOrEmpty(url))
        {
            Debug.Log("LoadFileFromURL; NO URL");
            loadFailed?.Invoke("empty url");
            yield break;
        }

        WWW www = new WWW(url);
        // Suspends the coroutine until the download finishes, so error and content are final
        // below.
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            GameEvents.LogError("LoadFileFromURL; failed to load file from url:" + url + ", error:" + www.error);
            Debug.LogError("LoadFileFromURL; failed to load file from url:" + url + ", error:" + www.error);
            loadFailed?.Invoke(www.error);
            yield break;
        }
        loadSuccess(www);
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// One HTTP request over WWW, run on its own object: Make starts it, and OnComplete or OnError is
/// raised with the request when it ends (never in the same frame, so handlers added after Make
/// are heard). The object removes itself afterwards.
/// </summary>
public class Request : MonoBehaviour
{
    public Action<Request> OnComplete;
    public Action<Request> OnError;

    public WWW www;

    /// <summary>
    /// With data the request is a POST of that text, sent as JSON when isJson is set; without it a
    /// GET.
    /// </summary>
    public static Request Make(string url, string data = null, bool isJson = false)
    {
        GameObject requestObject = new GameObject("Request");
        DontDestroyOnLoad(requestObject);

        Request request = requestObject.AddComponent<Request>();
        if (string.IsNullOrEmpty(data))
        {
            request.www = new WWW(url);
        }
        else
        {
            Dictionary<string, string> headers = new Dictionary<string, string>();
            if (isJson)
            {
                headers["Content-Type"] = "application/json";
            }
            request.www = new WWW(url, Encoding.UTF8.GetBytes(data), headers);
        }

        request.StartCoroutine(request.Run());
        return request;
    }

    private IEnumerator Run()
    {
        yield return www;
        // Gives handlers added right after Make a frame even when the answer was immediate.
        yield return null;

        if (string.IsNullOrEmpty(www.error))
        {
            if (OnComplete != null)
            {
                OnComplete(this);
            }
        }
        else
        {
            if (OnError != null)
            {
                OnError(this);
            }
        }

        Destroy(gameObject);
    }
}

using System.Collections;
using UnityEngine;

public class InternetConnection : Singleton<InternetConnection>
{
    public void Init()
    {
        
    }

    /// <summary>
    /// Runs on this object's coroutine, so exactly one callback fires later, and none fires if the
    /// object is disabled first. Null callbacks are skipped.
    /// </summary>
    public void CheckConnection(System.Action actionFailed, System.Action actionSuccess)
    {
        StartCoroutine(CheckInternetConnection(actionFailed, actionSuccess));
    }

    private IEnumerator CheckInternetConnection(System.Action actionFailed, System.Action actionSuccess)
    {
        // A request counts as success when it finishes with no error; the response body is never
        // examined.
        // INTERNET_CHECK_URL, when set, names the address to try instead (a machine without the outside network).
        WWW www = new WWW(System.Environment.GetEnvironmentVariable("INTERNET_CHECK_URL") ?? "http://google.com");
        yield return www;

        if (www.error != null)
        {
            Debug.Log("CheckInternetConnection; Failed; " + "error: " + www.error);
            if (actionFailed != null)
            {
                actionFailed();
            }
        }
        else
        {
            if (actionSuccess != null)
            {
                actionSuccess();
            }
        }
    }

    public void ShowNoInternetConnectionMessage()
    {
        MenuManager.Instance.Show<MessageMenu>(new object[] { LanguageManager.GetText("NO_INTERNET_CONNECTION").ToUpper(), LanguageManager.GetText("NO_INTERNET_CONNECTION_MESSAGE") });
    }
}

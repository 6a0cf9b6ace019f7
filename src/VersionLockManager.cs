/*
 * On each scene load, compares the app version with a minimum version from Unity RemoteSettings,
 * caching that value locally so the last known minimum still applies when the remote one is empty.
 * If the app is older, a version lock menu is shown at the end of the frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class VersionLockManager : Singleton<VersionLockManager>
{
    public void Init()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    public override void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    void OnSceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        string lockVersion = RemoteSettings.GetString(MINIMUM_VERSION);
        string localVersion = Singleton<SaveAndLoadProxy>.Instance.Load(MINIMUM_VERSION);

        // An empty remote value falls back to the cached one; with both empty no check runs.
        if (string.IsNullOrEmpty(lockVersion))
        {
            lockVersion = localVersion;
        }
        else
        {
            Singleton<SaveAndLoadProxy>.Instance.Save(MINIMUM_VERSION, lockVersion);
        }

        if (!string.IsNullOrEmpty(lockVersion) && IsVersionAOld(Application.version, lockVersion))
        {
            StartCoroutine(Delay());
        }
    }

    /// <summary>
    /// Shows the menu one frame-end later rather than inside the sceneLoaded callback.
    /// </summary>
    private IEnumerator Delay()
    {
        yield return new WaitForEndOfFrame();
        
        MenuManager.Instance.Show<VersionLockMenu>(new object[] { LanguageManager.GetText("NEW_VERSION").ToUpper(), LanguageManager.GetText("VERSION_LOCK_MESSAGE"), LanguageManager.GetText("UPDATE").ToUpper() });
    }

    /// <summary>
    /// Compares dot-separated numbers over the shorter count, so "1.9" is older than "1.10" and
    /// "1.2" is not older than "1.2.1"; non-numeric parts make int.Parse throw.
    /// </summary>
    private bool IsVersionAOld(string versionA, string versionB)
    {
        string[] versionsA = versionA.Split('.');
        string[] versionsB = versionB.Split('.');

        int length = versionsA.Length;

        if(length > versionsB.Length)
        {
            length = versionsB.Length;
        }

        for(int i = 0; i < length; i++)
        {
            int subVersionA = int.Parse(versionsA[i]);
            int subVersionB = int.Parse(versionsB[i]);
            if (subVersionA < subVersionB)
            {
                return true;
            } else if (subVersionA > subVersionB)
            {
                return false;
            }
        }
        return false;
    }

    static string MINIMUM_VERSION = "MINIMUM_VERSION";
}

using UnityEngine;

/// <summary>
/// The game's key/value save, kept in PlayerPrefs. Every manager saves through here rather than
/// PlayerPrefs directly, so the storage can change in one place.
/// </summary>
public class SaveAndLoadProxy : Singleton<SaveAndLoadProxy>
{
    public void Save(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    /// <summary>
    /// A missing key gives an empty string.
    /// </summary>
    public string Load(string key)
    {
        return PlayerPrefs.GetString(key, string.Empty);
    }

    public void SaveInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public int LoadInt(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public void SaveFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }

    public float LoadFloat(string key, float defaultValue = 0f)
    {
        return PlayerPrefs.GetFloat(key, defaultValue);
    }

    public bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public void Delete(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }

    public void DeleteAll()
    {
        PlayerPrefs.DeleteAll();
    }
}

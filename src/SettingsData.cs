/// <summary>
/// The player's settings, saved as JSON by GameManager.SaveSettings.
/// </summary>
[System.Serializable]
public class SettingsData
{
    public bool musicOn = true;
    public bool soundOn = true;
}

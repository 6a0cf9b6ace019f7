using UnityEngine.UI;

/// <summary>
/// Sound settings and the way out of the player's account.
/// </summary>
public class SettingsMenu : BaseMenu
{
    public Toggle musicToggle;
    public Toggle soundToggle;

    private SettingsData _settings;

    public override void Show(params object[] args)
    {
        base.Show(args);

        _settings = GameManager.Instance.LoadSettings();
        musicToggle.isOn = _settings.musicOn;
        soundToggle.isOn = _settings.soundOn;
    }

    public void MusicToggled(bool on)
    {
        _settings.musicOn = on;
        GameManager.Instance.SaveSettings(_settings);
    }

    public void SoundToggled(bool on)
    {
        _settings.soundOn = on;
        GameManager.Instance.SaveSettings(_settings);
    }

    /// <summary>
    /// Asks first; DecisionMenu calls Logout when the player confirms.
    /// </summary>
    public void LogoutClicked()
    {
        MenuManager.Instance.Show<DecisionMenu>(DecisionMenuType.BACKEND_LOGOUT);
    }

    public void FeedbackClicked()
    {
        MenuManager.Instance.Show<DecisionMenu>(DecisionMenuType.GAME_FEEDBACK);
    }

    /// <summary>
    /// Clears the stored login and closes the confirmation and this menu.
    /// </summary>
    public void Logout()
    {
        SocialManager.Instance.Logout();

        MenuManager.Instance.Hide("DecisionMenu");
        Hide();
    }
}

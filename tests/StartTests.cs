using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void BootCreatesEachManagerOnceAndARestartReadsTheSavesBack()
        {
            string data = Boot.NewDataPath();
            using (var errors = new LoggedErrors())
            {
                // The start's focus and remote settings reach their listeners; none of them fails.
                Boot.ToWorld(data);
                Assert.Empty(errors);
            }

            Assert.Single(Object.FindObjectsOfType<GameManager>());
            Assert.Single(Object.FindObjectsOfType<MenuManager>());
            Assert.Single(Object.FindObjectsOfType<SceneLoader>());
            Assert.Single(Object.FindObjectsOfType<PlayerManager>());
            Assert.Single(Object.FindObjectsOfType<ShopManager>());
            Assert.Single(Object.FindObjectsOfType<TournamentManager>());
            Assert.Single(Object.FindObjectsOfType<SocialManager>());
            Assert.Single(Object.FindObjectsOfType<RequestManager>());
            Assert.Single(Object.FindObjectsOfType<GameSparksUnity>());
            Assert.Equal(1, GameManager.Instance.SessionCount);
            Assert.Equal(Application.version, GameManager.Instance.BuildVersion);

            // A second GameManager, as a reloaded start scene makes, destroys itself.
            GameManager first = GameManager.Instance;
            Host.Scenes.Boot("StartScreen");
            EngineLoop.Run(1);
            Assert.Single(Object.FindObjectsOfType<GameManager>());
            Assert.Same(first, GameManager.Instance);

            // A restart of the program reads the saves back.
            Boot.ToWorld(data);
            Assert.NotSame(first, GameManager.Instance);
            Assert.Equal(2, GameManager.Instance.SessionCount);
            Assert.Equal(Application.version, GameManager.Instance.BuildVersion);
        }

        private static void Back()
        {
            Input.keysDown.Add(KeyCode.Escape);
            EngineLoop.Frame();
            EngineLoop.Run(0.5f);
        }

        [Fact]
        public void BackClosesTheMenuOnTopButNotTheConsentQuestionAndTheHudsQuitEntryQuits()
        {
            Boot.ToWorldWithMap();
            var errors = new LoggedErrors();

            // The consent question stays until it is answered.
            PrivacyManager.Instance.CheckSaveDataIfConsentIsNeeded(new UserAccountDetails { countryCode = "DE" });
            PersonalMessageMenu question = MenuManager.Instance.GetMenu<PersonalMessageMenu>();
            Assert.True(EngineLoop.RunUntil(() => question.gameObject.activeSelf, 10), "no consent question");
            Back();
            Assert.True(question.gameObject.activeSelf);
            question.RightButtonClicked();
            EngineLoop.Run(1);

            // Accepted, the sign-in offer opens; settings over it: each back closes the menu on top.
            SettingsMenu settings = MenuManager.Instance.GetMenu<SettingsMenu>();
            HUD.Instance.SettingsClicked();
            Back();
            Assert.False(settings.gameObject.activeSelf);
            Assert.True(MenuManager.Instance.MenuOpen("GooglePlayStoreSignInMenu"));
            Back();
            Assert.False(MenuManager.Instance.IsMenuOpen);
            Assert.False(Application.isQuitRequested);

            // Back with the map's mini menu open closes only that.
            Object.FindObjectOfType<MiniMenuButton>().OnClick();
            Back();
            Assert.False(HUD.Instance.MiniMenuBgClick.activeSelf);
            Assert.False(Application.isQuitRequested);

            // The side menu's FAQ entry opens the help site; its quit entry, with no menu open, quits.
            Transform side = HUD.Instance.hamburgerMenu;
            side.GetComponentInChildren<FAQButton>().OnClick();
            Assert.Equal(GameConfig.HELPSHIFT_URL, Application.lastOpenedURL);
            side.GetComponentInChildren<QuitGameButton>().HamburgerQuitPressed();
            Assert.True(Application.isQuitRequested);
            errors.Dispose();
            Assert.Empty(errors);
        }
    }
}

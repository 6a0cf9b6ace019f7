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
            Boot.ToWorld(data);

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
    }
}

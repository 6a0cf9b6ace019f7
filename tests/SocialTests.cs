using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SocialTests : IDisposable
    {
        /// <summary>Actions the connectors answered, with the message they answered.</summary>
        private readonly List<KeyValuePair<string, string>> _answered = new List<KeyValuePair<string, string>>();

        public SocialTests()
        {
            LocalServer.Start();
            APIManager.OnAPIActionComplete += OnAnswered;
        }

        public void Dispose()
        {
            APIManager.OnAPIActionComplete -= OnAnswered;
        }

        private void OnAnswered(string action, IAPIProxy proxy, string message, params object[] args)
        {
            _answered.Add(new KeyValuePair<string, string>(action, message));
        }

        private int Count(string action)
        {
            return _answered.Count(a => a.Key == action);
        }

        private static FreeChipsFBLogin LoginButton()
        {
            return MenuManager.Instance.GetMenu<FreeChipsMenu>().GetComponentInChildren<FreeChipsFBLogin>(true);
        }

        /// <summary>Boots and logs in through the free-chips Facebook button.</summary>
        private void BootAndLogin()
        {
            Boot.ToWorld();
            LoginButton().OnClick();
            EngineLoop.Run(1);
        }

        [Fact]
        public void FacebookLoginAuthenticatesTheBackendPaysTheLoginChipsOnceAndSavesThePlayer()
        {
            Boot.ToWorld();
            long chips = PlayerManager.Instance.UserChips;
            int reward = SocialManager.Instance.GetFacebookLoginRewardAmount();

            LoginButton().OnClick();
            EngineLoop.Run(1);

            Assert.True(SocialManager.Instance.HasAuthentication());
            Assert.Equal(1, Count("backendAuthenticate"));
            Assert.Equal(chips + reward, PlayerManager.Instance.UserChips);
            Assert.True(Count("backendSaveProfile") >= 1);

            // A second login pays nothing more.
            SocialManager.Instance.FacebookLogin();
            EngineLoop.Run(1);
            Assert.Equal(2, Count("backendAuthenticate"));
            Assert.Equal(chips + reward, PlayerManager.Instance.UserChips);
        }
    }
}

using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MessagesTests
    {
        [Fact]
        public void BuddyMessageFromAGameEventShowsAndItsButtonRunsItsAction()
        {
            Boot.ToWorld();
            System.Console.WriteLine("SPOTS " + string.Join(",", WorldManager.Instance.GetAllSpots().Select(x => x.spotId + ":" + x.state)));
            Spot spot = WorldManager.Instance.GetAllSpotsWithState(SpotState.Unlocked).First();
            PlayerManager.Instance.UserChips = 0;
            MapEvents.RequestTournament(spot.matchInfo);
            EngineLoop.Run(3);

            PersonalMessageMenu menu = MenuManager.Instance.GetMenu<PersonalMessageMenu>();
            Assert.True(menu.gameObject.activeSelf);
            menu.ForceFinishTypewriter();
            EngineLoop.Run(1);
            Assert.Contains(LanguageManager.GetText("NOT_ENOUGH_CHIPS_MESSAGE"), menu.GetComponentsInChildren<UnityEngine.UI.Text>(true).Select(t => t.text).FirstOrDefault(t => t.Contains(" - ")));
            menu.RightButtonClicked();
            EngineLoop.Run(1);
            Assert.True(MenuManager.Instance.GetMenu<ShopMenu>().gameObject.activeSelf);
            Assert.False(menu.gameObject.activeSelf);
        }
    }
}

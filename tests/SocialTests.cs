/*
 * Drives the game's social features through the same menu and manager calls its buttons make:
 * Facebook login into the backend, friend codes, friend requests, the friends and profile tabs,
 * referrals and logout. Each test boots through Start, which records every OnAPIActionComplete
 * answer into _answered and starts a fresh error log; Answered filters those records by action
 * name. GS queue calls load backend errors, answers and messages before the call that will consume
 * them. EngineLoop.Run then lets the asynchronous jobs finish before the asserts run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Firebase.Database;
using GameSparks.Api.Messages;
using GameSparks.Core;
using IxdeTo.PokerWorld;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// xUnit makes a new instance for each test and calls Dispose after it, so _answered and
    /// _errors start empty in every test.
    /// </summary>
    public class SocialTests : IDisposable
    {
        /// <summary>Backend and social actions as the connectors answered them: name, message, args.</summary>
        private readonly List<Tuple<string, string, object[]>> _answered = new List<Tuple<string, string, object[]>>();

        /// <summary>Errors logged after each boot (the social jobs run after it), those after an earlier boot kept.</summary>
        private LoggedErrors _errors;

        /// <summary>Boots, then listens to the connectors' answers first in line, so a later listener's exception cannot hide one.</summary>
        private void Start(string data = null)
        {
            // The previous log is kept so that errors from an earlier boot in the same test still
            // fail a later Assert.Empty(_errors).
            LoggedErrors before = _errors;
            // The old log is disposed before the boot so it stops collecting, but its entries are
            // still copied into the new log below.
            before?.Dispose();
            // Restarts the program on the given save path; passing the same path again reads back
            // what the earlier session saved.
            Boot.ToWorld(data);
            _errors = new LoggedErrors();
            if (before != null) _errors.AddRange(before);
            // Putting OnAnswered on the left of the combination places it first in the invocation
            // list, ahead of the listeners the boot attached.
            APIManager.OnAPIActionComplete = OnAnswered + APIManager.OnAPIActionComplete;
        }

        public void Dispose()
        {
            // The delegate is static, so without this a finished test instance would go on
            // recording answers from later tests.
            APIManager.OnAPIActionComplete -= OnAnswered;
            // The log is null when Start was never called.
            _errors?.Dispose();
        }

        private void OnAnswered(string action, IAPIProxy proxy, string message, params object[] args)
        {
            // Records every answer in the order it arrives, together with its args, which the
            // tests read back as Item3.
            _answered.Add(Tuple.Create(action, message, args));
        }

        private List<Tuple<string, string, object[]>> Answered(string action)
        {
            // Matches the action name exactly and returns a new list, which is empty when no
            // answer matched.
            return _answered.Where(a => a.Item1 == action).ToList();
        }

        private static T InMenu<T>(BaseMenu menu) where T : Component
        {
            // The true argument includes inactive children, so components on hidden parts of a
            // menu are found; First throws when the menu has none.
            return menu.GetComponentsInChildren<T>(true).First();
        }

        /// <summary>Boots into the World and logs in through the free-chips Facebook button.</summary>
        private void BootAndLogin(string dataPath = null)
        {
            Start(dataPath);
            InMenu<FreeChipsFBLogin>(MenuManager.Instance.GetMenu<FreeChipsMenu>()).OnClick();
            // Advances the engine loop so the login's backend callbacks complete before the caller
            // asserts anything.
            EngineLoop.Run(1);
        }

        [Fact]
        public void FacebookLoginAuthenticatesTheBackendPaysTheLoginChipsOnceAndSavesThePlayer()
        {
            // A fresh save path, which the second Start reuses so that the restart reads what this
            // session saved.
            string data = Boot.NewDataPath();
            Start(data);
            long chips = PlayerManager.Instance.UserChips;
            // Chips and reward are read before the login, so the expected total is chips + reward;
            // for example 1000 + 500 gives 1500 after the one payment.
            int reward = SocialManager.Instance.GetFacebookLoginRewardAmount();
            Assert.False(SocialManager.Instance.HasAuthentication());

            InMenu<FreeChipsFBLogin>(MenuManager.Instance.GetMenu<FreeChipsMenu>()).OnClick();
            EngineLoop.Run(1);

            Assert.True(SocialManager.Instance.HasAuthentication());
            // Single checks that the click authenticated the backend exactly once.
            Assert.Single(Answered("backendAuthenticate"));
            Assert.Equal(chips + reward, PlayerManager.Instance.UserChips);
            Assert.NotEmpty(Answered("backendSaveProfile"));

            // After a restart the saved login authenticates the backend again and pays nothing more.
            Start(data);
            Assert.True(SocialManager.Instance.HasAuthentication());
            // The total is still chips + reward after the restart, so the login reward was not
            // paid a second time.
            Assert.Equal(chips + reward, PlayerManager.Instance.UserChips);
            Assert.NotNull(FriendRequestManager.Instance.PlayerFriendCode); // the backend login ran to its end
        }

        [Fact]
        public void ABackendErrorOnLoginPaysNothingAndLeavesThePlayerLoggedOutOfTheBackend()
        {
            Start();
            long chips = PlayerManager.Instance.UserChips;

            // The error is queued before the login, so the authentication request that
            // FacebookLogin sends receives it.
            GS.QueueError("NOTAUTHORIZED");
            SocialManager.Instance.FacebookLogin();
            EngineLoop.Run(1);

            Assert.False(SocialManager.Instance.HasAuthentication());
            // No account-details answer shows the login stopped at the failed authentication.
            Assert.Empty(Answered("backendAccountDetails"));
            // Chips are unchanged, so no login reward was paid on the error.
            Assert.Equal(chips, PlayerManager.Instance.UserChips);
        }

        [Fact]
        public void LoggingInAgainAfterABackendErrorAuthenticatesTheBackend()
        {
            Start();
            FreeChipsFBLogin login = InMenu<FreeChipsFBLogin>(MenuManager.Instance.GetMenu<FreeChipsMenu>());
            // Only one error is queued, so it is used up by the first click and the second click's
            // authentication can succeed.
            GS.QueueError("NOTAUTHORIZED");
            login.OnClick();
            EngineLoop.Run(1);
            Assert.False(SocialManager.Instance.HasAuthentication());

            // Facebook still holds a valid token: the second login answers with it.
            login.OnClick();
            EngineLoop.Run(1);

            // The second click authenticates even though the first one failed.
            Assert.True(SocialManager.Instance.HasAuthentication());
        }

        [Fact]
        public void AFriendCodeIsSentToTheBackendAndAnEmptyCodeSendsNothing()
        {
            BootAndLogin();
            AddFriendByCodeMenu menu = MenuManager.Instance.Show<AddFriendByCodeMenu>();
            InputField code = InMenu<InputField>(menu);
            Button send = InMenu<Button>(menu);
            send.onClick.AddListener(menu.OnClickSend); // as the menu's prefab wires its button

            // Sending with an empty field and then with a four-character code: neither reaches the
            // backend.
            send.OnPointerClick(null);
            code.text = "ABCD";
            send.OnPointerClick(null);
            Assert.Empty(Answered("backendAddFriendByCode"));

            // Twelve characters, the length that the profile test expects of a player friend code.
            code.text = "ABCD1234EFGH";
            send.OnPointerClick(null);
            EngineLoop.Run(1);

            // Item2 is the answer's message; the code that was sent must appear in it.
            Assert.Contains("ABCD1234EFGH", Answered("backendAddFriendByCode").Single().Item2);
            // A message menu opens once the send is answered.
            Assert.True(MenuManager.Instance.MenuOpen("MessageMenu"));
        }

        [Fact]
        public void AnIncomingFriendRequestShowsInTheRequestsListAndAcceptingItSendsTheAnswer()
        {
            BootAndLogin();
            AcceptRequestFromAnn();
            // The accept's answer carries true as its first argument.
            Assert.Equal(true, Answered("backendCompleteFriendRequest").Single().Item3[0]);
            // Accepting leads to a request for the social friend list.
            Assert.NotEmpty(Answered("backendGetSocialFriendlist"));
        }

        /// <summary>Ann as the backend tells of her, with the player data her own saves gave it; her name under that key.</summary>
        private static Dictionary<string, object> Ann(string nameKey)
        {
            // These are the values the friends tab and the profile read; the profile test looks
            // for "12" among its texts because of these 12345 chips.
            var playerData = new Dictionary<string, object> { { "Chips", 12345 }, { "Level", 7 }, { "LastPlayedMatch", "MIAMI" } };
            // nameKey lets one shape serve both as the challenger ("name") and as the friends-list
            // entry ("displayName").
            return new Dictionary<string, object> { { "id", "player-ann" }, { nameKey, "Ann" }, { "externalIds", new Dictionary<string, object> { { "FB", "fb-ann" } } },
                { "scriptData", new Dictionary<string, object> { { "playerData", playerData } } } };
        }

        /// <summary>Ann asks to be a friend; the requests tab accepts.</summary>
        private void AcceptRequestFromAnn()
        {
            var challenge = new Dictionary<string, object> { { "challengeId", "challenge-1" }, { "challenger", Ann("name") } };
            // The request arrives as a challenge-issued message that wraps the challenge;
            // DeliverQueuedMessages hands it to the game's message listeners.
            GS.QueueMessage(new ChallengeIssuedMessage(new GSData(new Dictionary<string, object> { { "challenge", challenge } })));
            GS.DeliverQueuedMessages();
            EngineLoop.Run(1);

            // The manager holds exactly one request, keyed by the challenge id sent above.
            Assert.Equal("challenge-1", FriendRequestManager.Instance.FriendRequestsList.Single().challengeId);
            SocialMenu social = MenuManager.Instance.Show<SocialMenu>(SocialMenuTab.Requests);
            EngineLoop.Run(1);
            // Single: the requests tab shows one row, Ann's.
            FriendRequestPlayerItem row = InMenu<FriendRequestsMenu>(social).GetComponentsInChildren<FriendRequestPlayerItem>().Single();
            Assert.Equal("Ann", row.GetComponentInChildren<Text>(true).text);

            // Accepts the request through the row, as its button would.
            row.OnClickAccept();
            EngineLoop.Run(1);
        }

        [Fact]
        public void TheFriendsTabListsTheBackendsFriendsAndOpensAFriendsProfileAndTheirFriends()
        {
            BootAndLogin();

            // The backend knows no friends: the list is empty and the friend suggestion shows.
            Assert.Empty(FriendManager.Instance.GetPlayerFriendsList);
            // The upsell flag is set while the friends list is empty.
            Assert.True(FriendManager.Instance.ShowUpsell);

            // Once Ann is accepted, the backend lists her among the friends.
            GS.QueueAnswer("ListGameFriendsRequest", new Dictionary<string, object> { { "friends", new List<object> { Ann("displayName") } } });
            // The answer is queued before the accept, so the friends-list request that follows the
            // accept picks it up.
            AcceptRequestFromAnn();
            SocialMenu social = MenuManager.Instance.GetMenu<SocialMenu>();
            // ClickedTab(1) shows the tab that holds the FriendPlayerItem rows.
            social.ClickedTab(1);
            EngineLoop.Run(1);

            // Ann and the user, as the level leaderboard of friends.
            FriendPlayerItem[] rows = social.GetComponentsInChildren<FriendPlayerItem>();
            // There are two rows although the backend listed only Ann, because the user's own row
            // is added to the list.
            Assert.Equal(2, rows.Length);
            FriendPlayerItem ann = rows.Single(r => r.GetComponentsInChildren<Text>(true).Any(t => t.text == "Ann"));
            // Opening Ann's row shows her profile in the social menu.
            ann.OnClick();
            EngineLoop.Run(1);

            string[] texts = InMenu<FriendProfileMenuSocial>(social).GetComponentsInChildren<Text>(true).Select(t => t.text).ToArray();
            Assert.Contains("Ann", texts);
            Assert.Contains(texts, t => t.Contains("12")); // the chips, in the menu's short form

            // Ann's friends, from the backend: the user, who accepted her.
            var you = new Dictionary<string, object> { { "id", GS.LocalPlayerId } };
            // Queued before the tab is clicked again; the request for Ann's friends reads its list
            // from scriptData.friends.
            GS.QueueAnswer("GET_FRIENDS_LIST", new Dictionary<string, object> { { "scriptData", new Dictionary<string, object> { { "friends", new List<object> { you } } } } });
            social.ClickedTab(1);
            EngineLoop.Run(1);
            // Item3[1] is the id that a social friend-list request was made for, and Ann's backend
            // id must be among those ids.
            Assert.Contains("player-ann", Answered("backendGetSocialFriendlist").Select(a => a.Item3[1]));
            // Single: the user is Ann's only friend, so there is one row.
            IxdeTo.PokerWorld.FriendsFriendPlayerItem row = social.GetComponentsInChildren<IxdeTo.PokerWorld.FriendsFriendPlayerItem>().Single();
            // The user's row shows the localized YOU text in upper case in place of a name.
            Assert.Contains(row.GetComponentsInChildren<Text>(true), t => t.text == LanguageManager.GetText("YOU").ToUpper());
            Assert.Empty(_errors);
        }

        [Fact]
        public void TheProfileTabsLoginLogsInAndThePlayersFriendCodeShowsAndCopies()
        {
            Start();
            SocialMenu social = MenuManager.Instance.Show<SocialMenu>(SocialMenuTab.Profile);
            EngineLoop.Run(1);

            // Logs in from the profile tab this time, not from the free-chips button.
            InMenu<ProfileMenuSocial>(social).OnClickFacebookLogin();
            EngineLoop.Run(1);

            Assert.True(SocialManager.Instance.HasAuthentication());
            string code = FriendRequestManager.Instance.PlayerFriendCode;
            Assert.Equal(12, code.Length);
            // The profile shows the 12-character code in three groups of four; for example
            // ABCD1234EFGH is shown as ABCD 1234 EFGH.
            Assert.Contains(InMenu<ProfileMenuSocial>(social).GetComponentsInChildren<Text>(), t => t.text == code.Substring(0, 4) + " " + code.Substring(4, 4) + " " + code.Substring(8));

            InMenu<ProfileMenuSocial>(social).OnClickFriendCodeInfo();
            MenuManager.Instance.GetMenu<FriendCodeMenu>().OnCopyClicked();
            // Reads UniClipboard's private static _text field by reflection to see what the copy
            // stored.
            Assert.Equal(code, typeof(UniClipboard).GetField("_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null));

            // Closing the menus (the profile tab's OnDisable) throws nothing.
            MenuManager.Instance.GetMenu<FriendCodeMenu>().OnCloseClicked();
            social.Hide();
            EngineLoop.Run(1);
            Assert.Empty(_errors);
        }

        [Fact]
        public void AReferralSendsItsLinkAndPaysTheInvitersRewardOncePerInviteeAlsoAfterARestartAndOnAFreshSave()
        {
            // Clearing the whole referralCodes node also removes any invitees written under it by
            // earlier tests.
            FirebaseDatabase.DefaultInstance.GetReference("referralCodes").RunTransaction(d => // this device has no code yet
            {
                d.Value = null;
                return TransactionResult.Success(d);
            });
            string data = Boot.NewDataPath();
            Start(data);
            // Points the short-link service at the local server, which answers /v1/shortLinks with
            // a fixed short link.
            Environment.SetEnvironmentVariable("DYNAMIC_LINKS_URL", LocalServer.Url);
            LocalServer.Answer("/v1/shortLinks", body => "{\"shortLink\":\"https://short.example/abc\"}");
            Statistics.Instance.data.totalMatchesWon = 3; // the section shows from three won matches on
            FreeChipsReferFriend refer = InMenu<FreeChipsReferFriend>(MenuManager.Instance.Show<FreeChipsMenu>());
            Assert.True(refer.gameObject.activeSelf);

            refer.OnClick();
            EngineLoop.Run(1);

            string code = ReferralManager.Instance.ReferralCode;
            Assert.False(string.IsNullOrEmpty(code));
            // The link request carries this device's code as its referral parameter.
            Assert.Contains(LocalServer.Requests, r => r.StartsWith("/v1/shortLinks") && r.Contains("referral=" + code));
            // The short link from the server's answer becomes the referral link.
            Assert.Equal("https://short.example/abc", ReferralManager.Instance.ReferralLink);

            // Two friends install with the code before the first reward popup is closed: each is paid once, when a popup closes.
            long chips = PlayerManager.Instance.UserChips;
            int reward = ReferralManager.Instance.GetRewardAmount();
            foreach (string friend in new[] { "friend-1", "friend-2" })
                FirebaseDatabase.DefaultInstance.GetReference("referralCodes/invitees/" + friend).RunTransaction(d =>
                {
                    // An installedWith value equal to this device's code is what ties an invitee
                    // to this inviter.
                    d.Value = new Dictionary<string, object> { { "installedWith", code } };
                    return TransactionResult.Success(d);
                });
            ReferFriendMenu popup = InMenu<ReferFriendMenu>(MenuManager.Instance.GetMenu<ReferFriendMenu>());
            popup.OnClick();
            // The first popup click pays one reward at once, bringing the total to chips + reward.
            Assert.Equal(chips + reward, PlayerManager.Instance.UserChips);
            EngineLoop.Run(1);
            // The popup is open again for the second invitee after the loop runs.
            Assert.True(MenuManager.Instance.MenuOpen("ReferFriendMenu"));
            popup.OnClick();
            // The second click brings the total to chips + 2 * reward; for example 1000 + 2 × 500
            // = 2000.
            Assert.Equal(chips + 2 * reward, PlayerManager.Instance.UserChips);

            // After a restart, and on a fresh save of this device, the database tells of the same invitees: nothing more.
            foreach (string save in new[] { data, Boot.NewDataPath() })
            {
                Start(save);
                EngineLoop.Run(1);
                Assert.Equal(code, ReferralManager.Instance.ReferralCode);
                Assert.False(MenuManager.Instance.MenuOpen("ReferFriendMenu"));
                // Two paid rewards match the two invitees, with no popup on either save, so no
                // third payment was made.
                Assert.Equal(2, ReferralManager.Instance.ReceivedInviterRewardCount);
            }
            // This log holds the errors from all three boots, because Start carries the older logs
            // forward.
            Assert.Empty(_errors);
        }

        [Fact]
        public void LoggingOutDeletesThePlayerOnTheBackendAndForgetsTheLogin()
        {
            BootAndLogin();

            MenuManager.Instance.GetBottomMenu<SettingsMenu>().GetComponent<SettingsMenu>().LogoutClicked();
            // The logout asks for confirmation, and the decision menu's right button confirms it.
            MenuManager.Instance.GetMenu<DecisionMenu>().RightButtonClicked();
            EngineLoop.Run(1);

            // Single: the player is deleted on the backend once.
            Assert.Single(Answered("backendDeletePlayer"));
            Assert.NotEmpty(Answered("facebookLogout"));
            Assert.False(SocialManager.Instance.HasAuthentication());
            // The saved user id key is removed, so the saved login is gone.
            Assert.False(Singleton<SaveAndLoadProxy>.Instance.HasKey(SocialManager.USERID_SAVEKEY));

            // Nothing more goes to the backend for the deleted player.
            int saves = Answered("backendSaveProfile").Count;
            SocialManager.Instance.BackendSavePlayer(true);
            EngineLoop.Run(1);
            // The save count is compared before and after, so any save sent for the deleted player
            // would fail this check.
            Assert.Equal(saves, Answered("backendSaveProfile").Count);
        }
    }
}

// Stand-in for the GameSparks SDK: request builders; Send answers at once, carrying back what the request gave and no game rules.
using System;
using System.Collections.Generic;
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api.Requests
{
    /// <summary>
    /// A request builder. Send answers synchronously: a queued error if a test queued one, else a
    /// successful response whose data is an answer a test queued for its kind, else what the request
    /// gave (else empty); queued messages are delivered after the callback.
    /// </summary>
    public abstract class GSTypedRequest<TRequest, TResponse>
        where TRequest : GSTypedRequest<TRequest, TResponse>
        where TResponse : GSTypedResponse
    {
        private readonly string _responseClass;
        private readonly Func<GSData, TResponse> _makeResponse;

        protected GSTypedRequest(string responseClass, Func<GSData, TResponse> makeResponse)
        {
            _responseClass = responseClass;
            _makeResponse = makeResponse;
        }

        /// <summary>The data of a successful response.</summary>
        protected abstract Dictionary<string, object> Answer();

        /// <summary>The kind of request a test's queued answer is for.</summary>
        protected virtual string Kind { get { return GetType().Name; } }

        /// <summary>Runs before the callback when the response has no error.</summary>
        protected virtual void Answered(TResponse response) { }

        public void Send(Action<TResponse> callback)
        {
            Dictionary<string, object> data;
            string error = GS.TakeQueuedError();
            if (error != null)
            {
                data = new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "error", error } } } };
            }
            else
            {
                data = GS.TakeQueuedAnswer(Kind) ?? Answer();
            }
            data["@class"] = _responseClass;

            TResponse response = _makeResponse(new GSData(data));
            if (!response.HasErrors)
            {
                Answered(response);
            }
            if (callback != null)
            {
                callback(response);
            }
            GS.DeliverQueuedMessages();
        }
    }

    public class LogEventRequest : GSTypedRequest<LogEventRequest, LogEventResponse>
    {
        private readonly Dictionary<string, object> _attributes = new Dictionary<string, object>();
        private string _eventKey;

        public LogEventRequest() : base(".LogEventResponse", d => new LogEventResponse(d)) { }

        public LogEventRequest SetEventKey(string eventKey)
        {
            _eventKey = eventKey;
            return this;
        }

        public LogEventRequest SetEventAttribute(string key, string value)
        {
            _attributes[key] = value;
            return this;
        }

        public LogEventRequest SetEventAttribute(string key, long value)
        {
            _attributes[key] = value;
            return this;
        }

        public LogEventRequest SetEventAttribute(string key, GSData value)
        {
            _attributes[key] = value == null ? null : value.BaseData;
            return this;
        }

        protected override string Kind { get { return _eventKey; } }

        /// <summary>
        /// The script data echoes the event's attributes, plus what the event's caller reads: the local player's friend
        /// code, an empty declined list, an empty list of a friend's friends.
        /// </summary>
        protected override Dictionary<string, object> Answer()
        {
            Dictionary<string, object> scriptData = new Dictionary<string, object>(_attributes);
            switch (_eventKey)
            {
                case "GET_FRIEND_CODE":
                    scriptData["playerFriendCode"] = GS.FriendCode(GS.LocalPlayerId);
                    break;
                case "GET_DECLINED_FRIEND_REQUESTS":
                    scriptData["declinedRequests"] = new List<object>();
                    break;
                case "GET_FRIENDS_LIST":
                    scriptData["friends"] = new List<object>();
                    break;
            }
            return new Dictionary<string, object> { { "scriptData", scriptData } };
        }
    }

    public class AccountDetailsRequest : GSTypedRequest<AccountDetailsRequest, AccountDetailsResponse>
    {
        public AccountDetailsRequest() : base(".AccountDetailsResponse", d => new AccountDetailsResponse(d)) { }

        protected override Dictionary<string, object> Answer()
        {
            return new Dictionary<string, object>
            {
                { "userId", GS.LocalPlayerId },
                { "location", new Dictionary<string, object>() }
            };
        }
    }

    public class FacebookConnectRequest : GSTypedRequest<FacebookConnectRequest, AuthenticationResponse>
    {
        public FacebookConnectRequest() : base(".AuthenticationResponse", d => new AuthenticationResponse(d)) { }

        /// <summary>
        /// The token is dropped here, while the SDK puts it into the request it sends to the
        /// server.
        /// </summary>
        public FacebookConnectRequest SetAccessToken(string accessToken)
        {
            return this;
        }

        /// <summary>
        /// This flag is ignored here, as is the one below, while the SDK sends both to the server
        /// with the request.
        /// </summary>
        public FacebookConnectRequest SetDoNotLinkToCurrentPlayer(bool doNotLink)
        {
            return this;
        }

        public FacebookConnectRequest SetSwitchIfPossible(bool switchIfPossible)
        {
            return this;
        }

        protected override Dictionary<string, object> Answer()
        {
            return new Dictionary<string, object> { { "userId", GS.LocalPlayerId }, { "newPlayer", false } };
        }

        protected override void Answered(AuthenticationResponse response)
        {
            GS.RaiseAuthenticated(response.UserId);
        }
    }

    public class LeaderboardDataRequest : GSTypedRequest<LeaderboardDataRequest, LeaderboardDataResponse>
    {
        private string _shortCode;

        public LeaderboardDataRequest() : base(".LeaderboardDataResponse", d => new LeaderboardDataResponse(d)) { }

        /// <summary>
        /// The entry count and the social flag are ignored here, while the SDK passes both to the
        /// server; only the short code reaches the answer.
        /// </summary>
        public LeaderboardDataRequest SetEntryCount(long entryCount)
        {
            return this;
        }

        public LeaderboardDataRequest SetLeaderboardShortCode(string shortCode)
        {
            _shortCode = shortCode;
            return this;
        }

        public LeaderboardDataRequest SetSocial(bool social)
        {
            return this;
        }

        protected override Dictionary<string, object> Answer()
        {
            return new Dictionary<string, object> { { "leaderboardShortCode", _shortCode }, { "data", new List<object>() } };
        }
    }

    public class ListChallengeRequest : GSTypedRequest<ListChallengeRequest, ListChallengeResponse>
    {
        private string _state;

        public ListChallengeRequest() : base(".ListChallengeResponse", d => new ListChallengeResponse(d)) { }

        public ListChallengeRequest SetEntryCount(long entryCount)
        {
            return this;
        }

        /// <summary>
        /// Only the state is kept here; the SDK also sends the entry count and the short code to
        /// the server.
        /// </summary>
        public ListChallengeRequest SetShortCode(string shortCode)
        {
            return this;
        }

        public ListChallengeRequest SetState(string state)
        {
            _state = state;
            return this;
        }

        /// <summary>RECEIVED lists the challenges issued to the player by delivered messages; other states are empty.</summary>
        protected override Dictionary<string, object> Answer()
        {
            List<object> challenges = new List<object>();
            if (_state == "RECEIVED")
            {
                challenges.AddRange(GS.ReceivedChallenges);
            }
            return new Dictionary<string, object> { { "challengeInstances", challenges } };
        }
    }

    public class ListGameFriendsRequest : GSTypedRequest<ListGameFriendsRequest, ListGameFriendsResponse>
    {
        public ListGameFriendsRequest() : base(".ListGameFriendsResponse", d => new ListGameFriendsResponse(d)) { }

        protected override Dictionary<string, object> Answer()
        {
            return new Dictionary<string, object> { { "friends", new List<object>() } };
        }
    }

    public class PushRegistrationRequest : GSTypedRequest<PushRegistrationRequest, PushRegistrationResponse>
    {
        public PushRegistrationRequest() : base(".PushRegistrationResponse", d => new PushRegistrationResponse(d)) { }

        /// <summary>
        /// The device OS and the push id are dropped here, while the SDK sends them so that the
        /// server can push to the device.
        /// </summary>
        public PushRegistrationRequest SetDeviceOS(string deviceOS)
        {
            return this;
        }

        public PushRegistrationRequest SetPushId(string pushId)
        {
            return this;
        }

        protected override Dictionary<string, object> Answer()
        {
            return new Dictionary<string, object>();
        }
    }
}

// Stand-in for the GameSparks SDK: response types, each a typed view over the response's JSON data.
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
    /// <summary>
    /// A response: its JSON object, with "error" present when the request failed.
    /// </summary>
    public class GSTypedResponse
    {
        private readonly GSData _data;

        public GSTypedResponse(GSData data)
        {
            _data = data ?? new GSData();
        }

        public GSData BaseData { get { return _data; } }

        public string JSONString { get { return _data.JSON; } }

        public bool HasErrors { get { return _data.BaseData.ContainsKey("error"); } }

        public GSData Errors { get { return _data.GetGSData("error"); } }

        public GSData ScriptData { get { return _data.GetGSData("scriptData"); } }
    }

    public class LogEventResponse : GSTypedResponse
    {
        public LogEventResponse(GSData data) : base(data) { }
    }

    public class AuthenticationResponse : GSTypedResponse
    {
        public AuthenticationResponse(GSData data) : base(data) { }

        public string UserId { get { return BaseData.GetString("userId"); } }
    }

    public class AccountDetailsResponse : GSTypedResponse
    {
        public AccountDetailsResponse(GSData data) : base(data) { }

        public string UserId { get { return BaseData.GetString("userId"); } }

        public _Location Location { get { return new _Location(BaseData.GetGSData("location")); } }

        public class _Location : GSTypedResponse
        {
            public _Location(GSData data) : base(data) { }

            public string Country { get { return BaseData.GetString("country"); } }
        }
    }

    public class LeaderboardDataResponse : GSTypedResponse
    {
        public LeaderboardDataResponse(GSData data) : base(data) { }

        public GSEnumerable<_LeaderboardData> Data
        {
            get { return new GSEnumerable<_LeaderboardData>(BaseData.GetGSDataList("data"), d => new _LeaderboardData(d)); }
        }

        public class _LeaderboardData : GSTypedResponse
        {
            public _LeaderboardData(GSData data) : base(data) { }
        }
    }

    public class ListChallengeResponse : GSTypedResponse
    {
        public ListChallengeResponse(GSData data) : base(data) { }

        public GSEnumerable<_Challenge> ChallengeInstances
        {
            get { return new GSEnumerable<_Challenge>(BaseData.GetGSDataList("challengeInstances"), d => new _Challenge(d)); }
        }

        public class _Challenge : GSTypedResponse
        {
            public _Challenge(GSData data) : base(data) { }

            public string ChallengeId { get { return BaseData.GetString("challengeId"); } }

            public _PlayerDetail Challenger { get { return new _PlayerDetail(BaseData.GetGSData("challenger")); } }

            public GSEnumerable<_PlayerDetail> Challenged
            {
                get { return new GSEnumerable<_PlayerDetail>(BaseData.GetGSDataList("challenged"), d => new _PlayerDetail(d)); }
            }

            public class _PlayerDetail : GSTypedResponse
            {
                public _PlayerDetail(GSData data) : base(data) { }

                public string Id { get { return BaseData.GetString("id"); } }

                public string Name { get { return BaseData.GetString("name"); } }

                public GSData ExternalIds { get { return BaseData.GetGSData("externalIds"); } }
            }
        }
    }

    public class ListGameFriendsResponse : GSTypedResponse
    {
        public ListGameFriendsResponse(GSData data) : base(data) { }

        public GSEnumerable<_Player> Friends
        {
            get { return new GSEnumerable<_Player>(BaseData.GetGSDataList("friends"), d => new _Player(d)); }
        }

        public class _Player : GSTypedResponse
        {
            public _Player(GSData data) : base(data) { }
        }
    }

    public class PushRegistrationResponse : GSTypedResponse
    {
        public PushRegistrationResponse(GSData data) : base(data) { }
    }
}

// Stand-in for the Facebook SDK (Facebook.Unity): results handed to callbacks, the access token and delegates.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public interface IResult
    {
        string Error { get; }

        bool Cancelled { get; }

        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IAccessTokenRefreshResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult { }

    public interface IPayResult : IResult { }

    public interface IAppRequestResult : IResult { }

    /// <summary>One result type for every call: the raw JSON, an error text or a cancel flag.</summary>
    internal sealed class FacebookResult : ILoginResult, IAccessTokenRefreshResult, IGraphResult, IPayResult, IAppRequestResult
    {
        public string Error { get; set; }

        public bool Cancelled { get; set; }

        public string RawResult { get; set; }

        public AccessToken AccessToken { get; set; }
    }

    public class AccessToken
    {
        internal AccessToken(string tokenString, string userId, DateTime expirationTime, IEnumerable<string> permissions)
        {
            TokenString = tokenString;
            UserId = userId;
            ExpirationTime = expirationTime;
            Permissions = permissions;
        }

        private static readonly Dictionary<string, AccessToken> _tokens = new Dictionary<string, AccessToken>();

        /// <summary>
        /// The token of the logged-in user; null when logged out. The SDK keeps it on the device, so it
        /// outlives a restart: here one per save folder (Application.persistentDataPath), the device.
        /// </summary>
        public static AccessToken CurrentAccessToken
        {
            get
            {
                AccessToken token;
                _tokens.TryGetValue(UnityEngine.Application.persistentDataPath ?? "", out token);
                return token;
            }
            internal set { _tokens[UnityEngine.Application.persistentDataPath ?? ""] = value; }
        }

        public string TokenString { get; private set; }

        public string UserId { get; private set; }

        public DateTime ExpirationTime { get; private set; }

        public IEnumerable<string> Permissions { get; private set; }
    }
}

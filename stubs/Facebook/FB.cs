// Stand-in for the Facebook SDK (Facebook.Unity): init succeeds, login answers a local user, graph queries answer empty, payments answer cancelled.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Facebook.Unity
{
    public static class FB
    {
        /// <summary>Id of the local user every login answers with.</summary>
        public const string LocalUserId = "local-fb-user";

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null && AccessToken.CurrentAccessToken.ExpirationTime > DateTime.UtcNow; }
        }

        /// <summary>
        /// Initialization completes at once and the callback runs before Init returns; the real SDK
        /// calls back only when its asynchronous setup has finished.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        /// <summary>
        /// No login dialog is shown, so every requested permission is granted, while the real SDK
        /// lets the user cancel or decline permissions.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            List<string> granted = permissions == null ? new List<string>() : permissions.ToList();
            AccessToken token = new AccessToken("local-fb-token", LocalUserId, DateTime.UtcNow.AddYears(10), granted);
            AccessToken.CurrentAccessToken = token;
            if (callback != null)
            {
                callback(new FacebookResult
                {
                    AccessToken = token,
                    RawResult = JsonConvert.SerializeObject(new Dictionary<string, object>
                    {
                        { "user_id", token.UserId },
                        { "access_token", token.TokenString },
                        { "permissions", string.Join(",", granted) }
                    })
                });
            }
        }

        /// <summary>Publish permissions are granted as read ones are: the local user says yes.</summary>
        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogInWithReadPermissions(permissions, callback);
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>Every graph query answers an empty list.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, UnityEngine.WWWForm formData)
        {
            API(query, method, callback, (IDictionary<string, string>)null);
        }

        /// <summary>
        /// The query, method and form data are ignored here; the real SDK sends them to the Graph
        /// API.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            if (callback != null)
            {
                callback(new FacebookResult { RawResult = "{\"data\":[]}" });
            }
        }

        /// <summary>
        /// Empty here; the real SDK logs the purchase as an app event.
        /// </summary>
        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
        }

        /// <summary>The invite dialog answers as if closed without choosing anyone.</summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            if (callback != null)
            {
                callback(new FacebookResult { Cancelled = true, RawResult = "{\"cancelled\":true}" });
            }
        }

        public static class Canvas
        {
            private static bool _approveNextPayment;
            private static int _paymentCount;

            /// <summary>Test hook: the next payment completes instead of being cancelled.</summary>
            public static void ApproveNextPayment()
            {
                _approveNextPayment = true;
            }

            /// <summary>Answers a cancelled payment unless a test approved this one.</summary>
            public static void PayWithProductId(string productId, string action = "purchaseiap", int quantity = 1, int? quantityMin = null, int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null)
            {
                FacebookResult result;
                if (_approveNextPayment)
                {
                    _approveNextPayment = false;
                    _paymentCount++;
                    result = new FacebookResult
                    {
                        RawResult = JsonConvert.SerializeObject(new Dictionary<string, object>
                        {
                            { "payment_id", "local-payment-" + _paymentCount },
                            { "quantity", quantity },
                            { "status", "completed" }
                        })
                    };
                }
                else
                {
                    result = new FacebookResult { Cancelled = true, RawResult = "{\"cancelled\":true}" };
                }
                if (callback != null)
                {
                    callback(result);
                }
            }
        }

        public static class Mobile
        {
            public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback = null)
            {
                // The current token comes back unchanged; the real SDK fetches a fresh token with
                // a later expiry.
                if (callback != null)
                {
                    AccessToken token = AccessToken.CurrentAccessToken;
                    callback(new FacebookResult
                    {
                        AccessToken = token,
                        Error = token == null ? "No current access token" : null,
                        RawResult = "{}"
                    });
                }
            }
        }
    }
}

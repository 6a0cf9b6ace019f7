/*
 * Routes Facebook actions from APIManager to the Facebook SDK and reports each outcome back
 * through CompleteAPIAction or FailAPIAction. ReportAction maps an action name to Init, Login,
 * Logout, GetUserName, DoAppRequest or CheckAuthentication. Several of these answer from an SDK
 * callback rather than right away. The user id and token string are kept in SaveAndLoadProxy, so
 * later profile-picture URLs and login checks can use the saved id. Start also subscribes to
 * in-app purchase completions so each purchase is logged to Facebook.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using UnityEngine.Purchasing;

public class FacebookAPIProxy : IAPIProxy
{
    private const string m_AppRequestMessage = "Come and play Poker World with me!";
    private const string m_AppRequestTitle = "Invite friends!";

    /// <summary>
    /// These are storage keys for SaveAndLoadProxy, shared by Login, LoginResult,
    /// GetProfilePictureURL and CheckAuthentication.
    /// </summary>
    private static string FACEBOOK_USERID = "facebookUserId";
    private static string FACEBOOK_TOKENSTRING = "facebookTokenString";
    private static string GAMESPARKS_AUTH = "gameSparksAuthentication";

    private int _instanceId = 0;
    /// <summary>
    /// Each name here has a matching case in ReportAction.
    /// </summary>
    private List<string> _interestedActions = new List<string>() { "facebookInit", "facebookLogout", "facebookLogin", "facebookUserName", "facebookInvite", "facebookCheckAuthentication" };
	private List<string> m_FacebookPermissions = new List<string>();

    public FacebookAPIProxy()
    {
    }

    public List<string> interestedActions
    {
        get
        {
            return _interestedActions;
        }
    }

    public int instanceId
    {
        get
        {
            return _instanceId;
        }
        set
        {
            _instanceId = value;
        }
    }

	/// <summary>
	/// On the three listed platforms each read rebuilds a fresh list; on any other platform it
	/// returns whatever list was built last, which starts empty.
	/// </summary>
	public List<string> GetFacebookPermissions
	{
		get 
		{
			switch (GameManager.Instance.buildPlatform)
			{
			case BuildPlatform.GooglePlay:
			case BuildPlatform.iOS:
				m_FacebookPermissions = new List<string>();
				m_FacebookPermissions.Add("public_profile");
				m_FacebookPermissions.Add("user_friends");
				return m_FacebookPermissions;
			case BuildPlatform.Gameroom:
				m_FacebookPermissions = new List<string>();
				m_FacebookPermissions.Add("public_profile");
				m_FacebookPermissions.Add("user_friends");
				return m_FacebookPermissions;
			}

			return m_FacebookPermissions;
		}
	}

    /// <summary>
    /// Names without a case are ignored, and args is not used.
    /// </summary>
    public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
    {
        switch (actionName)
        {
            case "facebookInit":
                Init();
                break;
            case "facebookLogin":
                Login();
                break;
            case "facebookLogout":
                Logout();
                break;
            case "facebookUserName":
                GetUserName();
                break;
            case "facebookInvite":
                DoAppRequest();
                break;
            case "facebookCheckAuthentication":
                CheckAuthentication();
                break;
        }
    }

    void IAPIProxy.Start() {
        Debug.Log("FacebookAPIProxy; Start");
		// Subscribes to a static event, so every purchase completed through UnityInAppAPIProxy is
		// logged by OnTransactionCompleted.
		UnityInAppAPIProxy.OnTransactionCompleted += OnTransactionCompleted;
    }

    private void Init()
    {
        // When the SDK is already initialized, Init completes at once with the profile-picture URL
        // of the saved user, or an empty string if no user is saved.
        if (!FB.IsInitialized)
        {
            FB.Init(OnInitComplete, OnHideUnity);
        }
        else
        {
            Singleton<APIManager>.Instance.CompleteAPIAction("facebookInit", this, "Facebook Init Success", GetProfilePictureURL());

            return;
        }
    }

    private void OnInitComplete()
    {
        if (FB.IsInitialized)
        {
            // The result arguments match the already-initialized branch in Init, so callers see
            // the same values on either path.
            Singleton<APIManager>.Instance.CompleteAPIAction("facebookInit", this, "Facebook Init Success", GetProfilePictureURL());
        }
        else
        {
            Singleton<APIManager>.Instance.FailAPIAction("facebookInit", this, "Facebook Init Failed");
        }

        // On Gameroom you shouldn't refresh access token
        if (GameManager.Instance.buildPlatform != BuildPlatform.Gameroom)
        {
            if (FB.IsLoggedIn)
            {
                FB.Mobile.RefreshCurrentAccessToken(HandleRefreshAccessToken);
            }
        }
    }

    private void OnHideUnity(bool isGameShown)
    {

    }

    private void Login()
    {
        List<string> permissions = GetFacebookPermissions;
        bool hasPermissions = false;
            
        // Reuses the current token only when the SDK holds one and a user id was saved by an
        // earlier LoginResult; otherwise hasPermissions stays false and the SDK login dialog
        // opens.
        if (AccessToken.CurrentAccessToken != null && Singleton<SaveAndLoadProxy>.Instance.HasKey(FACEBOOK_USERID))
        {
            for (int i = 0; i < permissions.Count; ++i)
            {
                if (AccessToken.CurrentAccessToken.Permissions.Contains(permissions[i]))
                {
                    hasPermissions = true;
                }
                else
                {
                    hasPermissions = false;
                }
            }
        }
            
        if (!hasPermissions)
        {
            // The result arrives later in LoginResult, which both saves the credentials and
            // reports the outcome.
            FB.LogInWithReadPermissions(permissions, LoginResult);
        }
        else
        {
            AccessToken accessToken = AccessToken.CurrentAccessToken;
            // The reuse path reports the same three values as LoginResult but does not save them
            // again.
            Singleton<APIManager>.Instance.CompleteAPIAction("facebookLogin", this, "facebook login success", accessToken.UserId, GetProfilePictureURL(accessToken.UserId), accessToken.TokenString);
        }
    }

    private void HandleRefreshAccessToken(IAccessTokenRefreshResult result)
    {
        if (FB.IsLoggedIn)
        {
            // I've seen AccessToken can be null on Android. So adding additional guardrails here.
            if (result == null)
            {
                Debug.Log("HandleRefreshAccessToken result = null");
            }
            else if (result.AccessToken == null)
            {
                Debug.Log("HandleRefreshAccessToken result.AccessToken = null");
            }
            else
            {
                Debug.Log(result.AccessToken.ExpirationTime.ToString());
            }
        }
    }

    private void Logout()
    {
        FB.LogOut();
        // Reported as success right after the SDK call, with no callback from the SDK. The saved
        // user id is not removed.
        Singleton<APIManager>.Instance.CompleteAPIAction("facebookLogout", this, "facebook logout success");
    }

    private void LoginResult(ILoginResult result)
    {
        // Success is read from FB.IsLoggedIn rather than from the result object; result is only
        // used for the failure log.
        if (FB.IsLoggedIn)
        {
            AccessToken accessToken = AccessToken.CurrentAccessToken;
            Debug.Log(accessToken.UserId);
            
            // Saved before completing the action so that GetProfilePictureURL and Login can find
            // the user id later.
            Singleton<SaveAndLoadProxy>.Instance.Save(FACEBOOK_USERID, accessToken.UserId);
            Singleton<SaveAndLoadProxy>.Instance.Save(FACEBOOK_TOKENSTRING, accessToken.TokenString);

            string profileURL = GetProfilePictureURL(accessToken.UserId);

            Singleton<APIManager>.Instance.CompleteAPIAction("facebookLogin", this, "facebook login success", accessToken.UserId, profileURL, accessToken.TokenString);

        }
        else
        {
            Debug.Log("FacebookAPIProxy; User login failed; cancelled:" + result.Cancelled + ", error:" + result.Error);
            Singleton<APIManager>.Instance.FailAPIAction("facebookLogin", this, "facebook login failed");
        }
    }

    /// <summary>
    /// With no argument it falls back to the saved user id and returns an empty string when none
    /// exists; otherwise it builds the Graph picture address for a square 400 by 400 image.
    /// </summary>
    private string GetProfilePictureURL(string userId = "")
    {
        if (string.IsNullOrEmpty(userId))
        {
            userId = Singleton<SaveAndLoadProxy>.Instance.Load(FACEBOOK_USERID);
        }
        if (string.IsNullOrEmpty(userId))
        {
            return string.Empty;
        }

        string retVal = "https://graph.facebook.com/" + userId + "/picture?type=square&width=400&height=400";
        return retVal;
    }

	private void OnTransactionCompleted(ShopProduct shopProduct, PurchaseEventArgs e)
	{
        Debug.Log("FacebookAPIProxy; OnTransactionCompleted " + shopProduct.id + " " + shopProduct.type);

        Dictionary<string, object> eventParameters = new Dictionary<string, object>();
        eventParameters["mygame_packagename"] = shopProduct.id;

        // The price is cast to float, and the product id is sent as the only custom parameter.
        FB.LogPurchase((float)shopProduct.price, shopProduct.priceCurrencyCode, eventParameters);
    }

    private void GetUserName()
    {
        // Without a token no request is made and neither completion nor failure is reported for
        // this action.
        if (AccessToken.CurrentAccessToken != null)
        {
            FB.API("me?fields=name", HttpMethod.GET, NameCallBack);
        }
    }
    
    private void NameCallBack(IGraphResult result)
	{
		if (result.Error == null)
		{
            string json = result.RawResult;
            // Only the name field is read from the raw Graph response.
            var me = JsonUtility.FromJson<FacebookUser>(json);
            Singleton<APIManager>.Instance.CompleteAPIAction("facebookUserName", this, "facebook username success", me.name);
        }
        else
        {
            Singleton<APIManager>.Instance.FailAPIAction("facebookUserName", this, "facebook username failed");
        }
    }

    private void DoAppRequest()
    {
        // No completion or failure is reported for the invite action.
        FB.AppRequest(m_AppRequestMessage, data: null, title: m_AppRequestTitle);
    }

    private void CheckAuthentication()
    {
        if (AccessToken.CurrentAccessToken == null)
        {
            // Completes in both branches, carrying a bool that says whether a token is present;
            // when it is, the current token string also replaces the saved one.
            Singleton<APIManager>.Instance.CompleteAPIAction("facebookCheckAuthentication", this, string.Empty, false);
        }
        else
        {
            Singleton<APIManager>.Instance.CompleteAPIAction("facebookCheckAuthentication", this, string.Empty, true);
            Singleton<SaveAndLoadProxy>.Instance.Save(FACEBOOK_TOKENSTRING, AccessToken.CurrentAccessToken.TokenString);
        }
    }
}

/*
 * Sets APIManager's platform, subscribes to its static callbacks, registers every connector type
 * with the platforms it runs on, and then calls APIManager.Init. The order matters: Init compares
 * each registration against the platform already set and creates only connectors registered before
 * it. Init can also raise OnAPIManagerReady at once when no registration matches, so the
 * subscription must already be in place. Each build platform therefore gets its own subset; for
 * example, a Steam build starts only SteamInAppAPIProxy and DeltaDNAAPIProxy.
 */
using System.Collections.Generic;
using UnityEngine;

public class APIManagerProxy:Singleton<APIManagerProxy>
{
    public void Init()
    {
        Singleton<APIManager>.Instance.platform = GameManager.Instance.buildPlatform;

        APIManager.OnAPIManagerReady += OnAPIManagerReady;
        APIManager.OnAPIActionComplete += OnAPIActionComplete;
        APIManager.OnAPIActionFail += OnAPIActionFail;
        
        //Ads
        Singleton<APIManager>.Instance.AddAPIProxy("UnityAdsAPIProxy", new List<BuildPlatform>() { BuildPlatform.GooglePlay, BuildPlatform.iOS });
                
        //In-App
        Singleton<APIManager>.Instance.AddAPIProxy("SteamInAppAPIProxy", new List<BuildPlatform>() { BuildPlatform.Steam});
        // Steam, GooglePlay, iOS and Gameroom each get exactly one purchase connector from these
        // three entries, since their platform lists do not overlap.
        Singleton<APIManager>.Instance.AddAPIProxy("UnityInAppAPIProxy", new List<BuildPlatform>() { BuildPlatform.GooglePlay, BuildPlatform.iOS });
        Singleton<APIManager>.Instance.AddAPIProxy("FacebookInAppApiProxy", new List<BuildPlatform>() { BuildPlatform.Gameroom});
        
        //Analytics
        Singleton<APIManager>.Instance.AddAPIProxy("DeltaDNAAPIProxy", new List<BuildPlatform>() { BuildPlatform.GooglePlay, BuildPlatform.iOS, BuildPlatform.Steam, BuildPlatform.Gameroom});
        // Only DeltaDNAAPIProxy, registered just above, runs on all four platforms.
        // AppsflyerAPIProxy reads DeltaDNA's user id when it starts.
        Singleton<APIManager>.Instance.AddAPIProxy("AppsflyerAPIProxy", new List<BuildPlatform>() { BuildPlatform.GooglePlay, BuildPlatform.iOS});
        Singleton<APIManager>.Instance.AddAPIProxy("GameAnalyticsAPIProxy", new List<BuildPlatform>() { BuildPlatform.GooglePlay, BuildPlatform.iOS});
        
        //LocalNotification
        Singleton<APIManager>.Instance.AddAPIProxy(typeof(AndroidLocalNotificationAPIProxy).Name, new List<BuildPlatform>(){BuildPlatform.GooglePlay});
        // Each mobile platform gets one local notification connector, so a notification action
        // reaches a single handler there.
        Singleton<APIManager>.Instance.AddAPIProxy(typeof(IOSLocalNotificationApiProxy).Name, new List<BuildPlatform>(){BuildPlatform.iOS});
        
        //iOS RateUs
        Singleton<APIManager>.Instance.AddAPIProxy(typeof(iOSRateUsPopupAPIProxy).Name, new List<BuildPlatform>(){BuildPlatform.iOS});
        
        //Facebook
        Singleton<APIManager>.Instance.AddAPIProxy(typeof(FacebookAPIProxy).Name, new List<BuildPlatform>(){BuildPlatform.iOS,BuildPlatform.GooglePlay, BuildPlatform.Gameroom});
        
        //GameSparks
        Singleton<APIManager>.Instance.AddAPIProxy(typeof(GSFacebookConnectAPIProxy).ToString(), new List<BuildPlatform>() { BuildPlatform.iOS, BuildPlatform.GooglePlay, BuildPlatform.Gameroom });
        // Type names for these come from ToString, which includes any namespace, while other
        // entries use Name or a literal. Each must still be a string that Type.GetType can resolve
        // in APIManager.Init. Entries written as string literals are not checked by the compiler,
        // so a misspelt one surfaces only when Init runs.
        Singleton<APIManager>.Instance.AddAPIProxy(typeof(GSSavePlayerAPIProxy).ToString(), new List<BuildPlatform>() { BuildPlatform.iOS, BuildPlatform.GooglePlay, BuildPlatform.Gameroom} );
        Singleton<APIManager>.Instance.AddAPIProxy(typeof(GSGetFriendlistAPIProxy).ToString(), new List<BuildPlatform>() { BuildPlatform.iOS, BuildPlatform.GooglePlay, BuildPlatform.Gameroom } );
        Singleton<APIManager>.Instance.AddAPIProxy(typeof(GSAccountDetailsAPIProxy).ToString(), new List<BuildPlatform>() { BuildPlatform.iOS, BuildPlatform.GooglePlay, BuildPlatform.Gameroom } );
        Singleton<APIManager>.Instance.AddAPIProxy(typeof(GSDeletePlayerAPIProxy).ToString(), new List<BuildPlatform>() { BuildPlatform.iOS, BuildPlatform.GooglePlay, BuildPlatform.Gameroom} );
        Singleton<APIManager>.Instance.AddAPIProxy(typeof(GSRetrieveLeaderboardAPIProxy).ToString(), new List<BuildPlatform>() { BuildPlatform.iOS, BuildPlatform.GooglePlay, BuildPlatform.Gameroom } );
        // Push registration is left out of the Gameroom list, unlike its neighbours.
        Singleton<APIManager>.Instance.AddAPIProxy(typeof(GSRegisterPushAPIProxy).ToString(), new List<BuildPlatform>() { BuildPlatform.iOS, BuildPlatform.GooglePlay } );
        Singleton<APIManager>.Instance.AddAPIProxy(typeof(GSSendFriendRequestAPIProxy).ToString(), new List<BuildPlatform>() { BuildPlatform.iOS, BuildPlatform.GooglePlay, BuildPlatform.Gameroom } );
        Singleton<APIManager>.Instance.AddAPIProxy(typeof(GSGetFriendRequestsAPIProxy).ToString(), new List<BuildPlatform>() { BuildPlatform.iOS, BuildPlatform.GooglePlay, BuildPlatform.Gameroom } );
        Singleton<APIManager>.Instance.AddAPIProxy(typeof(GSGetFriendCodeAPIProxy).ToString(), new List<BuildPlatform>() { BuildPlatform.iOS, BuildPlatform.GooglePlay, BuildPlatform.Gameroom } );
        Singleton<APIManager>.Instance.AddAPIProxy(typeof(GSCompleteFriendRequestAPIProxy).ToString(), new List<BuildPlatform>() { BuildPlatform.iOS, BuildPlatform.GooglePlay, BuildPlatform.Gameroom } );
        Singleton<APIManager>.Instance.AddAPIProxy(typeof(GSAddFriendByCodeAPIProxy).ToString(), new List<BuildPlatform>() { BuildPlatform.iOS, BuildPlatform.GooglePlay, BuildPlatform.Gameroom } );
        Singleton<APIManager>.Instance.AddAPIProxy(typeof(GSWithdrawFriendRequestAPIProxy).ToString(), new List<BuildPlatform>() { BuildPlatform.iOS, BuildPlatform.GooglePlay, BuildPlatform.Gameroom} );
        Singleton<APIManager>.Instance.AddAPIProxy(typeof(GSGetDeclinedFriendRequestsAPIProxy).ToString(), new List<BuildPlatform>() { BuildPlatform.iOS, BuildPlatform.GooglePlay, BuildPlatform.Gameroom } );
        Singleton<APIManager>.Instance.AddAPIProxy(typeof(GSChallengeMessagesListenerAPIProxy).ToString(), new List<BuildPlatform>() { BuildPlatform.iOS, BuildPlatform.GooglePlay, BuildPlatform.Gameroom } );
        // This entry and the three after it run only on GooglePlay, as does DMPApiProxy below.
        Singleton<APIManager>.Instance.AddAPIProxy("FirebaseMessagingAPIProxy", new List<BuildPlatform>() { BuildPlatform.GooglePlay} );
        Singleton<APIManager>.Instance.AddAPIProxy(typeof(FirebaseAuthAPIProxy).Name, new List<BuildPlatform>() { BuildPlatform.GooglePlay} );
        Singleton<APIManager>.Instance.AddAPIProxy(typeof(FirebaseAPIProxy).Name, new List<BuildPlatform>() { BuildPlatform.GooglePlay} );
        Singleton<APIManager>.Instance.AddAPIProxy(typeof(CreateLinkApiProxy).Name, new List<BuildPlatform>() { BuildPlatform.GooglePlay} );

        //DataManager
        Singleton<APIManager>.Instance.AddAPIProxy(typeof(DMPApiProxy).ToString(), new List<BuildPlatform>() { BuildPlatform.GooglePlay} );
        
        // Runs last so that every registration above is included. A name registered after this
        // call is not created unless Init runs again.
        Singleton<APIManager>.Instance.Init();
    }


    /// <summary>
    /// Receives the moment every connector has reported through APIReady, or fires at once from
    /// Init when none were started.
    /// </summary>
    private void OnAPIManagerReady()
    {
        Debug.Log("APIManagerProxy; OnAPIManagerReady;");
    }


    /// <summary>
    /// Receives every completion broadcast through APIManager.OnAPIActionComplete, including those
    /// that connectors raise directly. The INIT_DB case takes no action.
    /// </summary>
    private void OnAPIActionComplete(string actionName, IAPIProxy senderAPI, string message, params object[] args)
    {
        switch (actionName)
        {
            case APIActionList.INIT_DB:
                break;
        }
    }

    /// <summary>
    /// Mirror of the completion handler, for failures broadcast through APIManager.OnAPIActionFail.
    /// </summary>
    private void OnAPIActionFail(string actionName, IAPIProxy senderAPI, string message, params object[] args)
    {
        switch (actionName)
        {
            case APIActionList.INIT_DB:
                break;
        }
    }
}

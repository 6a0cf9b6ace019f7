/*
 * Holds the action names, as string constants, that APIManager.ReportAPIAction dispatches and that
 * connectors list in their interestedActions. APIManager forwards an action to a connector only
 * when that list holds an equal string. Completion and failure callbacks hand the same string
 * back, so listeners switch on these constants to tell actions apart. Values must stay distinct,
 * because two constants with one value would reach the same connectors.
 */
using UnityEngine;

public class APIActionList
{
    /// <summary>
    /// Matched by the completion and failure handlers in APIManagerProxy, whose switches both have
    /// a case for it.
    /// </summary>
    public const string INIT_DB = "initDB";

    //refer friend

    public const string REFER_FRIEND_SAVE_INVITEE_TO_DB = "referFriendSaveInviteeToDB";
    public const string REFER_FRIEND_SAVE_INVITER_TO_DB = "referFriendSaveInviterToDB";
    public const string REFER_FRIEND_CHECK_INVITE_USED_ALREADY = "referFriendCheckInviteUsedAlready";
    public const string REFER_FRIEND_GET_REFERRAL_CODE = "referFriendGetReferralCode";
    /// <summary>
    /// Handled by CreateLinkApiProxy, which answers with the link as the message and the referral
    /// code as the first extra argument.
    /// </summary>
    public const string REFER_FRIEND_CREATE_REFERRAL_LINK = "referFriendCreateReferralLink";
    public const string REFER_FRIEND_AUTHENTICATE_USER = "referFriendAuthenticateUser";
    public const string REFER_FRIEND_ADD_INVITEE_LISTENER = "referFriendAddInviteeListener";
    public const string REFER_FRIEND_UPDATE_DEBUG_LOG = "referFriendUpdateDebugLog";
    public const string REFER_FRIEND_SAVE_PROCESSED_INVITEES_TO_DB = "referFriendSaveProcessedInviteesToDB";

    //Ads
    public const string SHOW_INCENTIVIZED_AD = "showIncentivizedAd";
    public const string SHOW_INTERSTITIAL_AD = "showInterstitialAd";
    public const string FETCH_INTERSTITIAL_AD = "fetchInterstitialAd";
    public const string FETCH_INCENTIVIZED_AD = "fetchIncentivizedAd";

    //Shop
    public const string SHOP_INIT = "shopInit";
    public const string SHOP_PURCHASE_PRODUCT = "shopPurchaseProduct";
    
    //Analytics
    public const string LOG_DESIGN_EVENT = "logDesignEvent";
    public const string LOG_BUSINESS_EVENT = "logBusinessEvent";
    public const string LOG_SINK_EVENT = "logSinkEvent";
    public const string LOG_SOURCE_EVENT = "logSourceEvent";
    /// <summary>
    /// List&lt;string&gt;.IndexOf compares strings case-sensitively, so connectors must use this
    /// constant rather than retyping its value.
    /// </summary>
    public const string SET_CUSTOM_DIMENSION = "SetCustomDimension";
    public const string AB_TEST = "abTest";

    //LocalNotification
    public const string LN_SCHEDULE_NOTIFICATION = "lnScheduleNotification";
    public const string LN_CLEAR_ALL_NOTIFICATIONS = "lnClearAllNotification";
    public const string LN_CLEAR_NOTIFICATION = "lnClearNotification";

    //iOS RateUs
    public const string RATEUS_POPUP = "rateUsPopup";

    //Facebook
    public const string FACEBOOK_INIT = "facebookInit";
    public const string FACEBOOK_LOGIN = "facebookLogin";
    public const string FACEBOOK_LOGOUT = "facebookLogout";
    public const string FACEBOOK_GAMESPARKS = "facebookGamesparks";
    public const string FACEBOOK_USERNAME = "facebookUserName";
    public const string FACEBOOK_INVITE = "facebookInvite";
    public const string FACEBOOK_CHECK_AUTHENTICATION = "facebookCheckAuthentication";

    //Backend
    public const string BACKEND_AUTHENTICATE = "backendAuthenticate";
    public const string BACKEND_SAVE_PROFILE = "backendSaveProfile";
    public const string BACKEND_GET_SOCIAL_FRIENDLIST = "backendGetSocialFriendlist";
    public const string BACKEND_ACCOUNT_DETAILS = "backendAccountDetails";
    public const string BACKEND_DELETE_PLAYER = "backendDeletePlayer";
    public const string BACKEND_RETRIEVE_LEADERBOARD = "backendRetrieveLeaderboard";
    public const string BACKEND_CREATE_FRIEND_REQUEST = "backendCreateFriendRequest";
    public const string BACKEND_GET_FRIEND_REQUESTS = "backendGetFriendRequests";
    public const string BACKEND_GET_FRIEND_CODE = "backendGetFriendCode";
    public const string BACKEND_COMPLETE_FRIEND_REQUEST = "backendCompleteFriendRequest";
    public const string BACKEND_ADD_FRIEND_BY_CODE = "backendAddFriendByCode";
    public const string BACKEND_WITHDRAW_FRIEND_REQUEST = "backendWithdrawFriendRequest";
    public const string BACKEND_GET_DECLINED_FRIEND_REQUESTS = "backendGetDeclinedFriendRequests";
    /// <summary>
    /// Routing goes by the value, not by the constant's name, so connectors must refer to this
    /// constant to receive the action.
    /// </summary>
    public const string FIREBASE_MESSAGING_INIT = "pushMessageInit";
    public const string REGISTER_PUSH_TOKEN = "registerPushToken";
}

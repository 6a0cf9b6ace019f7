/*
 * Keeps the game's outbound web addresses, support contact and per-platform Unity Ads game IDs
 * together as public static strings, so any script reads them through the class name without
 * needing this component in a scene.
 */
using UnityEngine;

public class GameConfig : MonoBehaviour
{
    /// <summary>
    /// None of these fields is readonly or const, so a write from any script changes the value
    /// every later reader sees for the rest of the run.
    /// </summary>
    public static string WEBSITE = "https://game-site.example/";
    public static string SUPPORT_EMAIL = "support@game-site.example";
    public static string HELPSHIFT_URL = "https://helpdesk.example/a/app/";
    public static string COUPON_URL = "https://verify.game-site.example/coupon";
    public static string PRIVACY_POLICY_URL = "https://game-site.example/privacy/";
    public static string PLAY_STORE_URL = "http://play.google.com/store/apps/details?id=YOUR_ANDROID_PACKAGE_ID";
    public static string APP_STORE_URL = "https://itunes.apple.com/us/app/apple-store/YOUR_APP_STORE_ID?mt=8";
    public static string STEAM_URL = "https://store.steampowered.com/app/YOUR_STEAM_APP_ID";
    public static string GAMEROOM_URL = "https://apps.facebook.com/YOUR_FACEBOOK_APP_NAMESPACE/";
    public static string SURVEY_URL = "https://docs.google.com/forms/d/e/YOUR_SURVEY_FORM_ID/viewform";
    public static string FACEBOOK_URL = "https://www.facebook.com/YOUR_FACEBOOK_PAGE/";
    public static string PROMO_URL = "https://verify.game-site.example/promo/get_promo";

    //unity ads Game IDs
    public static string UNITY_ADS_GAMEID_ANDROID = "YOUR_UNITY_ADS_GAME_ID_ANDROID";
    public static string UNITY_ADS_GAMEID_IOS = "YOUR_UNITY_ADS_GAME_ID_IOS";
}

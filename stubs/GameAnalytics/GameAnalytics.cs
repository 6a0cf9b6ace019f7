// Stand-in for the GameAnalytics SDK: events are accepted and not sent; design events are kept in a plain list. Its enums (GAResourceFlowType ...) live in src/GameAnalyticsSDK/Enums.cs, so the resource event takes any enum as its flow type.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public class GameAnalytics : MonoBehaviour
    {
        public static void NewResourceEvent<TFlow>(TFlow flowType, string currency, float amount, string itemType, string itemId) where TFlow : struct, System.Enum
        {
        }

        /// <summary>The design events given, as "name:value", in order (nothing is sent).</summary>
        public static readonly System.Collections.Generic.List<string> designEvents = new System.Collections.Generic.List<string>();

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            designEvents.Add(eventName + ":" + eventValue);
        }

        public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
        {
        }

        public static void SetCustomDimension01(string customDimension)
        {
        }

        public static void SetCustomDimension02(string customDimension)
        {
        }

        public static void SetCustomDimension03(string customDimension)
        {
        }
    }
}

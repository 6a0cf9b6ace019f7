// Stand-in for Unity Ads (UnityEngine.Advertisements): ads are always ready and a shown ad finishes at once.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId)
        {
            isInitialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return true;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            if (options != null && options.resultCallback != null)
            {
                options.resultCallback(ShowResult.Finished);
            }
        }
    }
}

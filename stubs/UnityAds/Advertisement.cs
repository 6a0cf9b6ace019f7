// Stand-in for Unity Ads (UnityEngine.Advertisements): ads are always ready and a shown ad finishes on the next frame, as after it has played.
using System;
using System.Collections;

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
        private static AdPlayer _player;

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId)
        {
            isInitialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return true;
        }

        /// <summary>The SDK answers when the ad has played: the result comes on a later frame, never inside Show.</summary>
        public static void Show(string placementId, ShowOptions options)
        {
            if (_player == null)
            {
                GameObject go = new GameObject("[UnityAds]");
                Object.DontDestroyOnLoad(go);
                _player = go.AddComponent<AdPlayer>();
            }
            _player.StartCoroutine(_player.Play(options));
        }
    }

    /// <summary>The hidden player: plays an ad for a frame, then tells its result.</summary>
    public class AdPlayer : MonoBehaviour
    {
        internal IEnumerator Play(ShowOptions options)
        {
            yield return null;
            if (options != null && options.resultCallback != null)
            {
                options.resultCallback(ShowResult.Finished);
            }
        }
    }
}

// Stand-in for Anti-Cheat Toolkit's time cheating detector: no cheat is ever detected and no time server is asked.
using UnityEngine;

namespace CodeStage.AntiCheat.Detectors
{
    public abstract class ActDetectorBase : MonoBehaviour
    {
    }

    /// <summary>Instance is set only when a detector component exists in a scene.</summary>
    public class TimeCheatingDetector : ActDetectorBase
    {
        public static TimeCheatingDetector Instance { get; private set; }

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public static void StartDetection()
        {
        }

        public void ForceCheck()
        {
        }

        /// <summary>No server is reached: -1, the toolkit's answer when the online time is unknown.</summary>
        public static double GetOnlineTime(string server)
        {
            return -1;
        }
    }
}

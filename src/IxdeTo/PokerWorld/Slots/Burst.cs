using UnityEngine;

namespace IxdeTo.PokerWorld.Slots
{
    /// <summary>
    /// One burst graphic of the big-win overlay and the win size it belongs to.
    /// </summary>
    [System.Serializable]
    public class Burst
    {
        public WinState state;
        public GameObject obj;
    }
}

using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Slots.Buttons
{
    /// <summary>
    /// Which face the spin button shows: the normal spin, or the free spin SlotsManager grants.
    /// </summary>
    public enum Type
    {
        Default,
        FreeSpin
    }

    /// <summary>
    /// One face of the spin button: its button and label, the bounce on press, and the highlight
    /// images that pulse up to maxFadeAmount.
    /// </summary>
    [System.Serializable]
    public class SpinButtonType
    {
        public Type type;
        public Button button;
        public Text text;
        public BouncyText bouncyText;
        public Image[] attributes = new Image[0];
        public float maxFadeAmount = 1f;
    }
}

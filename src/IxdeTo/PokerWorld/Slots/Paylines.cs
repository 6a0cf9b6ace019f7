using UnityEngine;

namespace IxdeTo.PokerWorld.Slots
{
    /// <summary>
    /// The machine's payline marks, in the order of the config's paylines (mid, top, bottom, the
    /// two diagonals); a winning line is lit by its index.
    /// </summary>
    public class Paylines : MonoBehaviour
    {
        public Payline[] paylines = new Payline[0];

        public void HighlightPayline(int index)
        {
            paylines[index].SetHighlighted(true);
        }

        public void ResetPayline(int index)
        {
            paylines[index].SetHighlighted(false);
        }

        public void ResetPaylines()
        {
            for (int i = 0; i < paylines.Length; i++)
            {
                paylines[i].SetHighlighted(false);
            }
        }
    }
}

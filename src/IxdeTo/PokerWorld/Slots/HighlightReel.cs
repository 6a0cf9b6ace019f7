using UnityEngine;
using IxdeTo.PokerWorld.Slots.Symbols;

namespace IxdeTo.PokerWorld.Slots
{
    /// <summary>
    /// A layer over one reel with a symbol per visible row; a winning symbol is drawn here, lit,
    /// while the reel beneath stays as it stopped.
    /// </summary>
    public class HighlightReel : MonoBehaviour
    {
        [SerializeField] private Symbol[] m_Symbols = new Symbol[0];

        private void Start()
        {
            ResetHighlightedSymbols();
        }

        /// <summary>
        /// Shows symbolValue lit at row (0 top); animateIn flickers it in instead of showing it at
        /// once.
        /// </summary>
        public void Highlight(int row, int symbolValue, bool animateIn)
        {
            Symbol symbol = m_Symbols[row];
            symbol.transform.localScale = Vector3.one;
            symbol.SetSymbol((Symbols.Type)symbolValue, Symbols.State.HIGHLIGHTED);
            if (animateIn)
            {
                symbol.Flicker(1.0f);
            }
        }

        public void AnimateOutHighlightedSymbols(float time)
        {
            for (int i = 0; i < m_Symbols.Length; i++)
            {
                if (m_Symbols[i].state == Symbols.State.HIGHLIGHTED)
                {
                    m_Symbols[i].AnimateOut(time);
                }
            }
        }

        public void ResetHighlightedSymbols()
        {
            for (int i = 0; i < m_Symbols.Length; i++)
            {
                m_Symbols[i].StopAllCoroutines();
                m_Symbols[i].SetSymbol(m_Symbols[i].type, Symbols.State.INACTIVE);
            }
        }
    }
}

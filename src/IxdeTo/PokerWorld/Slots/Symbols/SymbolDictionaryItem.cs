using System.Collections.Generic;
using UnityEngine;

namespace IxdeTo.PokerWorld.Slots.Symbols
{
    /// <summary>
    /// The sprites of one symbol, one per drawing state.
    /// </summary>
    [System.Serializable]
    public class SymbolDictionaryItem
    {
        public Type type;
        public List<SymbolStateSprite> sprites = new List<SymbolStateSprite>();
    }

    [System.Serializable]
    public class SymbolStateSprite
    {
        public State state;
        public Sprite sprite;
    }
}

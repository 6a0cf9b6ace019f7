/*
 * Looks up a sprite by symbol type, then by state, taking the first match at each level.
 */
using System.Collections.Generic;

using UnityEngine;

namespace IxdeTo.PokerWorld.Slots.Symbols
{
    [System.Serializable]
    public class SymbolDictionary
    {
        public List<SymbolDictionaryItem> symbols;

        public Sprite GetSprite(Type type, State state)
        {
            return symbols.Find(x => x.type == type).sprites.Find(x => x.state == state).sprite;
        }
    }
}

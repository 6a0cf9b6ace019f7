using System;
using UnityEngine;

namespace IxdeTo.PokerWorld.Chests
{
    /// <summary>
    /// A currency icon for amounts up to maxValue, so bigger rewards show a bigger pile.
    /// </summary>
    [Serializable]
    public class CurrencyVisualCategory
    {
        public Sprite icon;
        public long maxValue;
    }
}

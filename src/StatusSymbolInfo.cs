using System;
using UnityEngine;

/// <summary>
/// One status symbol: bought once for its chips, it adds its reputation. The id is
/// "&lt;category number&gt;_&lt;index in category&gt;", e.g. "4_0", and also names its sprite.
/// </summary>
[Serializable]
public class StatusSymbolInfo
{
    public string id;
    /// <summary>
    /// Set by StatusSymbolManager from the category that lists the symbol.
    /// </summary>
    public StatusSymbolType type;
    public long chips;
    public int reputation;
    public Sprite symbol;
    public Sprite symbolGlow;
    /// <summary>
    /// Worked out by StatusSymbolManager from the save and the player's level; not stored.
    /// </summary>
    [NonSerialized]
    public StatusSymbolState state;
}

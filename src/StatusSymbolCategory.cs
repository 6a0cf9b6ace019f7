using System;
using System.Collections.Generic;

/// <summary>
/// A row of status symbols, opened at a user level; owning all of them grants the sponsor upgrade.
/// </summary>
[Serializable]
public class StatusSymbolCategory
{
    public StatusSymbolType type;
    public int userLevel;
    /// <summary>
    /// In buying order: each symbol goes on sale once the one before it is owned.
    /// </summary>
    public List<StatusSymbolInfo> items = new List<StatusSymbolInfo>();
    public SponsorUpgradeType sponsorUpgradeType = SponsorUpgradeType.NONE;
    public float sponsorUpgradeAmount;
}

namespace IxdeTo.PokerWorld.Chests.Spines
{
    /// <summary>
    /// Skins of the chest skeleton; each name is looked up in the skeleton data as it is spelled
    /// here. Names containing "black" count as the black chest, all others as gold.
    /// </summary>
    public enum SkinName
    {
        black,
        black_ribbon,
        black_ribbon_ornament,
        gold,
        gold_ribbon_ornament
    }
}

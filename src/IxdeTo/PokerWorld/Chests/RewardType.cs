namespace IxdeTo.PokerWorld.Chests
{
    /// <summary>
    /// How a chest item is credited and shown: chips and tickets go to the player's balance,
    /// avatars and other items to the Inventory. NONE marks a visual not bound to a reward yet.
    /// </summary>
    public enum RewardType
    {
        NONE,
        CHIPS,
        TICKETS,
        AVATARS,
        ITEMS
    }
}

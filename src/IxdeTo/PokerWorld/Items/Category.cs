namespace IxdeTo.PokerWorld.Items
{
    /// <summary>
    /// Kind of an item. Inventory stores the value's name as the item's type, so renaming a value
    /// leaves saved items of that kind unread.
    /// </summary>
    public enum Category
    {
        CURRENCY,
        AVATARS,
        SPINTOKEN
    }
}

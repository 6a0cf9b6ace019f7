/// <summary>
/// What a shop product gives. Stored as its int in saves and offers, so new values go at the end.
/// Inventory compares SPIN_TOKEN by its name with ShopProduct.productType.
/// </summary>
public enum ShopProductCurrencyType
{
    CHIPS,
    TICKET,
    SPIN_TOKEN
}

/// <summary>
/// The badge a product card shows when the product has no running discount.
/// </summary>
public enum ShopProductTag
{
    NONE,
    BEST_VALUE,
    MOST_POPULAR,
    DISCOUNT
}

/// <summary>
/// Kind of store product; a golden chip pack also registers its "offerpack" twin with the store.
/// </summary>
public enum ShopProductType
{
    GOLDEN_CHIP_PACK
}

/// <summary>
/// Vertical place of a row of ticket images on a ticket pack card.
/// </summary>
public enum ShopTicketRowPosition
{
    Back,
    Middle,
    Front
}

/// <summary>
/// Which side a row of ticket images fills from.
/// </summary>
public enum ShopTicketAlignment
{
    Left,
    Center,
    Right
}

/// <summary>
/// Why a store answered a purchase without payment; passed as the first argument of the failed
/// "shopPurchaseProduct" action.
/// </summary>
public enum PurchaseFailedReason
{
    ERROR,
    NO_INTERNET,
    USER_CANCELED
}

/// <summary>
/// The message a HUD shop button can pop up.
/// </summary>
public enum ShopButtonMessageType
{
    OFFER_ADDED
}

/*
 * Holds one catalog entry from the Graph products response; the field names match its JSON keys.
 */
using System;

/// <summary>
/// JsonUtility fills array elements only for Serializable classes.
/// </summary>
[Serializable]
public class FacebookProduct
{
    public string title;
    public string price;
    public string product_id;
    public int price_amount_cents;
    public string price_currency_code;
}

/*
 * Stores the player's coupon history: redeemed codes, used promo types and the remove-ads flag.
 */
using System.Collections.Generic;
using UnityEngine;

//Client
public class CouponData {
    public bool removeAdsUsed = false;
    public List<string> usedCoupons = new List<string>();
    public List<string> usedPromoTypes = new List<string>();
}

/*
 * Serializable shapes of the coupon server's JSON reply: a reward type with its amount, plus the
 * signed result string.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CouponReward {
    public string type;
    public long value = 0;
}

// Server to Client
[System.Serializable]
public class CouponServerResponse
{
    public string result;
    public CouponReward config;
}

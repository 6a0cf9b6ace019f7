/*
 * Shuffles any list in place with a Fisher–Yates pass, drawing its indices from a cryptographic
 * random generator.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

public static class Extensions
{
    public static void Shuffle<T>(this IList<T> list)
    {
        RNGCryptoServiceProvider provider = new RNGCryptoServiceProvider();

        int n = list.Count;

        while (n > 1)
        {
            byte[] box = new byte[4];
            uint r;

            // Rejection sampling redraws any value at or above the largest multiple of n that fits
            // in a uint, so r % n is uniform. For n = 3 the limit is 3 * 1431655765 = 4294967295,
            // so only UInt32.MaxValue is rejected.
            do { provider.GetBytes(box); r = BitConverter.ToUInt32(box, 0); }
            while (!(r < (uint)n * (UInt32.MaxValue / (uint)n)));

            // k falls in 0..n-1 before n is decremented, so an element may stay where it is. Lists
            // of zero or one element are left unchanged.
            int k = (int)(r % (uint)n);
            --n;

            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
}

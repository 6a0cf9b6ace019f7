using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

public static class Extensions
{
    /// <summary>
    /// In-place Fisher-Yates shuffle from the end, driven by cryptographic bytes. An empty or
    /// single-item list is left unchanged.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        RNGCryptoServiceProvider provider = new RNGCryptoServiceProvider();

        int n = list.Count;

        while (n > 1)
        {
            byte[] box = new byte[1];

            do provider.GetBytes(box);
            while (!(box[0] < n * (Byte.MaxValue / n)));

            int k = (box[0] % n);
            --n;

            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
}

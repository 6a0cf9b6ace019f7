using System;

namespace IxdeTo.PokerEngine.Core
{
    /// <summary>
    /// The bots' rounding and random helpers. Random draws come from UnityEngine.Random, so a
    /// seeded game replays the same decisions.
    /// </summary>
    public static class PokerMath
    {
        /// <summary>Halves round up, away from zero.</summary>
        public static double Round(double value)
        {
            return Math.Round(value, MidpointRounding.AwayFromZero);
        }

        public static long RoundToLong(double value)
        {
            return (long)Round(value);
        }

        public static int CeilToInt(double value)
        {
            return (int)Math.Ceiling(value);
        }

        /// <summary>A random value from 0 up to max.</summary>
        public static double RandomDouble(double max)
        {
            return RandomDouble(0.0, max);
        }

        /// <summary>A random value from min up to max.</summary>
        public static double RandomDouble(double min, double max)
        {
            return min + UnityEngine.Random.value * (max - min);
        }
    }
}

// Stand-in for Unity's Random: a seeded, repeatable generator (fixed default seed; ResetSeed restores it).
using System;

namespace UnityEngine
{
    public static class Random
    {
        public const int DefaultSeed = 12345;

        private static uint s_X;
        private static uint s_Y;
        private static uint s_Z;
        private static uint s_W;

        static Random()
        {
            InitState(DefaultSeed);
        }

        public static void ResetSeed()
        {
            InitState(DefaultSeed);
        }

        public static void InitState(int newSeed)
        {
            // Xorshift128 state filled from the seed as a 32-bit linear congruential sequence.
            s_X = (uint)newSeed;
            s_Y = s_X * 1812433253u + 1u;
            s_Z = s_Y * 1812433253u + 1u;
            s_W = s_Z * 1812433253u + 1u;
        }

        private static uint NextUInt()
        {
            uint t = s_X ^ (s_X << 11);
            s_X = s_Y;
            s_Y = s_Z;
            s_Z = s_W;
            s_W = s_W ^ (s_W >> 19) ^ t ^ (t >> 8);
            return s_W;
        }

        /// <summary>A float in [0, 1], both ends included.</summary>
        public static float value
        {
            get { return (NextUInt() & 0x7FFFFF) / (float)0x7FFFFF; }
        }

        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        /// <summary>An int in [min, max): max excluded; min when the range is empty.</summary>
        public static int Range(int min, int max)
        {
            if (min >= max)
            {
                return min;
            }
            return min + (int)(NextUInt() % (uint)(max - min));
        }
    }
}

// Part of the stand-in for the Unity engine: Random (xorshift128 as Unity's; int Range excludes max, float Range includes it).
using System;

namespace UnityEngine
{
    public static class Random
    {
        static readonly object s_Lock = new object();
        static uint s_X, s_Y, s_Z, s_W;
        static int s_Seed;
        static bool s_Init;

        static void EnsureInit()
        {
            if (!s_Init) InitState((int)(DateTime.UtcNow.Ticks ^ Environment.TickCount));
        }

        /// <summary>
        /// Private in this stub, while Unity's Random.InitState is public.
        /// </summary>
        static void InitState(int seed)
        {
            lock (s_Lock)
            {
                s_Seed = seed;
                s_X = (uint)seed;
                s_Y = s_X * 1812433253u + 1u;
                s_Z = s_Y * 1812433253u + 1u;
                s_W = s_Z * 1812433253u + 1u;
                s_Init = true;
            }
        }

        public static int seed
        {
            get { lock (s_Lock) { EnsureInit(); return s_Seed; } }
            set { InitState(value); }
        }

        static uint NextUInt()
        {
            lock (s_Lock)
            {
                EnsureInit();
                uint t = s_X ^ (s_X << 11);
                s_X = s_Y; s_Y = s_Z; s_Z = s_W;
                s_W = s_W ^ (s_W >> 19) ^ t ^ (t >> 8);
                return s_W;
            }
        }

        /// <summary>A float in [0, 1], both ends included.</summary>
        public static float value { get { return (NextUInt() & 0x7FFFFFu) / 8388607f; } }

        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        public static int Range(int min, int max)
        {
            if (min < max) return (int)(min + NextUInt() % (uint)((long)max - min));
            if (min > max) return (int)(min - NextUInt() % (uint)((long)min - max));
            return min;
        }
    }
}

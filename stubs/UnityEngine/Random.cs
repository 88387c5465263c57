// Stand-in for the Unity engine (UnityEngine): seeded random numbers, written from the callers in src/, not from Unity.
// The whole state is the int that seed gives back, so saving seed and setting it again resumes the sequence.

using System;

namespace UnityEngine
{
    public static class Random
    {
        static uint s_State = (uint)Environment.TickCount;

        public static int seed { get { return (int)s_State; } set { s_State = (uint)value; } }

        public static void InitState(int newSeed) { s_State = (uint)newSeed; }

        static uint Next()
        {
            s_State = s_State * 1664525u + 1013904223u;
            uint z = s_State;
            z = (z ^ (z >> 16)) * 0x85EBCA6Bu;
            z = (z ^ (z >> 13)) * 0xC2B2AE35u;
            return z ^ (z >> 16);
        }

        // In [0, 1], both ends included.
        public static float value { get { return Next() / (float)uint.MaxValue; } }

        // In [min, max], both ends included.
        public static float Range(float min, float max) { return min + (max - min) * value; }

        // In [min, max): max is excluded; equal bounds give min.
        public static int Range(int min, int max)
        {
            long span = (long)max - min;
            if (span == 0) return min;
            if (span > 0) return (int)(min + (long)(Next() % (ulong)span));
            return (int)(min - (long)(Next() % (ulong)(-span)));
        }

    }
}

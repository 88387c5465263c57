// Stand-in for Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes): the random keys its Obscured values hide behind.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    internal static class ObscuredKey
    {
        private static readonly Random s_random = new Random();

        // A fresh non-zero key for each stored value, so the same number looks different in memory each time.
        public static int Next()
        {
            lock (s_random)
            {
                return s_random.Next(1, int.MaxValue);
            }
        }
    }
}

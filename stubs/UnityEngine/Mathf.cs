// Stand-in for Unity's UnityEngine.Mathf: the float helpers the game uses.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public static float Abs(float value)
        {
            return Math.Abs(value);
        }

        public static int Abs(int value)
        {
            return Math.Abs(value);
        }

        public static float Ceil(float value)
        {
            return (float)Math.Ceiling(value);
        }

        public static int FloorToInt(float value)
        {
            return (int)Math.Floor(value);
        }

        /// <summary>
        /// Values below a min above max give max; Unity gives min.
        /// </summary>
        public static int Clamp(int value, int min, int max)
        {
            return Math.Min(Math.Max(value, min), max);
        }

        public static float Clamp01(float value)
        {
            return Math.Min(Math.Max(value, 0f), 1f);
        }
    }
}

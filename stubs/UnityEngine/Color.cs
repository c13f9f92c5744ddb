// Stand-in for Unity's UnityEngine.Color: an RGBA value.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1f, 1f, 1f);

        public static Color yellow => new Color(1f, 0.92156863f, 0.015686275f);

        public static Color red => new Color(1f, 0f, 0f);

        public override bool Equals(object other)
        {
            return other is Color c && r == c.r && g == c.g && b == c.b && a == c.a;
        }

        public override int GetHashCode()
        {
            return (r, g, b, a).GetHashCode();
        }
    }
}

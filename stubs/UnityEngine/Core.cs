// Stand-in for Unity (not Unity's code): logging, maths, colours, random numbers and the Inspector's
// attributes, as far as the game's scripts call them.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Mathf
    {
        /// <summary>
        /// Math.Clamp throws when min is greater than max, unlike Unity's Mathf.Clamp, which does
        /// not throw.
        /// </summary>
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
        public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);
        public static float Abs(float value) => Math.Abs(value);
    }

    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        /// <summary>
        /// A whole number from min up to, but not including, max.
        /// </summary>
        public static int Range(int min, int max) => generator.Next(min, max);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color green => new Color(0f, 1f, 0f);
        public static Color red => new Color(1f, 0f, 0f);
        public static Color blue => new Color(0f, 0f, 1f);
        public static Color yellow => new Color(1f, 1f, 0f);
        public static Color white => new Color(1f, 1f, 1f);

        public static Color Lerp(Color from, Color to, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t,
                from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }

        /// <summary>
        /// Colours that match a named colour print as that name in this stub, unlike Unity, which
        /// prints RGBA values.
        /// </summary>
        public override string ToString()
        {
            foreach ((string name, Color color) in new[] { ("green", green), ("red", red), ("blue", blue), ("yellow", yellow), ("white", white) })
            {
                if (Equals(color)) return name;
            }
            return $"RGBA({r:F2}, {g:F2}, {b:F2}, {a:F2})";
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}

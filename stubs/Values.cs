// Stand-in for the Unity engine's value types and static services (math, time, random numbers, the log,
// PlayerPrefs kept in memory, the device's vibration): a small replacement, not the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 right => new Vector3(1, 0, 0);

        internal float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        /// <summary>
        /// Only an exact zero length gives zero here; Unity gives zero below a length of 0.00001.
        /// </summary>
        public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : zero;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 toTarget = target - current;
            return toTarget.magnitude <= maxDistanceDelta ? target : current + toTarget.normalized * maxDistanceDelta;
        }

        public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
    }

    /// <summary>A rotation, kept here as the Euler angles that Transform holds.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1, 1);

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Mathf
    {
        public const float Rad2Deg = (float)(180 / Math.PI);

        public static float Clamp01(float value) => Math.Clamp(value, 0, 1);
        public static int Max(int a, int b) => Math.Max(a, b);
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);

        /// <summary>The shortest turn from current to target, in -180..180.</summary>
        public static float DeltaAngle(float current, float target)
        {
            float delta = ((target - current) % 360 + 360) % 360;
            return delta > 180 ? delta - 360 : delta;
        }

        public static float LerpAngle(float a, float b, float t) => a + DeltaAngle(a, b) * Clamp01(t);
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        /// <summary>An int from min up to, but not including, max.</summary>
        public static int Range(int min, int max) => random.Next(min, max);
        /// <summary>
        /// Can return max in Unity, whose float Range includes both ends; this stub never reaches
        /// max unless min equals max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Time
    {
        public static float timeScale = 1;

        /// <summary>Every frame is 1/60 s of real time, scaled by timeScale.</summary>
        public static float deltaTime => timeScale / 60;
        /// <summary>
        /// Unity smooths this over frames; here it equals deltaTime.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
    }

    public static class Debug
    {
        /// <summary>
        /// Writes to the console, which the tests capture, instead of Unity's log.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int value) ? value : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static void DeleteAll() => ints.Clear();
    }

    /// <summary>The phone: vibration does nothing here.</summary>
    public static class Handheld
    {
        public static void Vibrate()
        {
        }
    }

    public class HideInInspector : Attribute
    {
    }
}

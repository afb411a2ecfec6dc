// Stand-in for the Unity engine's Mathf (UnityEngine): float math helpers with Unity's semantics.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = MathF.PI;
        public const float Infinity = float.PositiveInfinity;
        public const float NegativeInfinity = float.NegativeInfinity;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;
        public static readonly float Epsilon = float.Epsilon;

        public static float Sin(float f) { return MathF.Sin(f); }
        public static float Cos(float f) { return MathF.Cos(f); }
        public static float Tan(float f) { return MathF.Tan(f); }
        public static float Asin(float f) { return MathF.Asin(f); }
        public static float Acos(float f) { return MathF.Acos(f); }
        public static float Atan(float f) { return MathF.Atan(f); }
        public static float Atan2(float y, float x) { return MathF.Atan2(y, x); }
        public static float Sqrt(float f) { return MathF.Sqrt(f); }
        public static float Pow(float f, float p) { return MathF.Pow(f, p); }
        public static float Exp(float f) { return MathF.Exp(f); }
        public static float Log(float f) { return MathF.Log(f); }
        public static float Abs(float f) { return Math.Abs(f); }
        public static int Abs(int v) { return Math.Abs(v); }
        public static float Min(float a, float b) { return a < b ? a : b; }
        public static int Min(int a, int b) { return a < b ? a : b; }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }
        public static float Min(params float[] v) { float r = v.Length > 0 ? v[0] : 0f; foreach (float f in v) r = Min(r, f); return r; }
        public static int Min(params int[] v) { int r = v.Length > 0 ? v[0] : 0; foreach (int f in v) r = Min(r, f); return r; }
        public static float Max(params float[] v) { float r = v.Length > 0 ? v[0] : 0f; foreach (float f in v) r = Max(r, f); return r; }
        public static int Max(params int[] v) { int r = v.Length > 0 ? v[0] : 0; foreach (int f in v) r = Max(r, f); return r; }
        // Round, like Unity's, rounds halves to even.
        public static float Round(float f) { return MathF.Round(f); }
        public static int RoundToInt(float f) { return (int)MathF.Round(f); }
        public static float Floor(float f) { return MathF.Floor(f); }
        public static int FloorToInt(float f) { return (int)MathF.Floor(f); }
        public static float Ceil(float f) { return MathF.Ceiling(f); }
        public static int CeilToInt(float f) { return (int)MathF.Ceiling(f); }
        public static float Sign(float f) { return f >= 0f ? 1f : -1f; }
        public static float Clamp(float v, float min, float max) { return v < min ? min : (v > max ? max : v); }
        public static int Clamp(int v, int min, int max) { return v < min ? min : (v > max ? max : v); }
        public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
        public static float LerpUnclamped(float a, float b, float t) { return a + (b - a) * t; }
        public static float InverseLerp(float a, float b, float v) { return a != b ? Clamp01((v - a) / (b - a)) : 0f; }
        public static float LerpAngle(float a, float b, float t) { return a + DeltaAngle(a, b) * Clamp01(t); }
        public static float Repeat(float t, float length) { return Clamp(t - Floor(t / length) * length, 0f, length); }
        public static float PingPong(float t, float length) { t = Repeat(t, length * 2f); return length - Abs(t - length); }

        public static float DeltaAngle(float current, float target)
        {
            float d = Repeat(target - current, 360f);
            return d > 180f ? d - 360f : d;
        }

        public static float MoveTowards(float current, float target, float maxDelta)
        {
            return Abs(target - current) <= maxDelta ? target : current + Sign(target - current) * maxDelta;
        }

        public static float SmoothStep(float from, float to, float t)
        {
            t = Clamp01(t);
            t = t * t * (3f - 2f * t);
            return to * t + from * (1f - t);
        }

        public static bool Approximately(float a, float b)
        {
            return Abs(b - a) < Max(1e-6f * Max(Abs(a), Abs(b)), Epsilon * 8f);
        }
    }
}

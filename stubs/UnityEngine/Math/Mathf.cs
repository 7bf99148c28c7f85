// Stand-in for Unity's UnityEngine.Mathf: float math helpers (Round/RoundToInt round half to even, Lerp clamps t).
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = MathF.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
		public static int FloorToInt(float f) => (int)MathF.Floor(f);
		public static int RoundToInt(float f) => (int)MathF.Round(f);
		public static float Round(float f) => MathF.Round(f);
		public static float Ceil(float f) => MathF.Ceiling(f);
		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static float Clamp01(float value) => Clamp(value, 0f, 1f);
		public static float Min(float a, float b) => a < b ? a : b;
		public static int Min(int a, int b) => a < b ? a : b;
		public static float Max(float a, float b) => a > b ? a : b;
		public static int Max(int a, int b) => a > b ? a : b;
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static float Sin(float f) => MathF.Sin(f);
		public static float Cos(float f) => MathF.Cos(f);
		public static float Log10(float f) => MathF.Log10(f);

		/// <summary>2D gradient noise in [0, 1], 0.5 on integer lattice points.</summary>
		public static float PerlinNoise(float x, float y)
		{
			// The hash and gradients are this stub's own, so values differ from Unity's
			// Mathf.PerlinNoise for the same input.
			int xi = (int)MathF.Floor(x), yi = (int)MathF.Floor(y);
			float xf = x - xi, yf = y - yi, u = Fade(xf), v = Fade(yf);
			float a = Grad(xi, yi, xf, yf) + (Grad(xi + 1, yi, xf - 1, yf) - Grad(xi, yi, xf, yf)) * u;
			float b = Grad(xi, yi + 1, xf, yf - 1) + (Grad(xi + 1, yi + 1, xf - 1, yf - 1) - Grad(xi, yi + 1, xf, yf - 1)) * u;
			return 0.5f + 0.5f * (a + (b - a) * v);
		}

		static float Fade(float t) => t * t * t * (t * (t * 6 - 15) + 10);

		static float Grad(int xi, int yi, float x, float y)
		{
			int h = xi * 374761393 + yi * 668265263;
			h = (h ^ (h >> 13)) * 1274126177;
			h ^= h >> 16;
			return ((h & 1) == 0 ? x : -x) + ((h & 2) == 0 ? y : -y);
		}
	}
}

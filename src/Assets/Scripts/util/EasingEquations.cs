/*
 * Turns elapsed time into an eased value for ten curve families plus Linear. Each public method
 * passes one normalized curve to shared wrappers that divide _t by _d, scale the curve's value by
 * _c and add _b. Every curve here gives 0 at 0 and 1 at 1, so each variant starts at _b and ends
 * at _b+_c. Nothing clamps the input: _t outside 0.._d evaluates the curves past their range, and
 * _d of zero yields infinite or NaN values rather than an exception.
 */
namespace aldetor.util
{
	using System;

	/// <summary>
	/// Easing equations (t: elapsed time, b: start value, c: change, d: duration). Each family is built from its
	/// normalized "in" curve f on [0,1]: In = f, Out = 1 - f(1 - x), InOut / OutIn = the two halves in sequence.
	/// </summary>
	public static class EasingEquations
	{
		/// <summary>
		/// With this value BackEaseIn dips to about -0.1 of the change near x≈0.42 before rising.
		/// </summary>
		const float BackOvershoot = 1.70158f;

		/// <summary>
		/// For example, _t=1, _b=10, _c=20, _d=4 gives 20*1/4+10 = 15.
		/// </summary>
		public static float Linear(float _t, float _b, float _c, float _d) => _c * _t / _d + _b;
		public static float QuadEaseIn(float _t, float _b, float _c, float _d) => easeIn(quad, _t, _b, _c, _d);
		public static float QuadEaseOut(float _t, float _b, float _c, float _d) => easeOut(quad, _t, _b, _c, _d);
		public static float QuadEaseInOut(float _t, float _b, float _c, float _d) => easeInOut(quad, _t, _b, _c, _d);
		public static float QuadEaseOutIn(float _t, float _b, float _c, float _d) => easeOutIn(quad, _t, _b, _c, _d);

		public static float CubicEaseIn(float _t, float _b, float _c, float _d) => easeIn(cubic, _t, _b, _c, _d);
		public static float CubicEaseOut(float _t, float _b, float _c, float _d) => easeOut(cubic, _t, _b, _c, _d);
		public static float CubicEaseInOut(float _t, float _b, float _c, float _d) => easeInOut(cubic, _t, _b, _c, _d);
		public static float CubicEaseOutIn(float _t, float _b, float _c, float _d) => easeOutIn(cubic, _t, _b, _c, _d);

		public static float QuartEaseIn(float _t, float _b, float _c, float _d) => easeIn(quart, _t, _b, _c, _d);
		public static float QuartEaseOut(float _t, float _b, float _c, float _d) => easeOut(quart, _t, _b, _c, _d);
		public static float QuartEaseInOut(float _t, float _b, float _c, float _d) => easeInOut(quart, _t, _b, _c, _d);
		public static float QuartEaseOutIn(float _t, float _b, float _c, float _d) => easeOutIn(quart, _t, _b, _c, _d);

		public static float QuintEaseIn(float _t, float _b, float _c, float _d) => easeIn(quint, _t, _b, _c, _d);
		public static float QuintEaseOut(float _t, float _b, float _c, float _d) => easeOut(quint, _t, _b, _c, _d);
		public static float QuintEaseInOut(float _t, float _b, float _c, float _d) => easeInOut(quint, _t, _b, _c, _d);
		public static float QuintEaseOutIn(float _t, float _b, float _c, float _d) => easeOutIn(quint, _t, _b, _c, _d);

		public static float SineEaseIn(float _t, float _b, float _c, float _d) => easeIn(sine, _t, _b, _c, _d);
		public static float SineEaseOut(float _t, float _b, float _c, float _d) => easeOut(sine, _t, _b, _c, _d);
		public static float SineEaseInOut(float _t, float _b, float _c, float _d) => easeInOut(sine, _t, _b, _c, _d);
		public static float SineEaseOutIn(float _t, float _b, float _c, float _d) => easeOutIn(sine, _t, _b, _c, _d);

		public static float ExpoEaseIn(float _t, float _b, float _c, float _d) => easeIn(expo, _t, _b, _c, _d);
		public static float ExpoEaseOut(float _t, float _b, float _c, float _d) => easeOut(expo, _t, _b, _c, _d);
		public static float ExpoEaseInOut(float _t, float _b, float _c, float _d) => easeInOut(expo, _t, _b, _c, _d);
		public static float ExpoEaseOutIn(float _t, float _b, float _c, float _d) => easeOutIn(expo, _t, _b, _c, _d);

		public static float CircEaseIn(float _t, float _b, float _c, float _d) => easeIn(circ, _t, _b, _c, _d);
		public static float CircEaseOut(float _t, float _b, float _c, float _d) => easeOut(circ, _t, _b, _c, _d);
		public static float CircEaseInOut(float _t, float _b, float _c, float _d) => easeInOut(circ, _t, _b, _c, _d);
		public static float CircEaseOutIn(float _t, float _b, float _c, float _d) => easeOutIn(circ, _t, _b, _c, _d);

		public static float BackEaseIn(float _t, float _b, float _c, float _d) => easeIn(back, _t, _b, _c, _d);
		public static float BackEaseOut(float _t, float _b, float _c, float _d) => easeOut(back, _t, _b, _c, _d);
		public static float BackEaseInOut(float _t, float _b, float _c, float _d) => easeInOut(back, _t, _b, _c, _d);
		public static float BackEaseOutIn(float _t, float _b, float _c, float _d) => easeOutIn(back, _t, _b, _c, _d);

		public static float ElasticEaseIn(float _t, float _b, float _c, float _d) => easeIn(elastic, _t, _b, _c, _d);
		public static float ElasticEaseOut(float _t, float _b, float _c, float _d) => easeOut(elastic, _t, _b, _c, _d);
		public static float ElasticEaseInOut(float _t, float _b, float _c, float _d) => easeInOut(elastic, _t, _b, _c, _d);
		public static float ElasticEaseOutIn(float _t, float _b, float _c, float _d) => easeOutIn(elastic, _t, _b, _c, _d);

		public static float BounceEaseIn(float _t, float _b, float _c, float _d) => easeIn(bounce, _t, _b, _c, _d);
		public static float BounceEaseOut(float _t, float _b, float _c, float _d) => easeOut(bounce, _t, _b, _c, _d);
		public static float BounceEaseInOut(float _t, float _b, float _c, float _d) => easeInOut(bounce, _t, _b, _c, _d);
		public static float BounceEaseOutIn(float _t, float _b, float _c, float _d) => easeOutIn(bounce, _t, _b, _c, _d);

		/// <summary>
		/// For example, quad with _t=2, _d=4, _b=0, _c=10 has x=0.5, so the result is 10*0.25 =
		/// 2.5.
		/// </summary>
		static float easeIn(Func<float, float> _f, float _t, float _b, float _c, float _d) => _c * _f(_t / _d) + _b;
		/// <summary>
		/// Mirrors the curve so the fast part comes first; the same quad inputs give 10*(1-0.25) =
		/// 7.5.
		/// </summary>
		static float easeOut(Func<float, float> _f, float _t, float _b, float _c, float _d) => _c * (1f - _f(1f - _t / _d)) + _b;

		/// <summary>
		/// Runs the in curve at double speed over half the change, then the out curve from _b+_c/2;
		/// both halves meet there because every curve gives 1 at 1 and 0 at 0. For quad with _d=4
		/// and _c=10, _t=1 gives 1.25 and _t=3 gives 8.75.
		/// </summary>
		static float easeInOut(Func<float, float> _f, float _t, float _b, float _c, float _d) =>
			_t < _d / 2 ? easeIn(_f, _t * 2, _b, _c / 2, _d) : easeOut(_f, _t * 2 - _d, _b + _c / 2, _c / 2, _d);

		/// <summary>
		/// Same split with the halves swapped; the same quad inputs give 3.75 at _t=1 and 6.25 at
		/// _t=3, closer to the midpoint value 5.
		/// </summary>
		static float easeOutIn(Func<float, float> _f, float _t, float _b, float _c, float _d) =>
			_t < _d / 2 ? easeOut(_f, _t * 2, _b, _c / 2, _d) : easeIn(_f, _t * 2 - _d, _b + _c / 2, _c / 2, _d);

		static float quad(float _x) => _x * _x;
		static float cubic(float _x) => _x * _x * _x;
		static float quart(float _x) => _x * _x * _x * _x;
		static float quint(float _x) => _x * _x * _x * _x * _x;
		/// <summary>
		/// At 0.5 this is 1-cos(π/4) ≈ 0.293.
		/// </summary>
		static float sine(float _x) => 1f - MathF.Cos(_x * MathF.PI / 2);
		/// <summary>
		/// Pinned to 0 at or below 0, because the power is still 2^-10 ≈ 0.001 there.
		/// </summary>
		static float expo(float _x) => _x <= 0f ? 0f : MathF.Pow(2f, 10f * (_x - 1f));
		/// <summary>
		/// NaN once |x| &gt; 1; for positive _d that happens only with _t outside 0.._d.
		/// </summary>
		static float circ(float _x) => 1f - MathF.Sqrt(1f - _x * _x);
		/// <summary>
		/// Negative for x below s/(s+1) ≈ 0.63, which makes the dip; at x=1 it gives 1.
		/// </summary>
		static float back(float _x) => _x * _x * ((BackOvershoot + 1f) * _x - BackOvershoot);

		// period 0.3, starting a quarter period before the end
		static float elastic(float _x) =>
			_x <= 0f || _x >= 1f ? _x : -MathF.Pow(2f, 10f * (_x - 1f)) * MathF.Sin((_x - 1.075f) * 2f * MathF.PI / 0.3f);

		/// <summary>
		/// Mirrors bounceOut, so BounceEaseOut's own mirror turns it back into bounceOut.
		/// </summary>
		static float bounce(float _x) => 1f - bounceOut(1f - _x);

		/// <summary>
		/// Four parabolas of curvature 7.5625 = 2.75², split at 1/2.75, 2/2.75 and 2.5/2.75. The
		/// first rises from 0 to 1; each later one touches 1 at both ends of its segment and dips
		/// at its middle to 0.75, 0.9375 and 0.984375, the shrinking bounces.
		/// </summary>
		static float bounceOut(float _x)
		{
			if (_x < 1f / 2.75f)
				return 7.5625f * _x * _x;
			// The compound assignment runs before the right-hand _x is read, so the term is (x-c)²
			// with c the segment middle.
			if (_x < 2f / 2.75f)
				return 7.5625f * (_x -= 1.5f / 2.75f) * _x + 0.75f;
			if (_x < 2.5f / 2.75f)
				return 7.5625f * (_x -= 2.25f / 2.75f) * _x + 0.9375f;
			return 7.5625f * (_x -= 2.625f / 2.75f) * _x + 0.984375f;
		}
	}
}

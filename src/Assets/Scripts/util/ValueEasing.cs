/*
 * Moves a float from a start value to an end value over a duration, using an easing equation
 * picked from the SplineEasing enum or passed in directly. The static constructor builds a lookup
 * table indexed by enum value. Each instance stores from, the change to the target and the
 * duration. Increase or SetTime moves the elapsed time and recomputes Current through the
 * equation, and EndReached turns true once elapsed reaches the duration.
 */
namespace aldetor.util
{
	using UnityEngine;

	public class ValueEasing
	{		
		float from;
		float change;
		float duration;

		float elapsed;
		float current;

		EasingEquationDelegate easingEquation;
		/// <summary>
		/// Shared by all instances and indexed by the integer value of SplineEasing.
		/// </summary>
		static EasingEquationDelegate[] easingLookup;

		static ValueEasing()
		{
			int maxSE = 0;
			foreach(var t in System.Enum.GetValues(typeof(SplineEasing)))
			{
				if(maxSE < (int)t)
				{
					maxSE = (int)t;
				}
			}

			// Sized to the largest enum value plus one; any value not assigned below leaves a null
			// entry.
			easingLookup = new EasingEquationDelegate[maxSE + 1];

			easingLookup[(int)SplineEasing.Linear]				= EasingEquations.Linear;
			// Quad
			easingLookup[(int)SplineEasing.QuadEaseIn]			= EasingEquations.QuadEaseIn;
			easingLookup[(int)SplineEasing.QuadEaseOut]			= EasingEquations.QuadEaseOut;
			easingLookup[(int)SplineEasing.QuadEaseInOut]		= EasingEquations.QuadEaseInOut;
			easingLookup[(int)SplineEasing.QuadEaseOutIn]		= EasingEquations.QuadEaseOutIn;
			// Expo:
			easingLookup[(int)SplineEasing.ExpoEaseIn]			= EasingEquations.ExpoEaseIn;
			easingLookup[(int)SplineEasing.ExpoEaseOut]			= EasingEquations.ExpoEaseOut;
			easingLookup[(int)SplineEasing.ExpoEaseInOut]		= EasingEquations.ExpoEaseInOut;
			easingLookup[(int)SplineEasing.ExpoEaseOutIn]		= EasingEquations.ExpoEaseOutIn;
			// Circ:
			easingLookup[(int)SplineEasing.CircEaseIn]			= EasingEquations.CircEaseIn;
			easingLookup[(int)SplineEasing.CircEaseOut]			= EasingEquations.CircEaseOut;
			easingLookup[(int)SplineEasing.CircEaseInOut]		= EasingEquations.CircEaseInOut;
			easingLookup[(int)SplineEasing.CircEaseOutIn]		= EasingEquations.CircEaseOutIn;
			// Bounce:
			easingLookup[(int)SplineEasing.BounceEaseIn]		= EasingEquations.BounceEaseIn;
			easingLookup[(int)SplineEasing.BounceEaseOut]		= EasingEquations.BounceEaseOut;
			easingLookup[(int)SplineEasing.BounceEaseInOut]		= EasingEquations.BounceEaseInOut;
			easingLookup[(int)SplineEasing.BounceEaseOutIn]		= EasingEquations.BounceEaseOutIn;
			// Back:
			easingLookup[(int)SplineEasing.BackEaseIn]			= EasingEquations.BackEaseIn;
			easingLookup[(int)SplineEasing.BackEaseOut]			= EasingEquations.BackEaseOut;
			easingLookup[(int)SplineEasing.BackEaseInOut]		= EasingEquations.BackEaseInOut;
			easingLookup[(int)SplineEasing.BackEaseOutIn]		= EasingEquations.BackEaseOutIn;
			// Sine:
			easingLookup[(int)SplineEasing.SineEaseIn]			= EasingEquations.SineEaseIn;
			easingLookup[(int)SplineEasing.SineEaseOut]			= EasingEquations.SineEaseOut;
			easingLookup[(int)SplineEasing.SineEaseInOut]		= EasingEquations.SineEaseInOut;
			easingLookup[(int)SplineEasing.SineEaseOutIn]		= EasingEquations.SineEaseOutIn;
			// cubic
			easingLookup[(int)SplineEasing.CubicEaseIn]			= EasingEquations.CubicEaseIn;
			easingLookup[(int)SplineEasing.CubicEaseOut]		= EasingEquations.CubicEaseOut;
			easingLookup[(int)SplineEasing.CubicEaseInOut]		= EasingEquations.CubicEaseInOut;
			easingLookup[(int)SplineEasing.CubicEaseOutIn]		= EasingEquations.CubicEaseOutIn;
			// Quartic:
			easingLookup[(int)SplineEasing.QuartEaseIn]			= EasingEquations.QuartEaseIn;
			easingLookup[(int)SplineEasing.QuartEaseOut]		= EasingEquations.QuartEaseOut;
			easingLookup[(int)SplineEasing.QuartEaseInOut]		= EasingEquations.QuartEaseInOut;
			easingLookup[(int)SplineEasing.QuartEaseOutIn]		= EasingEquations.QuartEaseOutIn;
			// Quintic:
			easingLookup[(int)SplineEasing.QuintEaseIn]			= EasingEquations.QuintEaseIn;
			easingLookup[(int)SplineEasing.QuintEaseOut]		= EasingEquations.QuintEaseOut;
			easingLookup[(int)SplineEasing.QuintEaseInOut]		= EasingEquations.QuintEaseInOut;
			easingLookup[(int)SplineEasing.QuintEaseOutIn]		= EasingEquations.QuintEaseOutIn;
			// Elastic:
			easingLookup[(int)SplineEasing.ElasticEaseIn]		= EasingEquations.ElasticEaseIn;
			easingLookup[(int)SplineEasing.ElasticEaseOut]		= EasingEquations.ElasticEaseOut;
			easingLookup[(int)SplineEasing.ElasticEaseInOut]	= EasingEquations.ElasticEaseInOut;
			easingLookup[(int)SplineEasing.ElasticEaseOutIn]	= EasingEquations.ElasticEaseOutIn;
		}

		public ValueEasing(float _from, float _to, float _duration, SplineEasing _easing)
		{
			// Current starts at from, so reading it before the first Increase gives the start
			// value.
			this.current = _from;
			// A SplineEasing value without an entry in the table yields a null equation here.
			this.easingEquation = easingLookup[(int)_easing];
			this.from = _from;
			// Stored as a difference, as the equations take it: going from 1 to 0 gives change -1.
			this.change = _to - _from;
			this.duration = _duration;
		}

		/// <summary>
		/// Accepts any equation with the (elapsed, from, change, duration) call shape and bypasses
		/// the lookup table.
		/// </summary>
		public ValueEasing(float _from, float _to, float _duration, EasingEquationDelegate _easingEquation)
		{
			this.current = _from;
			this.easingEquation = _easingEquation;
			this.from = _from;
			this.change = _to - _from;
			this.duration = _duration;
		}

		public bool EndReached
		{
			// With zero or negative duration this is true at once, since elapsed starts at 0.
			get { return this.elapsed >= this.duration; }
		}

		public float Current
		{
			get { return this.current; }
		}

		public void Increase(float _delta)
		{
			if(this.duration > 0.0f)
			{
				// Clamped so the end is hit exactly: duration 0.5, elapsed 0.4 and delta 0.3 give
				// 0.5, and EndReached turns true.
				this.elapsed = Mathf.Min(this.elapsed + _delta, this.duration);

				this.current = this.easingEquation(elapsed, from, change, duration);
			}
			else
			{
				// Without a positive duration, Current jumps straight to the target, from plus
				// change.
				this.current = this.from + this.change;
			}
		}

		public void SetTime(float _elapsed)
		{
			// Sets an absolute time instead of adding to it, capped at the duration the same way
			// Increase caps it.
			this.elapsed = Mathf.Min(_elapsed, this.duration);

			this.current = this.duration > 0.0f ? this.easingEquation(elapsed, from, change, duration) : this.from + this.change;
		}
	}
}

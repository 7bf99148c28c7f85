/*
 * Eases a Vector3 through three separate ValueEasing objects, one per axis, built with the same
 * duration and curve. Increase passes the same delta to all three, so Current combines values
 * taken at the same elapsed time.
 */
namespace aldetor.util
{
	using UnityEngine;

	/// <summary>
	/// The Vector3 twin of ValueEasing: eases each component from _from to _to within _duration.
	/// </summary>
	public class Vector3Easing
	{
		ValueEasing x;
		ValueEasing y;
		ValueEasing z;

		public Vector3Easing(Vector3 _from, Vector3 _to, float _duration, SplineEasing _easing)
		{
			this.x = new ValueEasing(_from.x, _to.x, _duration, _easing);
			this.y = new ValueEasing(_from.y, _to.y, _duration, _easing);
			this.z = new ValueEasing(_from.z, _to.z, _duration, _easing);
		}

		public Vector3Easing(Vector3 _from, Vector3 _to, float _duration, EasingEquationDelegate _easingEquation)
		{
			this.x = new ValueEasing(_from.x, _to.x, _duration, _easingEquation);
			this.y = new ValueEasing(_from.y, _to.y, _duration, _easingEquation);
			this.z = new ValueEasing(_from.z, _to.z, _duration, _easingEquation);
		}

		/// <summary>
		/// Only x is checked; the other two were given the same duration and receive the same
		/// deltas.
		/// </summary>
		public bool EndReached
		{
			get { return this.x.EndReached; }
		}

		public Vector3 Current
		{
			get { return new Vector3(this.x.Current, this.y.Current, this.z.Current); }
		}

		public void Increase(float _delta)
		{
			this.x.Increase(_delta);
			this.y.Increase(_delta);
			this.z.Increase(_delta);
		}
	}
}

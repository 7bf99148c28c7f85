using UnityEngine;

namespace aldetor
{
	/// <summary>
	/// A point of a spline sampled at equal distances: position, derivative there and length along the spline up to it.
	/// </summary>
	public class SplinePoint
	{
		public Vector3 Point;
		public Vector3 Derivative;
		public float LengthOnSpline;
	}
}

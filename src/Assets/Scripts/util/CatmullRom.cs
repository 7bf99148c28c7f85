namespace aldetor.util
{
	using UnityEngine;

	public class CatmullRom
	{
		/// <summary>
		/// Calcs the point for the spline.
		/// </summary>
		/// <returns>The object at the given position.</returns>
		/// <param name="previous">Previous.</param>
		/// <param name="start">Start.</param>
		/// <param name="end">End.</param>
		/// <param name="next">Next.</param>
		/// <param name="percentComplete">Percent complete.</param>
		/// <param name="tau">Tau.</param>
		public static Vector3 Calc(Vector3 previous, Vector3 start, Vector3 end, Vector3 next, float percentComplete, float tau = 0.5f)
		{
			float t1 = percentComplete * percentComplete;
			float t2 = t1 * percentComplete;


			// Cardinal spline basis where tau sets the tension and 0.5 gives Catmull-Rom. At
			// percentComplete 0 this returns start, and at 1 it returns end.
			return previous * (-tau * t2 + 2.0f * tau * t1 - tau * percentComplete) + 
				start   * ((2.0f - tau) * t2 + (tau - 3.0f) * t1 + 1.0f) + 
				end     * ((tau - 2.0f) * t2 + (3.0f - 2.0f * tau) * t1 + tau * percentComplete) + 
				next    * (tau * t2 - tau * t1);
		}

		public static Vector3 CalcDerivative(Vector3 previous, Vector3 start, Vector3 end, Vector3 next, float percentComplete, float tau = 0.5f)
		{
			float t1 = percentComplete * percentComplete;

			// Derivative of Calc with respect to percentComplete. At 0 it equals tau * (end -
			// previous).
			return previous * (-3.0f * tau * t1 + 4.0f * tau * percentComplete - tau) + 
				start   * ((6.0f - 3.0f * tau) * t1 + (2.0f * tau - 6.0f) * percentComplete) + 
				end     * ((3.0f * tau - 6.0f) * t1 + (6.0f - 4.0f * tau) * percentComplete  + tau) + 
				next    * (3.0f * tau * t1 -  2.0f * tau * percentComplete);
		}
	}


}

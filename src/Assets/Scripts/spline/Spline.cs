using System.Collections.Generic;
using UnityEngine;
using aldetor.util;

namespace aldetor {
	/**
	 * This class represents a curve of multiple connected points
	 * implemented by a catmull rom path.
	 */
	[ExecuteInEditMode]
	public class Spline : MonoBehaviour {

		/**
		 * All points of the curve
		 */
		public List<PointWithTime> points		= new List<PointWithTime>();
		/**
		 * tau factor as in catmull rom
		 */
		public float tau					= 0.5f;
		/**
		 * when subdividing the curve, this equals the length
		 * of each subsegment
		 */
		public float segmentLength			= 10;
		/**
		 * dirty flags that helps to indicate when to recalculate a curve
		 */
		private bool dirty					= true;
		/**
		 * a list of the equidistant points calculated from the spline
		 */
		private List<SplinePoint> equidistantPoints;
		/**
		 * if true, then the values of the points as time will be used
		 * to keep a fixed schedule when traversing the path
		 */
		public bool withTiming;

		private Transform myTransform;

		/// <summary>
		/// Recomputed lazily. Call SetDirty after editing points, tau or segmentLength, otherwise
		/// the cached list is returned.
		/// </summary>
		public List<SplinePoint> EquidistantPoint {
			get {
				if (dirty || equidistantPoints == null) {
					equidistantPoints = SplineUtil.GetEquidistantPoints(points, segmentLength, tau);
					dirty = false;
				}
				return equidistantPoints;
			}
		}

		public virtual void Start() {
			myTransform = transform;
			equidistantPoints = SplineUtil.GetEquidistantPoints(points, segmentLength, tau);
			dirty = false;
		}

		public void SetDirty() {
			dirty = true;
		}

		/// <summary>
		/// Samples by point time, in world space. Needs at least two points and Start to have run.
		/// Returns false once _time reaches the last point's time, and then evaluates the final
		/// segment at parameter 1.1.
		/// </summary>
		public bool GetVec3AtTime(float _time, out Vector3 _vec) {
			int idx = -1;
			for (int i = 0; i < points.Count-1; i++) {
				if (_time < points[i + 1].time) {
					idx = i;
					break;
				}
			}
			if (idx < 0) {
				PointWithTime p1 = points[points.Count - 2];
				PointWithTime p2 = points[points.Count - 1];
				_vec = myTransform.position + myTransform.rotation * CatmullRom.Calc(p1.point, p1.point, p2.point, p2.point, 1.1f, tau);
				return false;
			}
			else {
				// Neighbour indices are clamped, so the first and last segments reuse end points
				// as control points.
				PointWithTime p0  = points[idx-1>=0?idx-1:0];
				PointWithTime p1  = points[idx];
				PointWithTime p2  = points[idx+1];
				PointWithTime p3  = points[idx+2<points.Count?idx+2:points.Count-1];

				// Local parameter. Example: point times 2 and 4 with _time 3 give t = 0.5.
				float t = (_time - p1.time) / (p2.time - p1.time);
				_vec = myTransform.position + myTransform.rotation * CatmullRom.Calc(p0.point, p1.point, p2.point, p3.point, t, tau);
				return true;
			}
		}
	}
}

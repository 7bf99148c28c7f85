using System.Collections.Generic;
using UnityEngine;

namespace aldetor {
	/// <summary>
	/// Like SplineIterator, but in world space of the spline's transform. It can also be driven by
	/// point times instead of distance.
	/// </summary>
	public class SplineIteratorBehaviour {

		/**
		 * The spline that is traversed by this iterator.
		 */
		private Spline spline;
		private SplineIterator splineIterator;
		/**
		 * The current length of the curve 
		 */
		private float currentDistance;
		/**
		 * current position
		 */
		private Vector3 pos;
		/**
		 * allignment direction of this position
		 */
		private Quaternion allignment = Quaternion.identity;
		/**
		 * last index of the iterator
		 */
		private int lastIdx;
		/**
		 * a indicator that gets true when the end of the iterator is reached
		 */
		private bool outOfBounds;
		private bool ignoreTiming;

		private Vector3 deltaPosition = Vector3.zero;

		/// <summary>
		/// Position starts at the first control point. Alignment stays identity until the first
		/// persisted Increase.
		/// </summary>
		public SplineIteratorBehaviour(Spline _spline, bool _ignoreTiming = false) {
			this.spline = _spline;
			this.pos = _spline.transform.position + _spline.transform.rotation * _spline.points[0].point;
			this.ignoreTiming = _ignoreTiming;
		}

		/**
		 * Returns the current path length up to the current
		 * point of the evaluated spline
		 */
		public float Distance {
			get {
				return currentDistance;
			}
		}

		public Vector3 Position {
			get {
				return pos;
			}
		}

		public Vector3 DeltaPosition {
			get {
				return deltaPosition;
			}
		}

		public Quaternion Alignment {
			get {
				return allignment;
			}
		}

		public bool EndReached {
			get {
				return outOfBounds;
			}
		}

		public float Length {
			get {
				return spline.EquidistantPoint[spline.EquidistantPoint.Count-1].LengthOnSpline;
			}
		}

		/**
		 * Walks along the whole spline in steps of 1 and moves the iterator
		 * to the distance whose position is nearest to the given position.
		 */
		public void FindNearestPosition(Vector3 _pos) {
			lastIdx = 0;
			currentDistance = 0;
			outOfBounds = false;
			float min = 99999f;
			float minDist = 0;
			while (!EndReached) {
				Increase(1, true);
				float dist = (_pos - this.Position).sqrMagnitude;
				if ( (dist < min)) {
					min = dist;
					minDist = currentDistance;
				}
			}
			lastIdx = 0;
			currentDistance = 0;
			Increase(minDist, true);
		}

		/**
		 * increments the iterator by the given distance 
		 */
		public Vector3 Increase(float _dist, bool _persist = true) {
			// In timed mode this sum is a time, so _dist is then a time step.
			float absoluteDist = currentDistance + _dist;

			if (ignoreTiming || !spline.withTiming) {
				// no timing was given, iterator by distance on spline
				// timing has priority over distance

				List<SplinePoint> points = spline.EquidistantPoint;
				int idx = lastIdx;
				for (; idx < points.Count - 1; idx++) {
					if (points[idx + 1].LengthOnSpline > absoluteDist) {
						break;
					}
				}

				if (idx >= 0 && idx < points.Count - 1) {
					float lastSegmentDist = points[idx].LengthOnSpline;
					float nextSegmentDist = points[idx + 1].LengthOnSpline;
					float t = ((absoluteDist) - lastSegmentDist) / (nextSegmentDist - lastSegmentDist);
					Vector3 vec = spline.transform.position + spline.transform.rotation * Vector3.Lerp(points[idx].Point, points[idx + 1].Point, t);
					Vector3 deri = Vector3.zero;
					// The direction is blended across the joint nearest to t, so it is continuous
					// over joints. For t >= 0.5 it mixes this segment with the next; otherwise the
					// previous one with this. Example: t = 0.75 gives 25% of the next direction, t
					// = 0.25 gives 75% of this one.
					if (t >= 0.5) {
						if (idx < points.Count - 2) {
							Vector3 p0 = points[idx].Point;
							Vector3 p1 = points[idx + 1].Point;
							Vector3 p2 = points[idx + 2].Point;
							deri = Vector3.Lerp((p1 - p0).normalized, (p2 - p1).normalized, t - 0.5f).normalized;
						}
						else {
							Vector3 p0 = points[idx].Point;
							Vector3 p1 = points[idx + 1].Point;
							deri = (p1 - p0).normalized;
						}
					}
					else {
						if (idx >= 1) {
							Vector3 p0 = points[idx - 1].Point;
							Vector3 p1 = points[idx].Point;
							Vector3 p2 = points[idx + 1].Point;
							deri = Vector3.Lerp((p1 - p0).normalized, (p2 - p1).normalized, 0.5f + t).normalized;
						}
						else {
							Vector3 p0 = points[idx].Point;
							Vector3 p1 = points[idx + 1].Point;
							deri = (p1 - p0).normalized;
						}
					}

					if (_persist) {
						deltaPosition = vec - pos;
						pos = vec;
						// deri is in the spline's local space, so it is rotated into world space.
						allignment = Quaternion.LookRotation(spline.transform.rotation * deri, Vector3.up);
						outOfBounds = false;
						lastIdx = idx;
						currentDistance = absoluteDist;
					}
					return vec;
				}
				else {
					// Clamped to the last point, converted to world space.
					Vector3 lastPos = spline.transform.position + spline.transform.rotation * points[points.Count-1].Point;
					if (_persist) {
						deltaPosition = lastPos - pos;
						currentDistance = absoluteDist;
						pos = lastPos;
						outOfBounds = true;
					}
					return lastPos;
				}
			} else {
				// timing was set up.
				Vector3 vec;
				Vector3 derivat;
				// ret is false once past the last point's time.
				bool ret = spline.GetVec3AtTime(absoluteDist, out vec);
				if (_persist) {
					// The direction is the chord to a sample 0.1 time units ahead. Near the end
					// this is skipped and the previous alignment is kept.
					if (spline.GetVec3AtTime(absoluteDist+0.1f, out derivat)) {
						allignment = Quaternion.LookRotation(derivat - vec, Vector3.up);
					}
					deltaPosition = vec - pos;
					pos = vec;
					outOfBounds = !ret;
					currentDistance = absoluteDist;
				}
				return vec;
			}
		}
	}
}

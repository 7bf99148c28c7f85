/*
 * Moves along a list of equidistant spline points by distance travelled. It linearly interpolates
 * position and derivative between the two points that bracket the distance. The last segment index
 * is kept so each Increase scans forward from there. FindNearestPosition resets that state,
 * samples the whole path in unit steps and then jumps to the best sampled distance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace aldetor {
	public class SplineIterator {

		private List<SplinePoint> points;
		private float currentDistance;
		private Vector3 pos;
		private Quaternion allignment = Quaternion.identity;
		private int lastIdx;
		private bool outOfBounds;
		private Vector3 deltaPosition = Vector3.zero;

		/// <summary>
		/// Needs at least one point. The starting orientation looks along the first point's
		/// derivative.
		/// </summary>
		public SplineIterator(List<SplinePoint> _equidistantPoints) {
			this.points = _equidistantPoints;
			this.pos = points[0].Point;
			this.allignment = Quaternion.LookRotation(points[0].Derivative, Vector3.up);
		}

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
				return points[points.Count-1].LengthOnSpline;
			}
		}

		public void FindNearestPosition(Vector3 _pos) {
			lastIdx = 0;
			currentDistance = 0;
			outOfBounds = false;
			// Squared distances are compared against 99999 at first, so samples farther than about
			// 316 units are never chosen and minDist stays 0.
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
			// outOfBounds is still true here. The following Increase clears it only if minDist
			// falls inside the path.
			lastIdx = 0;
			currentDistance = 0;
			Increase(minDist, true);
		}

		/**
		 * increments the iterator by the given distance 
		 */
		public Vector3 Increase(float _dist, bool _persist = true) {
			// The loop stops at the first segment whose end lies beyond the target: lengths 0, 10,
			// 20 and distance 15 give idx 1 and t 0.5.
			float absoluteDist = currentDistance + _dist;
			int idx = lastIdx;
			for (; idx < points.Count-1; idx++) {
				if (points[idx+1].LengthOnSpline > absoluteDist) {
					break;
				}
			}

			// If no segment ends beyond the distance, idx equals the last point's index, so the
			// position clamps to the end point and EndReached is set.
			if (idx >= 0 && idx < points.Count-1) {
				float lastSegmentDist = points[idx].LengthOnSpline;
				float nextSegmentDist = points[idx+1].LengthOnSpline;
				float t = ((absoluteDist) - lastSegmentDist) / (nextSegmentDist - lastSegmentDist);
				Vector3 vec = Vector3.Lerp(points[idx].Point, points[idx+1].Point, t);
				Vector3 deri = Vector3.Lerp(points[idx].Derivative, points[idx+1].Derivative, t);
				// With _persist false the position is only computed, and the iterator's state is
				// left unchanged.
				if (_persist) {
					deltaPosition = vec - pos;
					pos = vec;
					allignment = Quaternion.LookRotation(deri, Vector3.up);
					outOfBounds = false;
					lastIdx = idx;
					currentDistance = absoluteDist;
				}
				return vec;
			}
			else {
				if (_persist) {
					currentDistance = absoluteDist;
					pos = points[points.Count-1].Point;
					outOfBounds = true;
				}
				return points[points.Count-1].Point;
			}
		}
	}
}

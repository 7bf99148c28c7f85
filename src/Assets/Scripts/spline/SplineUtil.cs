/*
 * Samples a Catmull-Rom curve through control points into a polyline of roughly evenly spaced
 * points. Each point carries its position, derivative and accumulated length along the polyline.
 * GetEquidistantPoints passes each pair of neighbouring control points to
 * GetEquidistantPointsOfSegment, which appends samples and grows a shared running length, and then
 * appends the final control point. getNearestDistance picks the nearest sample and refines the
 * result by projecting onto the segments on either side of it.
 */
using System.Collections.Generic;
using UnityEngine;
using aldetor.util;

namespace aldetor {
	public class SplineUtil {

		/**
		 * returns the nearest spline point length to the object
		 */
		public static float getNearestDistance(Spline _spline, Vector3 _pos) {
			// Linear scan for the sample with the smallest squared distance. A non-empty list is
			// needed for minIdx to be set.
			List<SplinePoint> list = _spline.EquidistantPoint;
			int minIdx = -1;
			float minValue = 0;
			for (int i = 0; i < list.Count; i++) {
				Vector3 p = list[i].Point;
				Vector3 dif = p-_pos;
				float dist = dif.sqrMagnitude;
				if (minIdx < 0 || dist < minValue) {
					minIdx = i;
					minValue = dist;
				}
			}

			SplinePoint sNearest = list[minIdx];
			float nearestDist = sNearest.LengthOnSpline;
			Vector3 nearestPos = sNearest.Point;
			// test all points of beginning of segment:
			if (minIdx > 0) {
				Vector3 segmentStart = list[minIdx-1].Point;
				Vector3 segmentDirection = (list[minIdx].Point - segmentStart).normalized;
				// The dot product gives the distance along the segment direction to the foot of
				// the perpendicular. It is not clamped, so it can be negative or longer than the
				// segment.
				float dot = Vector3.Dot(_pos - segmentStart, segmentDirection);
				Vector3 projectedPoint = segmentStart + segmentDirection * dot;
				// Takes the projection only when it is closer than the best so far. The result is
				// the segment start's length plus dot.
				if ((nearestPos-_pos).sqrMagnitude > (projectedPoint - _pos).sqrMagnitude) {
					nearestDist = list[minIdx-1].LengthOnSpline + dot;
					nearestPos = projectedPoint;
				}
			}
			// test all points of end of segment:
			if (minIdx < list.Count - 1) {
				// Same test on the segment leaving the nearest sample. It can replace the result
				// from the previous segment.
				Vector3 segmentStart = list[minIdx].Point;
				Vector3 segmentDirection = (list[minIdx + 1].Point - segmentStart).normalized;
				float dot = Vector3.Dot(_pos - segmentStart, segmentDirection);
				Vector3 projectedPoint = segmentStart + segmentDirection * dot;
				if ((nearestPos - _pos).sqrMagnitude > (projectedPoint - _pos).sqrMagnitude) {
					nearestDist = list[minIdx].LengthOnSpline + dot;
					nearestPos = projectedPoint;
				}
			}

			return nearestDist;
		}

		/** Creates a list of points of the given spline stretching equidistant.
		 * The segment length is the approximate length of the segments of the polygon
		 * drawn by the four points of it.
		 * */
		public static List<SplinePoint> GetEquidistantPoints(List<PointWithTime> _points, float _segmentLength, float _tau) {
			// Passes the first and last control points as the support points beyond the curve's
			// ends.
			return GetEquidistantPoints(_points, _segmentLength, _tau, _points[0].point, _points[_points.Count - 1].point);
		}

		/** Creates a list of points of the given spline stretching equidistant.
		 * The segment length is the approximate length of the segments of the polygon
		 * drawn by the four points of it.
		 * */
		public static List<SplinePoint> GetEquidistantPoints(List<PointWithTime> _points, float _segmentLength, float _tau, Vector3 _supportPoint, Vector3 _endSupportPoint) {
			List<SplinePoint> splinePoints = new List<SplinePoint>();

			// Fewer than two control points produce an empty list.
			if (_points.Count > 1) {
				float currentSplineLength = 0;
				for (int idx = 0; idx < _points.Count - 1; idx++) {
					GetEquidistantPointsOfSegment(_points, idx, _segmentLength, _tau, ref currentSplineLength, ref splinePoints, _supportPoint, _endSupportPoint);
				}
				
				// fix incorrect length parameter
				SplinePoint last = splinePoints[splinePoints.Count-1];
				Vector3 transformedEndPoint = last.Point;
				// Adds the gap from the last sample to the final control point, because each
				// segment samples t from 0 up to but not including 1.
				currentSplineLength += (transformedEndPoint - _points[_points.Count - 1].point).magnitude;

				// add the endpoint
				int cnt = _points.Count;
				// Indices are clamped to 0, so with two control points p0 and p1 are both the
				// first point.
				PointWithTime p0 = _points[Mathf.Max(0, cnt - 3)];
				PointWithTime p1 = _points[Mathf.Max(0, cnt - 2)];
				PointWithTime p2 = _points[Mathf.Max(0, cnt - 1)];
				Vector3 deri = CatmullRom.CalcDerivative(p0.point, p1.point, p2.point, _endSupportPoint, 1, _tau);
				splinePoints.Add(new SplinePoint { 
					Point = _points[_points.Count-1].point, 
					LengthOnSpline = currentSplineLength,
					Derivative = deri 
				});
			}

			return splinePoints;
		}

		private static void GetEquidistantPointsOfSegment(List<PointWithTime> _points, int _idx, float _segmentLength, float _tau, ref float _currentLength, ref List<SplinePoint> _pointList, Vector3 _supportPoint, Vector3 _endSupportPoint) {
			// Neighbour before the segment. On the first segment it is replaced by the start
			// support point.
			PointWithTime p0 = _points[_idx-1>=0?_idx-1:0];
			if (_idx == 0) {
				p0 = new PointWithTime { point = _supportPoint, time = 0 };
			}
			PointWithTime p1 = _points[_idx];
			PointWithTime p2 = _points[_idx + 1];
			PointWithTime p3 = _points[_idx + 2<_points.Count? _idx + 2 : _points.Count-1];
			// On the final segment, the neighbour after it is the end support point.
			if (_idx + 2 == _points.Count) {
				p3 = new PointWithTime { point = _endSupportPoint, time = 0 };
			}

			float currentIdxLength = (p2.point - p1.point).magnitude;
			// Samples per segment are the chord length divided by _segmentLength, rounded up. A
			// chord of 25 with length 10 gives 3 samples at t 0, 1/3 and 2/3. Coincident points
			// give none.
			float numSegments = Mathf.Ceil(currentIdxLength / _segmentLength);
			for (int i = 0; i < numSegments; i++) {
				Vector3 p = CatmullRom.Calc(p0.point, p1.point, p2.point, p3.point, i * (1 / numSegments), _tau);
				Vector3 deri = CatmullRom.CalcDerivative(p0.point, p1.point, p2.point, p3.point, i * (1 / numSegments), _tau);

				// The curve's first sample starts the running length at 0. Each later sample adds
				// its straight distance from the previous one.
				if (_pointList.Count == 0) {
					_pointList.Add(new SplinePoint {
						Point	= p,
						LengthOnSpline = 0,
						Derivative = deri
					});
				}
				else {
					_currentLength += (_pointList[_pointList.Count-1].Point-p).magnitude;
					_pointList.Add(new SplinePoint {
						Point	= p,
						Derivative = deri,
						LengthOnSpline = _currentLength
					});
				}
			}
		}

	}
}

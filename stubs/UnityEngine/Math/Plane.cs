// Stand-in for Unity's UnityEngine.Plane: dot(normal, p) + distance = 0.
using System;

namespace UnityEngine
{
	public struct Plane
	{
		public Vector3 normal;
		public float distance;

		public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal.normalized; distance = -Vector3.Dot(normal, inPoint); }

		/// <summary>True when the ray meets the plane in front of its origin; enter is the distance along the ray (0 if parallel).</summary>
		public bool Raycast(Ray ray, out float enter)
		{
			float along = Vector3.Dot(ray.direction, normal);
			if (MathF.Abs(along) < 1e-6f) { enter = 0f; return false; }
			enter = -(Vector3.Dot(ray.origin, normal) + distance) / along;
			return enter > 0f;
		}

		public bool GetSide(Vector3 point) => Vector3.Dot(normal, point) + distance > 0f;
	}
}

// Stand-in for Unity's UnityEngine.Quaternion: unit-quaternion rotations in degrees, Euler order Z, then X, then Y.
using System;
using N = System.Numerics;

namespace UnityEngine
{
	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		N.Quaternion Num => new N.Quaternion(x, y, z, w);
		static Quaternion Of(N.Quaternion q) => new Quaternion(q.X, q.Y, q.Z, q.W);

		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		// CreateFromYawPitchRoll applies roll (z), then pitch (x), then yaw (y): Unity's order.
		public static Quaternion Euler(float x, float y, float z) => Of(N.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));
		public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

		/// <summary>Angles in [0, 360) such that Euler(eulerAngles) is this rotation.</summary>
		public Vector3 eulerAngles
		{
			get
			{
				float m12 = 2 * (y * z - w * x);
				if (MathF.Abs(m12) < 0.999999f)
					return Degrees(MathF.Asin(-m12), MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y)), MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z)));
				return Degrees(-MathF.Sign(m12) * MathF.PI / 2, MathF.Atan2(-2 * (x * z - w * y), 1 - 2 * (y * y + z * z)), 0);
			}
		}

		static Vector3 Degrees(float x, float y, float z) => new Vector3(Wrap(x), Wrap(y), Wrap(z));

		static float Wrap(float rad)
		{
			float d = rad * Mathf.Rad2Deg % 360f;
			if (d < 0) d += 360f;
			return d >= 360f ? 0f : d + 0f;
		}

		public static Quaternion Inverse(Quaternion rotation) => Of(N.Quaternion.Inverse(rotation.Num));

		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 f = forward.normalized, r = Vector3.Cross(upwards, f).normalized;
			// A zero forward gives identity silently here; Unity also logs a message that the look
			// rotation vector is zero.
			if (f.sqrMagnitude == 0) return identity;
			if (r.sqrMagnitude == 0) return FromToRotation(Vector3.forward, f);
			Vector3 u = Vector3.Cross(f, r);
			return Of(N.Quaternion.Normalize(N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(r.x, r.y, r.z, 0, u.x, u.y, u.z, 0, f.x, f.y, f.z, 0, 0, 0, 0, 1))));
		}

		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			Vector3 a = fromDirection.normalized, b = toDirection.normalized, c = Vector3.Cross(a, b);
			float d = Vector3.Dot(a, b);
			if (d < -0.999999f)
			{
				c = Vector3.Cross(Vector3.right, a);
				if (c.sqrMagnitude < 1e-6f) c = Vector3.Cross(Vector3.up, a);
				c = c.normalized;
				return new Quaternion(c.x, c.y, c.z, 0);
			}
			return Of(N.Quaternion.Normalize(new N.Quaternion(c.x, c.y, c.z, 1 + d)));
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => Of(N.Quaternion.Slerp(a.Num, b.Num, Mathf.Clamp01(t)));
		public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => Of(N.Quaternion.Lerp(a.Num, b.Num, Mathf.Clamp01(t)));

		public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
		{
			float angle = MathF.Acos(MathF.Min(MathF.Abs(N.Quaternion.Dot(from.Num, to.Num)), 1f)) * 2f * Mathf.Rad2Deg;
			return angle == 0 ? to : Of(N.Quaternion.Slerp(from.Num, to.Num, MathF.Min(1f, maxDegreesDelta / angle)));
		}

		public static Quaternion operator *(Quaternion lhs, Quaternion rhs) => Of(lhs.Num * rhs.Num);

		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			N.Vector3 r = N.Vector3.Transform(new N.Vector3(point.x, point.y, point.z), rotation.Num);
			return new Vector3(r.X, r.Y, r.Z);
		}
	}
}

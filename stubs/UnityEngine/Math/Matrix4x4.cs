// Stand-in for Unity's UnityEngine.Matrix4x4: holds a transform built by TRS (on System.Numerics); nothing reads it back.
using N = System.Numerics;

namespace UnityEngine
{
	public struct Matrix4x4
	{
		// Row-vector form of the Unity (column-vector) matrix, i.e. its transpose.
		internal N.Matrix4x4 m;

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) => new Matrix4x4
		{
			m = N.Matrix4x4.CreateScale(s.x, s.y, s.z) * N.Matrix4x4.CreateFromQuaternion(new N.Quaternion(q.x, q.y, q.z, q.w)) * N.Matrix4x4.CreateTranslation(pos.x, pos.y, pos.z)
		};
	}
}

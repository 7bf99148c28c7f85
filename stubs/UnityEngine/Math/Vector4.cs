// Stand-in for Unity's UnityEngine.Vector4: made from a Vector3 (w is not kept).
namespace UnityEngine
{
	public struct Vector4
	{
		public float x, y, z;

		public static implicit operator Vector4(Vector3 v) => new Vector4 { x = v.x, y = v.y, z = v.z };
	}
}

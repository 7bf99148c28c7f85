// Stand-in for Unity's UnityEngine.Vector4: four floats, made from a Vector3 with w = 0.
namespace UnityEngine
{
	public struct Vector4
	{
		public float x, y, z, w;

		public static implicit operator Vector4(Vector3 v) => new Vector4 { x = v.x, y = v.y, z = v.z };
	}
}

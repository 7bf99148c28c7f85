// Stand-in for Unity's UnityEngine.Bounds: axis-aligned box by center and half size.
namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center, extents;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
	}
}

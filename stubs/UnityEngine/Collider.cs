// Stand-in for Unity's UnityEngine.Collider and BoxCollider: boxes centred on their transform for the trigger physics of Physics.Step (a plain Collider is a unit box).
namespace UnityEngine
{
	public class Collider : Component
	{
		[field: SerializeField] public bool enabled { get; set; } = true;
		[field: SerializeField] public bool isTrigger { get; set; }
		internal virtual Vector3 Size => Vector3.one;
	}

	public class BoxCollider : Collider
	{
		[field: SerializeField] public Vector3 size { get; set; } = Vector3.one;
		internal override Vector3 Size => size;
	}
}

// Stand-in for Unity's UnityEngine.Rigidbody: no simulation; position, rotation and MovePosition move the Transform (kinematic bodies).
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
		[field: SerializeField] public bool isKinematic { get; set; }
		[field: SerializeField] public bool useGravity { get; set; } = true;
		public void MovePosition(Vector3 position) => transform.position = position;
	}
}

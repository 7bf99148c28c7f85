// Stand-in for Unity's UnityEngine.EventSystems event data: PointerEventData (position, delta) and RaycastResult (the object hit).
namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public PointerEventData(EventSystem eventSystem) { }

		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
	}
}

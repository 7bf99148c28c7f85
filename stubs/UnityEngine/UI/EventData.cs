// Stand-in for Unity's UnityEngine.EventSystems event data: AbstractEventData, BaseEventData, PointerEventData (position, delta) and RaycastResult (the object hit).
namespace UnityEngine.EventSystems
{
	public abstract class AbstractEventData
	{
	}

	public class BaseEventData : AbstractEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
	}
}

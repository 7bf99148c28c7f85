// Stand-in for Unity's UnityEngine.EventSystems event data: PointerEventData (position, delta) and RaycastResult (one hit).
namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public PointerEventData(EventSystem eventSystem) { }

		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
	}

	/// <summary>One UI object hit; the game only counts the hits.</summary>
	public struct RaycastResult
	{
	}
}

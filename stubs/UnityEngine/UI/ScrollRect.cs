// Stand-in for Unity's UnityEngine.UI.ScrollRect: keeps the scroll position.
namespace UnityEngine.UI
{
	public class ScrollRect : EventSystems.UIBehaviour
	{
		[field: SerializeField] public float horizontalNormalizedPosition { get; set; }
	}
}

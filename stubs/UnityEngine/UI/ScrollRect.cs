// Stand-in for Unity's UnityEngine.UI.ScrollRect: keeps the scroll position.
namespace UnityEngine.UI
{
	public class ScrollRect : MonoBehaviour
	{
		[field: SerializeField] public float horizontalNormalizedPosition { get; set; }
	}
}

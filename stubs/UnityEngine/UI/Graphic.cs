// Stand-in for Unity's UnityEngine.UI.Graphic: a UI element's colour and RectTransform; a raycast target for EventSystem.RaycastAll.
namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		[field: SerializeField] public Color color { get; set; } = Color.white;
		public RectTransform rectTransform => transform as RectTransform;
	}
}

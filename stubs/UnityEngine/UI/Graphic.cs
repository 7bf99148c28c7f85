// Stand-in for Unity's UnityEngine.UI.Graphic and MaskableGraphic: a UI element's colour and RectTransform; a raycast target for EventSystem.RaycastAll.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		[field: SerializeField] public Color color { get; set; } = Color.white;
		public RectTransform rectTransform => transform as RectTransform;
	}

	public abstract class MaskableGraphic : Graphic
	{
	}
}

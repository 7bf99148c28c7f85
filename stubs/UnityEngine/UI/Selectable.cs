// Stand-in for Unity's UnityEngine.UI.Selectable: the interactable flag of the UI controls (a raycast target for EventSystem.RaycastAll).
namespace UnityEngine.UI
{
	public class Selectable : MonoBehaviour
	{
		[field: SerializeField] public bool interactable { get; set; } = true;

		/// <summary>interactable, and no CanvasGroup above it (or on it) turns interaction off, as in Unity.</summary>
		public bool IsInteractable()
		{
			if (!interactable) return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup g = t.GetComponent<CanvasGroup>();
				if (g != null && g.enabled && !g.interactable) return false;
			}
			return true;
		}
	}
}

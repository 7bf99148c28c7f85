// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: `current` (the last one enabled) and RaycastAll over the screen-space UI.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get; private set; }

		private void OnEnable() => current = this;

		private void OnDisable()
		{
			if (current == this) current = null;
		}

		/// <summary>One result for each active Graphic or Selectable under an enabled Canvas whose rectangle holds the pointer and that no raycast filter (CanvasGroup.blocksRaycasts...) turns away.</summary>
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			Canvas.FitRootsToScreen();
			Vector2 p = eventData.position;
			foreach (Behaviour b in FindObjectsOfType<Behaviour>())
			{
				if (!(b is Graphic || b is Selectable) || !b.isActiveAndEnabled || !(b.transform is RectTransform rt)) continue;
				Canvas canvas = b.GetComponentInParent<Canvas>();
				if (canvas != null && canvas.enabled && Contains(rt, p) && PassesFilters(rt, p)) raycastResults.Add(new RaycastResult());
			}
		}

		/// <summary>The point, taken into the rectangle's own space, lies inside its rect.</summary>
		private static bool Contains(RectTransform rt, Vector2 p)
		{
			Vector3 l = rt.InverseTransformPoint(p);
			Rect r = rt.rect;
			return l.x >= r.x && l.x <= r.x + r.width && l.y >= r.y && l.y <= r.y + r.height;
		}

		private static bool PassesFilters(Transform t, Vector2 p)
		{
			for (; t != null; t = t.parent)
				foreach (ICanvasRaycastFilter f in t.gameObject.GetComponents<ICanvasRaycastFilter>())
					if ((!(f is Behaviour b) || b.enabled) && !f.IsRaycastLocationValid(p, null)) return false;
			return true;
		}
	}
}

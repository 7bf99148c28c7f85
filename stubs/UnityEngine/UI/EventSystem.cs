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

		/// <summary>The active UI objects (Graphic or Selectable under an enabled Canvas) whose screen rectangle holds the pointer and that no raycast filter (CanvasGroup.blocksRaycasts...) turns away, topmost (last drawn) first.</summary>
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			Canvas.FitRootsToScreen();
			List<(List<int> order, GameObject go)> hits = new List<(List<int>, GameObject)>();
			List<Behaviour> candidates = new List<Behaviour>(FindObjectsOfType<Graphic>());
			candidates.AddRange(FindObjectsOfType<Selectable>());
			foreach (Behaviour b in candidates)
			{
				if (!b.isActiveAndEnabled || !(b.transform is RectTransform rt) || hits.Exists(h => h.go == b.gameObject)) continue;
				Canvas canvas = b.GetComponentInParent<Canvas>();
				if (canvas == null || !canvas.enabled || !Contains(rt, eventData.position) || !PassesFilters(rt, eventData.position)) continue;
				hits.Add((Order(rt), b.gameObject));
			}
			hits.Sort((a, b) => Compare(b.order, a.order));
			foreach (var h in hits) raycastResults.Add(new RaycastResult { gameObject = h.go });
		}

		private static bool Contains(RectTransform rt, Vector2 p)
		{
			float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
			foreach (Vector3 c in RectTransformUtility.WorldCorners(rt))
			{
				minX = Mathf.Min(minX, c.x); maxX = Mathf.Max(maxX, c.x);
				minY = Mathf.Min(minY, c.y); maxY = Mathf.Max(maxY, c.y);
			}
			return p.x >= minX && p.x <= maxX && p.y >= minY && p.y <= maxY;
		}

		private static bool PassesFilters(Transform t, Vector2 p)
		{
			for (; t != null; t = t.parent)
				foreach (ICanvasRaycastFilter f in t.gameObject.GetComponents<ICanvasRaycastFilter>())
					if ((!(f is Behaviour b) || b.enabled) && !f.IsRaycastLocationValid(p, null)) return false;
			return true;
		}

		/// <summary>Draw order: the root's place among the scene's objects, then the sibling index at each level below it.</summary>
		private static List<int> Order(Transform t)
		{
			List<int> order = new List<int>();
			for (; t.parent != null; t = t.parent) order.Insert(0, t.parent.kids.IndexOf(t));
			order.Insert(0, Engine.objects.IndexOf(t.gameObject));
			return order;
		}

		private static int Compare(List<int> a, List<int> b)
		{
			for (int i = 0; i < a.Count && i < b.Count; i++)
				if (a[i] != b[i]) return a[i].CompareTo(b[i]);
			return a.Count.CompareTo(b.Count);
		}
	}
}

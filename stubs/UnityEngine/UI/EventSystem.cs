// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: `current` (the last one enabled), RaycastAll over the screen-space UI, and the drag
// events (begin, drag, end) that the host's finger makes on the topmost UI object under it, as Unity's input module sends them.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get; private set; }

		private GameObject pressed;
		private bool dragging;
		private Vector2 last;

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
			foreach (Behaviour b in FindObjectsOfType<Behaviour>())
				if (Hit(b, eventData.position)) raycastResults.Add(new RaycastResult());
		}

		/// <summary>A touch's press picks the drag handler at or above the topmost UI object under the finger; moving the finger begins the drag once,
		/// then drags; lifting it ends the drag. Root canvases are fitted to the screen every frame, so a UI object's x/y are its screen pixels.</summary>
		private void Update()
		{
			Canvas.FitRootsToScreen();
			Touch[] touches = Input.touches;
			if (touches.Length == 0) return;
			Touch t = touches[0];
			var e = new PointerEventData(this) { position = t.position, delta = t.position - last };
			last = t.position;
			if (t.phase == TouchPhase.Began)
			{
				GameObject hit = null;
				foreach (GameObject g in Engine.objects.ToArray())
					if (g.transform.parent == null) Topmost(g.transform, t.position, ref hit);
				pressed = hit;
				while (pressed != null && pressed.GetComponent<IDragHandler>() == null) pressed = pressed.transform.parent?.gameObject;
				dragging = false;
			}
			else if (pressed == null) return;
			else if (t.phase == TouchPhase.Moved)
			{
				if (!dragging) Send<IBeginDragHandler>(h => h.OnBeginDrag(e));
				dragging = true;
				Send<IDragHandler>(h => h.OnDrag(e));
			}
			else if (t.phase == TouchPhase.Ended)
			{
				if (dragging) Send<IEndDragHandler>(h => h.OnEndDrag(e));
				pressed = null;
			}
		}

		private void Send<T>(Action<T> call)
		{
			if (pressed != null)
				foreach (T h in pressed.GetComponents<T>()) call(h);
		}

		/// <summary>The last UI object hit in hierarchy order, i.e. the one drawn on top.</summary>
		private static void Topmost(Transform t, Vector2 p, ref GameObject hit)
		{
			if (!t.gameObject.activeInHierarchy) return;
			foreach (Behaviour b in t.gameObject.GetComponents<Behaviour>())
				if (Hit(b, p)) hit = t.gameObject;
			for (int i = 0; i < t.childCount; i++) Topmost(t.GetChild(i), p, ref hit);
		}

		/// <summary>An active Graphic or Selectable under an enabled Canvas whose rectangle holds the point and that no raycast filter (CanvasGroup.blocksRaycasts...) turns away.</summary>
		private static bool Hit(Behaviour b, Vector2 p)
		{
			if (!(b is Graphic || b is Selectable) || !b.isActiveAndEnabled || !(b.transform is RectTransform rt)) return false;
			Canvas canvas = b.GetComponentInParent<Canvas>();
			return canvas != null && canvas.enabled && Contains(rt, p) && PassesFilters(rt, p);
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

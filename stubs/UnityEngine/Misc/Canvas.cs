// Stand-in for Unity's UnityEngine.Canvas, CanvasGroup, CanvasRenderer, ICanvasRaycastFilter and RectTransformUtility: screen-space overlay UI geometry (a UI object's world x/y are screen pixels).
namespace UnityEngine
{
	public interface ICanvasRaycastFilter
	{
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}

	/// <summary>A screen-space overlay canvas: a root canvas covers the screen, centred on it (placed when the EventSystem raycasts).</summary>
	public class Canvas : Behaviour
	{
		internal static void FitRootsToScreen()
		{
			foreach (Canvas c in FindObjectsOfType<Canvas>())
			{
				if (c.transform.parent != null && c.transform.parent.GetComponentInParent<Canvas>() != null) continue;
				c.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
				if (c.transform is RectTransform rt) rt.sizeDelta = new Vector2(Screen.width, Screen.height);
			}
		}
	}

	/// <summary>Fades and gates the UI below it; with blocksRaycasts off, raycasts pass through.</summary>
	public class CanvasGroup : Behaviour, ICanvasRaycastFilter
	{
		[field: SerializeField] public float alpha { get; set; } = 1f;
		[field: SerializeField] public bool interactable { get; set; } = true;
		[field: SerializeField] public bool blocksRaycasts { get; set; } = true;

		public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) => blocksRaycasts;
	}

	public class CanvasRenderer : Component
	{
		public bool cull { get; set; }
	}

	public static class RectTransformUtility
	{
		/// <summary>The box around child's rectangles (its own and those below it) in root's local space.</summary>
		public static Bounds CalculateRelativeRectTransformBounds(Transform root, Transform child)
		{
			RectTransform[] rects = child.GetComponentsInChildren<RectTransform>();
			if (rects.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
			Vector3 min = Vector3.one * float.MaxValue, max = min * -1f;
			foreach (RectTransform r in rects)
			{
				Rect q = r.rect;
				foreach (Vector2 corner in new[] { q.min, q.max, new Vector2(q.min.x, q.max.y), new Vector2(q.max.x, q.min.y) })
				{
					Vector3 v = root.InverseTransformPoint(r.TransformPoint(corner));
					min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
					max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
				}
			}
			return new Bounds((min + max) * 0.5f, max - min);
		}
	}
}

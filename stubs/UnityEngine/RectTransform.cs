// Stand-in for Unity's UnityEngine.RectTransform: a Transform with a size; anchors sit at the parent's centre, so anchoredPosition is the local x/y and rect is centred on the pivot.
namespace UnityEngine
{
	public class RectTransform : Transform
	{
		public enum Axis { Horizontal = 0 }

		public Vector2 anchoredPosition
		{
			get => localPosition;
			set => localPosition = new Vector3(value.x, value.y, localPosition.z);
		}

		[field: SerializeField] public Vector2 sizeDelta { get; set; }

		public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);

		/// <summary>Horizontal is the only axis the game sizes.</summary>
		public void SetSizeWithCurrentAnchors(Axis axis, float size) => sizeDelta = new Vector2(size, sizeDelta.y);
	}
}

// Stand-in for Unity's UnityEngine.UI.Image: keeps its sprite and fill amount; draws nothing.
namespace UnityEngine.UI
{
	public class Image : Graphic
	{
		[field: SerializeField] public Sprite sprite { get; set; }
		[field: SerializeField] public float fillAmount { get; set; } = 1f;

		public void SetNativeSize()
		{
			if (sprite != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
		}
	}
}

/*
 * Shows an ability's icon as a fill image driven by the ability's remaining time, and dims the
 * whole icon through its CanvasGroup alpha when inactive. Start hides the fill image until
 * Configure supplies a sprite and an ability.
 */
using UnityEngine;
using UnityEngine.UI;

namespace aldetor {
	public class AbilityIcon : MonoBehaviour, ISanityCheck {

		public Image FillImage;

		private CanvasGroup canvasGroup;
		private Ability ability;

		// Use this for initialization
		void Start () {
			canvasGroup = GetComponent<CanvasGroup>();
			FillImage.gameObject.SetActive(false);
		}

		public void Configure(Sprite _iconImage, Ability _ability) {
			FillImage.gameObject.SetActive(true);
			FillImage.sprite = _iconImage;
			// Fits the sprite into a 50 by 50 box while keeping its aspect ratio: a 100x50 sprite
			// gives scale 0.5 and size 50x25.
			float xScale = 50f/_iconImage.rect.width;
			float yScale = 50f/_iconImage.rect.height;
			float scale = Mathf.Min(xScale, yScale);
			FillImage.rectTransform.sizeDelta = new Vector2(_iconImage.rect.width * scale, _iconImage.rect.height * scale);
			this.ability = _ability;
		}
	
		// Update is called once per frame
		void Update () {
			if (ability != null) {
				// Fill is 1 minus GetTimeLeft. The Image clamps fillAmount to the range 0 to 1.
				FillImage.fillAmount = 1 - ability.GetTimeLeft();
			}
		}

		public void SetActive() {
			this.canvasGroup.alpha = 1;
		}

		public void SetInactive() {
			this.canvasGroup.alpha = 0.5f;
		}

		public bool DoSanityCheck() {
			bool sane = true;
			// SetActive and SetInactive use the component cached in Start, so they require a
			// CanvasGroup on this object.
			if (GetComponent<CanvasGroup>() == null) {
				Debug.LogWarning("Ability Icon needs a CanvasGroup attached!", gameObject);
				sane = false;
			}
			return sane;
		}
	}
}

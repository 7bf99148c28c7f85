/*
 * Modal loading popup. FadeIn activates the background and eases the message box alpha to 1, and
 * FadeOut eases it back to 0. Update sets the message box alpha to the eased value and tints the
 * background black at 75% of it. The background is deactivated at Start and again when a fade-out
 * finishes. Reset makes both fully transparent without touching a running tween.
 */
using UnityEngine;
using UnityEngine.UI;

using aldetor.util;


namespace aldetor.ui
{
	public class LoadingPopup : MonoBehaviour
	{
		public Text Header;
		public Text Text;
		[Header("Animations")]
		public Image BackgroundImage;

		public CanvasGroup MessageBox;

		public float EaseInTime;
		public SplineEasing EaseIn;
		public float EaseOutItme;
		public SplineEasing EaseOut;

		private ValueEasing fadeEasing;
		private bool isFadingOut;

		private void Start()
		{
			BackgroundImage.gameObject.SetActive(false);
			isFadingOut = false;
		}

		public void Reset()
		{
			BackgroundImage.color = new Color(0, 0, 0, 0);
			MessageBox.alpha = 0;
		}

		public void SetText(string _header, string _text)
		{
			Header.text = _header;
			Text.text = _text;
		}

		public void FadeIn()
		{
			BackgroundImage.gameObject.SetActive(true);
			// Starts from the current alpha, so a fade reversed halfway continues from where it
			// is.
			fadeEasing = new ValueEasing(MessageBox.alpha, 1, EaseInTime, EaseIn);
			isFadingOut = false;
		}

		public void FadeOut()
		{
			fadeEasing = new ValueEasing(MessageBox.alpha, 0, EaseOutItme, EaseOut);
			isFadingOut = true;
		}

		void Update()
		{
			if (fadeEasing != null)
			{
				fadeEasing.Increase(Time.deltaTime);
				// The tint follows the same value, e.g. 0.8 gives a background alpha of 0.6.
				BackgroundImage.color = new Color(0, 0, 0, fadeEasing.Current * 0.75f);
				MessageBox.alpha = fadeEasing.Current;

				if (fadeEasing.EndReached)
				{
					fadeEasing = null;
					// Only a finished fade-out hides the background; a finished fade-in leaves it
					// active.
					if (isFadingOut)
					{
						BackgroundImage.gameObject.SetActive(false);
					}
				}
			}
		}
	}
}

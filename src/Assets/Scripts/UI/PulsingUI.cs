/*
 * Pulses an element over and over. Each cycle fades it from opaque to transparent while scaling it
 * from 1 toward Factor, then starts again.
 */
using UnityEngine;

using aldetor.util;

namespace aldetor.ui {
	public class PulsingUI : MonoBehaviour {

		private CanvasGroup canvasGroup;

		[Header("Animation")]

		public SplineEasing Easing;

		public float Duration;

		public float Factor;

		public float FactorY = 0f;

		private ValueEasing alphaEasing;

		private void Start() {
			canvasGroup = GetComponent<CanvasGroup>();
			alphaEasing = new ValueEasing(0f, 1f, Duration, Easing);
		}

		private void Update() {
			if (alphaEasing != null) {
				alphaEasing.Increase(Time.deltaTime);

				canvasGroup.alpha = 1f - alphaEasing.Current;

				float scale = Mathf.Lerp(1f, Factor, alphaEasing.Current);
				float scaleY = scale;
				// A FactorY of zero or less keeps the scale uniform. Example: Factor 1.5 at an
				// eased value of 0.5 gives a scale of 1.25 and an alpha of 0.5.
				if (FactorY > 0f) {
					scaleY = Mathf.Lerp(1f, FactorY, alphaEasing.Current);
				}
				transform.localScale = new Vector3(scale, scaleY, 1f);

				if (alphaEasing.EndReached) {
					alphaEasing = new ValueEasing(0f, 1f, Duration, Easing);
				}
			}
		}
	}
}

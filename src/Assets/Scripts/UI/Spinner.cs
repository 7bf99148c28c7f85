/*
 * Fades and scales a CanvasGroup in or out over 0.3 seconds of frame time with back easing, then
 * calls an optional callback once.
 */
using aldetor.util;
using UnityEngine;

namespace aldetor.ui {
	public class Spinner : MonoBehaviour {
		public CanvasGroup UI;

		private ValueEasing alphaEasing;

		private System.Action easingEndedCb;


		public void Reset() {
			UI.alpha = 0;
		}

		public void FadeIn(System.Action _cb = null) {
			easingEndedCb = _cb;
			// Starting a fade replaces any fade in progress along with its callback, which is then
			// never called.
			alphaEasing = new ValueEasing(UI.alpha, 1.0f, 0.3f, SplineEasing.BackOut);
		}

		public void FadeOut(System.Action _cb = null) {
			easingEndedCb = _cb;
			alphaEasing = new ValueEasing(UI.alpha, 0.0f, 0.3f, SplineEasing.BackIn);
		}


		void Update() {
			if (alphaEasing != null) {
				alphaEasing.Increase(Time.deltaTime);

				float alpha = alphaEasing.Current;
				UI.alpha = alpha;
				UI.transform.localScale = new Vector3(alpha, alpha, 1);

				if (alphaEasing.EndReached) {
					alphaEasing = null;
					if (easingEndedCb != null) {
						// Cleared before invoking, so the callback can start a new fade with its
						// own callback without having it wiped.
						var cb = easingEndedCb;
						easingEndedCb = null;
						cb();
					}
				}
			}
		}
	}
}

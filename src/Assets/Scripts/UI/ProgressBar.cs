/*
 * Shows progress as the bar's horizontal scale, so a value of 0.5 draws the bar at half width
 * around its pivot.
 */
using UnityEngine;
using UnityEngine.UI;

namespace aldetor.ui {
	public class ProgressBar : MonoBehaviour {

		public RectTransform Bar;

		private float progress;

		public float Progress {
			get {
				return progress;
			}
			set {
				progress = value;
				Bar.localScale = new Vector3(progress, 1f, 1f);
			}
		}


	}
}

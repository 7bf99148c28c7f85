/*
 * Shows an icon with a count label that reads "-" for a count of zero or less. Alpha reads and
 * writes the attached CanvasGroup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace aldetor.ui {
	public class IconWithCount : MonoBehaviour, ISanityCheck {

		public LocalizedText CountLabel;

		private CanvasGroup canvasComp;

		public float Alpha {
			get {
				return canvasComp.alpha;
			}
			set {
				canvasComp.alpha = value;
			}
		}

		private void Awake() {
			canvasComp = GetComponent<CanvasGroup>();
		}

		public void SetCount(int _count) {
			if (_count <= 0) {
				CountLabel.SetText("-");
			}
			else {
				CountLabel.SetText(_count.ToString());
			}
		}

		public bool DoSanityCheck() {
			bool ret = true;

			// Reports a missing CanvasGroup, which Awake and Alpha depend on.
			if (!GetComponent<CanvasGroup>()) {
				ret = false;
				Debug.LogWarning("IconWithCount needs a CanvasGroup attached");
			}

			return ret;
		}
	}

}

/*
 * Sets or clears the entries of an array of image toggles.
 */
using UnityEngine;
using UnityEngine.UI;

namespace aldetor.ui {
	public class ImageToggleList : MonoBehaviour {

		public ImageToggle[] Toggles;

		public void ClearAll() {
			if (Toggles != null) {
				for (int i=0; i<Toggles.Length; ++i) {
					Toggles[i].Value = false;
				}
			}
		}

		public void Set(int _idx, bool _val) {
			// An index out of range, or a missing array, is ignored rather than throwing.
			if (Toggles != null && _idx >= 0 && _idx < Toggles.Length) {
				Toggles[_idx].Value = _val;
			}
		}

	}
}

/*
 * Pairs an image toggle with a text label for other code to set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace aldetor.ui {
	public class ImageToggleWithText : MonoBehaviour {

		public ImageToggle Toggle;
		public Text Text;
	}
}

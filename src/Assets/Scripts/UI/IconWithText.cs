/*
 * Holds references to an icon image and its localized caption for other code to fill in.
 */
using UnityEngine;
using UnityEngine.UI;

namespace aldetor.ui {
	public class IconWithText : MonoBehaviour {

		public Image Icon;

		public LocalizedText Text;
	}

}

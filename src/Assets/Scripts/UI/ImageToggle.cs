/*
 * Shows or hides one GameObject through the Value property; Awake starts it hidden.
 */
using UnityEngine;
using UnityEngine.UI;

namespace aldetor.ui {
	public class ImageToggle : MonoBehaviour {

		public GameObject img;

		private bool val;

		public bool Value {
			get {
				return val;
			}
			set {
				img.SetActive(value);
				val = value;
			}
		}

		private void Awake() {
			Value = false;
		}
	}
}

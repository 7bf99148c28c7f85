/*
 * Wraps a Unity Button as an ability control. It shows an energy cost label, switches between an
 * enabled look and a greyed-out look, and passes clicks on through its Clicked event. Awake caches
 * the Button, Image and CanvasGroup, so it must run before SetActive is used.
 */
using UnityEngine;
using UnityEngine.UI;

namespace aldetor.ui {
	public class AbilityButton : MonoBehaviour, ISanityCheck {

		public event System.Action Clicked;

		public Text EnergyLabel;

		public Color DisabledColor;

		private Button button;

		private CanvasGroup canvasGroup;

		private Image buttonImage;

		/// <summary>
		/// Starts true, so a first SetActive(true) changes nothing and the first SetActive(false)
		/// applies the disabled look.
		/// </summary>
		private bool active = true;

		private void Awake() {
			button = GetComponent<Button>();
			buttonImage = GetComponent<Image>();
			canvasGroup = GetComponent<CanvasGroup>();
			EnergyLabel.text = string.Empty;

			button.onClick.AddListener(OnButtonPressed);
		}

		public void SetEnergy(int _energyUsage) {
			EnergyLabel.text = _energyUsage.ToString();
		}

		public void SetActive(bool _val) {
			// Acts only on a change of state, so repeated calls with the same value leave the
			// components alone.
			if (_val != active) {
				if (_val) {
					canvasGroup.alpha = 1f;
					button.interactable = true;
					buttonImage.color = Color.white;
				}
				else {
					canvasGroup.alpha = 1f;
					button.interactable = false;
					buttonImage.color = DisabledColor;	
				}
				active = _val;
			}
		}

		private void OnButtonPressed() {
			if (Clicked != null) {
				Clicked();
			}
		}

		public bool DoSanityCheck() {
			bool ret = true;

			if (GetComponent<Button>() == null) {
				Debug.LogWarning("AbilityButton does not have a Button attached!", this.gameObject);
				ret = false;
			}

			if (GetComponent<CanvasGroup>() == null) {
				Debug.LogWarning("AbilityButton does not have a CanvasGroup attached!", this.gameObject);
				ret = false;
			}

			return ret;
		}
	}

}

/*
 * Shows a tech entry either as its level label while locked or as its bonus group once Unlocked is
 * set. Awake starts it in the locked look without changing the flag.
 */
using UnityEngine;
using UnityEngine.UI;

namespace aldetor.ui {
	public class TechEntry : MonoBehaviour {

		public Text TechLevel;

		public GameObject BonusGroup;

		public Image Icon;

		public Text BonusText;

		private bool unlocked;

		public bool Unlocked {
			get {
				return unlocked;
			}
			set {
				unlocked = value;
				TechLevel.gameObject.SetActive(!unlocked);
				BonusGroup.SetActive(unlocked);
			}
		}

		private void Awake() {
			TechLevel.gameObject.SetActive(true);
			BonusGroup.SetActive(false);
		}

	}
}

/*
 * Holds an upgrade and a fast-forward button sharing one cost label. The mode setters show one of
 * them, and clicks on either are re-raised as parameterless events.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace aldetor.ui.shiplevel
{
	public class ShipLevelUpgradeButtons : MonoBehaviour
	{
		public TutorialAwareButton UpgradeButton;
		public TutorialAwareButton FastForwardButton;
		public Text Cost;

		public event Action UpgradeButtonClicked;
		public event Action FastForwardButtonClicked;

		private void Awake()
		{
			UpgradeButton.ButtonClicked += onUpgradeButtonClicked;
			FastForwardButton.ButtonClicked += onFastForwardButtonclicked;
		}
		private void OnDestroy()
		{
			UpgradeButton.ButtonClicked -= onUpgradeButtonClicked;
			FastForwardButton.ButtonClicked -= onFastForwardButtonclicked;
		}

		private void onFastForwardButtonclicked()
		{
			if(FastForwardButtonClicked != null)
			{
				FastForwardButtonClicked();
			}
		}

		private void onUpgradeButtonClicked()
		{
			if(UpgradeButtonClicked != null)
			{
				UpgradeButtonClicked();
			}
		}


		public void SetUpgradeMode(int _cost)
		{
			// Mode changes are ignored while this component is inactive or disabled, so a hidden
			// row keeps its previous mode and cost.
			if(isActiveAndEnabled)
			{
				UpgradeButton.gameObject.SetActive(true);
				FastForwardButton.gameObject.SetActive(false);
				Cost.text = _cost.ToString();
			}
		}

		public void SetFastForwardMode(int _cost)
		{
			if(isActiveAndEnabled)
			{
				UpgradeButton.gameObject.SetActive(false);
				FastForwardButton.gameObject.SetActive(true);
				Cost.text = _cost.ToString();
			}
		}

		/// <summary>
		/// Writes the label even when the component is inactive, unlike the mode setters.
		/// </summary>
		public void UpdateCost(int _cost)
		{
			Cost.text = _cost.ToString();
		}
	}
}

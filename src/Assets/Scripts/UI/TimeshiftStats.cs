/*
 * Shield readout for time shift, hidden on Awake and shown through SetVisibility.
 */
using UnityEngine;
using UnityEngine.UI;

namespace aldetor.ui
{
	public class TimeshiftStats: MonoBehaviour
	{
		[Header("Shield")]
		public GameObject ShieldGroup;
		public Image ShieldImage;
		public float ShieldMaxValue;
		private bool shieldVisible = false;

		void Awake()
		{
			ShieldGroup.SetActive(false);
		}

		public void SetValue(float _percentage)
		{
			// Scaled by ShieldMaxValue. For example, 0.5 × 0.8 gives a 0.4 fill.
			ShieldImage.fillAmount = _percentage * ShieldMaxValue;
		}

		public void SetVisibility(bool _val)
		{
			ShieldGroup.SetActive(_val);
		}
	}
}

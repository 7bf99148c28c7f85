/*
 * HUD panel with health, energy and battery widgets that fades and scales in or out. While
 * visible, it fills the health image from the bound player's Destructible. Awake hides the energy
 * widgets and Start hides the battery button. Bind supplies the energy generator and the
 * Destructible; until then the health fill stays at HealthMaxValue. FadeOut leaves visible true
 * until the alpha tween ends below 0.1, so the readout keeps updating during the fade.
 */
using UnityEngine;
using UnityEngine.UI;

using aldetor.util;

namespace aldetor.ui
{
	public class ShipStats : MonoBehaviour, ISanityCheck
	{
		[Header("Health")]
		public Image HealthImage;
		/// <summary>
		/// The fill amount of a full bar; the drawn fill is the ratio times this value.
		/// </summary>
		public float HealthMaxValue;
		public LocalizedText HealthText;

		[Header("Energy")]
		public Image EnergyImage;
		public float EnergyMaxValue;
		public LocalizedText EnergyText;

		public Button BatteryButton;
		public Text BatteryCount;

		[Header("Animation In")]
		public float FadeTimeIn;
		public SplineEasing EasingIn;

		[Header("Animation Out")]
		public float FadeTimeOut;
		public SplineEasing EasingOut;

		private ValueEasing fadeEasing;
		private ValueEasing scaleEasing;
		private CanvasGroup canvasGroup;
		private EnergyGenerator energyGenerator;
		private Destructible playerDestructible;

		private bool visible = true;

		void Awake()
		{
			canvasGroup = GetComponent<CanvasGroup>();
			EnergyImage.transform.parent.gameObject.SetActive(false);
			EnergyText.gameObject.SetActive(false);
		}

		private void Start()
		{
			HealthImage.fillAmount = HealthMaxValue;
			EnergyImage.fillAmount = EnergyMaxValue;

			BatteryButton.gameObject.SetActive(false);
		}

		private void onBatteryButton()
		{
			if (WalletManager.Instance.UseBattery())
			{
				// Energy is added only when the wallet reports a battery was actually used.
				energyGenerator.AddEnergy(20);
			}
		}

		public void Bind(PlayerShip _player)
		{
			energyGenerator = _player.EnergyGenerator;
			playerDestructible = _player.gameObject.GetComponent<Destructible>();
		}

		public void FadeIn()
		{
			visible = true;
			// In screenshot mode FadeIn only sets the flag and starts no tween, so the panel keeps
			// its current alpha and scale.
			if (!CheatSettingsManager.Instance.ScreenshotMode)
			{
				fadeEasing = new ValueEasing(canvasGroup.alpha, 1, FadeTimeIn, EasingIn);
				scaleEasing = new ValueEasing(transform.localScale.x, 1, FadeTimeIn, EasingIn);
			}

		}

		public void FadeOut()
		{
			fadeEasing = new ValueEasing(canvasGroup.alpha, 0, FadeTimeOut, EasingOut);
			// Shrinks to 0.1 scale, not to zero.
			scaleEasing = new ValueEasing(transform.localScale.x, 0.1f, FadeTimeOut, EasingOut);
		}

		void Update()
		{
			if (fadeEasing != null)
			{
				fadeEasing.Increase(Time.deltaTime);
				canvasGroup.alpha = fadeEasing.Current;

				if (fadeEasing.EndReached)
				{
					fadeEasing = null;

					if (canvasGroup.alpha < 0.1f)
					{
						visible = false;
					}
				}
			}

			if (scaleEasing != null)
			{
				scaleEasing.Increase(Time.deltaTime);
				transform.localScale = new Vector3(scaleEasing.Current, scaleEasing.Current, 1);

				if (scaleEasing.EndReached)
				{
					scaleEasing = null;
				}
			}

			// Unity's bool check is false both before Bind and after the player's Destructible is
			// destroyed.
			if (visible && playerDestructible)
			{
				// Fill and text come from CurrentShield over MaxShield, e.g. 30 of 40 gives 0.75,
				// a fill of 0.75 times HealthMaxValue and the text "75"; CeilToInt makes any small
				// positive ratio show at least "1".
				float percentage = playerDestructible.CurrentShield/playerDestructible.MaxShield;
				HealthImage.fillAmount = (percentage) * HealthMaxValue;
				HealthText.SetText(Mathf.CeilToInt((percentage) * 100).ToString());
			}
		}


		public bool DoSanityCheck()
		{
			bool sane = true;
			if (GetComponent<CanvasGroup>() == null)
			{
				Debug.LogWarning("ShipStats does not have a CanvasGroup attached!", gameObject);
				sane = false;
			}

			return sane;
		}
	}
}

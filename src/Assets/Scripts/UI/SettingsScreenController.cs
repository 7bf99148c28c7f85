/*
 * Drives the settings screen, which holds one button per quality profile from QualityManager, a
 * custom-settings panel, a screenshot-mode toggle, cheat buttons and a device info readout. Start
 * builds the profile buttons, copies the current global quality and QualityManager effect levels
 * into the custom controls, and wires every button. Picking a profile applies it at once and
 * refreshes the info text. Apply writes the custom controls into the "custom" profile, applies it
 * and then loads the RefreshScreen scene. The dropdown index orders in updateCustomSettings and
 * ApplyCustomSettings must stay mirror images of each other.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using aldetor.server;
using aldetor.server.command;
using aldetor.server.response;
using aldetor.ui;
using UnityEngine.SceneManagement;

namespace aldetor {
	public class SettingsScreenController:IScreen {

		#region units
		public Text TextField;
		
		public Transform ButtonList;

		public GameObject ProfileButtonPrefab;
		public Toggle ScreenshotModeToggle;
		public Button CheatMissionsButton;
		public Button CheatCurrencyButton;
		public Button ResetButton;
		public Button LoadCloudButton;


		[Header("Custom Settings")]
		public Toggle NativeScreenSizeToggle;
		
		public Toggle AnisotropicToggle;
		public Dropdown ShaderQualityDropDown;
		public Dropdown AntiAliasDropDown;
		public Button ApplyButton;
		public Dropdown OnHitQuality;
		public Dropdown ExplosionQuality;
		public Dropdown CollectableQuality;

		#endregion

		void Start() {
			Debug.Log(GameUtil.GetSmallerPoTScreenResolution(new Vector2(1280, 720)));

			string[] names = QualityManager.Instance.AvailableConfigNames;
			for (int i = 0; i < names.Length; i++) {
				var entry = (GameObject) GameObject.Instantiate(ProfileButtonPrefab, Vector3.zero, Quaternion.identity);
				entry.transform.SetParent(ButtonList, false);
				
				// Declared inside the loop, so each button's listener selects its own profile
				// name.
				var name = names[i];

				var text = entry.GetComponentInChildren<Text>();
				// The label is optional on the prefab; a prefab without a Text child still gets a
				// working button.
				if (text) {
					text.text = name;
				}

				var button = entry.GetComponent<Button>();
				button.onClick.AddListener(() => {

					// SetCurrent runs first so ApplyGlobalSettings acts after the selection has
					// changed.
					QualityManager.Instance.SetCurrent(name);
					QualityManager.Instance.ApplyGlobalSettings();
					
					updateStatusText();
					
				});

			}

			ScreenshotModeToggle.isOn = CheatSettingsManager.Instance.ScreenshotMode;
			ScreenshotModeToggle.onValueChanged.AddListener(OnScreenshotModeChanged);

			// Runs before the Apply listener is attached, so the custom panel starts out showing
			// the active values rather than the dropdown defaults.
			updateCustomSettings();

			ApplyButton.onClick.AddListener(ApplyCustomSettings);

			// Without cheat permission the cheat buttons are hidden and get no listeners; the
			// currency handler still rechecks the flag when clicked.
			if (!ClientInfoManager.Instance.CheatsAllowed) {
				CheatMissionsButton.gameObject.SetActive(false);
				CheatCurrencyButton.gameObject.SetActive(false);
			} else {
				CheatMissionsButton.onClick.AddListener(onCheatMissionsButton);
				CheatCurrencyButton.onClick.AddListener(OnCheatCurrencyButton);
			}
			
			ResetButton.onClick.AddListener(() => { ScreenController.Instance.ShowErrorPopup(); });
			
			LoadCloudButton.onClick.AddListener(() => { CloudSaveManager.Instance.EnableCloudSave(); });
		}

		private void OnCheatCurrencyButton() {
			if (ClientInfoManager.Instance.CheatsAllowed) {
				WalletManager.Instance.CheatServerCurrency(100000);
			}
		}

		private void onCheatMissionsButton() {
			CheatSettingsManager.Instance.SetAllMissionsUnlocked(true);
		}

		void updateCustomSettings() {
			// Any anisotropic mode other than Disable, including a forced one, shows as on.
			if (QualitySettings.anisotropicFiltering != AnisotropicFiltering.Disable) {
				AnisotropicToggle.isOn = true;
			} else {
				AnisotropicToggle.isOn = false;
			}

			// Dropdown order is 8x, 4x, 2x, off at indices 0 to 3, so antiAliasing 4 selects index
			// 1; any other sample count leaves the dropdown where it was.
			if (QualitySettings.antiAliasing == 8) {
				AntiAliasDropDown.value = 0;
			}

			if (QualitySettings.antiAliasing == 4) {
				AntiAliasDropDown.value = 1;
			}

			if (QualitySettings.antiAliasing == 2) {
				AntiAliasDropDown.value = 2;
			}

			if (QualitySettings.antiAliasing == 0) {
				AntiAliasDropDown.value = 3;
			}

			// The shader quality dropdown index is the profile's QualityLevel used directly, so
			// its options must be listed in level order.
			this.ShaderQualityDropDown.value = QualityManager.Instance.CurrentConfig.QualityLevel;

			if (QualityManager.Instance.WeaponHitQuality == global::WeaponHitQuality.Low) {
				this.OnHitQuality.value = 0;
			} else if (QualityManager.Instance.WeaponHitQuality == global::WeaponHitQuality.Medium) {
				this.OnHitQuality.value = 1;
			} else if (QualityManager.Instance.WeaponHitQuality == global::WeaponHitQuality.High) {
				this.OnHitQuality.value = 2;
			}

			if (QualityManager.Instance.ExplosionQuality == aldetor.ExplosionQuality.Low) {
				this.ExplosionQuality.value = 0;
			} else if (QualityManager.Instance.ExplosionQuality == aldetor.ExplosionQuality.Medium) {
				this.ExplosionQuality.value = 1;
			} else if (QualityManager.Instance.ExplosionQuality == aldetor.ExplosionQuality.High) {
				this.ExplosionQuality.value = 2;
			}

			// Collectables have only two levels, so this dropdown uses indices 0 and 1 and has no
			// Medium.
			if (QualityManager.Instance.CollectableQuality == aldetor.CollectableQuality.Low) {
				this.CollectableQuality.value = 0;
			} else if (QualityManager.Instance.CollectableQuality == aldetor.CollectableQuality.High) {
				this.CollectableQuality.value = 1;
			}
		}

		void ApplyCustomSettings() {
			// The custom profile is selected before the writes below, which all go through
			// CurrentConfig.
			QualityManager.Instance.SetCurrent("custom");

			// Starts as off, so an unexpected dropdown index falls back to no anti-aliasing; index
			// 2, for instance, yields AA_2.
			AntiAliasSetting aa = AntiAliasSetting.AA_Off;
			if (AntiAliasDropDown.value == 0) {
				aa = AntiAliasSetting.AA_8;
			}
			if (AntiAliasDropDown.value == 1) {
				aa = AntiAliasSetting.AA_4;
			}
			if (AntiAliasDropDown.value == 2) {
				aa = AntiAliasSetting.AA_2;
			}
			if (AntiAliasDropDown.value == 3) {
				aa = AntiAliasSetting.AA_Off;
			}

			QualityManager.Instance.CurrentConfig.AntiAlias = aa;
			QualityManager.Instance.CurrentConfig.UseAnisotropicFitering = AnisotropicToggle.isOn;
			QualityManager.Instance.CurrentConfig.QualityLevel = ShaderQualityDropDown.value;
			// Global settings are applied from CurrentConfig here; the effect levels are set
			// afterwards through their own setters.
			QualityManager.Instance.ApplyGlobalSettings();

			// Indices 0 to 2 map to Low, Medium and High, the inverse of updateCustomSettings; an
			// index outside that range leaves the level unchanged.
			if (this.OnHitQuality.value == 0) {
				QualityManager.Instance.SetWeaponHitQuality(global::WeaponHitQuality.Low);
			} else if (this.OnHitQuality.value == 1) {
				QualityManager.Instance.SetWeaponHitQuality(global::WeaponHitQuality.Medium);
			} else if (this.OnHitQuality.value == 2) {
				QualityManager.Instance.SetWeaponHitQuality(global::WeaponHitQuality.High);
			}

			if (this.ExplosionQuality.value == 0) {
				QualityManager.Instance.SetExplosionQuality(aldetor.ExplosionQuality.Low);
			} else if (this.ExplosionQuality.value == 1) {
				QualityManager.Instance.SetExplosionQuality(aldetor.ExplosionQuality.Medium);
			} else if (this.ExplosionQuality.value == 2) {
				QualityManager.Instance.SetExplosionQuality(aldetor.ExplosionQuality.High);
			}

			if (this.CollectableQuality.value == 0) {
				QualityManager.Instance.SetCollectableQuality(aldetor.CollectableQuality.Low);
			}
			else if (this.CollectableQuality.value == 1) {
				QualityManager.Instance.SetCollectableQuality(aldetor.CollectableQuality.High);
			}


			// Every apply ends by loading RefreshScreen, after all settings have been written.
			SceneManager.LoadScene("RefreshScreen");
		}

		private void OnScreenshotModeChanged(bool _val) {
			CheatSettingsManager.Instance.SetScreenshotMode(_val);
		}

		/// <summary>
		/// The text is rebuilt from scratch each time: this first line assigns rather than appends,
		/// so repeated calls do not pile up text.
		/// </summary>
		void updateStatusText() {
			TextField.text = "System Info:" + System.Environment.NewLine + System.Environment.NewLine;
			TextField.text += "Model: " + SystemInfo.deviceModel + System.Environment.NewLine;
			TextField.text += "Screen: " + Screen.width + "x" + Screen.height + System.Environment.NewLine;
			TextField.text += "Active Resolution: " + Screen.currentResolution.width + "x" +
			                  Screen.currentResolution.height + System.Environment.NewLine;
			TextField.text += "Device year: " + QualityManager.Instance.GetDeviceYear() + System.Environment.NewLine;
			TextField.text += "OSVersion: " + SystemInfo.operatingSystem + System.Environment.NewLine;
			TextField.text += "GfxName: " + SystemInfo.graphicsDeviceName + System.Environment.NewLine;
		}

		public override void Init(object _data) {
		}

		/// <summary>
		/// Rebuilding here makes the readout reflect the values at the moment the screen is shown.
		/// </summary>
		public override void Show() {
			updateStatusText();
		}

		public override void FadeIn(Action _callback) {
			_callback();
		}

		public override void FadeOut(Action _callback) {
			_callback();
		}

		public override SerializableData Serialize() {
			return new SerializableData();
		}

		public override void Deserialize(SerializableData _data) {
		}
	}
}

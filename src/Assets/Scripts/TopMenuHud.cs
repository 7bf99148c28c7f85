/*
 * Top menu bar that shows the wallet currency as an eased count, the battery count with a recharge
 * timer, and either a back or a settings button depending on whether ScreenController can go back.
 * Start subscribes to WalletManager and ScreenController events and to the button clicks, and
 * OnDestroy removes them. The Google button is wired only on Android and hidden elsewhere. Fade
 * clips are optional, and FadeIn or FadeOut plays a clip only when the visibility flag actually
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;

using aldetor.util;
using aldetor.ui;
using aldetor.ui.settings;


namespace aldetor
{
	public class TopMenuHud : MonoBehaviour
	{
		[Header("Buttons")]
		public TutorialAwareButton BackButton;
		public TutorialAwareButton SettingsButton;
		public TutorialAwareButton GoogleButton;

		[Header("Currency")]
		public TutorialAwareButton CurrencyButton;
		public Text CurrencyAmount;
		public float Duration;
		public SplineEasing Easing;

		[Header("Battery")]
		public LocalizedText BatteryAmount;
		public LocalizedText BatteryTimer;

		[Header("Animations")]
		public AnimationClip FadeInClip;
		public AnimationClip FadeOutClip;

		[Header("Menus")]
		public IScreen SettingsScreenPrefab;
		public IScreen GoogleSettingsOverlay;
		public IScreen ShopScreen;

		private WalletManager walletManager;
		private ValueEasing currencyEasing;
		private Animation animationComp;
		/// <summary>
		/// Starts false, so the first FadeIn plays its clip.
		/// </summary>
		private bool visible = false;
		private float batteryTimerSeconds = -1.0f;

		private void Awake()
		{
			animationComp = gameObject.AddComponent<Animation>();
			// Either clip may be left unassigned; the matching fade then only updates the
			// visibility flag.
			if (FadeInClip)
			{
				animationComp.AddClip(FadeInClip, FadeInClip.name);
			}
			if (FadeOutClip)
			{
				animationComp.AddClip(FadeOutClip, FadeOutClip.name);
			}
		}

		void Start()
		{
			walletManager = WalletManager.Instance;
			walletManager.CurrencyChanged += onCurrencyChanged;
			walletManager.WalletUpdated += onWalletUpdated;

			// With no tween yet, the first value counts up from 0.
			SetCurrency(walletManager.Currency);


			ScreenController.Instance.ScreenChanged += onScreenChanged;
			UpdateBackButton();

			BackButton.ButtonClicked += onBackButtonClicked;
			CurrencyButton.ButtonClicked += onCurrencyButtonClicked;
			SettingsButton.ButtonClicked += onSettingsButtonClicked;
			if (Application.platform == RuntimePlatform.Android)
			{
				GoogleButton.ButtonClicked += onGoogleButtonClicked;
			}
			else
			{
				GoogleButton.gameObject.SetActive(false);
			}

			updateBatteryDisplay();
		}

		private void onWalletUpdated()
		{
			updateBatteryDisplay();
		}

		private void onGoogleButtonClicked()
		{
			ScreenController.Instance.PushOverlay(GoogleSettingsOverlay, null);
		}

		private void onScreenChanged()
		{
			UpdateBackButton();
		}

		private void UpdateBackButton()
		{
			// Exactly one of back and settings is shown at any time, and this is re-evaluated on
			// every screen change.
			BackButton.gameObject.SetActive(ScreenController.Instance.BackPossible);
			SettingsButton.gameObject.SetActive(!ScreenController.Instance.BackPossible);
		}

		private void onCurrencyButtonClicked()
		{
			ScreenController.Instance.PushScreen(ShopScreen, null);
		}

		private void onSettingsButtonClicked()
		{
			// Both callbacks pop the settings screen before doing anything else.
			aldetor.ui.settings.HangarSettingsScreen.Config config = new aldetor.ui.settings.HangarSettingsScreen.Config();
			config.SupportButtonCallback = () =>
			{
				ScreenController.Instance.PopScreen();
				const string mailto = "helpdesk@mail.example";
				// EscapeURL encodes spaces as '+', which mailto links do not decode as spaces, so
				// they are rewritten to %20.
				string subject = WWW.EscapeURL("Support Request - UserID: " + LocalDataManager.Instance.GetUserId()).Replace("+", "%20");
				Application.OpenURL("mailto:" + mailto + "?subject=" + subject);
			};
			config.CloseButtonCallback = () =>
			{
				ScreenController.Instance.PopScreen();
			};

			// The cloud save option is offered only on Android.
			config.hasCloudSaveOption = Application.platform == RuntimePlatform.Android;
			ScreenController.Instance.PushScreen(SettingsScreenPrefab, config);
		}

		private void SetCurrency(int _val)
		{
			// A new value continues from the running tween's current value, e.g. a tween at 40
			// heading to 100 that receives 150 restarts from 40 toward 150.
			float startValue = 0;
			if (currencyEasing != null)
			{
				startValue = currencyEasing.Current;
			}
			currencyEasing = new ValueEasing(startValue, _val, Duration, Easing);
		}

		private void onCurrencyChanged(int _val)
		{
			SetCurrency(_val);
		}

		private void OnDestroy()
		{
			BackButton.ButtonClicked -= onBackButtonClicked;
			CurrencyButton.ButtonClicked -= onCurrencyButtonClicked;
			SettingsButton.ButtonClicked -= onSettingsButtonClicked;
			GoogleButton.ButtonClicked -= onGoogleButtonClicked;

			walletManager.CurrencyChanged -= onCurrencyChanged;
			walletManager.WalletUpdated -= onWalletUpdated;

			// ScreenController may already be destroyed during teardown; Unity's bool check
			// catches that before unsubscribing.
			if (ScreenController.Instance)
			{
				ScreenController.Instance.ScreenChanged -= onScreenChanged;
			}
		}

		private void onBackButtonClicked()
		{
			ScreenController.Instance.DoBackButton();
		}

		private void updateBatteryDisplay()
		{
			// Shows the battery count against the maximum, and the recharge timer only while a
			// battery is loading.
			BatteryAmount.SetText(walletManager.BatteryCount, walletManager.MaxBatteries);

			if (walletManager.IsBatteryLoading)
			{
				BatteryTimer.gameObject.SetActive(true);
				batteryTimerSeconds = walletManager.SecondTillNextBattery;
				BatteryTimer.SetText(GameUtil.SecondsToText(batteryTimerSeconds));
			}
			else
			{
				BatteryTimer.gameObject.SetActive(false);

			}

		}

		private void Update()
		{
			// The finished tween is kept, so the label stops updating once the target is reached.
			if (currencyEasing != null && !currencyEasing.EndReached)
			{
				currencyEasing.Increase(Time.deltaTime);

				CurrencyAmount.text = Mathf.Round(currencyEasing.Current).ToString();
			}

			// Refreshed every frame, not just on WalletUpdated, so the recharge timer counts down
			// live.
			updateBatteryDisplay();
		}

		public void FadeIn()
		{
			if (!visible)
			{
				if (FadeInClip)
				{
					animationComp.Play(FadeInClip.name);
				}
			}
			// The flag is set even without a clip, so visibility stays consistent.
			visible = true;
		}

		public void FadeOut()
		{
			if (visible)
			{
				if (FadeOutClip)
				{
					animationComp.Play(FadeOutClip.name);
				}
			}
			visible = false;
		}
	}
}

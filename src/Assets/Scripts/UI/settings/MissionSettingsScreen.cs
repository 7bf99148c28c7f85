/*
 * Runs the in-mission settings panel. It loads music volume, effects volume and touch control mode
 * into its widgets, and writes each change straight back to the audio manager, the stored
 * preference and the scene's touch controller. Continue and Abort are handed to callbacks from a
 * Config, with Abort going through a confirmation overlay first. Volume settings are saved when
 * the screen fades out.
 */
using UnityEngine;

using System;

using aldetor.server;
using aldetor.server.command;
using aldetor.server.response;

using aldetor.util;

using UnityEngine.Advertisements;

namespace aldetor.ui.settings
{
	public class MissionSettingsScreen : IScreen
	{
		public UnityEngine.UI.Slider musicSlider;
		public UnityEngine.UI.Slider sfxSlider;
		public Checkbox controllModeFollowCB;
		public Checkbox controllModeFreeCB;

		public UnityEngine.UI.Button   AbortButton;
		public UnityEngine.UI.Button   ContinueButton;

		public IScreen ConfirmationPopup;

		public class Config
		{
			public bool     AllowAbort;
			public Action   ContinueCallback;
			public Action   AbortCallback;
		}

		private Config          config;
		private TouchController touchController;

		public override void Init(object _data)
		{
			// Init data that is not a Config leaves config null; the abort button then keeps
			// whatever active state it has in the scene, and Continue and Abort do nothing.
			config = _data as Config; 
			if(config != null)
			{
				AbortButton.gameObject.SetActive(config.AllowAbort);
			}
				
			// The two checkboxes are set as opposites from the one stored flag before their
			// handlers are attached, so this setup does not run onFreeChecked or onFollowChecked.
			controllModeFreeCB.Checked = LocalDataManager.Instance.UseFreeControlMode();
			controllModeFollowCB.Checked = !LocalDataManager.Instance.UseFreeControlMode();
			controllModeFollowCB.ValueChanged += onFollowChecked;
			controllModeFreeCB.ValueChanged += onFreeChecked;

			musicSlider.value = AudioVolumeManager.Instance.MusicVolume;
			sfxSlider.value =  AudioVolumeManager.Instance.SFXVolume;
			
			musicSlider.onValueChanged.AddListener(onMusicSlider);
			sfxSlider.onValueChanged.AddListener(onSfxSlider);

			AbortButton.onClick.AddListener(onAbortButton);
			ContinueButton.onClick.AddListener(onContinueButton);

			// Looked up once; when the scene has no TouchController, mode changes only update the
			// stored preference.
			touchController = FindObjectOfType<TouchController>(); 
		}

		private void onSfxSlider(float _val)
		{
			AudioVolumeManager.Instance.SFXVolume = _val;
		}

		private void onMusicSlider(float _val)
		{
			AudioVolumeManager.Instance.MusicVolume = _val;
		}

		private void onContinueButton()
		{
			if(config != null && config.ContinueCallback != null)
			{
				config.ContinueCallback();
			}
		}

		private void onAbortButton()
		{
			var conf = new AbortConfirmationOverlay.Config();
			conf.BackButtonCallback = () =>
			{
				ScreenController.Instance.PopOverlay();
			};
			conf.AbortButtonCallback = () =>
			{
				if(config != null && config.AbortCallback != null)
				{
					config.AbortCallback();
				}
			};
			ScreenController.Instance.PushOverlay(ConfirmationPopup, conf);
		}


		private void onFreeChecked(bool _b)
		{
			// Each checkbox handler forces the other checkbox to the opposite value, so exactly
			// one mode appears selected.
			controllModeFollowCB.Checked = !_b;
			LocalDataManager.Instance.SetFreeControlMode(_b);

			if(touchController != null)
			{
				touchController.SetTouchControlMode(_b ? TouchControllMode.Free : TouchControllMode.Follow);
			}
		}

		private void onFollowChecked(bool _b)
		{
			controllModeFreeCB.Checked = !_b;
			LocalDataManager.Instance.SetFreeControlMode(!_b);

			if(touchController != null)
			{
				touchController.SetTouchControlMode(_b ? TouchControllMode.Follow : TouchControllMode.Free);
			}
		}

		public override void Show()
		{
			// Pressing the overlay back button while this screen is up acts like Continue.
			ScreenController.Instance.OverwriteOverlayBackButtonCallback(onContinueButton);
		}

		public override void FadeIn(Action _callback)
		{
			_callback();
		}

		public override void FadeOut(Action _callback)
		{
			AudioVolumeManager.Instance.SaveSettings();
			_callback();
		}

		public override SerializableData Serialize()
		{
			return new SerializableData();
		}

		public override void Deserialize (SerializableData _data)
		{
			AudioVolumeManager.Instance.SaveSettings();
		}
	}
}

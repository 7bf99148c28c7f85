/*
 * Settings panel for audio volume, control mode, notifications and cloud save. Init copies the
 * stored values from LocalDataManager and AudioVolumeManager into the controls and only then
 * subscribes the change handlers, which write each change straight back. The background and
 * support buttons call the Config callbacks. Turning cloud save on can first require a Google Play
 * sign-in through an overlay. Volumes are persisted by SaveSettings when the screen fades out or
 * is deserialized.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using aldetor;
using aldetor.ui;
using aldetor.ui.settings;

namespace aldetor.ui.settings
{
    public class HangarSettingsScreen : IScreen
    {
        public Slider musicSlider;
        public Slider sfxSlider;

        public Checkbox controllModeFollowCB;
        public Checkbox controllModeFreeCB;
        public Checkbox NotificationsCB;

        public GameObject CloudSaveContainer;
        public Checkbox CloudSaveCB;

        public Button SupportButton;
        public Button BackgroundCatcher;
        public Button CheatButton;

        [Header("Screens")]
        public IScreen GoogleSignInOverlay;
        public IScreen CheatScreen;

        #region SCREEN_DATA
        public class Config
        {
            public bool hasCloudSaveOption = false;
            public Action<bool> CloudSaveChangedCallback;
            public Action SupportButtonCallback;
            public Action CloseButtonCallback;
        }
        #endregion // SCREEN_DATA

        private Config config;

        public override void Init(object _data)
        {
            //if cheats are not allowed, do not show cheat button
            if (!ClientInfoManager.Instance.CheatsAllowed)
            {
                this.CheatButton.gameObject.SetActive(false);
            }
            // Config may be null; then the cloud save row keeps its scene state and the support
            // and background buttons do nothing.
            this.config = _data as Config;

            // The two control mode boxes are set opposite each other from the one stored flag.
            this.controllModeFreeCB.Checked = LocalDataManager.Instance.UseFreeControlMode();
            this.controllModeFollowCB.Checked = !LocalDataManager.Instance.UseFreeControlMode();
            this.NotificationsCB.Checked = LocalDataManager.Instance.AreNotificationsAllowed();
            this.CloudSaveCB.Checked = (LocalDataManager.Instance.GetUseCloudSave());

            // Slider values are assigned before the listeners are added, so loading them does not
            // write back to AudioVolumeManager.
            this.musicSlider.value = AudioVolumeManager.Instance.MusicVolume;
            this.sfxSlider.value = AudioVolumeManager.Instance.SFXVolume;
            this.musicSlider.onValueChanged.AddListener(this.onMusicSlider);
            this.sfxSlider.onValueChanged.AddListener(this.onSfxSlider);

            // The checkbox handlers are likewise subscribed only after the starting Checked values
            // are set.
            this.controllModeFollowCB.ValueChanged += this.onFollowChecked;
            this.controllModeFreeCB.ValueChanged += this.onFreeChecked;
            this.NotificationsCB.ValueChanged += this.onNotificationChecked;

            if (this.config != null)
            {
                this.CloudSaveContainer.SetActive(this.config.hasCloudSaveOption);
            }
            this.CloudSaveCB.ValueChanged += this.onCloudSaveChecked;

            this.SupportButton.onClick.AddListener(this.onSupportButton);
            this.BackgroundCatcher.onClick.AddListener(this.onBackgroundClick);
            this.CheatButton.onClick.AddListener(this.onCheatButton);
        }

        void onCheatButton()
        {
            ScreenController.Instance.PushScreen(CheatScreen);
        }

        void onSfxSlider(float _val)
        {
            AudioVolumeManager.Instance.SFXVolume = _val;
        }

        void onMusicSlider(float _val)
        {
            AudioVolumeManager.Instance.MusicVolume = _val;
        }

        void onCloudSaveChecked(bool _b)
        {
            // Switching on without Google Play auto login unchecks the box again and asks for
            // sign-in; cloud save is enabled only once authentication succeeds.
            if (_b && !LocalDataManager.Instance.GetGooglePlayAutoLogin())
            {
                this.CloudSaveCB.Checked = false;
	
                SettingsGoogleSignInOverlay.Config c = new SettingsGoogleSignInOverlay.Config();
                c.CloseCallback = () =>
                {
                    ScreenController.Instance.PopOverlay();
                };

                c.SignInButtonCallback = () =>
                {
                    ScreenController.Instance.PopOverlay();
                    // Suspend handling is turned off while Social.localUser.Authenticate runs and
                    // restored in its callback.
                    GameContext.Instance.IgnoreSuspends();
                    Social.localUser.Authenticate((bool _success) => 
                    {
                        GameContext.Instance.RestoreSuspendBehaviour();
                        // The sign-in result is stored as the auto login flag, so after a success
                        // the next switch-on takes the branch below directly.
                        LocalDataManager.Instance.StoreGooglePlayAutoLogin(_success);
                        if (_success)
                        {
                            CloudSaveManager.Instance.EnableCloudSave();
                            LocalDataManager.Instance.StoreUseCloudSave(true);
                            // The box is re-checked from the stored value once cloud save is on;
                            // after a failed sign-in it stays unchecked.
                            this.CloudSaveCB.Checked = LocalDataManager.Instance.GetUseCloudSave();
                        }
                    });
                };

                ScreenController.Instance.PushOverlay(this.GoogleSignInOverlay, c);
            }
            else if (_b && LocalDataManager.Instance.GetGooglePlayAutoLogin())
            {
                // Already signed in: cloud save is stored as on and enabled at once, without an
                // overlay.
                LocalDataManager.Instance.StoreUseCloudSave(true);
                
                CloudSaveManager.Instance.EnableCloudSave();
            }
            else
            {
                // Unchecking stores false and disables cloud save.
                LocalDataManager.Instance.StoreUseCloudSave(false);
                CloudSaveManager.Instance.DisableCloudSave();
            }
        }

        void onSupportButton()
        {
            if (this.config != null && this.config.SupportButtonCallback != null)
            {
                this.config.SupportButtonCallback();
            }
        }

        void onBackgroundClick()
        {
            if (this.config != null && this.config.CloseButtonCallback != null)
            {
                this.config.CloseButtonCallback();
            }
        }

        void onNotificationChecked(bool _b)
        {
            LocalDataManager.Instance.SetNotificationsAllowed(_b);
        }

        void onFreeChecked(bool _b)
        {
            // Follow and free work as a pair: checking one sets the other to the opposite, and the
            // stored flag is true exactly when free is checked.
            this.controllModeFollowCB.Checked = !_b;
            LocalDataManager.Instance.SetFreeControlMode(_b);
        }

        void onFollowChecked(bool _b)
        {
            this.controllModeFreeCB.Checked = !_b;
            LocalDataManager.Instance.SetFreeControlMode(!_b);
        }

        public override void Show()
        {
        }

        public override void FadeIn(Action _callback)
        {
            _callback();
        }

        public override void FadeOut(Action _callback)
        {
            // Slider changes take effect live and are persisted here when the screen fades out.
            AudioVolumeManager.Instance.SaveSettings();
            _callback();
        }

        public override SerializableData Serialize()
        {
            return new SerializableData();
        }

        public override void Deserialize(SerializableData _data)
        {
            // Deserialize also persists the audio settings; the data passed in is not read.
            AudioVolumeManager.Instance.SaveSettings();
        }
    }
}

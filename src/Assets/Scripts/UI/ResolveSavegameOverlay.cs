/*
 * Overlay for choosing between a cloud and a local savegame. Init shows each save's creation time,
 * converted from server to local time, and its tech level, then wires the three buttons to the
 * matching callbacks in the Config. Each handler does nothing when no Config was given or its
 * callback is null. Show maps the overlay back button to the same action as the disable-cloud
 * button.
 */
using UnityEngine;
using UnityEngine.UI;
using aldetor.server.response;

namespace aldetor.ui {
	public class ResolveSavegameOverlay : IScreen {

		public class Config {
			public System.Action CloudButtonCallback;
			public System.Action LocalButtonCallback;
			public System.Action DisableCloudCallback;
			public UserInfoResponse localUser;
			public UserInfoResponse cloudUser;
		}

		public Button CloudButton;
		public LocalizedText CloudDateText;
		public LocalizedText CloudTechText;

		public Button LocalButton;
		public LocalizedText LocalDateText;
		public LocalizedText LocalTechText;

		public Button DisableCloudButton;

		 Config config;

		/// <summary>
		/// The buttons are wired even when _data is not a Config; in that case the texts keep their
		/// previous content and clicks are ignored.
		/// </summary>
		public override void Init(object _data) {
			config = _data as Config;
			if (config != null) {
				int cloudTime = ServerTimeManager.Instance.ServerToLocalTime(config.cloudUser.created);
				CloudDateText.SetText(GameUtil.UnixtimeToText(cloudTime));
				CloudTechText.SetText(config.cloudUser.techLevel);

				int localTime = ServerTimeManager.Instance.ServerToLocalTime(config.localUser.created);
				LocalDateText.SetText(GameUtil.UnixtimeToText(localTime));
				LocalTechText.SetText(config.localUser.techLevel);
			}
			CloudButton.onClick.AddListener(onCloudButton);
			LocalButton.onClick.AddListener(onLocalButton);
			DisableCloudButton.onClick.AddListener(onDisableCloudButton);
		}

		 void onDisableCloudButton() {
			if (config != null && config.DisableCloudCallback != null) {
				config.DisableCloudCallback();
			}
		}

		 void onLocalButton() {
			if (config != null && config.LocalButtonCallback != null) {
				config.LocalButtonCallback();
			}
		}

		 void onCloudButton() {
			if (config != null && config.CloudButtonCallback != null) {
				config.CloudButtonCallback();
			}
		}

		public override void Show() {
			ScreenController.Instance.OverwriteOverlayBackButtonCallback(() => {
				onDisableCloudButton();
			});
		}
		public override void FadeIn(System.Action _callback) {
			_callback();
		}
		public override void FadeOut(System.Action _callback) {
			_callback();
		}

		public override SerializableData Serialize() {
			return new SerializableData();
		}
		public override void Deserialize(SerializableData _data) {
			
		}
	}

}

/*
 * An overlay with one button whose behaviour comes from an optional Config passed to Init, and
 * otherwise from the serialized AutoClose field.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace aldetor.ui {
	public class SimpleOverlay : IScreen {

		public Button Button;
		public bool AutoClose;

		private Config config;

		void Start() {
			Button.onClick.AddListener(onButtonClicked);
		}

		private void onButtonClicked() {
			// When a Config is present its AutoClose replaces the inspector field; the overlay is
			// popped before the callback runs.
			if (config != null) {
				if (config.AutoClose) {
					ScreenController.Instance.PopOverlay();
				}
				
				if (config.ButtonClickedCallback != null) {
					config.ButtonClickedCallback();
				}
			} else if (AutoClose) {
				ScreenController.Instance.PopOverlay();
			}
		}

		public override void Init(object _data) {
			config = _data as Config;
		}

		public override void Show() {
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

		public class Config {
			public Action ButtonClickedCallback;
			public bool AutoClose;
		}
	}
}

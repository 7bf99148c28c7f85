/*
 * Shows either a countdown to the next allowed ad or the watch button, and passes watch clicks on
 * through WatchButtonClicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace aldetor.ui.shop {
	public class AdShopEntry: MonoBehaviour {
		public Button WatchButton;
		public GameObject TimerTransform;
		public Text TimerText;

		public event Action WatchButtonClicked;

		private int completionTime;

		public void SetCompletionTime(int _time) {
			completionTime = _time;

			// With a completion time of 1000 and a current time of 940, the timer shows the text
			// for 60 seconds and the button hides; at 1000 or later the button returns.
			if (GameUtil.UnixTime()<completionTime) {
				TimerTransform.SetActive(true);
				TimerText.text = GameUtil.SecondsToText(completionTime - GameUtil.UnixTime());
				WatchButton.gameObject.SetActive(false);
			}
			else {
				TimerTransform.SetActive(false);
				WatchButton.gameObject.SetActive(true);
			}
		}

		void Start() {
			WatchButton.onClick.AddListener(onWatchButton);
		}

		private void onWatchButton() {
			if (WatchButtonClicked != null) {
				WatchButtonClicked();
			}
		}

		private void Update() {
			var unix = GameUtil.UnixTime();

			// Checked again every frame; the countdown shows only while TimerText is active in the
			// hierarchy, and otherwise the timer hides and the button shows.
			if (unix<completionTime && TimerText.gameObject.activeInHierarchy) {
				TimerTransform.SetActive(true);
				TimerText.text = GameUtil.SecondsToText(completionTime - GameUtil.UnixTime());
				WatchButton.gameObject.SetActive(false);
			}
			else {
				TimerTransform.SetActive(false);
				WatchButton.gameObject.SetActive(true);
			}
		}
	}
}

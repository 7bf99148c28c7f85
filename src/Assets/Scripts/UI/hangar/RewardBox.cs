/*
 * Reward box with a countdown: SetCompletionTime stores a Unix time, and while that time is in the
 * future the label shows the remaining time and the button is disabled. Once it has passed, Update
 * hides the label, enables the button and runs a repeating highlight pulse; a click then stops the
 * pulse and calls AdvertButtonClicked.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using aldetor.util;

namespace aldetor.ui.hangar {
	public class RewardBox : MonoBehaviour {
		public Action AdvertButtonClicked;

		public Button BoxButton;
		public Text TimerLabel;

		/// <summary>
		/// Unix seconds; it defaults to 0, so before SetCompletionTime is called Update treats the
		/// time as passed and enables the button.
		/// </summary>
		int completionTime;

		[Header("Animation")]
		public CanvasGroup HighlightImage;
		public SplineEasing Easing;
		public float Duration;
		public float Factor;
		ValueEasing alphaEasing;
		bool waitState;

		// Use this for initialization
		void Start () {
			BoxButton.interactable = false;
			BoxButton.onClick.AddListener(onBoxButtonClicked);
		}

		 void onBoxButtonClicked() {
			if (AdvertButtonClicked != null) {
				// Update restarts the highlight on the next frame unless a future completion time
				// has been set in the meantime.
				stopHighlight();
				AdvertButtonClicked();
			}
		}

		public void SetCompletionTime(int _time) {
			completionTime = _time;
			if (GameUtil.UnixTime() < completionTime) {
				TimerLabel.gameObject.SetActive(true);
				TimerLabel.text = GameUtil.SecondsToText(completionTime-GameUtil.UnixTime());
				BoxButton.interactable = false;
				stopHighlight();
			}
			else {
				startHighlight();
				TimerLabel.gameObject.SetActive(false);
				BoxButton.interactable = true;
			}

		}

		 void startHighlight() {
			// Creates a pulse only when none is running, so Update calling this every frame does
			// not restart it.
			if (alphaEasing == null) {
				alphaEasing = new ValueEasing(0, 1, Duration, Easing);
				waitState = false;
				HighlightImage.alpha = 0;
				HighlightImage.transform.localScale = Vector3.one;
			}
		}

		 void stopHighlight() {
			alphaEasing = null;
			HighlightImage.alpha = 0;
			HighlightImage.transform.localScale = Vector3.one;
		}
		
		// Update is called once per frame
		void Update () {
			
			int t = GameUtil.UnixTime();
			// The countdown runs only while the label is active; once hidden, the box stays ready
			// until SetCompletionTime shows the label again.
			if (t < completionTime && TimerLabel.gameObject.activeInHierarchy) {
				TimerLabel.text = GameUtil.SecondsToText(completionTime-t);
				BoxButton.interactable = false;
				stopHighlight();
			}
			else {
				BoxButton.interactable = true;
				TimerLabel.gameObject.SetActive(false);
				startHighlight();
			}

			if (alphaEasing != null) {
				alphaEasing.Increase(Time.deltaTime);
				// The pulse phase fades alpha from 1 to 0 while scale grows from 1 to Factor, e.g.
				// Factor 1.5 at Current 0.5 gives alpha 0.5 and scale 1.25. The wait phase eases
				// from 0 to 0, keeping the image hidden at scale 1 for another Duration.
				HighlightImage.alpha = 1-alphaEasing.Current;
				if (waitState) {
					HighlightImage.alpha = 0;
				}

				float scale = Mathf.Lerp(1, Factor, alphaEasing.Current);
				HighlightImage.transform.localScale = new Vector3(scale,scale,1);
				if (alphaEasing.EndReached) {
					waitState = !waitState;
					if (!waitState) {
						alphaEasing = new ValueEasing(0, 1, Duration, Easing);
					}
					else {
						alphaEasing = new ValueEasing(0, 0, Duration, Easing);
					}
				}
			}
		}

	}

}

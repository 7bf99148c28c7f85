/*
 * Mission list entry: Selected shows or hides the highlight image, and Locked shows the lock image
 * and hides the mission text. Clicks on the Button on the same GameObject are forwarded to the
 * Clicked event, which is raised only when it has subscribers.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace aldetor.ui {
	public class MissionSelectButton : MonoBehaviour {

		[System.Serializable]
		public class MissionSelectButtonCategoryConfig {
			public aldetor.balancing.MissionCategory Category;
			public ImageToggleList ToggleList;
		}

		public Text MissionText;

		public Image SelectionHighlight;
		public Image LockedImage;

		public MissionSelectButtonCategoryConfig[] CategoryConfig;

		Button buttonComp;
		bool selected;
		bool locked;

		public event Action Clicked;

		public bool Selected {
			get { return selected; }
			set {
				selected = value;
				SelectionHighlight.enabled = selected;
			}
		}

		public bool Locked {
			get { return locked; }
			set {
				locked = value;
				LockedImage.enabled = locked;
				MissionText.enabled = !locked;
			}
		}

		public void SetText(string _text) {
			MissionText.text = _text;
		}

		// Use this for initialization
		void Start () {
			buttonComp = GetComponent<Button>();
			buttonComp.onClick.AddListener(onButtonClicked);
		}

		 void onButtonClicked()
		{
			if (Clicked != null) {
				Clicked();
			}
		}
	}

}

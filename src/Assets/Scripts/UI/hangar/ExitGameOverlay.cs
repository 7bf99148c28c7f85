/*
 * Runs an exit-game confirmation popup whose fade is driven frame by frame in Update. FadeIn and
 * FadeOut store an easing and a callback, and Update applies the eased value to both canvas groups
 * and the popup scale until the easing ends. The background and the No button pop the overlay, and
 * Yes fades to black and then quits the application.
 */
using UnityEngine;
using System;
using aldetor.util;
using UnityEngine.UI;

namespace aldetor.ui.hangar
{
	public class ExitGameOverlay : IScreen
	{


		/// <summary>
		/// Holds the callback of the fade in progress. A newer fade replaces it, so the older
		/// callback is never called.
		/// </summary>
		private Action animEndedCallback;

		[Header("Animation")]
		public float FadeTime;
		public SplineEasing FadeInEasing;
		public SplineEasing FadeOutEasing;
		
		ValueEasing alphaEasing;
		CanvasGroup canvasGroup;
		CanvasGroup popupCanvasGroup;



		public RectTransform PopupTransform;
		public Button BackgroundCatcher;
		public Button YesButton;
		public Button NoButton;


		void Start()
		{
			canvasGroup = BackgroundCatcher.gameObject.GetComponent<CanvasGroup>();
			// Both groups start invisible so nothing shows before FadeIn runs.
			canvasGroup.alpha = 0;

			popupCanvasGroup = PopupTransform.gameObject.GetComponent<CanvasGroup>();
			popupCanvasGroup.alpha = 0;

			
			BackgroundCatcher.onClick.AddListener(onCloseButton);
			YesButton.onClick.AddListener(onExitGameButton);
			NoButton.onClick.AddListener(onCloseButton);
		}

		void onExitGameButton ()
		{
			ScreenController.Instance.FadeScreenToBlack (0.3f, () => {
				UnityEngine.Application.Quit ();
			}
			);
		}

		void onCloseButton ()
		{
			ScreenController.Instance.PopOverlay();
		}

		public override void Init(object _data)
		{
		}

		public override void Show()
		{
			
		}

		public override void FadeIn(Action _callback)
		{
			alphaEasing = new ValueEasing(0, 1, FadeTime, FadeInEasing);
			animEndedCallback = _callback;
		}

		public override void FadeOut(Action _callback)
		{
			alphaEasing = new ValueEasing(1, 0, FadeTime, FadeOutEasing);
			animEndedCallback = _callback;
		}

		void Update()
		{
			if (alphaEasing != null)
			{
				alphaEasing.Increase(Time.deltaTime);
				// The background reaches at most 0.75 alpha, while the popup fades fully and
				// scales with the same value, e.g. 0.5 gives 0.375 background alpha and half size.
				canvasGroup.alpha = 0.75f * alphaEasing.Current;
				popupCanvasGroup.alpha = alphaEasing.Current;
				PopupTransform.localScale = new Vector3(alphaEasing.Current, alphaEasing.Current, 1);

				if (alphaEasing.EndReached)
				{
					// Both fields are cleared before the callback runs, so a callback that starts
					// another fade keeps its new easing and callback.
					alphaEasing = null;

					var cb = animEndedCallback;
					animEndedCallback = null;
					cb();
				}
			}
		}

		public override SerializableData Serialize()
		{
			return new SerializableData();
		}

		public override void Deserialize(SerializableData _data)
		{

		}
	}

	/// <summary>
	/// Two plain strings grouped so Unity can serialize them.
	/// </summary>
	[System.Serializable]
	public class RatingTrackingData
	{
		public string context;
		public string action;
	}
}

/*
 * Pause button that forwards its Button click to the Clicked event and fades its CanvasGroup in
 * and out with separate durations and easings. Interaction and raycast blocking switch when a fade
 * starts rather than when it ends: a button fading out can no longer be pressed, and a button
 * fading in can be pressed at once. DoSanityCheck warns if the Button or CanvasGroup that Awake
 * needs is missing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using aldetor.util;

namespace aldetor.ui
{
	public class PauseButton : MonoBehaviour, ISanityCheck
	{
		[Header("Fade In")]
		public float FadeTimeIn;
		public SplineEasing EasingIn;

		[Header("Fade Out")]
		public float FadeTimeOut;
		public SplineEasing EasingOut;

		private ValueEasing fadeEasing;
		private CanvasGroup canvasGroup;
		private Button button;

		public event Action Clicked;


		void Awake()
		{
			canvasGroup = GetComponent<CanvasGroup>();
			button = GetComponent<Button>();
			button.onClick.AddListener(onButtonClicked);
		}

		private void onButtonClicked()
		{
			// With no subscribers Clicked is null, so the click is dropped.
			if (Clicked != null)
			{
				Clicked();
			}
		}

		public void FadeIn()
		{
			// Both fades start from the current alpha, so reversing mid-fade does not jump.
			fadeEasing = new ValueEasing(canvasGroup.alpha, 1, FadeTimeIn, EasingIn);
			canvasGroup.blocksRaycasts = true;
			canvasGroup.interactable = true;
		}

		public void FadeOut()
		{
			fadeEasing = new ValueEasing(canvasGroup.alpha, 0, FadeTimeOut, EasingOut);
			canvasGroup.blocksRaycasts = false;
			canvasGroup.interactable = false;
		}

		void Update()
		{
			if (fadeEasing != null)
			{
				fadeEasing.Increase(Time.deltaTime);

				canvasGroup.alpha = fadeEasing.Current;

				if (fadeEasing.EndReached)
				{
					fadeEasing = null;
				}
			}
		}


		public bool DoSanityCheck()
		{
			bool sane = true;

			// These are the components Awake fetches; a missing one is logged and makes the check
			// return false, and both are checked even if the first fails.
			if (GetComponent<Button>() == null)
			{
			    Debug.LogWarning("PauseButton does not have a Button attached!", gameObject);
				sane = false;
			}

			if (GetComponent<CanvasGroup>() == null)
			{
				Debug.LogWarning("PauseButton does not have a CanvasGroup attached!", gameObject);
				sane = false;
			}

			return sane;
		}
	}
}

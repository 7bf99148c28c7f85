/*
 * Popup telling the player how many credits are missing, with a close path and a shop path handed
 * to callbacks in the Config. The popup scales and fades in over a background dimmed to 75%.
 * FadeIn or FadeOut sets an easing, Update drives it frame by frame, and the caller's callback
 * runs when the easing ends.
 */
using UnityEngine;
using Facebook.Unity;
using aldetor.util;
using UnityEngine.UI;
using System;

namespace aldetor.ui.shiplevel
{
	public class NotEnoughCreditsOverlay : IScreen
	{
		public UnityEngine.UI.Button BackgroundCatcher;
		public RectTransform PopupTransform;
		public UnityEngine.UI.Button CloseButton;
		public UnityEngine.UI.Button ShopButton;

		public LocalizedText Text;
		

		[Header("Animation")]
		public float FadeTime;
		public SplineEasing FadeInEasing;
		public SplineEasing FadeOutEasing;



		private Action animEndedCallback;
		private ValueEasing alphaEasing;

		private CanvasGroup canvasGroup;
		private CanvasGroup popupCanvasGroup;

		public class Config
		{
			public int requiredCredits;
			public Action closeButtonCallback;
			public Action shopButtonCallback;
		}

		private Config config;

		/// <summary>
		/// Setup happens in Start rather than Init; Unity runs Start before this object's first
		/// Update, so the canvas groups exist before any easing is applied.
		/// </summary>
		private void Start()
		{
			canvasGroup = BackgroundCatcher.gameObject.GetComponent<CanvasGroup>();
			canvasGroup.alpha = 0;

			popupCanvasGroup = PopupTransform.gameObject.GetComponent<CanvasGroup>();
			popupCanvasGroup.alpha = 0;

			CloseButton.onClick.AddListener(onCloseButton);
			// Tapping outside the popup counts as pressing Close.
			BackgroundCatcher.onClick.AddListener(onCloseButton);
			ShopButton.onClick.AddListener(onShopButton);
		}

		private void onShopButton()
		{
			if(config != null && config.shopButtonCallback != null)
			{
				config.shopButtonCallback();
			}
		}

		private void onCloseButton()
		{
			if(config != null && config.closeButtonCallback != null)
			{
				config.closeButtonCallback();
			}
		}

		public override void Init(object _data)
		{
			config = _data as Config;
			if(config != null)
			{
				// Only the credit amount is passed to the localized text; with no Config the text
				// stays as it was.
				Text.SetText(config.requiredCredits);
			}
		}

		public override void Show()
		{

		}


		public override void FadeIn(Action _callback)
		{
			alphaEasing = new ValueEasing(0f, 1, FadeTime, FadeInEasing);
			animEndedCallback = _callback;
		}

		public override void FadeOut(Action _callback)
		{
			alphaEasing = new ValueEasing(1f, 0, FadeTime, FadeOutEasing);
			animEndedCallback = _callback;
		}

		private void Update()
		{
			if(alphaEasing != null)
			{
				alphaEasing.Increase(Time.deltaTime);
				canvasGroup.alpha = 0.75f * alphaEasing.Current;
				popupCanvasGroup.alpha = alphaEasing.Current;
				PopupTransform.localScale = new Vector3(alphaEasing.Current, alphaEasing.Current, 1f);

				if(alphaEasing.EndReached)
				{
					// Cleared before invoking so a callback that starts another fade keeps its new
					// easing.
					alphaEasing = null;
					Action handle = animEndedCallback;
					animEndedCallback = null;
					handle();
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
}

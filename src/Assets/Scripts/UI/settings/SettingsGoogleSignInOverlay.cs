/*
 * Shows a sign-in popup that fades and scales in over a dimmed background, and hands taps on the
 * sign-in button or the background to callbacks from the Config. FadeIn and FadeOut only start an
 * easing; Update advances it each frame and calls the stored callback once it ends.
 */
using UnityEngine;
using Facebook.Unity;
using aldetor.util;
using UnityEngine.UI;
using System;

namespace aldetor.ui.settings
{
	public class SettingsGoogleSignInOverlay : IScreen
	{
		public Transform PopupTransform;

		public UnityEngine.UI.Button BackgroundCatcher;

		public Button SignInButton;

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
			public Action CloseCallback;
			public Action SignInButtonCallback;
		}

		private Config config;

		public override void Init(object _data)
		{
			config = _data as Config;
			canvasGroup = BackgroundCatcher.gameObject.GetComponent<CanvasGroup>();
			// Both groups start transparent so nothing shows before FadeIn begins.
			canvasGroup.alpha = 0;

			popupCanvasGroup = PopupTransform.gameObject.GetComponent<CanvasGroup>();
			popupCanvasGroup.alpha = 0;

			BackgroundCatcher.onClick.AddListener(onBackgroundCatcher);
			SignInButton.onClick.AddListener(onSignInButton);
		}

		private void onSignInButton()
		{
			if(config != null && config.SignInButtonCallback != null)
			{
				config.SignInButtonCallback();
			}
		}

		private void onBackgroundCatcher()
		{
			if(config != null && config.CloseCallback != null)
			{
				config.CloseCallback();
			}
		}

		public override void Show()
		{

		}


		public override void FadeIn(Action _callback)
		{
			alphaEasing = new ValueEasing(0f, 1f, FadeTime, FadeInEasing);
			animEndedCallback = _callback;
		}

		public override void FadeOut(Action _callback)
		{
			alphaEasing = new ValueEasing(1f, 0f, FadeTime, FadeOutEasing);
			animEndedCallback = _callback;
		}

		private void Update()
		{
			if(alphaEasing != null)
			{
				alphaEasing.Increase(Time.deltaTime);
				// The background only reaches 75% opacity, while the popup's alpha and scale both
				// follow the eased value, so at 0.5 the background is at 0.375 and the popup is
				// half size.
				canvasGroup.alpha = 0.75f * alphaEasing.Current;
				popupCanvasGroup.alpha = alphaEasing.Current;
				PopupTransform.localScale = new Vector3(alphaEasing.Current, alphaEasing.Current, 1);

				if(alphaEasing.EndReached)
				{
					// Easing and callback are cleared before the callback runs, so a callback that
					// starts a new fade keeps its new easing.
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

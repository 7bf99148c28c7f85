/*
 * Feedback prompt overlay. Init takes a Config whose callbacks run when the feedback button is
 * pressed, or the background or back button is used to close. FadeIn and FadeOut start an easing
 * that Update applies each frame to the dimmed background and the popup. When the easing ends, the
 * fade callback runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using aldetor.util;

namespace aldetor.ui.rating
{
    public class FeedbackOverlay : IScreen
    {
		[Header("Animation")]
		public float FadeTime = 0.5f;
		public SplineEasing FadeInEasing = SplineEasing.InElasticCubic;
		public SplineEasing FadeOutEasing = SplineEasing.OutCubic;

		private Action animEndedCallback;
		private ValueEasing alphaEasing = null;
		
		public Button BackgroundCatcher;
		private CanvasGroup canvasGroup;
		
		public Button FeedbackButton;

		public Transform PopupTransform;
		private CanvasGroup popupCanvasGroup;

		public class Config
		{
			public Action CloseCallback;
			public Action FeedbackCallback;
		}
		private Config config;

		void Awake()
		{
			// Both canvas groups start fully transparent, so nothing shows before FadeIn.
			this.canvasGroup = BackgroundCatcher.gameObject.GetComponent<CanvasGroup>();
			this.canvasGroup.alpha = 0.0f;
			
			this.popupCanvasGroup = this.PopupTransform.gameObject.GetComponent<CanvasGroup>();
			this.popupCanvasGroup.alpha = 0.0f;
		}

		public override void Init(object _data)
		{
			// Data that is not a Config leaves config null, and the buttons then do nothing.
			this.config = _data as Config;
			
			BackgroundCatcher.onClick.AddListener(onClose);
			FeedbackButton.onClick.AddListener(onFeedbackButton);
		}

		void onFeedbackButton()
		{
			if (this.config != null && this.config.FeedbackCallback != null)
			{
				this.config.FeedbackCallback();
			}
		}

		void onClose()
		{
			if (this.config != null && this.config.CloseCallback != null)
			{
				this.config.CloseCallback();
			}
		}

		public override void Show()
		{
			// Routes the back button to the same close handling as a background click.
			ScreenController.Instance.OverwriteOverlayBackButtonCallback(onClose);
		}

		public override void FadeIn(Action _callback)
		{
			this.alphaEasing = new ValueEasing(0.0f, 1.0f, this.FadeTime, this.FadeInEasing);
			this.animEndedCallback = _callback;
		}

		public override void FadeOut(Action _callback)
		{
			this.alphaEasing = new ValueEasing(1.0f, 0.0f, this.FadeTime, this.FadeOutEasing);
			this.animEndedCallback = _callback;
		}

		void Update()
		{
			if (this.alphaEasing != null)
			{
				this.alphaEasing.Increase(Time.deltaTime);
				// The background reaches at most 0.75 alpha, while the popup fades and scales with
				// the full eased value. At Current 0.5 the background is 0.375 and the popup is
				// half size at half opacity.
				this.canvasGroup.alpha = 0.75f * this.alphaEasing.Current;
				this.popupCanvasGroup.alpha = this.alphaEasing.Current;
				this.PopupTransform.localScale = new Vector3(
					alphaEasing.Current, 
					alphaEasing.Current,
					1.0f
					);
				
				if (this.alphaEasing.EndReached)
				{
					// The easing is dropped and the callback cleared before it runs, so a callback
					// that starts a new fade is not overwritten.
					this.alphaEasing = null;
					Action cb = this.animEndedCallback;
					this.animEndedCallback = null;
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
}

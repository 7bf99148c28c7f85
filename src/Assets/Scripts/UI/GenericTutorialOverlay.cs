/*
 * A tutorial popup screen that Init fills from a Config, showing an image and text on the left or
 * right side, and that forwards close-button clicks to the config's callback. Fades finish at
 * once, and serialization stores nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using aldetor.util;

namespace aldetor.ui
{
    public class GenericTutorialOverlay : IScreen
    {
        public Image LeftImage;
        public TextIteratorBehaviour LeftText;
        public Image RightImage;
        public TextIteratorBehaviour RightText;
        public Button CloseButton;

        [Header("Animation")]
        public float FadeTime;
        public SplineEasing FadeInEasing;
        public SplineEasing FadeOutEasing;

        Action animEndedCallback;

        ValueEasing alphaEasing;

        CanvasGroup canvasGroup;
        CanvasGroup popupCanvasGroup;

        Config config;

        void Awake()
        {
            // Registered once; the callback is read from config at click time, so a later Init
            // changes which callback runs.
            CloseButton.onClick.AddListener(onOverlayClicked);
        }

        void onOverlayClicked()
        {
            // Before Init, or with no callback set, a click does nothing.
            if (config != null && config.OverlayClickedCallback != null)
            {
                config.OverlayClickedCallback();
            }
        }

        public override void Init(object _data)
        {
            // Any argument that is not a Config leaves config null, keeps the previous image and
            // text, and makes clicks inert.
            config = _data as Config;
            if (config != null)
            {
                LeftImage.gameObject.SetActive(config.position == TutorialPopupPosition.Left);
                LeftText.gameObject.SetActive(config.position == TutorialPopupPosition.Left);
                RightImage.gameObject.SetActive(config.position == TutorialPopupPosition.Right);
                RightText.gameObject.SetActive(config.position == TutorialPopupPosition.Right);

                // Defaults to the left pair, so any position other than Right writes into the left
                // pair, which is only shown when position is Left.
                Image img = LeftImage;
                TextIteratorBehaviour text = LeftText;
                if (config.position == TutorialPopupPosition.Right)
                {
                    img = RightImage;
                    text = RightText;
                }

                img.sprite = config.image;
                text.SetText(config.text);
            }
        }

        public override void Show()
        {
			
        }

        public override void FadeIn(Action _callback)
        {
            // Completes synchronously in the same call, so _callback must not be null.
            _callback();
        }

        public override void FadeOut(Action _callback)
        {
            _callback();
        }

        public override SerializableData Serialize()
        {
            return new SerializableData();
        }

        public override void Deserialize(SerializableData _data)
        {

        }

		/// <summary>
		/// Init data: image and text go to the side that position selects, and
		/// OverlayClickedCallback runs on each close-button click.
		/// </summary>
		public class Config
		{
			public Sprite image;
			public string text;
			public TutorialPopupPosition position;
			public Action OverlayClickedCallback;
		}
    }
}

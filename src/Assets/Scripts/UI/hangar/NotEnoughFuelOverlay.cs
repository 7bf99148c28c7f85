/*
 * Shows a modal overlay for a player with no fuel, offering to buy fuel or watch an ad. The caller
 * passes a Config to Init, which fills both cost labels and shows one of two button rows depending
 * on AdAllowed. Button clicks and background taps are forwarded to the config's callbacks and do
 * nothing if no config or callback is set. FadeIn and FadeOut start an easing that Update advances
 * every frame, driving background alpha, popup alpha and popup scale, and the completion callback
 * fires once at the end.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace aldetor.ui.hangar
{
    public class NotEnoughFuelOverlay : IScreen
    {
        public Button BackgroundCatcher;
        public RectTransform PopupTransform;
        public BuyAndWatchButton WithAdTransform;
        public BuyAndWatchButton WithoutAdTransform;

        [Header("Animation")]
        public float FadeTime;
        public util.SplineEasing FadeInEasing;
        public util.SplineEasing FadeOutEasing;
        private Action animEndedCallback;
        private util.ValueEasing alphaEasing;

        private CanvasGroup canvasGroup;
        private CanvasGroup popupCanvasGroup;

        private Config config;

        /// <summary>
        /// Both canvas groups start fully transparent, so nothing shows until FadeIn; the
        /// background and popup objects need CanvasGroup components.
        /// </summary>
        private void Start()
        {
            canvasGroup = BackgroundCatcher.gameObject.GetComponent<CanvasGroup>();
            canvasGroup.alpha = 0.0f;
            popupCanvasGroup = PopupTransform.gameObject.GetComponent<CanvasGroup>();
            popupCanvasGroup.alpha = 0.0f;

            BackgroundCatcher.onClick.AddListener(onCloseButton);

            // Both rows share the same handlers; only the active row can receive clicks.
            WithAdTransform.BuyButtonClicked += onBuyButtonClicked;
            WithAdTransform.WatchButtonClicked += onWatchButtonClicked;
            WithoutAdTransform.BuyButtonClicked += onBuyButtonClicked;
            WithoutAdTransform.WatchButtonClicked += onWatchButtonClicked;
        }

        private void onWatchButtonClicked()
        {
            if(config != null && config.WatchButtonCallback != null)
            {
                config.WatchButtonCallback();
            }
        }

        private void onBuyButtonClicked()
        {
            if(config != null && config.BuyButtonCallback != null)
            {
                config.BuyButtonCallback();
            }
        }

        private void onCloseButton()
        {
            if(config != null && config.CloseButtonCallback != null)
            {
                config.CloseButtonCallback();
            }
        }

        public override void Init(object _data)
        {
            // A missing or wrong-typed argument leaves config null, which turns every button into
            // a no-op.
            config = _data as Config;
            if(config != null)
            {
                WithAdTransform.Cost.text = config.Cost.ToString();
                WithoutAdTransform.Cost.text = config.Cost.ToString();
                WithAdTransform.gameObject.SetActive(config.AdAllowed);
                WithoutAdTransform.gameObject.SetActive(!config.AdAllowed);
            }
        }

        public override void Show()
        {
        }

        public override void FadeIn(Action _callback)
        {
            alphaEasing = new util.ValueEasing(0.0f, 1.0f, FadeTime, FadeInEasing);
            animEndedCallback = _callback;
        }

        public override void FadeOut(Action _callback)
        {
            alphaEasing = new util.ValueEasing(1.0f, 0.0f, FadeTime, FadeOutEasing);
            animEndedCallback = _callback;
        }

        /// <summary>
        /// The easing runs on Time.deltaTime, so its speed follows the game's time scale.
        /// </summary>
        void Update()
        {
            if(alphaEasing != null)
            {
                alphaEasing.Increase(Time.deltaTime);
                // The background stops at 75 percent opacity while the popup fades and scales
                // fully; e.g. Current 0.5 gives background alpha 0.375, popup alpha 0.5 and half
                // scale.
                canvasGroup.alpha = 0.75f * alphaEasing.Current;
                popupCanvasGroup.alpha = alphaEasing.Current;
                PopupTransform.localScale = new Vector3(alphaEasing.Current, alphaEasing.Current, 1);

                if (alphaEasing.EndReached)
                {
                    // The easing and callback are cleared before the call, so the callback fires
                    // once and may start a new fade.
                    alphaEasing = null;
                    Action callback = animEndedCallback;
                    animEndedCallback = null;
                    callback();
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

        /// <summary>
        /// Filled by the caller before Init; the cost is shown in both rows and each action is an
        /// optional callback.
        /// </summary>
        public class Config
        {
            public Int32 Cost;
            public Boolean AdAllowed;
            public Action CloseButtonCallback;
            public Action BuyButtonCallback;
            public Action WatchButtonCallback;
        }
    }
}

/*
 * Confirmation overlay with abort and back actions. Init stores a Config of callbacks and wires
 * the buttons, and a tap on the background click catcher counts as back. Fades finish at once and
 * nothing is serialized.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace aldetor.ui
{
    public class AbortConfirmationOverlay : IScreen
    {
        public Button AbortButton;
        public Button BackButton;
        public Button ClickCatcher;

        private Config config;

        public class Config
        {
            public Action AbortButtonCallback;
            public Action BackButtonCallback;
        }

        public override void Init(object _data)
        {
            // Listeners are added on every Init, so initializing the same instance twice makes
            // each click run its callback twice.
            config = _data as Config;

            AbortButton.onClick.AddListener(onAbortButton);
            BackButton.onClick.AddListener(onBackButton);
            ClickCatcher.onClick.AddListener(onBackButton);
        }

        /// <summary>
        /// The overlay does not close itself; a callback has to pop it if that is wanted. A missing
        /// Config makes both buttons do nothing.
        /// </summary>
        void onBackButton()
        {
            if (config != null && config.BackButtonCallback != null)
            {
                config.BackButtonCallback();
            }
        }

        void onAbortButton()
        {
            if (config != null && config.AbortButtonCallback != null)
            {
                config.AbortButtonCallback();
            }
        }

        public override void Show()
        {
        }

        public override void FadeIn(Action _callback)
        {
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
    }
}

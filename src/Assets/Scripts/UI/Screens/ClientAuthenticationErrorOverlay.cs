/*
 * Overlay that displays a user id and offers two choices, retry and new user. Each button pops the
 * overlay first and then runs the matching callback from the Config passed to Init. Fades complete
 * at once and no state is kept.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace aldetor.ui
{
    public class ClientAuthenticationErrorOverlay : IScreen
    {
        public Button RetryButton;
        public Button NewUserButton;
        public LocalizedText UserIdLabel;

        private Config config;

        public class Config
        {
            public string userId;
            public Action OnRetryCallback;
            public Action OnNewUserCallback;
        }
   
        public override void Init(object _data)
        {
            config = _data as Config;
            if (config != null)
            {
                // Data of another type leaves config null, so the label keeps its previous text.
                UserIdLabel.SetText(config.userId);
            }
        }
        
        public override void Show()
        {
            // Listeners are added in Show, not Init, so each extra Show on the same instance makes
            // a click run its handler once more.
            RetryButton.onClick.AddListener(onRetryButtonClicked);
            NewUserButton.onClick.AddListener(onNewUserButtonClicked);
        }

        void onNewUserButtonClicked()
        {
            // The overlay is popped even when config or the callback is missing.
            ScreenController.Instance.PopOverlay();
            if (config != null && config.OnNewUserCallback != null)
            {
                config.OnNewUserCallback();
            }
        }

        void onRetryButtonClicked()
        {
            ScreenController.Instance.PopOverlay();
            if (config != null && config.OnRetryCallback != null)
            {
                config.OnRetryCallback();
            }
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

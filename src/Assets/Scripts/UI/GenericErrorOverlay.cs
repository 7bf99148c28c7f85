/*
 * Error overlay whose Init takes a Configuration that fills the header and body text. The OK
 * button pops the overlay, runs a callback, or does both, as the configuration says. Fades
 * complete at once and no state is serialized.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace aldetor.ui
{
    public class GenericErrorOverlay : IScreen
    {
        public class Configuration
        {
            public string Header;
            public String text;
            public bool autoClose;
            public Action callback;
        }

        public Text Header;
        public Text Text;
        public Button OKButton;

        private Configuration config;

        // Use this for initialization
        void Start()
        {
            OKButton.onClick.AddListener(onButtonClicked);
        }

        void onButtonClicked()
        {
            if (config != null)
            {
                // With autoClose, the pop is requested before the callback runs. Without a
                // Configuration, the OK button does nothing at all.
                if (config.autoClose)
                {
                    ScreenController.Instance.PopOverlay();
                }

                if (config.callback != null)
                {
                    config.callback();
                }
            }
        }

        public override void Init(object _data)
        {
            // Data of any other type leaves config null, so the labels keep their previous text
            // and clicks are ignored.
            config = (_data as Configuration);
            if (config != null)
            {
                Header.text = config.Header;
                Text.text = config.text;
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

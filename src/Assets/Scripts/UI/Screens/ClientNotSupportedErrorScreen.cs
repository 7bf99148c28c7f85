/*
 * Screen with a single OK button whose action comes from the ScreenData given to Init. It does
 * nothing else: fades finish at once and no state is saved.
 */
using aldetor.ui;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace aldetor.ui
{

    public class ClientNotSupportedErrorScreen : IScreen
    {
        public Button OKButton;

        public class ScreenData
        {
            public Action OKButtonCallback;
        }

        private ScreenData screenInitData;

        // Use this for initialization
        void Start()
        {
            // Wired in Start, so the listener exists only once the component has started.
            OKButton.onClick.AddListener(onOKButtonClicked);
        }

        void onOKButtonClicked()
        {
            if (screenInitData != null && screenInitData.OKButtonCallback != null)
            {
                screenInitData.OKButtonCallback();
            }
        }

        public override void Init(object _data)
        {
            ScreenData init = _data as ScreenData;
            // Null or data of another type keeps any previously stored ScreenData instead of
            // clearing it.
            if (init != null)
            {
                screenInitData = init;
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

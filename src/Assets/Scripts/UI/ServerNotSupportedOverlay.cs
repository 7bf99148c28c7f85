/*
 * Overlay with one OK button that calls the OKButtonCallback passed in through Init; it has no
 * fade animation and saves no state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace aldetor.ui
{
    public class ServerNotSupportedOverlay : IScreen
    {
        public Button OKButton;

        public class ScreenData
        {
            public Action OKButtonCallback;
        }
        private ScreenData screenInitData;

        void Start()
        {
            OKButton.onClick.AddListener(this.onOKButtonClicked);
        }

        void onOKButtonClicked()
        {
            if (this.screenInitData != null && 
                this.screenInitData.OKButtonCallback != null)
            {
                this.screenInitData.OKButtonCallback();
            }
        }

        public override void Init(object _data)
        {
            // Data of another type, or null, is ignored and keeps any ScreenData set earlier; with
            // none set, OK does nothing.
            ScreenData data = _data as ScreenData;
            if (data != null)
            {
                this.screenInitData = data;
            }
        }

        public override void Show()
        {
        }

        public override void FadeIn(Action _callback)
        {
            // Completes at once, so the screen controller carries on within the same call.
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

/*
 * Pause overlay whose behaviour comes from a Config passed to Init: whether Abort is shown, and
 * which callbacks Continue and Abort run. Abort does not act directly; it pushes a confirmation
 * overlay whose back button pops it and whose abort button runs the configured abort callback. Two
 * toggles switch the static touch control mode between Free and Follow. Show redirects the overlay
 * back button to the Continue action, and fades complete immediately.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


namespace aldetor
{

    public class PauseMenuController : IScreen
    {
        public GameObject UI;
        public Button ContinueBtn;
        public Button AbortBtn;

        public Toggle ConstrainedTgl;
        public Toggle FreeTgl;


        public ui.AbortConfirmationOverlay ConfirmationPopup;

        public class Config
        {
            public bool AllowAbort;
            public Action ContinueCallback;
            public Action AbortCallback;
        }

        private Config config;
        private void Start()
        {
            ContinueBtn.onClick.AddListener(onContinueButton);
            AbortBtn.onClick.AddListener(onAbortButton);

            FreeTgl.onValueChanged.AddListener(OnFreeToggle);
            ConstrainedTgl.onValueChanged.AddListener(OnConstrainedToggle);


            // Reflects the current static mode in the toggles; any mode other than Free is shown
            // as Constrained.
            if(GameStateManager.touchControllMode == TouchControllMode.Free)
            {
                FreeTgl.isOn = true;
            }
            else
            {
                ConstrainedTgl.isOn = true;
            }

        }

        void OnConstrainedToggle(bool _value)
        {
            // Only the switch to on writes the mode; turning a toggle off changes nothing.
            if (_value)
            {
                GameStateManager.touchControllMode = TouchControllMode.Follow;
            }
        }

        void OnFreeToggle(bool _value)
        {
            if (_value)
            {
                GameStateManager.touchControllMode = TouchControllMode.Free;
            }
        }

        private void onAbortButton()
        {
            ui.AbortConfirmationOverlay.Config cfg = new ui.AbortConfirmationOverlay.Config();

            cfg.BackButtonCallback = ()=> 
            {
                ScreenController.Instance.PopOverlay();
            };

            cfg.AbortButtonCallback = () =>
            {

                // With a null config or a missing AbortCallback, the confirm button does nothing.
                if(config != null)
                {
                    if(config.AbortCallback != null)
                    {
                        config.AbortCallback();
                    }
                }
            };

            ScreenController.Instance.PushOverlay(ConfirmationPopup, cfg);
        }

        private void onContinueButton()
        {
            if (config != null)
            {
                if (config.ContinueCallback != null)
                {
                    config.ContinueCallback();
                }
            }
        }

        public bool IsVisible { get { return UI.activeInHierarchy; } }
        public override void Init(object _data)
        {
            // A non-Config argument yields null here. Abort visibility is then left as it was, and
            // both buttons do nothing.
            config = _data as Config;

            if (config != null)
            {
                AbortBtn.gameObject.SetActive(config.AllowAbort);
            }
        }
        public override void Show()
        {

            // Makes the back button behave exactly like Continue while this overlay is shown.
            ScreenController.Instance.OverwriteOverlayBackButtonCallback(()=>
            {
                onContinueButton();
            });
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

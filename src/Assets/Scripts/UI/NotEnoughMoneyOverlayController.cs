/*
 * Overlay screen that only activates its UI on Show. It pops itself off the ScreenController
 * overlay stack when Close is pressed. It has no fade animation, since FadeIn and FadeOut call
 * their callback at once, and it keeps no serialized state.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace aldetor
{
    public class NotEnoughMoneyOverlayController : IScreen
    {
        public GameObject UI;
        public Button CloseButton;

        void Start()
        {
            CloseButton.onClick.AddListener(OnCloseButtonClicked);
        }

        void OnCloseButtonClicked()
        {
            ScreenController.Instance.PopOverlay();
        }

        public override void Init(object _data)
        {

        }
        public override void Show()
        {
            UI.SetActive(true);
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

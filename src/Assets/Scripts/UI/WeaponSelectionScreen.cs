/*
 * Reads a level from a LevelInputField and the selected ButtonGroup object's name, and passes
 * itself to WeaponSelectd when Next is pressed so the listener can read both.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace aldetor
{

    public class WeaponSelectionScreen : MonoBehaviour
    {
        public Action<WeaponSelectionScreen> WeaponSelectd;

        public ButtonGroup WeaponGroup;
        public LevelInputField LevelInput;
        public Button NextButton;

        public int Level { get { return LevelInput.Level; } }
        public string Weapon { get { return WeaponGroup.GetSelected().name; } }

        void Start()
        {
        }

        private void OnEnable()
        {
            // Added on enable and removed on disable, so only one listener is ever attached.
            NextButton.onClick.AddListener(OnNextButton);
        }

        private void OnDisable()
        {
            NextButton.onClick.RemoveListener(OnNextButton);
        }
        void OnNextButton()
        {

            if (WeaponSelectd != null)
            {
                WeaponSelectd.Invoke(this);
            }
        }

        void Update()
        {
        }
    }
}

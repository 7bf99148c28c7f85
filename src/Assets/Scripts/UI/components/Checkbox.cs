/*
 * Shows or hides the Mark image as Button is clicked and reports click-driven changes through
 * ValueChanged; setting Checked from code updates the mark without raising the event.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace aldetor.ui
{
    public class Checkbox : MonoBehaviour
    {
        public Button Button;
        public Image Mark;

        public bool onlyAllowChecking;

        private bool state;

        public event Action<bool> ValueChanged;

        public bool Checked
        {
            get
            {
                return this.state;
            }
            set
            {
                this.state = value;
                Mark.gameObject.SetActive(state);
            }
        }

        private void Start()
        {
            // Syncs the mark with a state that may have been set through Checked before Start.
            Mark.gameObject.SetActive(state);
            Button.onClick.AddListener(this.onButton);
        }



        private void onButton()
        {
            Debug.Log("clicked " + this.onlyAllowChecking);


            // With onlyAllowChecking, a checked box ignores clicks, so the user can check it but
            // not uncheck it.
            if (this.onlyAllowChecking && state)
            {
                return;
            }

            state = !state;

            Debug.Log("new state is " + this.state);
            Mark.gameObject.SetActive(state);

            if (ValueChanged != null)
            {
                ValueChanged(this.state);
            }
        }
    }
}

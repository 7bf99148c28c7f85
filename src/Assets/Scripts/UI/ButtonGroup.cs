/*
 * Makes a set of buttons act as a single-choice selector: the selected button is the one left
 * non-interactable, and clicking a button makes it the only non-interactable one. OnEnable adds
 * one click listener per button and OnDisable removes exactly those listeners, so repeated
 * enable/disable cycles do not stack handlers. GetSelected reads the choice back from the
 * interactable flags.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

namespace aldetor
{
    public class ButtonGroup : MonoBehaviour
    {
        public List<Button> buttons = new List<Button>();


        /// <summary>
        /// Keeps each listener added in OnEnable so OnDisable can remove the same delegate; keyed
        /// by button, so each button may appear only once in the list.
        /// </summary>
        private Dictionary<Button, UnityAction> callbacks = new Dictionary<Button, UnityAction>();

        private void OnEnable()
        {
            foreach (Button button in this.buttons)
            {
                // Local copy so each closure refers to its own button however the loop variable is
                // scoped.
                Button thisButton = button;

                UnityAction action = () =>
                {
                    this.OnButton(thisButton);
                };

                button.onClick.AddListener(action);
                this.callbacks.Add(button, action);

                button.interactable = true;
            }

            // The first button starts as the selection, so the list must hold at least one entry.
            this.buttons[0].interactable = false;
        }

        private void OnDisable()
        {
            foreach (System.Collections.Generic.KeyValuePair<Button, UnityAction> current in this.callbacks)
            {
                Button key = current.Key;
                UnityAction value = current.Value;
                key.onClick.RemoveListener(value);
            }
            this.callbacks.Clear();
        }

        private void OnButton(Button _button)
        {
            for (int i = 0; i < this.buttons.Count; i++)
            {
                Button b = this.buttons[i];
                // Instance IDs identify the clicked button; every other button is made
                // interactable again.
                if (b.GetInstanceID() == _button.GetInstanceID())
                {
                    b.interactable = false;
                }
                else
                {
                    b.interactable = true;
                }
            }
        }

        public Button GetSelected()
        {
            for (int i = 0; i < this.buttons.Count; i++)
            {
                Button b = this.buttons[i];
                // The first non-interactable button is the selection; null if every button is
                // interactable.
                if (!b.interactable)
                {
                    return b;
                }
            }
            return null;
        }
    }
}

/*
 * Wraps the uGUI Button on the same GameObject so other code can subscribe to a plain Clicked
 * event. It also offers setters for the count label and for a highlight object that marks
 * selection.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace aldetor.ui
{
    public class ConsumableAbilityMenuButton : MonoBehaviour
    {
        public Text Count;
        public GameObject Highlight;

        private Button button;

        public event Action Clicked;

        // Use this for initialization
        void Start()
        {
            button = GetComponent<Button>();
            button.onClick.AddListener(onButtonClicked);
        }

        void onButtonClicked()
        {
            // Raising Clicked with no subscribers would throw, so the null check guards it.
            if (Clicked != null)
            {
                Clicked();
            }
        }

        public void SetCount(int _count)
        {
            Count.text = _count.ToString();
        }

        public void SetSelected(bool _val)
        {
            Highlight.SetActive(_val);
        }
    }
}

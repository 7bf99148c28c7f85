/*
 * Drives an ability button that shows a count and switches between an active and a greyed-out
 * look. Awake caches the Button, Image and CanvasGroup on the same object and forwards clicks to
 * the Clicked event; DoSanityCheck reports a missing Button or CanvasGroup. The Name label is
 * shown or hidden separately.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using aldetor.util;


namespace aldetor.ui
{
    public class CountableAbilityButton : MonoBehaviour, ISanityCheck
    {
        public event Action Clicked;

        public Text CountLabel;
        public Color DisabledColor;
        public Text Name;

        private Button button;
        private CanvasGroup canvasGroup;
        private Image buttonImage;

        /// <summary>
        /// Last applied state; because it starts true, a first SetActive(true) changes nothing and
        /// the initial look comes from the object's own setup.
        /// </summary>
        private bool active = true;

        private void Awake()
        {
            this.button = GetComponent<Button>();
            this.buttonImage = GetComponent<Image>();
            this.canvasGroup = GetComponent<CanvasGroup>();
            // Shows "-" until a count is set.
            this.CountLabel.text = "-";

            this.button.onClick.AddListener(this.OnButtonPressed);
        }

        public void ShowName()
        {
            Name.gameObject.SetActive(true);
        }

        public void HideName()
        {
            Name.gameObject.SetActive(false);
        }

        public void SetCount(int _count)
        {
            // Zero shows "-" instead of "0"; a count of 3 shows "3".
            if(_count==0)
            {
                this.CountLabel.text = "-";
            }
            else
            {
                this.CountLabel.text = _count.ToString();
            }
        }

        public void SetActive(bool _val)
        {
            // Visuals are applied only when the state actually changes.
            if (_val != this.active)
            {
                if (_val)
                {
                    this.canvasGroup.alpha = 1.0f;
                    this.button.interactable = true;
                    this.buttonImage.color = Color.white;
                }
                else
                {
                    // Both states keep full alpha; the disabled look comes only from the
                    // DisabledColor tint and the non-interactable button.
                    this.canvasGroup.alpha = 1.0f;
                    this.button.interactable = false;

                    this.buttonImage.color = this.DisabledColor;
                }
                this.active = _val;
            }
       }

        private void OnButtonPressed()
        {
            if(Clicked!=null)
            {
                Clicked();
            }
        }

        /// <summary>
        /// Logs a warning with the object as context for each missing component and returns false
        /// if any is missing; the Image is not checked.
        /// </summary>
        public bool DoSanityCheck()
        {
            bool sane = true;
            if (this.GetComponent<Button>() == null)
            {
                Debug.LogWarning("AbilityButton does not have a Button attached!", this.gameObject);
                sane = false;
            }

            if (this.GetComponent<CanvasGroup>() == null)
            {
                Debug.LogWarning("AbilityButton does not have a CanvasGroup attached!", this.gameObject);
                sane = false;
            }
            return sane;
        }
    }
}

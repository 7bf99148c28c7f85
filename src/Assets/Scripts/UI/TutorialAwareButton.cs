/*
 * While enabled, keeps a Button registered with TutorialManager under an id made of a prefix plus
 * ButtonId. On a click, it raises ButtonClicked only when the manager reports that id as enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace aldetor.ui
{
    public class TutorialAwareButton : MonoBehaviour
    {
        private Button button;

        public string ButtonId;

        public Sprite HighlightImage;

        string buttonIdPrefix = String.Empty;

        public event Action ButtonClicked;

        public void setPrefix(string _prefix)
        {
            // Unregisters under the old id and registers under the new one, so the manager tracks
            // the current TutorialId; it registers even if the object is disabled.
            TutorialManager.Instance.UnregisterButton(this);
            buttonIdPrefix = _prefix;
            TutorialManager.Instance.RegisterButton(this);
        }

        public string TutorialId
        {
            get
            {
                return buttonIdPrefix + ButtonId;
            }
        }

        // Use this for initialization
        void Awake()
        {
            button = GetComponent<Button>();
            button.onClick.AddListener(onButtonClicked);
        }
			
        private void OnEnable()
        {
            TutorialManager.Instance.RegisterButton(this);
        }

        private void OnDisable()
        {
            TutorialManager.Instance.UnregisterButton(this);
        }

        private void onButtonClicked()
        {
            // With prefix "Hud" and ButtonId "Play", the id checked is "HudPlay"; if that id is
            // not enabled, the click is swallowed.
            if (TutorialManager.Instance.isButtonEnabled(TutorialId) && ButtonClicked != null)
                ButtonClicked();
        }
    }
}

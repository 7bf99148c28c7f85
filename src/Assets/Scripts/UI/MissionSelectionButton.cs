/*
 * Shows a mission name and a highlight image, and forwards clicks on the Button component of the
 * same GameObject as a parameterless ButtonPressed event.
 */
using UnityEngine;
using UnityEngine.UI;

namespace aldetor
{
    public class MissionSelectionButton : MonoBehaviour
    {


        public Text Name;
        public Image Highlight;
        public Image[] QuestImages;

        private Button buttonComp;

        public event System.Action ButtonPressed;

        public void Init(  string _name, bool[] _questPreogress  )
        {
            Name.text = _name;
        }

        public void SetHighlight(bool _val)
        {
            Highlight.gameObject.SetActive(_val);
        }

        // Use this for initialization
        void Start()
        {
            buttonComp = GetComponent<Button>();
            buttonComp.onClick.AddListener(onButtonClicked);
        }

        private void onButtonClicked()
        {
            // The event fires only when something has subscribed; otherwise the click is ignored.
            if (ButtonPressed != null)
            {
                ButtonPressed();
            }
        }
    }
}

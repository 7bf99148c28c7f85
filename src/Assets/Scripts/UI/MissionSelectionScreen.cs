/*
 * Exposes the level chosen in a LevelInputField and the name of the selected object in a
 * ButtonGroup, and passes itself to MissionSelected when Next is pressed so the listener can read
 * both values.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace aldetor
{

    public class MissionSelectionScreen : MonoBehaviour
    {
        public Action<MissionSelectionScreen> MissionSelected;

        public ButtonGroup MissionGroup;
        public LevelInputField LevelSelection;
        public Button NextButton;

        public int Level { get { return LevelSelection.Level; } }
        public string Mission { get { return MissionGroup.GetSelected().name; } }

        void Start()
        {
        }

        private void OnEnable()
        {
            // Added in OnEnable and removed in OnDisable, so re-enabling never registers the
            // handler twice.
            NextButton.onClick.AddListener(OnNextButton);
        }

        private void OnDisable()
        {
            NextButton.onClick.RemoveListener(OnNextButton);
        }
        void OnNextButton()
        {

            if (MissionSelected != null)
            {
                MissionSelected.Invoke(this);
            }
        }

        void Update()
        {
        }
    }
}

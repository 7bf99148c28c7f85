using System;
using System.Collections.Generic;
using System.Security.Policy;
using UnityEngine;
using UnityEngine.UI;

namespace aldetor
{
    /// <summary>
    /// Asset describing one tutorial step: trigger conditions, screens, button blocking and
    /// highlighting, and a follow-up step.
    /// </summary>
    [CreateAssetMenu(menuName = "AldeTor/Tutorial")]
    public class TutorialConfig : ScriptableObject
    {
        public GameConditionList tutorialConditions = new GameConditionList();

        // screen basic data
        public IScreen Screen;

        // all buttons get disabled
        public bool blockButtons;

        // highlight an specific button subset
        public bool highlightButton;
        public int startHighlightAtIdx;
        public List<string> enabledButtons = new List<string>();

        // highlight configuration
        public string highlightButtonId; // name of node with target object in overlay
        public ui.TutorialHighlight HighlightPrefab; // prefab of ui subsystem to be added over highlight
        /// <summary>
        /// The step that starts when this one is clicked through.
        /// </summary>
        public TutorialConfig NextTutorialOnClick;
        public bool PopScreenOnCompletion;

        public IScreen TutorialPopup;

        [Serializable]
        public class TutorialDialog
        {
            public IScreen Overlay;
        }

        /// <summary>
        /// Overlays shown as this step's dialog.
        /// </summary>
        public List<TutorialDialog> dialog = new List<TutorialDialog>();

    }
}

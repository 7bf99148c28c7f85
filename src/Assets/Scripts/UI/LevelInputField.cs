/*
 * Keeps a level number that never drops below 1, changed by four buttons that add or subtract 1 or
 * 5, and shows it in a text label. The value is exposed read-only through Level. Button listeners
 * are added in OnEnable and removed in OnDisable, so disabling and re-enabling the object never
 * stacks duplicate handlers.
 */
using UnityEngine;
using UnityEngine.UI;

namespace aldetor
{
    public class LevelInputField : MonoBehaviour
    {
        public Button UpButton;
        public Button Up5Button;
        public Button DownButton;
        public Button Down5Button;
        public Text LevelDisplay;
        private int level = 1;
        public int Level { get { return level; } }

        void Start()
        {

        }

        private void OnEnable()
        {
            UpButton.onClick.AddListener(OnUp);
            Up5Button.onClick.AddListener(On5Up);
            DownButton.onClick.AddListener(OnDown);
            Down5Button.onClick.AddListener(On5Down);
            updateLevel();
        }

        private void OnDisable()
        {
            UpButton.onClick.RemoveListener(OnUp);
            Up5Button.onClick.RemoveListener(On5Up);
            DownButton.onClick.RemoveListener(OnDown);
            Down5Button.onClick.RemoveListener(On5Down);
        }

        private void updateLevel()
        {

            // Clamps from below only: from 3, pressing down-5 gives -2, which becomes 1. There is
            // no upper limit.
            level = Mathf.Max(1, level);
            LevelDisplay.text = "Level: " + level;
        }

        private void OnUp()
        {
            level++;
            updateLevel();
        }
        private void On5Up()
        {
            level += 5;
            updateLevel();
        }
        private void OnDown()
        {
            level--;
            updateLevel();
        }
        private void On5Down()
        {
            level -= 5;
            updateLevel();
        }

        void Update()
        {

        }
    }

}

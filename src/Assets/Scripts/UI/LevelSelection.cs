/*
 * Lets the player pick one entry from a configured list of level buttons, and reports the chosen
 * level name through the LevelSelected event when OK is pressed. The selected button is marked by
 * making it non-interactable while all the others stay clickable. Show activates the UI and resets
 * the choice to the first entry, while Back and Hide only deactivate it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace aldetor
{
    public class LevelSelection : MonoBehaviour
    {
        public List<LevelSelectionConfig> config;
        public Button OKButton;
        public Button BackButton;

        private int selectedIdx;

        public event System.Action<string> LevelSelected;
        public GameObject UI;

        private void SelectLevel(int _idx)
        {

            for (int i = 0; i < config.Count; i++)
            {

                LevelSelectionConfig sConf = config[i];

                if (i == _idx)
                {
                    sConf.ButtonObj.interactable = false;
                }
                else
                {
                    sConf.ButtonObj.interactable = true;
                }
            }

            selectedIdx = _idx;
        }

        void Start()
        {
            OKButton.onClick.AddListener(OnOkButtonClick);
            BackButton.onClick.AddListener(OnBackButtonClick);
            for (int i = 0; i < config.Count; i++)
            {

                // Copies the loop index so each lambda captures its own value rather than the
                // single shared loop variable.
                int id = i;

                config[i].ButtonObj.onClick.AddListener(() =>
                {
                    SelectLevel(id);
                });
            }
        }

        void OnBackButtonClick()
        {
            UI.SetActive(false);
        }

        void OnOkButtonClick()
        {

            string levelid = config[selectedIdx].LevelName;
            if (LevelSelected != null)
            {
                LevelSelected(levelid);
            }
        }

        public void Show()
        {
            UI.SetActive(true);
            SelectLevel(0);

        }

        public void Hide()
        {
            UI.SetActive(false);
        }
    }

}

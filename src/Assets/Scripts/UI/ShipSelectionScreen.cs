/*
 * Ship picker that shows the 3D model of the chosen ship and opens a LevelSelection when Next is
 * pressed. Once a level name comes back, it stores the ship id in GameStateManager under
 * PlayerShip and loads that scene behind the loading canvas. A separate Missions button
 * instantiates the mission select screen under the first Canvas found and shows it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

namespace aldetor
{

    public class ShipSelectionScreen : MonoBehaviour
    {

        public List<ButtonWithGO> Ships;

        public LevelInputField LevelInput;
        public Button NextButton;
        public LevelSelection LevelSelector;
        public GameObject LoadingPanel;

        public Button MissionsButton;
        public MissionSelectScreenController MissionSelectionScreen;

        public event System.Action<ShipSelectionScreen> ShipSelected;

        private int selectedIdx;


        private void SelectShip(int _idx)
        {
            GameObject toSel = null;
            GameObject toUnSel = null;

            for (int i = 0; i < Ships.Count; i++)
            {

                ButtonWithGO sConf = Ships[i];

                if (i == _idx)
                {
                    sConf.Button.interactable = false;
                    sConf.GO.SetActive(true);
                    toSel = sConf.GO;
                }
                else
                {

                    // A non-interactable button marks the previously selected ship, whose rotation
                    // is copied to the new model so switching keeps the current viewing angle.
                    if(!sConf.Button.interactable)
                    {
                        toUnSel = sConf.GO;
                    }

                    sConf.Button.interactable = true;
                    sConf.GO.SetActive(false);
                }
            }

            if (toUnSel)
            {
                toSel.transform.rotation = toUnSel.transform.rotation;
            }
            else
            {
                // With no previous selection, as on the first call from Start, the model starts at
                // 120 degrees of yaw.
                toSel.transform.rotation = Quaternion.Euler(0, 120, 0);
            }


            selectedIdx = _idx;

        }

        void Start()
        {

            // Runs before the click listeners are added, so ship 0 is shown at start. This needs
            // at least one ship.
            SelectShip(0);

            for (int i = 0; i < Ships.Count; i++)
            {

                int id = i;

                Ships[i].Button.onClick.AddListener(() =>
                {
                    SelectShip(id);
                });

            }

            LevelSelector.LevelSelected += OnLevelSelected;
            MissionsButton.onClick.AddListener(OnMissionButtonPressed);
        }

        void OnMissionButtonPressed()
        {

            // Each press instantiates a new copy, using the referenced controller's GameObject as
            // the template.
            GameObject missionSelectObject = (GameObject)Instantiate(MissionSelectionScreen.gameObject, Vector3.zero, Quaternion.identity);
            Canvas cv = FindObjectOfType<Canvas>();
            missionSelectObject.transform.SetParent(cv.transform, false);

            MissionSelectScreenController mssc = missionSelectObject.GetComponent<MissionSelectScreenController>();

            mssc.Show();

        }

        void OnLevelSelected(string _level)
        {

            LevelSelector.Hide();
            LoadingPanel.SetActive(true);
            // The ship is saved before the fade starts, so it is set before the scene load begins.
            GameStateManager.Instance.Set("PlayerShip", Ships[selectedIdx].ShipId);
            LoadingCanvas.Instance.FadeToInfo(0.5f, () => SceneManager.LoadSceneAsync(_level));
        }

        private void OnEnable()
        {
            NextButton.onClick.AddListener(OnNextButton);
        }

        private void OnDisable()
        {
            NextButton.onClick.RemoveListener(OnNextButton);
        }
        void OnNextButton()
        {
            LevelSelector.Show();
            if (ShipSelected != null) ShipSelected(this);
        }

        void Update()
        {
            
        }
    }
}

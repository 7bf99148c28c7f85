/*
 * Builds the mission selection screen by spawning one button per ordered mission, up to the number
 * of placement slots, and highlighting one at a time. Each choice is recorded in GameStateManager
 * under NEXT_MISSION, and that mission's scene loads when Proceed is pressed. Fade in and out play
 * animation clips, and Update polls the Animation component to fire the stored callback once
 * playback ends. Serialize and Deserialize carry no state.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace aldetor
{
    public class MissionSelectScreenController : IScreen
    {
        public GameObject UI;
        public Button ProceedButton;

        public MissionSelectionButton MissionButtonPrefab;
        public Transform[] MissionButtonTransforms;
        public RectTransform MissionContainer;
        public IScreen EquipScreenPrefab;

        [Header("Animations")]
        public AnimationClip FadeInClip;
        public AnimationClip FadeOutClip;

        private MissionSelectionButton[] missionButtons;

        private List<MissionConfig> missionConfigs;


        private int selectedMission;

        private Animation animationComp;
        private Action animationEndedCallback;

        private void Awake()
        {
            // Reuses an existing Animation component or adds one, then registers both fade clips
            // under their own names so Play can find them by name.
            animationComp = GetComponent<Animation>();
            if (!animationComp)
            {
                animationComp = gameObject.AddComponent<Animation>();
            }

            animationComp.AddClip(FadeInClip, FadeInClip.name);
            animationComp.AddClip(FadeOutClip, FadeOutClip.name);
        }

        private void Start()
        {


            missionConfigs = MissionManager.Instance.GetOrderedMissions();

            // The button count is capped by both the mission count and the slot count: with 7
            // missions and 5 transforms, 5 buttons are created and missions 6 and 7 get none.
            int numChoices = Mathf.Min(missionConfigs.Count, MissionButtonTransforms.Length);
            missionButtons = new MissionSelectionButton[numChoices];


            for (int i = 0; i < missionButtons.Length; i++)
            {


                MissionConfig mission = missionConfigs[i];

                GameObject obj = (GameObject)Instantiate(MissionButtonPrefab.gameObject, Vector3.zero, Quaternion.identity);
                obj.transform.SetParent(MissionButtonTransforms[i], false);
                MissionSelectionButton sb = obj.GetComponent<MissionSelectionButton>();

                // Quest progress is passed as null; Init only sets the name text.
                sb.Init(mission.Name, null);
                sb.SetHighlight(false);
                int buttonId = i;

                string missionId = missionConfigs[i].id;


                Action callback = () =>
                {
                    onButtonSelected(buttonId, missionId);
                };

                sb.ButtonPressed += callback;

                missionButtons[i] = sb;
            }

            // Selects the first mission at startup, which also writes NEXT_MISSION. This needs at
            // least one mission config.
            onButtonSelected(0,missionConfigs[0].id);


            ProceedButton.onClick.AddListener(onProceedButtonClicked);
        }

        public override void Init(object _data)
        {

        }

        public override void Show()
        {
            UI.SetActive(true);
            ScreenController.Instance.FadeBottom(false);
        }

        public override void FadeIn(Action _callback)
        {
            animationEndedCallback = _callback;
            animationComp.Play(FadeInClip.name);
        }

        public override void FadeOut(Action _callback)
        {
            animationEndedCallback = _callback;
            animationComp.Play(FadeOutClip.name);
        }


        void Update()
        {
            // Waits for the clip to stop, then clears the field before invoking, so a callback
            // that starts another fade keeps its newly stored callback.
            if (animationEndedCallback != null && !animationComp.isPlaying)
            {
                Action cb = animationEndedCallback;
                animationEndedCallback = null;
                cb();
            }
        }

        public override SerializableData Serialize()
        {

            return new SerializableData();
        }

        public override void Deserialize(SerializableData _data)
        {

        }

        private void onProceedButtonClicked()
        {
            ScreenController.Instance.ShowLoadingScreen();
            // The scene loads only after the loading canvas fade finishes, using the SceneId of
            // the highlighted mission.
            LoadingCanvas.Instance.FadeToInfo(0.5f, () => SceneManager.LoadSceneAsync(missionConfigs[selectedMission].SceneId));
        }

        void onButtonSelected(int _idx, string _missionId)
        {
            for (int i = 0; i < missionButtons.Length; i++)
            {
                missionButtons[i].SetHighlight(i == _idx);
            }

            selectedMission = _idx;
            GameStateManager.Instance.Set("NEXT_MISSION", missionConfigs[_idx].SceneId);
        }
    }

}

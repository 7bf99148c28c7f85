/*
 * Shows a sequence of story overlay screens, one per click, when its conditions hold. OnEnterState
 * evaluates the conditions and either finishes at once or shows the first screen. Each click on
 * the overlay calls showNextOverlay, which swaps in the next screen and, after the last one,
 * removes the overlay and raises Finish. overlayIdx is the cursor shared between the click
 * callback and the sequence.
 */
using System;
using UnityEngine;

namespace aldetor
{
    [Serializable]
    public class ShowOverlayDialogCmd : ICommand
    {
        public event Action Finish;
        public System.Collections.Generic.List<IScreen> screens = new System.Collections.Generic.List<IScreen>();
        public GameConditionList conditions = new GameConditionList();
        private int overlayIdx;

        public ShowOverlayDialogCmd()
        {
        }

        public void SetContext(CommandContext _context)
        {
        }

        public void OnEnterState()
        {
            if (conditions.Evaluate() == true)
            {
                showNextOverlay();
            }
            else
            {
                if(Finish != null)
                {
                    Finish();
                }
            }
        }

        /// <summary>
        /// With two screens, entering pushes screen 0 and sets the index to 1. The first click pops
        /// it, pushes screen 1 and sets the index to 2. The second click pops and finishes.
        /// </summary>
        private void showNextOverlay()
        {
            if (overlayIdx < screens.Count)
            {
                aldetor.ui.TutorialOverlay.Config config = new aldetor.ui.TutorialOverlay.Config();
                config.ClickedCallback = onTutorialOverlayClicked;
                // Only the first screen is pushed directly; each later one first pops the previous
                // overlay.
                if (overlayIdx == 0)
                {
                    ScreenController.Instance.PushStoryOverlay(screens[overlayIdx], config);
                }
                else
                {
                    ScreenController.Instance.PopStoryOverlay();
                    ScreenController.Instance.PushStoryOverlay(screens[overlayIdx], config);
                }
                ++overlayIdx;
            }
            else
            {
                ScreenController.Instance.PopStoryOverlay();
                if (Finish != null)
                {
                    Finish();
                }
            }
        }

        private void onTutorialOverlayClicked()
        {
            showNextOverlay();
        }

        public void OnExitState()
        {
        }

        public void OnUpdate()
        {
        }

        public void OnDrawGizmos(Transform _transform, bool selected)
        {
        }

        public SerializableCommand Serialize()
        {
            SerializableCommand data = new SerializableCommand();
            data.type = CommandType.ShowOverlayDialog;
            // The screen count leads in the ints list and the conditions' own counts follow it
            // there, so Deserialize must read the count before calling ReadSerializableData.
            data.PushInt(screens.Count);
            for (int i = 0; i < screens.Count; i++)
            {
                data.PushObject(screens[i]);
            }
            data.PushSerializableData(conditions.Serialize());
            return data;
        }

        public void Deserialize(SerializableCommand _data)
        {
            int count = _data.ReadInt();
            screens.Clear();
            for (int i = 0; i < count; ++i)
            {
                screens.Add(_data.ReadObject() as IScreen);
            }
            conditions.Deserialize(_data.ReadSerializableData());
        }

        public ICommand Clone()
        {
            ShowOverlayDialogCmd clone = new ShowOverlayDialogCmd();
            // The clone gets its own list holding the same screen references, plus its own copy of
            // the conditions from Clone.
            for (int i = 0; i < screens.Count; ++i)
            {
                clone.screens.Add(screens[i]);
            }
            clone.conditions = conditions.Clone();

            return clone;
        }
    }
}

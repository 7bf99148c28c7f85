/*
 * Shows a tutorial popup through the scene's TutorialPopup and finishes when a modal popup is
 * tapped or when a plain popup's Duration has passed. SetContext looks up the TutorialPopup, so it
 * must run before OnEnterState. A modal popup subscribes to PopupTapped, and OnPopupTapped
 * unsubscribes, hides the popup and finishes. A plain popup is timed in OnUpdate through
 * waitForEnd and timeElapsed.
 */
using System;
using UnityEngine;

namespace aldetor
{
    [Serializable]
    public class ShowTutorialPopupCmd : ICommand
    {
        private CommandContext context;
        private TutorialPopup tutorialController;
        public string Text;
        public Sprite Image;
        public TutorialPopupPosition position;
        public bool IsModal;
        public float Duration;
        public bool PauseGame;
        public bool OnTouchUp;
        /// <summary>
        /// Runtime timing state that is neither serialized nor copied by Clone, so each instance
        /// starts untimed.
        /// </summary>
        bool waitForEnd = false;
        float timeElapsed = 0;

        public ShowTutorialPopupCmd()
        {
        }

        #region ICommand implementation

        public void SetContext (CommandContext _context)
        {
            context = _context;
            tutorialController = GameObject.FindObjectOfType<TutorialPopup>();
        }

        public event Action Finish;

        public void OnEnterState ()
        {
            if(IsModal)
            {
                tutorialController.PopupTapped += OnPopupTapped;
                tutorialController.ShowModalPopup(Image, Text, position, PauseGame, OnTouchUp);
            }
            else
            {
                tutorialController.ShowPopup(Image, Text, position);
                waitForEnd = true;
                timeElapsed = 0;
            }
        }

        void OnPopupTapped()
        {
            // Unsubscribing first stops later taps from hiding the popup or finishing this command
            // again.
            tutorialController.PopupTapped -= OnPopupTapped;
            tutorialController.HidePopup();

            if(Finish != null)
                Finish();
        }

        public void OnExitState ()
        {
        }

        public void OnUpdate ()
        {
            if(waitForEnd == true)
            {
                // Uses Time.deltaTime without TimeManager.TimeScale, unlike the wait and move
                // commands, so the popup timer ignores game time scaling.
                timeElapsed += Time.deltaTime;
                // The check is strict. With Duration 2 and steady 0.5 s frames, timeElapsed
                // reaches 2.0 on the fourth update and the popup closes on the fifth.
                if(timeElapsed > Duration)
                {
                    waitForEnd = false;
                    timeElapsed = 0;
                    tutorialController.HidePopup();

                    if(Finish != null)
                        Finish();
                }
            }
        }

        public void OnDrawGizmos (Transform _transform, bool _selected)
        {
        }

        public SerializableCommand Serialize()
        {
            SerializableCommand data = new SerializableCommand();
            data.type = CommandType.ShowTutorialPopupCmd;
            data.PushString(Text);
            // The Sprite goes into the object list. Deserialize casts it back with as, which
            // leaves Image null if the stored object is not a Sprite.
            data.PushObject(Image);
            data.PushInt((int)position);
            data.PushBool(IsModal);
            data.PushFloat(Duration);
            data.PushBool(PauseGame);
            data.PushBool(OnTouchUp);

            return data;
        }

        public void Deserialize(SerializableCommand _data)
        {
            Text = _data.ReadString();
            Image = _data.ReadObject() as Sprite;
            position = (TutorialPopupPosition)_data.ReadInt();
            IsModal = _data.ReadBool();
            Duration = _data.ReadFloat();
            PauseGame = _data.ReadBool();
            OnTouchUp = _data.ReadBool();
        }

        public ICommand Clone()
        {
            ShowTutorialPopupCmd clone = new ShowTutorialPopupCmd();
            clone.Text = Text;
            clone.Image = Image;
            clone.position = position;
            clone.IsModal = IsModal;
            clone.Duration = Duration;
            clone.PauseGame = PauseGame;
            clone.OnTouchUp = OnTouchUp;

            return clone;
        }
        #endregion
    }
}

/*
 * Waits Duration seconds of scaled game time and then raises Finish once. Meanwhile it holds the
 * context object, if any, at its entry offset from the player's ship. OnEnterState resets the
 * timer and records that offset; OnUpdate reapplies the offset and advances the timer.
 */
using System;
using UnityEngine;

namespace aldetor
{
    [Serializable]
    public class WaitCmd : ICommand
    {
        public float Duration;
        private CommandContext context;
        private bool activated;
        private float elapsedTime;
        private Vector3 contextPosition;
        private GameObject contextObject;

        #region ICommand implementation
        public void SetContext(CommandContext _context)
        {
            context = _context;
        }

        public event Action Finish;

        public void OnEnterState()
        {
            // activated gates OnUpdate, and clearing it after Finish stops Finish from firing
            // again.
            activated = true;
            elapsedTime = 0;
            contextObject = context.GetGameObject();
            if (contextObject)
            {
                contextPosition = contextObject.transform.position - LevelManager.Instance.Player.ShipPosition;

            }
        }

        public void OnExitState()
        {
        }

        public void OnUpdate()
        {
            if (activated == true)
            {
                if (contextObject && !context.IgnoresRelativeMovement)
                {
                    contextObject.transform.position = LevelManager.Instance.Player.ShipPosition + contextPosition;
                }

                elapsedTime += Time.deltaTime * TimeManager.TimeScale;
                // With Duration 1.5 and TimeScale 0.5, each real second adds 0.5, so the wait
                // lasts 3 real seconds. A Duration of 0 or less ends on the first update.
                if (elapsedTime >= Duration)
                {
                    activated = false;
                    if (Finish != null)
                        Finish();
                }
            }
        }

        public void OnDrawGizmos(Transform _transform, bool _selected)
        {
        }

        public SerializableCommand Serialize()
        {
            SerializableCommand data = new SerializableCommand();
            data.type = CommandType.WaitCmd;
            data.PushFloat(Duration);
            return data;
        }

        public void Deserialize(SerializableCommand _data)
        {
            Duration = _data.ReadFloat();
        }

        public ICommand Clone()
        {
            WaitCmd clone = new WaitCmd();
            clone.Duration = Duration;
            return clone;
        }
        #endregion
    }
}

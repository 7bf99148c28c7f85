/*
 * Tweens the context object to a target position and rotation over duration, or places it there at
 * once when duration is not positive. Position is eased as an offset from the player's ship, and
 * the ship position is added back on each update, so the tween happens in the ship's moving frame.
 * Rotation is eased between Euler angle vectors. Finish is raised when both easings report their
 * end.
 */
using System;
using UnityEngine;
using aldetor.util;

namespace aldetor
{
    [Serializable]
    public class TweenToCmd : ICommand
    {
        public event Action Finish;

        public Vector3 position;
        /// <summary>
        /// Target Euler angles, used as world angles without passing through the context, unlike
        /// position.
        /// </summary>
        public Vector3 rotation = new Vector3(0.0f, 180.0f, 0.0f);

        public SplineEasing easing;
        public float duration;

        private CommandContext context;
        private Vector3Easing posEeasingFunc;
        private Vector3Easing rotEeasingFunc;
        private GameObject contextObj;

        public void SetContext(CommandContext _context)
        {
            context = _context;
        }

        public void OnEnterState()
        {
            contextObj = context.GetGameObject();
            if (contextObj && duration > 0)
            {
                // Start and target are both converted to ship offsets here. For example, with the
                // ship at (0,0,100), the object at (0,0,110) and the target at (5,0,120), the
                // offset runs from (0,0,10) to (5,0,20). When Current reads (2.5,0,15) while the
                // ship is at (0,0,130), the object is placed at (2.5,0,145).
                posEeasingFunc = new Vector3Easing(contextObj.transform.position - LevelManager.Instance.Player.ShipPosition, context.transformPoint(position) - LevelManager.Instance.Player.ShipPosition, duration, easing);
                rotEeasingFunc = new Vector3Easing(contextObj.transform.rotation.eulerAngles, rotation, duration, easing);
            }
            else if (contextObj)
            {
                contextObj.transform.position = context.transformPoint(position);
                contextObj.transform.rotation = Quaternion.Euler(rotation);
            }

            if(contextObj == null || duration <= 0)
                if(Finish != null)
                    Finish();
        }

        public void OnExitState()
        {
        }

        public void OnUpdate()
        {
            // Scaled by TimeManager.TimeScale, like the other timed commands.
            float deltaTime = Time.deltaTime * TimeManager.TimeScale;
            posEeasingFunc.Increase(deltaTime);
            rotEeasingFunc.Increase(deltaTime);
            contextObj.transform.position = LevelManager.Instance.Player.ShipPosition + posEeasingFunc.Current;
            contextObj.transform.rotation = Quaternion.Euler(rotEeasingFunc.Current);
            if (posEeasingFunc.EndReached && rotEeasingFunc.EndReached)
            {
                if (Finish != null)
                    Finish();
            }
        }

        public void OnDrawGizmos(Transform _transform, bool _selected)
        {
        }

        public SerializableCommand Serialize()
        {
            SerializableCommand data = new SerializableCommand();
            data.type = CommandType.TweenToCmd;
            data.PushVector(position);
            data.PushVector(rotation);
            data.PushInt((int)easing);
            data.PushFloat(duration);
            return data;
        }

        public void Deserialize(SerializableCommand _data)
        {
            position = _data.ReadVector();
            rotation = _data.ReadVector();
            easing = (SplineEasing)_data.ReadInt();
            duration = _data.ReadFloat();
        }

        public ICommand Clone()
        {
            TweenToCmd clone = new TweenToCmd();
            clone.position = position;
            clone.rotation = rotation;
            clone.easing = easing;
            clone.duration = duration;
            return clone;
        }
    }
}

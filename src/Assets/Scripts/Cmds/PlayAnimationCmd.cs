/*
 * Plays a named clip on the first Animation found under the context object and keeps the object at
 * a fixed offset from the player's ship while the command runs. OnEnterState starts the clip,
 * makes sure a GameSpeedAnimation component exists and gives it the clip name. It then finishes at
 * once unless waitForEnd is set; in that case OnUpdate raises Finish once the animation has
 * stopped or is gone.
 */
using System;
using UnityEngine;

namespace aldetor
{
    [Serializable]
    public class PlayAnimationCmd : ICommand
    {
        public event Action Finish;
        public string animationName;
        public bool waitForEnd;

        private CommandContext context;
        private Animation animation;
        private GameObject contextObj;
        private Vector3 contextPosition;

        public void SetContext(CommandContext _context)
        {
            context = _context;
        }

        public void OnEnterState()
        {
            contextObj = context.GetGameObject();
            if (contextObj != null)
            {
                // The offset from the ship is stored so OnUpdate can place the object relative to
                // the ship as the ship moves.
                contextPosition = contextObj.transform.position - LevelManager.Instance.Player.ShipPosition;
                animation = contextObj.GetComponentInChildren<Animation>();
                if (animation != null)
                {
                    animation.Play(animationName);
                    // The component is reused if present and added otherwise, so repeated plays do
                    // not add a second one.
                    GameSpeedAnimation speedAnimation = animation.gameObject.GetComponent<GameSpeedAnimation>();
                    
                    if (speedAnimation == null)
                    {
                        speedAnimation = animation.gameObject.AddComponent<GameSpeedAnimation>();
                    }
                    speedAnimation.Animation = animationName;
                }
            }

            // Without waitForEnd the command finishes here even if no object or animation was
            // found.
            if (!waitForEnd)
            {
                if (Finish != null)
                    Finish();
            }
        }

        public void OnExitState()
        {
        }

        public void OnUpdate()
        {
            if (contextObj && !context.IgnoresRelativeMovement)
            {
                contextObj.transform.position = LevelManager.Instance.Player.ShipPosition + contextPosition;
            }

            // A missing or destroyed Animation counts as ended, so the command still finishes when
            // nothing was played. This check runs on every update while it holds.
            if (waitForEnd && (!animation || !animation.isPlaying))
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
            data.type = CommandType.PlayAnimationCmd;
            data.PushString(animationName);
            data.PushBool(waitForEnd);
            return data;
        }

        public void Deserialize(SerializableCommand _data)
        {
            animationName = _data.ReadString();
            waitForEnd = _data.ReadBool();
        }

        public ICommand Clone()
        {
            PlayAnimationCmd clone = new PlayAnimationCmd();
            clone.animationName = animationName;
            clone.waitForEnd = waitForEnd;
            return clone;
        }
    }
}

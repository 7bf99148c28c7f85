/*
 * Plays the first ParticleSystem found under the context object and keeps the object at its entry
 * offset from the player's ship. When waitForEnd is set and an object exists, OnUpdate raises
 * Finish once the system and its children are no longer alive. Otherwise Finish fires inside
 * OnEnterState.
 */
using System;
using UnityEngine;

namespace aldetor
{
    [Serializable]
    public class StartParticleSystemCmd : ICommand
    {
        public bool waitForEnd;
        private CommandContext context;
        private ParticleSystem particleSystem;
        private Vector3 contextPosition;
        private GameObject contextObj;

        #region ICommand implementation
        public void SetContext(CommandContext _context)
        {
            context = _context;
        }

        public event Action Finish;

        public void OnEnterState()
        {
            contextObj = context.GetGameObject();
            if (contextObj != null)
            {
                particleSystem = contextObj.GetComponentInChildren<ParticleSystem>();
                particleSystem.Play();

                // The offset from the ship is reapplied on each update unless the context ignores
                // relative movement.
                contextPosition = contextObj.transform.position - LevelManager.Instance.Player.ShipPosition;
            }

            // No object means nothing to wait for, so Finish is raised even if waitForEnd is set.
            if (contextObj == null || waitForEnd == false)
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

            // IsAlive(true) also counts child systems, so the command waits until every nested
            // emitter has died out.
            if (waitForEnd == true && particleSystem.IsAlive(true) == false)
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
            data.type = CommandType.StartParticleSystemCmd;
            data.PushBool(waitForEnd);
            return data;
        }

        public void Deserialize(SerializableCommand _data)
        {
            waitForEnd = _data.ReadBool();
        }

        public ICommand Clone()
        {
            StartParticleSystemCmd clone = new StartParticleSystemCmd();
            clone.waitForEnd = waitForEnd;
            return clone;
        }
        #endregion
    }
}

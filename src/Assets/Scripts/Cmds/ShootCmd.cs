/*
 * Fires the context object's weapons through GameUtil.ShootWeaponRecursive, if the object exists,
 * and finishes straight away. It carries no settings, so serialization writes only the command
 * type and a clone is a fresh instance.
 */
using System;
using UnityEngine;

namespace aldetor
{
    [Serializable]
    public class ShootCmd : ICommand
    {
        public event Action Finish;
        private CommandContext context;

        public void SetContext(CommandContext _context)
        {
            context = _context;
        }

        public void OnEnterState()
        {
            GameObject obj = context.GetGameObject();
            if (obj != null)
            {
                GameUtil.ShootWeaponRecursive(obj);
            }

            // Finish is raised even when no object was found, so a missing target never blocks the
            // sequence.
            if (Finish != null)
                Finish();
        }

        public void OnExitState()
        {
        }

        public void OnUpdate()
        {
        }

        public void OnDrawGizmos(Transform _transform, bool _selected)
        {
        }

        public SerializableCommand Serialize()
        {
            SerializableCommand data = new SerializableCommand();
            data.type = CommandType.ShootCmd;
            return data;
        }

        public void Deserialize(SerializableCommand _data)
        {
        }

        public ICommand Clone()
        {
            return new ShootCmd();
        }
    }
}

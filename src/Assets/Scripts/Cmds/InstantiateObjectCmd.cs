/*
 * Takes the prefab from the object pool when entered and sets the level of every Enemy in it from
 * the context's EnemyBalancing. It then passes the DeathContext to all IDeathContextAware
 * components, attaches the object to the CommandContext and finishes at once. Its four fields are
 * serialized in a fixed order that Deserialize reads back in the same order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace aldetor
{
    [Serializable]
    public class InstantiateObjectCmd : ICommand, IPrefetchable
    {
        public UniqueId Prefab;
        /// <summary>
        /// Also decides placement: the context is marked relative exactly when this is false.
        /// </summary>
        public bool IgnoreRelativeMovement;


        public CommandContextDestroyMode DestroyMode;
        public bool IsBeacon = false;

        private CommandContext context;

        public event Action Finish;

        public void SetContext(CommandContext _context)
        {
            this.context = _context;
        }

        public void OnEnterState()
        {
            if (Prefab != null)
            {
                // Taken from the pool at the origin with identity rotation.
                GameObject go = PooledObjectManager.GetManagedObjectById(Prefab.ID, Vector3.zero, Quaternion.identity);
                var enemies = go.GetComponentsInChildren<Enemy>();
                if (enemies.Length > 0)
                {
                    for (int i = 0; i < enemies.Length; i++)
                    {
                        // Without an EnemyBalancing above the command, every enemy gets level 1;
                        // otherwise it gets this prefab's active override or the global level.
                        if (context.BalancingOverrides != null)
                        {
                            var level = context.BalancingOverrides.GetLevel(Prefab);
                            enemies[i].SetLevel(level, LevelManager.Instance.Category);
                        }
                        else
                        {
                            enemies[i].SetLevel(1, LevelManager.Instance.Category);
                        }
                    }
                }
				GameUtil.OnAllComponents<IDeathContextAware>(go, true, (_ctxAware) => 
                {
					_ctxAware.SetDeathContext(context.DeathContext);
				});
                context.SetGameObject(go, IgnoreRelativeMovement, DestroyMode, !IgnoreRelativeMovement);
            }
            // Finish is raised even when Prefab is null, so the run moves on without an attached
            // object.
            if (Finish != null) Finish();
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
        public List<PrefetchInfo> GetPrefetchObjects()
        {
            return new List<PrefetchInfo>
            {
                new PrefetchInfo()
                {
                    Prefab = Prefab,
                    Count = 1
                }
            };
        }

        public SerializableCommand Serialize()
        {
            var s = new SerializableCommand
            {
                type = CommandType.InstantiateObjectCmd
            };
            // The order must match Deserialize: prefab id, relative-movement flag, destroy mode as
            // an int, then the beacon flag.
            s.PushUniqueId(Prefab);
            s.PushBool(IgnoreRelativeMovement);
            s.PushInt((int)DestroyMode);
            s.PushBool(IsBeacon);
            return s;
        }

        public void Deserialize(SerializableCommand _data)
        {
            Prefab = _data.ReadUniqueId();
            IgnoreRelativeMovement = _data.ReadBool();
            DestroyMode = (CommandContextDestroyMode)_data.ReadInt();
            IsBeacon = _data.ReadBool();
        }

        public ICommand Clone()
        {
            var c = new InstantiateObjectCmd();
            c.DestroyMode = this.DestroyMode;
            c.IgnoreRelativeMovement = this.IgnoreRelativeMovement;
            c.Prefab = this.Prefab;
            c.IsBeacon = this.IsBeacon;
            return c;
        }
    }
}

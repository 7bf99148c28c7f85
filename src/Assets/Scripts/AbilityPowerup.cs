/*
 * A pickup that returns itself to the object pool on trigger contact and asks the prefetcher to
 * preload one instance of PowerupPrefab. Its sanity check passes only when a Collider is attached
 * and set as a trigger, and it logs a warning for each failure.
 */
using System.Collections.Generic;
using UnityEngine;
using aldetor.ui;

namespace aldetor
{
    public class AbilityPowerup : Powerup, ISanityCheck, IPrefetchable
    {
        public AbilityButton ButtonPrefab;
        public AbilityIcon IconPrefab;
        public UniqueId PowerupPrefab;

        private void OnTriggerEnter(Collider _collider)
        {
            // The entering collider isn't inspected, so contact with any collider releases the
            // pickup.
            PooledObjectManager.ReleaseManagedObject(gameObject);
        }

        public List<PrefetchInfo> GetPrefetchObjects()
        {
            var res = new List<PrefetchInfo>(1);
            res.Add(new PrefetchInfo()
            {
                Prefab = PowerupPrefab,
                Count = 1,
            });
            return res;
        }

        public bool DoSanityCheck()
        {
            var bSane = true;

            if (GetComponent<Collider>() == null)
            {
                Debug.LogWarning("AbilityPowerup needs a Collider attached.", gameObject);
                bSane = false;
            }
            else
            {
                var col = GetComponent<Collider>();
                // Without isTrigger, OnTriggerEnter would never be called and the pickup couldn't
                // be collected.
                if (!col.isTrigger)
                {
                    Debug.LogWarning("AbilityPowerup needs a Trigger Collider!", gameObject);
                    bSane = false;
                }
            }

            return bSane;
        }
    }
}

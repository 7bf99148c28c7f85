/*
 * Fires one pooled projectile from its own position and rotation each time Shoot is called, giving
 * it Damage as projectile damage. No reload or timing is kept here.
 */
using System.Collections.Generic;
using UnityEngine;

namespace aldetor
{
    public class OneShotPhaser : MonoBehaviour, IPrefetchable, IOneShotWeapon
    {
        public UniqueId ProjectilePrefab;
        public float Damage;
        
        void OnEnable()
        {

        }

        public void Shoot()
        {
            GameObject obj = PooledObjectManager.GetManagedObjectById(ProjectilePrefab.ID, transform.position, transform.rotation);
            // The prefab must carry a Projectile component for this lookup.
            Projectile proj = obj.GetComponent<Projectile>();
            proj.SetDamage(Damage, DamageType.Projectile);
        }
        
        public List<PrefetchInfo> GetPrefetchObjects()
        {
            return new List<PrefetchInfo>() {
                new PrefetchInfo() { Prefab = this.ProjectilePrefab, Count = 1 }
            };
        }
    }
}

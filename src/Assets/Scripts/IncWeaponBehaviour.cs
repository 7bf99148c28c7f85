/*
 * On trigger entry, only returns its game object to the pool.
 */
using UnityEngine;

namespace aldetor
{
  public class IncWeaponBehaviour : MonoBehaviour
  {
    void OnTriggerEnter()
    {
      PooledObjectManager.ReleaseManagedObject(gameObject);
    }

  }
}

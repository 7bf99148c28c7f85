/*
 * On trigger entry, adds value as a static reload time decrease to each BurstProjectileWeapon on
 * the player ship whose WeaponType equals Filter. It then returns itself to the pool and raises
 * the weapon state.
 */
using UnityEngine;
using aldetor;

namespace aldetor
{
  public class DecReloadTime : MonoBehaviour
  {
    public WeaponType Filter;
    void OnTriggerEnter()
    {
      PlayerShip ship = LevelManager.Instance.Player;
      GameUtil.OnAllComponents<BurstProjectileWeapon>(ship.gameObject, true, (_wpn)=>
      {
        if(_wpn.WeaponType == Filter)
        {
          _wpn.AddStaticReloadTimeDecrease(value);
        }
      });
      PooledObjectManager.ReleaseManagedObject(gameObject);

      PointsManager.Instance.IncreaseWeaponState();
    }

    public float value;
  }
}

/*
 * Reload cycle for a projectile weapon. It stays Ready until SwitchToReload. While reloading it
 * adds the time passed to Update, then returns to Ready and raises WeaponReady once when the total
 * reaches ReloadTime times the reload factor. Reload factors stack by multiplying and come off by
 * dividing. Reset returns to Ready without raising the event.
 */
using System;
using UnityEngine;

namespace aldetor
{
    public class ProjectileWeaponStateMachine
    {
        public ProjectileWeaponStateMachine(float _reloadTime = 2.0f)
        {
            ReloadTime = _reloadTime;
        }

        public event System.Action WeaponReady;


        public ProjectileWeaponState State
        {
            get { return _state; }
        }
        public float ReloadTime = 2.0f;

        public void AddReloadFactor(float _factor)
        {
            // Factors multiply; for example, 0.5 and then 0.8 give 0.4, so a ReloadTime of 2
            // becomes 0.8 seconds.
            reloadFactor *= _factor;
        }

        public void RemoveReloadFactor(float _factor)
        {
            // Dividing by the same value undoes an earlier Add, in any order.
            reloadFactor /= _factor;
        }

        public void Update(float _timediff)
        {
            if (_state == ProjectileWeaponState.ReLoading)
            {
                // Takes the time difference as given, so the caller has to pass time that is
                // already scaled.
                elapsedTime += _timediff;
                if (elapsedTime >= this.ReloadTime * reloadFactor)
                {
                    // State changes before the event, so handlers see Ready and can call
                    // SwitchToReload again.
                    _state = ProjectileWeaponState.Ready;
                    if (WeaponReady != null)
                        WeaponReady();
                }
            }
        }

        public void SwitchToReload()
        {
            _state = ProjectileWeaponState.ReLoading;
            // Restarts from zero, so time beyond the reload period is discarded rather than
            // carried over.
            elapsedTime = 0.0f;
        }

        public void Reset()
        {
            _state = ProjectileWeaponState.Ready;
            elapsedTime = 0.0f;
        }

        private ProjectileWeaponState _state = ProjectileWeaponState.Ready;
        private float elapsedTime = 0.0f;
        private float reloadFactor = 1.0f;
    }
}

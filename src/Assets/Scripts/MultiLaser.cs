/*
 * Controls a laser weapon built from drones and lasers. Activate warps the drones in 0.15 seconds
 * apart through a TimedAction that Update advances. Each drone's WarpIn gets a shared collector,
 * which turns on weapon state for the whole hierarchy; with no drones, activation happens at once.
 * Deactivate cancels pending warp-ins, turns the drones and lasers off, and passes the caller's
 * callback to the drones' WarpOut through a collector. SetDamage splits a total damage evenly
 * across child lasers.
 */
using System;
using UnityEngine;

namespace aldetor
{
    public class MultiLaser : MonoBehaviour
    {
        public LaserDrone[] Drones;
        public SimpleLaser[] Lasers;
        private TimedAction timedActions = null;

        public void SetDamage(float _damage)
        {
            // Uses every child SimpleLaser, not the Lasers array; for example, 30 damage over 3
            // lasers gives each 10.
            SimpleLaser[] lasers = GetComponentsInChildren<SimpleLaser>();
            for (int i = 0; i < lasers.Length; i++)
            {
                lasers[i].Damage = _damage / lasers.Length;
            }
        }

        void Update()
        {
            if (timedActions != null)
            {
                // Advanced with plain Time.deltaTime, so the staggering ignores TimeManager
                // scaling.
                timedActions.Increase(Time.deltaTime, false);
                if (timedActions.EndReached)
                {
                    timedActions = null;
                }
            }
        }

        private void activateLaser()
        {
            GameUtil.SetWeaponStateRecursive(gameObject, true);
        }

        public void Activate()
        {
            if (Drones.Length > 0)
            {
                timedActions = new TimedAction();
                // One collector is built for Drones.Length calls and handed to every drone's
                // WarpIn.
                System.Action collector = GameUtil.GenerateCollectorFunction(Drones.Length, activateLaser);

                for (int i = 0; i < Drones.Length; i++)
                {
                    // Copied to a local so each delegate captures its own drone rather than the
                    // shared loop index.
                    LaserDrone drone = Drones[i];

                    // Drone i warps in after i times 0.15 seconds; for example, four drones start
                    // at 0, 0.15, 0.3 and 0.45.
                    timedActions.AddAction(i*0.15f, delegate ()
                    {
                        drone.WarpIn(collector);
                    });
                }
            }
            else
            {
                activateLaser();
            }
        }

        public void Deactivate(System.Action _callback)
        {
            // Dropping the timed actions stops drones that have not started warping in.
            timedActions = null;
            System.Action collector = GameUtil.GenerateCollectorFunction(Drones.Length, _callback);

            for (int i = 0; i < Drones.Length; i++)
            {
                LaserDrone drone = Drones[i];
                GameUtil.SetWeaponStateRecursive(drone.gameObject, false);
                Drones[i].WarpOut(collector);
            }

            for (int i = 0; i < Lasers.Length; i++)
            {
                GameUtil.SetWeaponStateRecursive(Lasers[i].gameObject, false);
            }
        }
    }
}

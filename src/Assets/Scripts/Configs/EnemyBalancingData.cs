/*
 * Balancing tables for an enemy, holding one value per level for health, shield, shield
 * regeneration and the first weapon's damage, speed and bullet count. Each getter takes a 1-based
 * level, turns it into an array index and clamps it to the 12 slots, so levels beyond the table
 * reuse the nearest end.
 */
using UnityEngine;

namespace aldetor
{
    [System.Serializable]
    public class EnemyBalancingData
    {
        /// <summary>
        /// Each array is sized for 12 levels; getData reads up to index 11, so a shorter array
        /// filled in the inspector would be read out of range.
        /// </summary>
        public float[] Health = new float[12];
        public float[] Shield = new float[12];
        public float[] ShieldRegeneration = new float[12];

        public float[] Weapon1Damage = new float[12];
        public float[] Weapon1Speed = new float[12];
        public int[] Weapon1Bullet = new int[12];


        /// <summary>
        /// Clamps the index to the range 0 to 11 before reading, so any level value maps to a valid
        /// slot.
        /// </summary>
        private T getData<T>(T[] _data, int _idx)
        {
            if (_idx < 0) _idx = 0;
            if (_idx > 11) _idx = 11;

            return _data[_idx];
        }

        public float GetHealth(int _level)
        {
            // Example: level 1 reads index 0, level 0 or below also reads index 0, and level 15
            // reads index 11.
            return getData(Health, _level - 1);
        }

        public float GetShield(int _level)
        {
            return getData(Shield, _level - 1);
        }

        public float GetShieldRegeneration(int _level)
        {
            return getData(ShieldRegeneration, _level - 1);
        }

        public float GetWeapon1Damage(int _level)
        {
            return getData(Weapon1Damage, _level - 1);
        }

        public float GetWeapon1Speed(int _level)
        {
            return getData(Weapon1Speed, _level - 1);
        }

        public int GetWeapon1Bullet(int _level)
        {
            return getData(Weapon1Bullet, _level - 1);
        }
    }

}

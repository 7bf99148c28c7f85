/*
 * Player weapon asset: display name, weapon type, the weapon prefab, and how often hit particles
 * appear for each WeaponHitQuality. Its sanity check fails with a warning when the prefab is
 * missing or carries no IWeapon component on itself or its children.
 */
using UnityEngine;

namespace aldetor
{
    [CreateAssetMenu(menuName = "AldeTor/PlayerWeapon")]
    public class PlayerWeaponConfig : ScriptableObject, ISanityCheck
    {
        public string Name;

        public WeaponType WeaponType;

        public GameObject Weapon;

        [Header("On Hit Particle Frequencies")]
        public int LowFreq;

        public int MediumFreq;

        public int HighFreq;

        /// <summary>
        /// Any quality other than High, Low or Medium falls back to LowFreq.
        /// </summary>
        public int GetOnHitParticleFrequence(WeaponHitQuality _quality)
        {
            if (_quality == WeaponHitQuality.High) return HighFreq;
            if (_quality == WeaponHitQuality.Low) return LowFreq;
            if (_quality == WeaponHitQuality.Medium) return MediumFreq;

            return LowFreq;
        }

        public bool DoSanityCheck()
        {
            bool result = true;
            // Unity's boolean check on objects is also false for a missing or destroyed reference,
            // not only for null.
            if (!Weapon)
            {
                Debug.LogWarning("Found WeaponConfig with no Weapon attached!", this);
                result = false;
            }
            else
            {
                // GetComponentsInChildren includes the root object, so components on the root are
                // counted twice; only whether the total is zero matters.
                int weaponCounter = (Weapon.GetComponents<IWeapon>().Length + Weapon.GetComponentsInChildren<IWeapon>().Length);

                if (weaponCounter == 0)
                {
                    Debug.LogWarning("Found WeaponConfig with no IWeapons attached!", this);
                    result = false;
                }
            }
            return result;
        }
    }
}

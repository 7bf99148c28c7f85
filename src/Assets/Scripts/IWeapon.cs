/*
 * Weapons that GameUtil activates, deactivates and fires across object trees; SimpleLaser
 * implements it as a beam.
 */
namespace aldetor
{
    public interface IWeapon
    {
        void ActivateWeapon(bool _withoutAnimation);
        void DeactivateWeapon(bool _withoutAnimation);
        void Shoot();
        float GetDamage();
        void SetPlayerWeaponConfig(PlayerWeaponConfig _config);
        void SetTimeScaleUnconstrained(bool _val);
        void SetWeaponType(WeaponType _type);
    }
}

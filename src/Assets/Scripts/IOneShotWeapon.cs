/*
 * GameUtil.ShootWeaponRecursive fires these alongside the IWeapon components in an object tree.
 */
namespace aldetor
{
    public interface IOneShotWeapon
    {
        void Shoot();
    }
}

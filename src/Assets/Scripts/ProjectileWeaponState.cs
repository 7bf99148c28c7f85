/*
 * A projectile weapon is either Ready to fire or ReLoading.
 */
namespace aldetor
{
    public enum ProjectileWeaponState
    {
        Ready, ReLoading
    }
}

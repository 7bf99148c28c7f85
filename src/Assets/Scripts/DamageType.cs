/*
 * Kinds of damage an AddDamage call carries; the bomb deals Projectile.
 */
namespace aldetor
{
    public enum DamageType
    {
        Projectile, Laser, Collision
    }
}

/*
 * Receives damage with its DamageType, a _wasFutureDamage flag and a DeathContext.
 */
namespace aldetor
{
    public interface IDamageable
    {
        void AddDamage(float _damage, DamageType _damageType, bool _wasFutureDamage, DeathContext _deathContext);
    }
}

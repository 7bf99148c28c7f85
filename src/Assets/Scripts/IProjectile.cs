/*
 * Sets up a projectile: its start path, lifetime, speed, damage and death context. SeekPlayer
 * steers it toward the player, limited by a rotation limit and a SeekLimitType value.
 */
using System.Collections.Generic;
using UnityEngine;

namespace aldetor
{
    public interface IProjectile
    {
        void SetStartPath(List<Vector3> _path);
        void SetLifeTime(float _lifeTime);
        void SetSpeed(float _speed);
        void SeekPlayer(float _rotationLimit, SeekLimitType _type, float _seekLimitValue);
        void SetDamage(float _damage, DamageType _damageType);
        void SetContext(DeathContext _context);
        void SetOnHitParticleState(bool _enabled);
        void SetTimeScaleUnconstrained(bool _val);
    }
}

using System.Collections.Generic;
using UnityEngine;

namespace aldetor
{
	/// <summary>
	/// A straight laser beam of a MultiLaser along the object's forward axis. While switched on it burns every
	/// enemy in the beam with Damage per second and shows its line and mesh renderers.
	/// </summary>
	public class SimpleLaser : MonoBehaviour, IWeapon
	{
		private const float Range = 120f;
		private const float HalfWidth = 2f;

		public float Damage;

		private bool active;
		private bool timeScaleUnconstrained;

		void Awake()
		{
			setActive(false);
		}

		public void ActivateWeapon(bool _withoutAnimation)
		{
			setActive(true);
		}

		public void DeactivateWeapon(bool _withoutAnimation)
		{
			setActive(false);
		}

		/// <summary>A single shot: burns what is in the beam now with one second's damage.</summary>
		public void Shoot()
		{
			burn(Damage);
		}

		public float GetDamage()
		{
			return Damage;
		}

		public void SetTimeScaleUnconstrained(bool _val)
		{
			timeScaleUnconstrained = _val;
		}

		// the beam has no config-dependent effects and no weapon slot
		public void SetPlayerWeaponConfig(PlayerWeaponConfig _config)
		{
		}

		public void SetWeaponType(WeaponType _type)
		{
		}

		private void setActive(bool _active)
		{
			active = _active;
			GameUtil.ChangeRendererState<LineRenderer>(gameObject, _active);
			GameUtil.ChangeRendererState<MeshRenderer>(gameObject, _active);
		}

		void Update()
		{
			if (!active)
			{
				return;
			}
			burn(Damage * Time.deltaTime * (timeScaleUnconstrained ? TimeManager.UnconstrainedTimeScale : TimeManager.TimeScale));
		}

		private void burn(float _damage)
		{
			Vector3 origin = transform.position;
			Vector3 direction = transform.rotation * Vector3.forward;
			List<Destructible> hit = new List<Destructible>();
			List<GameObject> enemies = EnemyManager.Instance.GetEnemiesWithinDistance(origin, Range);
			for (int i = 0; i < enemies.Count; i++)
			{
				Vector3 offset = enemies[i].transform.position - origin;
				float along = Vector3.Dot(offset, direction);
				Destructible target = enemies[i].GetNextParentComponent<Destructible>();
				if (along > 0 && (offset - direction * along).sqrMagnitude <= HalfWidth * HalfWidth && !hit.Contains(target))
				{
					hit.Add(target);
					target.AddDamage(_damage, DamageType.Laser, false, DeathContext.PlayerContext);
				}
			}
		}
	}
}

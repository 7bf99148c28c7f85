using UnityEngine;

namespace aldetor
{
	/// <summary>
	/// The bomb consumable: damages every enemy within its distance of the ship and clears the enemy projectiles there
	/// (BombAbilityBalancing: distance and damage at the ship's bomb level).
	/// </summary>
	public class BombAbility : ConsumableAbility
	{
		public override void Activate()
		{
			PlayerShip player = LevelManager.Instance.Player;
			aldetor.balancing.BombAbilityBalancing bomb = player.GetBalancing().GetBalancing<aldetor.balancing.BombAbilityBalancing>();
			Vector3 position = player.transform.position;

			foreach (GameObject enemy in EnemyManager.Instance.GetEnemiesWithinDistance(position, bomb.GetDistance()))
			{
				GameUtil.GetNextParentComponent<Destructible>(enemy).AddDamage(bomb.GetDamage(), DamageType.Projectile, false, DeathContext.PlayerContext);
			}

			foreach (GameObject projectile in EnemyManager.Instance.GetEnemyProjectilesWithinDistance(position, bomb.GetDistance()))
			{
				PooledObjectManager.ReleaseManagedObject(projectile);
			}
		}

		public override void Deactivate()
		{
		}

		public override bool IsActive()
		{
			return false;
		}

		public override float GetTimeLeft()
		{
			return 0;
		}

		public override float GetDuration()
		{
			return 0;
		}

		public override AbilityType GetAbilityType()
		{
			return AbilityType.Bomb;
		}
	}
}

/*
 * Ability that gives the level's player a shield of ShieldType for Duration. It keeps no state of
 * its own. Activity and time left are read from the shield currently attached to the player, and
 * ending the shield is left to the shield's own timer.
 */
using System;

namespace aldetor
{
    public class PlayerShieldAbility : Ability
    {
        public PlayerShieldType ShieldType;
        public float Duration;

        public override void Activate()
        {
            LevelManager.Instance.Player.ActivateShield(ShieldType, Duration);
        }

        public override void Deactivate()
        {
            // Nothing to do here
            // Shield will deactivate automatically after given duration has passed
        }

        public override bool IsActive()
        {
            return (LevelManager.Instance.Player.AttachedShield != null);
        }
        
        public override float GetTimeLeft()
        {
            PlayerShield shield = LevelManager.Instance.Player.AttachedShield;
            if (shield != null)
            {
                // Scales the shield's remaining fraction by this ability's Duration; for example,
                // Progress 0.4 with Duration 10 gives 4 seconds.
                return (shield.Progress * Duration);
            }
            return 0.0f;
        }

        public override float GetDuration()
        {
            return Duration;
        }

        public override AbilityType GetAbilityType()
        {
            return AbilityType.Shield;
        }
    }
}

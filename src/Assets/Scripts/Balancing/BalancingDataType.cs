/*
 * Kinds of balancing values: ship stats, weapons, their costs and waits, and consumable abilities.
 */
namespace aldetor.balancing
{
    /// <summary>Kind of a SerializableBalancingData entry.</summary>
    public enum BalancingDataType
    {
        Health, Shield, Energy, Magnet, WeaponBase, Points, Bullet, WeaponRandom, WeaponSeek,
        HealthCost, ShieldCost, EnergyCost, MagnetCost, FocusWeaponCost, AreaWeaponCost, SecondaryWeaponCost,
        ColissionDamage, ShieldWait, EnergyWait, MagnetWait, FocusWeaponWait, AreaWeaponWait, SecondaryWeaponWait,
        /// <summary>
        /// Each consumable ability has a value entry, a Wait entry and a Cost entry.
        /// </summary>
        BombAbility, BombAbilityWait, BombAbilityCost, HealAbility, HealAbilityWait, HealAbilityCost,
        TimeShiftAbility, TimeShiftAbilityWait, TimeShiftAbilityCost
    }
}

namespace aldetor
{
    /// <summary>Numbers 0..5 are stored in AbilityTypeConfig assets.</summary>
    public enum AbilityType
    {
        /// <summary>
        /// The order defines the stored numbers. Bomb, Heal and TimeShift have different numbers in
        /// ConsumableAbilityType, so convert between the two by name, not by cast.
        /// </summary>
        Drone, Bomb, Missile, Shield, Laser, Heal, TimeShift
    }
}

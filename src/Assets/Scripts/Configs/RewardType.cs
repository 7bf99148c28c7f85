namespace aldetor
{
    /// <summary>Sent as a number by the server (questRewards.rewardId).</summary>
    public enum RewardType
    {
        Currency, Ability, Batteries, Points,
        /// <summary>
        /// ABILITY is another name for Ability (1).
        /// </summary>
        ABILITY = Ability
    }
}

namespace aldetor.balancing
{
    /// <summary>Difficulty of a mission, lowest first (the category after EASY unlocks once every quest of EASY succeeded).</summary>
    public enum MissionCategory
    {
        /// <summary>
        /// Declaration order is the difficulty order, so new categories must go in ascending
        /// difficulty.
        /// </summary>
        EASY, MEDIUM, HARD, EXPERT
    }
}

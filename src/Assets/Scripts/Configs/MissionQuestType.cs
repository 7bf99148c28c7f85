namespace aldetor
{
    /// <summary>The four quests of a mission category; the value is the index into MissionConfig's per-quest arrays and is sent to the server.</summary>
    public enum MissionQuestType
    {
        /// <summary>
        /// Reordering changes both the array slot each quest reads and the number the server
        /// receives.
        /// </summary>
        Enemies_60_percent, Enemies_100_percent, Destroyed_All_Beacons, No_Damage
    }
}

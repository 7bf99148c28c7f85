/*
 * Five kinds of game condition, numbered 0 to 4 in order.
 */
namespace aldetor
{
    public enum GameConditionType
    {
        TechLevel, PlayedMissions, KilledEnemies, CollectedCredits, MissionCompleted
    }
}

/*
 * When a command group starts: at its position, level end, player death or win.
 */
namespace aldetor
{
    public enum CommandGroupStartBehaviour
    {
        Position, LevelEnd, PlayerDeath, PlayerWon
    }
}

/*
 * Told when tactic mode switches on or off, through NotifyTacticMode.
 */
namespace aldetor
{
    public interface ITacticModeAware
    {
        void NotifyTacticMode(bool _active);
    }
}

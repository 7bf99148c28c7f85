/*
 * The three consumable abilities: Bomb, Heal and TimeShift.
 */
namespace aldetor
{
    public enum ConsumableAbilityType
    {
        Bomb, Heal, TimeShift
    }
}

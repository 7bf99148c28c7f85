/*
 * Receives a DeathContext, the kind of value that bombs and lasers pass to AddDamage.
 */
namespace aldetor
{
    public interface IDeathContextAware
    {
        void SetDeathContext(DeathContext _context);
    }
}

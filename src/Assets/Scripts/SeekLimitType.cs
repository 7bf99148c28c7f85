/*
 * The kind of limit passed to IProjectile.SeekPlayer; SECONDS shares Time's value, so the two
 * compare equal.
 */
namespace aldetor
{
    public enum SeekLimitType
    {
        Infinite, Range, Time,
        SECONDS = Time
    }
}

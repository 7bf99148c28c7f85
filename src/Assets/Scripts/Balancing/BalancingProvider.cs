/*
 * Looks up balancing by type, and weapon balancing also by weapon type.
 */
namespace aldetor.balancing
{
    public interface BalancingProvider
    {
        T GetBalancing<T>() where T : Balancing;
        T GetBalancing<T>(WeaponType _type) where T : WeaponBalancing;
    }
}

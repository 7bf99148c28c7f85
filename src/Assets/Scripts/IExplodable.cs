/*
 * Raises OnExplosion and OnDestruction, each passing the affected GameObject.
 */
namespace aldetor
{
    public interface IExplodable
    {
        event OnDestructionDelegate OnDestruction;
        event OnDestructionDelegate OnExplosion;
    }
}

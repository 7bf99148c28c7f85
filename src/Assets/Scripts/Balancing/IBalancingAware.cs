/*
 * GameUtil.NotifyBalancingAware calls UpdateBalancing on such components throughout an object
 * tree.
 */
namespace aldetor.balancing
{
    public interface IBalancingAware
    {
        void UpdateBalancing();
    }
}

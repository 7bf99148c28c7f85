/*
 * Two quality levels for collectables: Low and High.
 */
namespace aldetor
{
    public enum CollectableQuality
    {
        Low, High
    }
}

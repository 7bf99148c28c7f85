/*
 * Three explosion quality levels, from Low to High.
 */
namespace aldetor
{
    public enum ExplosionQuality
    {
        Low, Medium, High
    }
}

/*
 * Comparison chosen by numeric conditions and applied by the eval extension methods.
 */
namespace aldetor
{
    public enum GameConditionNumericComparator
    {
        equals, greater, greaterOrEqual, less, lessOrEqual
    }
}

/*
 * Two comparator values, isTrue and isFalse, numbered 0 and 1.
 */
namespace aldetor
{
    public enum GameConditionBooleanComparator
    {
        isTrue, isFalse
    }
}

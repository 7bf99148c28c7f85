/*
 * Kinds of balancing formula: static, linear, or capped linear.
 */
namespace aldetor
{
    public enum FormulaType
    {
        Static, Linear, CappedLinear
    }
}

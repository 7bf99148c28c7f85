/*
 * Environment swaps its materials by this state and uses Fading while a highlight fade runs.
 */
namespace aldetor
{
    public enum EnvironmentMaterialState
    {
        Default, Fading, Highlight
    }
}

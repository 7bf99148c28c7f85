/*
 * Anti-aliasing levels; AA_Off is another name for None.
 */
namespace aldetor
{
    public enum AntiAliasSetting
    {
        None, AA_2, AA_4, AA_8,
        AA_Off = None
    }
}

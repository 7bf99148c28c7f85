/*
 * Server kinds to pick from: Editor, Staging and Live.
 */
namespace aldetor
{
    public enum ServerInfoType
    {
        Editor, Staging, Live
    }
}

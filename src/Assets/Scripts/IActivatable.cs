/*
 * Something that is switched on by a single Activate call.
 */
namespace aldetor
{
    public interface IActivatable
    {
        void Activate();
    }
}

/*
 * Declares a Server class whose only member is an empty constructor.
 */
namespace aldetor.server
{
    public class Server
    {
        public Server()
        {
        }
    }
}

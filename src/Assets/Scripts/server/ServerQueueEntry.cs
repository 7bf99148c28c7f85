/*
 * Holds one queued request: its URL, whether it is a POST, and the body bytes.
 */
namespace aldetor.server
{
    public class ServerQueueEntry
    {
        public string url;
        public bool post;
        public byte[] data;
    }
}

namespace aldetor.server.response
{
    /// <summary>A message of a game server reply.</summary>
    public interface IServerResponse
    {
    }
}

namespace aldetor.server
{
    /// <summary>A request to the game server, queued by ServerQueue.</summary>
    public interface IServerCommand
    {
        /// <summary>
        /// A path only; CompleteMissionCommand returns one starting with a slash.
        /// </summary>
        string GetUrl();
        bool isPost();
        bool requiresSessionId();
        string GetPayload();
    }
}

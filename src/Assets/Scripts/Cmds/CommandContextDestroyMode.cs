namespace aldetor
{
    /// <summary>Disable: released when its command sequence ends; OutOfScreen: released once it has left the screen.</summary>
    public enum CommandContextDestroyMode
    {
        /// <summary>
        /// Chosen per object in SetGameObject. An unset field holds Disable, the first member.
        /// </summary>
        Disable, OutOfScreen
    }
}

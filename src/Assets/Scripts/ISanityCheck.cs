namespace aldetor
{
    /// <summary>Checks its setup and logs what is wrong; true if it is fine.</summary>
    public interface ISanityCheck
    {
        /// <summary>
        /// Implementations with nothing to check simply return true.
        /// </summary>
        bool DoSanityCheck();
    }
}

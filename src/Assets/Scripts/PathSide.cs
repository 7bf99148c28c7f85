namespace aldetor
{
    /// <summary>Side of a PathEnvironment.</summary>
    public enum PathSide
    {
    }
}

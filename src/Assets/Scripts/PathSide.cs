namespace aldetor
{
    /// <summary>Side of a PathEnvironment; no value is named by the code.</summary>
    public enum PathSide
    {
    }
}

namespace aldetor
{
    public enum PathSide
    {
        Left, Right
    }
}

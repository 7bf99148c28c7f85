namespace aldetor
{
    /// <summary>
    /// A prefab and how many instances of it the pool should hold in advance.
    /// </summary>
    public class PrefetchInfo
    {
        public UniqueId Prefab;
        public int Count;
    }
}

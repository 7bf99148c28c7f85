using System.Collections.Generic;

namespace aldetor
{
    /// <summary>Names the pooled prefabs (and counts) an object needs, so they can be pooled before use.</summary>
    public interface IPrefetchable
    {
        List<PrefetchInfo> GetPrefetchObjects();
    }
}

/*
 * Receives a list of LevelHelper waypoints, each with a name, position and rotation.
 */
using System.Collections.Generic;

namespace aldetor
{
    public interface IAcceptsHelperObjects
    {
        void SetHelperObjects(List<LevelHelper> _helpers);
    }
}

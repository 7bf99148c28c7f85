using UnityEngine;

namespace aldetor
{
    /// <summary>
    /// Path environment.
    /// </summary>
    public class PathEnvironment : MonoBehaviour
    {
        /// <summary>
        /// The component stores only this value and has no behaviour.
        /// </summary>
        public PathSide Side;
    }
}

/*
 * Holds the key PooledObjectManager uses to pick an object's pool.
 */
using UnityEngine;

namespace aldetor
{
    public class UniqueId : MonoBehaviour {
        public string ID;
    }
}

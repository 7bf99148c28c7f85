/*
 * Holds one object pool per prefab, keyed by the string in the prefab's UniqueId, and hands out
 * and takes back instances by that key. Pools come from the inspector list in Awake or are created
 * on demand through the static PoolObject helpers, which also prewarm everything the prefab's
 * IPrefetchable children list, recursively. Instance reuses the existing manager or creates a new
 * manager GameObject when none exists. On destroy, each pool reports how many more objects it
 * needed and is then cleaned up.
 */
using System.Collections.Generic;
using UnityEngine;

namespace aldetor
{
    public class PooledObjectManager : MonoBehaviour
    {
        [System.Serializable]
        public struct PooledObjectConfig
        {
            public UniqueId PrefabObj;
            public int Count;
        }

        /// <summary>
        /// Prefabs and prewarm counts set in the inspector; their pools are built in Awake.
        /// </summary>
        public List<PooledObjectConfig> PooledObjects = new List<PooledObjectConfig>();
        /// <summary>
        /// Pool per UniqueId.ID. Ids in the inspector list must be distinct, since Awake adds them
        /// with Dictionary.Add, which throws on duplicates.
        /// </summary>
        private Dictionary<string, ObjectPool> pools = new Dictionary<string, ObjectPool>();

        private static PooledObjectManager instance = null;
        public static PooledObjectManager Instance
        {
            get
            {
                // The gameObject check uses Unity's overloaded null test, so a manager destroyed
                // with its scene is replaced by a fresh one.
                if (instance == null || instance.gameObject == null)
                {
                    GameObject pooledObjectManager = new GameObject("PooledObjectManager");
                    instance = pooledObjectManager.AddComponent<PooledObjectManager>();
                }
                return instance;
            }
        }

        public static GameObject GetManagedObjectById(string _id, Vector3 _position, Quaternion _rotation)
        {
            return Instance.GetObject(_id, _position, _rotation);
        }

        public static void ReleaseManagedObject(GameObject _object)
        {
            Instance.ReleaseObject(_object);
        }

        /// <summary>
        /// Only the prefetch lists of the object's IPrefetchable children are pooled, not the
        /// object itself.
        /// </summary>
        public static void PoolObjects(GameObject _object)
        {
            IPrefetchable[] prefetchables = _object.GetComponentsInChildren<IPrefetchable>();
            for (int i = 0; i < prefetchables.Length; i++)
            {
                PoolObjects(prefetchables[i].GetPrefetchObjects());
            }
        }

        public static void PoolObjects(List<PrefetchInfo> _objects)
        {
            for (int i = 0; i < _objects.Count; i++)
            {
                PrefetchInfo info = _objects[i];
                Instance.PoolObjectInternal(info.Prefab, info.Count);
            }
        }

        public static void PoolObject(UniqueId _prefab, int _count)
        {
            Instance.PoolObjectInternal(_prefab, _count);
        }

        /// <summary>
        /// Prewarms count objects in the existing pool, or creates a pool under a new child
        /// GameObject named by the id. It then repeats for each prefetch entry of the prefab,
        /// scaling that entry's count by this call's count: pooling 5 of a prefab whose child lists
        /// 3 of another prefab prewarms 15 of that one.
        /// </summary>
        private void PoolObjectInternal(UniqueId _prefab, int _count)
        {
            string id = _prefab.ID;
            if (pools.ContainsKey(id))
            {
                ObjectPool pool = pools[id];
                pool.PreWarmObjects(_count);
            }
            else
            {
                GameObject go = new GameObject(id);
                go.transform.SetParent(transform, true);
                ObjectPool pool = new ObjectPool(_prefab.gameObject, go.transform);
                pool.PreWarmObjects(_count);
                pools.Add(id, pool);
            }
            IPrefetchable[] prefetchables = _prefab.GetComponentsInChildren<IPrefetchable>();
            for (int i = 0; i < prefetchables.Length; i++)
            {
                List<PrefetchInfo> prefetchInfos = prefetchables[i].GetPrefetchObjects();
                for (int j = 0; j < prefetchInfos.Count; j++)
                {
                    PrefetchInfo info = prefetchInfos[j];
                    Instance.PoolObjectInternal(info.Prefab, info.Count * _count);
                }
            }
        }

        /// <summary>
        /// A second manager destroys its own GameObject before building any pools, leaving the
        /// first instance in place.
        /// </summary>
        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else if (Instance.GetInstanceID() != GetInstanceID())
            {
                Destroy(gameObject);
                return;
            }

            for (int i = 0; i < PooledObjects.Count; i++)
            {
                var config = PooledObjects[i];
                var p = config.PrefabObj;
                ObjectPool pool = new ObjectPool(config.PrefabObj.gameObject, transform);
                pool.PreWarmObjects(config.Count);
                pools.Add(p.GetComponent<UniqueId>().ID, pool);
            }
        }

        /// <summary>
        /// An unknown id logs an error and returns null, so callers must handle a missing object.
        /// </summary>
        public GameObject GetObject(string _objectId, Vector3 _position, Quaternion _rotation)
        {
            if (!pools.ContainsKey(_objectId))
            {
                Debug.LogError("Unknown ObjectId: " + _objectId + "! Please check your ObjectPool Configuration.");
                return null;
            }

            return pools[_objectId].GetObject(_position, _rotation);
        }

        /// <summary>
        /// An object without a UniqueId, or with an id that no pool knows, is only logged and is
        /// not released.
        /// </summary>
        public void ReleaseObject(GameObject _obj)
        {
            UniqueId uniqueId = _obj.GetComponent<UniqueId>();
            if (uniqueId)
            {
                string objectId = uniqueId.ID;
                if (!pools.ContainsKey(objectId))
                {
                    Debug.LogError("Unknown ObjectId: " + objectId + "! Please check your ObjectPool Configuration.");
                    return;
                }
                pools[objectId].ReleaseObject(_obj);
            }
            else
            {
                Debug.LogError("You cannot Release an unpooled Object! Please check your ObjectPool Configuration.");
            }
        }

        /// <summary>
        /// Shortfalls are reported before Cleanup, while their counts are still available.
        /// </summary>
        private void OnDestroy()
        {
            foreach (var pool in pools)
            {
                if (pool.Value.AdditionalNeededObjects > 0)
                {
                    Debug.LogError("Please add " + pool.Value.AdditionalNeededObjects + " more Objects into Pool for Managed Object with ID: " + pool.Key);
                }
            }
            foreach (var pool in pools)
            {
                pool.Value.Cleanup();
            }
            pools.Clear();
        }
    }

}

/*
 * Keeps inactive instances of one prefab for reuse, parented under a container transform.
 * Instances are created in advance with PreWarmObjects, handed out with GetObject and returned
 * with ReleaseObject. ReleaseObject accepts only objects whose UniqueId matches the prefab's.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace aldetor
{
	/// <summary>
	/// attach to prefabs that should be prefetched at the start of the app
	/// </summary>
	public class AutoPrefetch : MonoBehaviour 
	{
		/// <summary>
		/// Passes its own GameObject to PooledObjectManager once, when the object starts.
		/// </summary>
		void Start () 
		{
			PooledObjectManager.PoolObjects (gameObject);
		}
	}

	public class ObjectPool
	{
		private Transform container;
		private GameObject prefab;
		private List<GameObject> pool = new List<GameObject>();
		private string uniqueId;
		/// <summary>
		/// Counts how many times GetObject found the pool empty and had to create an instance on
		/// demand.
		/// </summary>
		private int additionalNeededObjects = 0;

		public ObjectPool(GameObject _prefab, Transform _container)
		{
			container = _container;

			UniqueId uid = _prefab.GetComponent<UniqueId> ();
			if (uid != null)
			{
				uniqueId = uid.ID;
				prefab = _prefab;
			}
			else
			{
				Debug.LogError ("PrefabObj " + _prefab.name + " does not have UniqueId Behaviour attached!");
			}
		}

		public int PooledCount
		{
			get { return pool.Count; }
		}

		public int AdditionalNeededObjects
		{
			get { return additionalNeededObjects; }
		}

		/// <summary>
		/// Tops the pool up to _count rather than adding _count; with 3 pooled, PreWarmObjects(5)
		/// creates 2. Does nothing when no prefab was accepted.
		/// </summary>
		public void PreWarmObjects(int _count)
		{
			if (prefab) {
				int actualPrewarm = Mathf.Max(0, _count - pool.Count);
				if (actualPrewarm > 0) {
					for (int i = 0; i < actualPrewarm; ++i)
					{
						GameObject instance = GameObject.Instantiate (prefab);
						instance.transform.SetParent (container, true);
						instance.SetActive (false);
						pool.Add (instance);
					}
				}
			}
		}

		public GameObject GetObject(Vector3 _position, Quaternion _rotation)
		{
			// Calling PreWarmObjects(1) on an empty pool creates exactly one instance.
			if (pool.Count == 0) 
			{
				Debug.LogWarning ("ObjectPool is empty for PrefabObj: " + prefab.name + ". Please consider prewarming more objects.");
				PreWarmObjects (1);
				additionalNeededObjects++;
			}	
			// Takes from the end of the list so removal is cheap, which makes the pool behave as a
			// stack.
			int lastIndex = pool.Count - 1;
			GameObject item = pool [lastIndex];
			pool.RemoveAt (lastIndex);

			item.transform.SetParent (container, true);
			item.transform.position = _position;
			item.transform.rotation = _rotation;

			item.SetActive (true);
			return item;
		}

		/// <summary>
		/// Objects that are rejected stay active and are not added to the pool.
		/// </summary>
		public void ReleaseObject (GameObject _obj)
		{
			UniqueId uid = _obj.GetComponent<UniqueId> ();
			if (uid != null && uid.ID.Equals (uniqueId)) {
				_obj.SetActive (false);
				pool.Add (_obj);
			} else {
				Debug.LogWarning ("Releasing object but uniqueId Mismatching! objectPoolId:" + uniqueId);
			}	
		}

		/// <summary>
		/// Destroys only the instances currently in the pool. Objects that were handed out are not
		/// tracked and are left alone.
		/// </summary>
		public void Cleanup()
		{
			for(int i = 0; i < pool.Count;i++)
			{
				GameObject.Destroy(pool[i]);
			}
			pool.Clear ();
		}
	}
}

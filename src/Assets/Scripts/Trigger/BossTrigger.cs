/*
 * The first time anything enters, spawns a pooled boss by id at the trigger position plus offset
 * and activates it. The boss goes back to the pool when it reports destruction.
 */
using UnityEngine;

namespace aldetor
{
	[ExecuteInEditMode]
	public class BossTrigger : MonoBehaviour {
		public string enemyId;
		public Vector3 offset = Vector3.zero;
		/// <summary>
		/// This flag is never reset, so the trigger spawns at most one boss per component lifetime.
		/// </summary>
		private bool activated = false;
		// Use this for initialization
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
		}

		void OnTriggerEnter(){
			if(!activated){
                activated = true;
                Boss boss = PooledObjectManager.GetManagedObjectById(enemyId, transform.position + offset, transform.rotation).GetComponent<Boss>();
                boss.OnDestruction += OnBossDestruction;
                boss.ActivateBoss();
			}
		}
        void OnBossDestruction(GameObject _bossObject)
        {
            // Unhooking before release keeps a reused pooled boss from calling back into this
            // trigger.
            _bossObject.GetComponent<Boss>().OnDestruction -= OnBossDestruction;
            PooledObjectManager.ReleaseManagedObject(_bossObject);
        }

		void OnDrawGizmos(){
			Gizmos.color = new Color (1f, 0f, 0f, 0.5f);
			Gizmos.matrix = this.transform.localToWorldMatrix;
			BoxCollider boxCol = GetComponent<BoxCollider>();
			Gizmos.DrawWireCube(Vector3.zero, boxCol.size);
		}
		
		void OnDrawGizmosSelected(){
			Gizmos.color = Color.green;
			Gizmos.matrix = this.transform.localToWorldMatrix;
			BoxCollider boxCol = GetComponent<BoxCollider>();
			Gizmos.DrawWireCube(Vector3.zero, boxCol.size);
			Gizmos.DrawCube(Vector3.zero, boxCol.size * 0.5f);
			
		}

	}
}

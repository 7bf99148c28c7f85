/*
 * When the player enters, spawns pooled enemies along splines. Each entry fires once the
 * game-scaled time since entry passes its delay. Its enemy is placed on the spline, given a
 * randomised level, registered with the enemy manager and handed helper positions. Enemies return
 * to the pool on destruction, and also when their movement ends unless DontDestroyOnEnd is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using aldetor;

namespace aldetor
{
	[System.Serializable]
	public class EnemyPath{
		public Spline path;
		public UniqueId EnemyObj;
		public float delay;
		[HideInInspector]
		public bool Activated = false;
	}

	[ExecuteInEditMode]
	public class EnemyFormationTrigger : BaseTrigger, IPrefetchable {

		public float Length = 0;
		public int LevelVariance = 0;
		public bool DontDestroyOnEnd = false;

		public List<EnemyPath> enemyList = new List<EnemyPath>();
		public bool IsRelative = true;
		private bool triggered = false;
		private float elapsedTime = 0;
		/// <summary>
		/// Player movement summed since entry. Relative formations pass it as the spline offset, so
		/// later spawns are shifted by how far the player has moved.
		/// </summary>
		private Vector3 doneMovement = Vector3.zero;
		private int activationCounter = 0;

		private PlayerShip player;
		// Use this for initialization
		void Start () {
			for(int i = 0; i < enemyList.Count; i++){
				enemyList[i].Activated = false;
			}
		}

		public List<PrefetchInfo> GetPrefetchObjects () {
			Dictionary<UniqueId,int> uniqueList = new Dictionary<UniqueId,int>();
			for(int i = 0; i < enemyList.Count; ++i){
				EnemyPath path = enemyList[i];
				if(!uniqueList.ContainsKey(path.EnemyObj)){
					uniqueList.Add(path.EnemyObj,0);
				}

				uniqueList[path.EnemyObj]++;
			}
			List<PrefetchInfo> infos = new List<PrefetchInfo>();

			foreach(KeyValuePair<UniqueId,int> info in uniqueList){
				// Counts are doubled per prefab, e.g. three paths using one enemy prefetch six
				// instances.
				infos.Add(new PrefetchInfo{Prefab = info.Key, Count = info.Value*2});
			}
			return infos;
		}
		
		// Update is called once per frame
		void Update () {
			if(triggered){
				float delta = Time.deltaTime * TimeManager.TimeScale;
				elapsedTime += delta;

				doneMovement += player.getPositionInDistance(delta,true);
				for(int i = 0; i < enemyList.Count; i++){
					EnemyPath path = enemyList[i];
					// The comparison is strict, so even a delay of 0 waits for elapsed time to
					// rise above zero.
					if(path.delay < elapsedTime && !path.Activated){
						path.Activated = true;
						//obtain an enemy and start his movement along the path.
						GameObject enemyObj = PooledObjectManager.GetManagedObjectById(path.EnemyObj.ID,path.path.transform.position,Quaternion.identity);

						SplineMover mover = enemyObj.GetComponent<SplineMover>();

						if (!DontDestroyOnEnd)
						{
						    mover.MovementDone += CleanupEnemy;
						}

						Destructible dest = enemyObj.GetComponent<Destructible>();
						if(IsRelative){
							mover.SetSpline(path.path, enemyObj.transform, doneMovement);
						}else{
							mover.SetSpline(path.path, enemyObj.transform, Vector3.zero);
						}
						// Adds a random offset from −LevelVariance to +LevelVariance; the +1 is
						// needed because the int Range excludes its max. The result is floored at
						// 0, e.g. base 2 with variance 3 gives −1..5, clamped to 0..5.
						int baseLevel = Mathf.Max(LevelManager.EnemyBaseLevel + UnityEngine.Random.Range(-LevelVariance, LevelVariance + 1), 0);
						Enemy enemy = enemyObj.GetComponent<Enemy>();
						enemy.SetLevel(baseLevel, LevelManager.Instance.Category);

						EnemyManager.Instance.AddEnemy(dest);
						dest.OnDestruction += CleanupEnemy;

						LevelHelperList helpers = path.path.GetComponent<LevelHelperList>();
						IAcceptsHelperObjects helpersHolder = enemyObj.GetComponent<IAcceptsHelperObjects>();
						if(helpersHolder != null && helpers != null){
								helpersHolder.SetHelperObjects(helpers.GetRelativeHelperPositions(player.ShipPosition));
						}

						activationCounter++;
						// Once every entry has spawned the trigger goes idle. Activated flags are
						// only reset in Start, so entries are not re-armed.
						if(activationCounter == enemyList.Count){
							triggered = false;
						}
					}
				}
			}
		}

		void OnTriggerEnter(Collider _collider){
			player = LevelManager.Instance.Player;
			triggered = true;
		}
		
		/// <summary>
		/// Serves both the movement-done and destruction events. It unhooks both before release so
		/// the pooled object carries no stale handlers.
		/// </summary>
		void CleanupEnemy(GameObject _obj){
			SplineMover mover = _obj.GetComponent<SplineMover>();
			mover.MovementDone -= CleanupEnemy;
            Destructible dest = _obj.GetComponent<Destructible>();
			dest.OnDestruction -= CleanupEnemy;
            EnemyManager.Instance.RemoveEnemy(dest);
			PooledObjectManager.ReleaseManagedObject(_obj);
		}
		
		protected override float getInfluenceLength(){
			return Length;
		}
	}

}

/*
 * Keeps a marker over an enemy's screen position. Once the enemy stops being selectable, it raises
 * Destroyed and destroys itself. SetTarget must be called before the first LateUpdate.
 */
using UnityEngine;

namespace aldetor {
	public class EnemySelector : MonoBehaviour {

		public event System.Action<EnemySelector> Destroyed;

		private Enemy target;

		private int targetId;

		public int TargetId {
			get {
				return targetId;
			}
		}

		public void SetTarget(Enemy _enemy) {
			target = _enemy;
			targetId = _enemy.GetInstanceID();
		}

		private void LateUpdate() {
			if (target.IsSelectable) {
				Vector3 position = Camera.main.WorldToScreenPoint(target.transform.position);
				transform.position = position;
			}
			else {
				if (Destroyed != null) {
					Destroyed(this);
				}
				Destroy(this.gameObject);
			}
		}
	}
}

/*
 * Base for box-collider triggers. It draws editor gizmos for the collider box plus a forward
 * influence band whose colours and length subclasses override. It also checks that the collider is
 * marked as a trigger and the object sits on the "Trigger" layer.
 */
using UnityEngine;

namespace aldetor
{
	public class BaseTrigger : MonoBehaviour,ISanityCheck {

		protected virtual Color getGizmoColor() {
			return new Color (1f, 0f, 0f, 0.5f);
		}

		protected virtual Color getSelectedGizmoColor() {
			return Color.green;
		}

		protected virtual Color getInfluenceColor() {
			return new Color (0.5f, 0.5f, 0f, 0.5f);
		}

		protected virtual float getInfluenceLength() {
			return 0;
		}

		void OnDrawGizmos(){
			Gizmos.color = getGizmoColor();
			Gizmos.matrix = this.transform.localToWorldMatrix;
			BoxCollider boxCol = GetComponent<BoxCollider>();
			Gizmos.DrawWireCube(Vector3.zero, boxCol.size);
			Gizmos.color = getInfluenceColor();
			float lenth = getInfluenceLength();
			// The band starts at the collider centre and runs the influence length along local
			// forward, full box width and flat. A length of 10 gives a box centred at z = 5 and 10
			// deep; the default length of 0 draws nothing visible.
			Gizmos.DrawCube(Vector3.forward * lenth * 0.5f, new Vector3(boxCol.size.x, 0, lenth));
		}

		void OnDrawGizmosSelected(){
			Gizmos.color = getSelectedGizmoColor();
			Gizmos.matrix = this.transform.localToWorldMatrix;
			BoxCollider boxCol = GetComponent<BoxCollider>();
			Gizmos.DrawWireCube(Vector3.zero, boxCol.size);
			Gizmos.DrawCube(Vector3.zero, boxCol.size * 0.5f);

		}

        public bool DoSanityCheck()
        {
            BoxCollider col = GetComponent<BoxCollider>();
            bool allOK = true;

            if (!col)
            {
                Debug.LogWarning("Trigger has no BoxCollider!", gameObject);
                allOK = false;
            }
            else if (!col.isTrigger)
            {
                Debug.LogWarning("Trigger BoxCollider is not marked as Trigger!", gameObject);
                allOK = false;
            }

            if (gameObject.layer != LayerMask.NameToLayer("Trigger"))
            {
                Debug.LogWarning("Trigger is not in Layer: Trigger!", gameObject);
                allOK = false;
            }

            return allOK;
        }
	}
}

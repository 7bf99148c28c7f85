/*
 * A MonoBehaviour with empty Start and Update, so it adds no behaviour.
 */
using UnityEngine;

public class MissileTargetWeapon : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}

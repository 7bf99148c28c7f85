using UnityEngine;
 
[ExecuteInEditMode]
public class Billboard:MonoBehaviour {
 
	// Use this for initialization
	void Start () {
 
	}

	// Update is called once per frame
	void Update () {
        // Faces the camera and uses the camera's up, so it rolls with it. ExecuteInEditMode makes
        // it run in the editor too.
        transform.LookAt(Camera.main.transform.position,Camera.main.transform.rotation*Vector3.up);
    }
}

using UnityEngine;

public class AlphaSetter : MonoBehaviour
{
    public float Alpha = 1;

	// Update is called once per frame
	void Update () {
	    // Renderers are fetched every frame, so children added later also get the alpha.
	    var rends = GetComponentsInChildren<MeshRenderer>();
	    for (int i = 0; i < rends.Length; i++)
	    {
            rends[i].material.SetFloat("_Alpha",Alpha);
	    }
	}
}

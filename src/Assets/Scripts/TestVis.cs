/*
 * Logs this object's name each time its CanvasRenderer cull flag flips, and also when Unity
 * reports it becoming visible, becoming invisible, or about to be rendered.
 */
using UnityEngine;

public class TEstVis : MonoBehaviour {

	private bool visible = false;

	// Use this for initialization
	void Start () {
	
	}

	void OnWillRenderObject()
	{
		Debug.Log ("will render called!");
	}

	// Update is called once per frame
	void Update () {
		bool newVis = !gameObject.GetComponent<CanvasRenderer>().cull;
		// Logs only on a change; the flag starts false, so an uncovered object logs "visible" on
		// its first frame.
		if (visible != newVis)
		{
			if (newVis)
			{
				Debug.Log("visible "+gameObject.name);
			}
			else
			{
				Debug.Log("invisible "+gameObject.name);
			}
			visible = newVis;
		}
	}

	void OnBecameVisible()
	{
		Debug.Log("visible "+gameObject.name);
	}
	
	void OnBecameInvisible()
	{
		Debug.Log("invisible "+gameObject.name);
	}
}

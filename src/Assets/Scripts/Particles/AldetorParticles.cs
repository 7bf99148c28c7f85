using UnityEngine;

namespace aldetor
{
    public class AldetorParticles : MonoBehaviour
    {
        public bool isActive;

        // Use this for initialization
	    void Start () {
	        GetComponent<ParticleSystem>().Play();
	    }
	
	    // Update is called once per frame
	    void Update () {
            // Mirrors isPlaying each frame so other code can read it.
            isActive = GetComponent<ParticleSystem>().isPlaying;
	    }
    }
}

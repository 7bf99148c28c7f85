/*
 * Fires child explosions at random. Start deactivates every child GameSpeedParticles and collects
 * it. Update, using scaled time, activates a random child every MinFrequency to MaxFrequency
 * seconds, and each child's stop event deactivates it again.
 */
using UnityEngine;
using System.Collections.Generic;
using aldetor;

namespace aldetor
{
public class RandomExplosions : MonoBehaviour
{
    public float MinFrequency = 0.5f;
    public float MaxFrequency = 1.0f;
    public List<GameSpeedParticles> explosions;
    private float timeToNextExplosion;

	// Use this for initialization
	void Start ()
	{
	    var expls = GetComponentsInChildren<GameSpeedParticles>();
        explosions.Clear();
	    for (int i = 0; i < expls.Length; i++)
	    {
	        expls[i].gameObject.SetActive(false);
            explosions.Add(expls[i]);
	    }
	}
	
	// Update is called once per frame
	void Update ()
	{
        timeToNextExplosion -= Time.deltaTime*TimeManager.TimeScale;

        if (timeToNextExplosion < 0.0f)
        {
            // Adding to the timer rather than setting it keeps any overshoot, so long frames don't
            // stretch the average interval.
            timeToNextExplosion += UnityEngine.Random.Range(MinFrequency, MaxFrequency);
            int idx = UnityEngine.Random.Range(0, explosions.Count);
            var expl = explosions[idx];
            expl.gameObject.SetActive(true);
            // Removing before adding leaves exactly one handler when the same child is picked
            // repeatedly.
            expl.ParticlesStopped -= OnParticlesStopped;
            expl.ParticlesStopped += OnParticlesStopped;           
        }

	}

    void OnParticlesStopped(GameObject _gameObject)
    {
        _gameObject.SetActive(false);
    }
}
}

/*
 * Runs one explosion per enable. It plays a random clip, then counts down a lifetime equal to the
 * longest particle duration and raises ExplosionDone when that runs out. A separate countdown from
 * ExplosionMaxTime raises ExplosionMax once. Both countdowns use the unconstrained time scale,
 * which also sets particle playback speed.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using aldetor;

namespace aldetor
{
public class OneTimeExplosion : MonoBehaviour, ISanityCheck
{
	public List<AudioClip> sounds;
	public ParticleSystem[] particles;
	
	//----------
	// Internal Fields
	//----------
	private float timeToLive;
	private bool activated;
	
	public bool CameraShake;
	public float ShakeIntensity;

	public float ExplosionMaxTime;
	private float explosionMaxTimer;

	private AudioSource audioSource;
	//----------
	// Communication Events
	//----------
	public delegate void ExplosionDelegate(OneTimeExplosion _explosion);
	public event ExplosionDelegate ExplosionDone;
	public event ExplosionDelegate ExplosionMax;

	void Awake()
	{
		audioSource = gameObject.GetComponent<AudioSource>();
	}

	// Use this for initialization
	void OnEnable ()
	{
		timeToLive = 0.0f;
		if (particles != null)
		{
			for (int i = 0; i < particles.Length; i++)
			{
				// Lifetime is the longest duration. For example, systems lasting 1.5 and 2.0 give
				// 2.0. With no particles it stays 0, so ExplosionDone fires on the first Update.
				if (timeToLive < particles[i].duration)
				{
					timeToLive = particles[i].duration;
				}
			}
		}
		
		explosionMaxTimer = ExplosionMaxTime;
		
		activated = true;

		if (audioSource != null && sounds != null && sounds.Count > 0)
		{
			// Integer Random.Range excludes the upper bound, so every index into sounds is valid.
			audioSource.PlayOneShot(sounds[UnityEngine.Random.Range(0, sounds.Count)]);
		}
	}

	void OnDisable()
	{
		activated = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (activated)
		{
			float deltaTime = Time.deltaTime * TimeManager.UnconstrainedTimeScale;
			timeToLive -= deltaTime;
			
			if (timeToLive <= 0.0f)
			{
				if (ExplosionDone != null)
				{
					ExplosionDone(this);
				}
				// Clearing activated stops the countdowns and the speed updates, so ExplosionDone
				// fires once per enable.
				activated = false;
			}

			if (particles != null)
			{
				for (int i = 0; i < particles.Length; i++)
				{
					particles[i].playbackSpeed = TimeManager.UnconstrainedTimeScale;
				}
			}
			// An ExplosionMaxTime of 0 or less never raises ExplosionMax.
			if (explosionMaxTimer > 0)
			{
				explosionMaxTimer -= deltaTime;
				if (explosionMaxTimer <= 0 && ExplosionMax != null)
				{
					ExplosionMax(this);
				}
			}
		}
		
	}

	public bool DoSanityCheck()
	{
		bool bSane = true;

		// The sanity check fails unless the object carries the "Explosion" tag.
		if (!gameObject.tag.Equals("Explosion"))
		{
			Debug.LogWarning("Explosion Object is not taged as 'Explosion'.", gameObject);
			return false;
		}
		
		return bSane;
	}
}
}

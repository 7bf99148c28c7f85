/*
 * Scales a particle system's playback with the game time scale. ParticlesStopped fires with this
 * game object on the first frame after enabling that the system is no longer alive. OnEnable
 * rearms the flag, so each activation reports at most one stop.
 */
using System;
using UnityEngine;
using aldetor;

namespace aldetor
{
    public class GameSpeedParticles : MonoBehaviour
    {
        private ParticleSystem myParticleSystem;
        private bool particlesActive = false;

        // Use this for initialization
        void OnEnable()
        {
            myParticleSystem = GetComponent<ParticleSystem>();
            particlesActive = true;
        }

        // Update is called once per frame
        void Update()
        {
            if (myParticleSystem)
            {
                myParticleSystem.playbackSpeed = TimeManager.TimeScale;
            }

            if (particlesActive && !myParticleSystem.IsAlive())
            {
                // Cleared before raising the event so later frames don't report the same stop
                // again.
                particlesActive = false;
                if (ParticlesStopped != null)
                {
                    ParticlesStopped(gameObject);
                }
            }
        }

        public event Action<GameObject> ParticlesStopped;
    }
}

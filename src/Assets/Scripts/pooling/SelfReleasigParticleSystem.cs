/*
 * Returns a pooled particle effect to PooledObjectManager once every child particle system has
 * stopped. Each frame it also keeps playback speed in step with TimeManager.
 */
using aldetor;
using UnityEngine;

namespace aldetor
{
    public class SelfReleasigParticleSystem : MonoBehaviour
    {
        private ParticleSystem[] particles;
        public bool UseUnconstrainedTime;

        void OnEnable()
        {
            // Refreshed on each enable because pooled instances are reused.
            particles = GetComponentsInChildren<ParticleSystem>();
        }

        void Update()
        {
            bool isPlaying = false;
            for (int i = 0; i < particles.Length; i++)
            {
                if (UseUnconstrainedTime)
                {
                    particles[i].playbackSpeed = TimeManager.UnconstrainedTimeScale;
                }
                else
                {
                    particles[i].playbackSpeed = TimeManager.TimeScale;
                }
                isPlaying |= !particles[i].isStopped;
            }
            // With no particle systems, the object is released on its first update.
            if (!isPlaying)
            {
                PooledObjectManager.ReleaseManagedObject(gameObject);
            }
        }
    }
}

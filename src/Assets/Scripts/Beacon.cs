/*
 * Controls the looping and playback speed of a set of particle systems on an object that also has
 * a Destructible. Enabling the object turns looping on, and every frame the playback speed follows
 * the game's time scale. The Destructible's explosion event turns looping off, so running
 * particles finish their current cycle instead of restarting.
 */
using UnityEngine;

namespace aldetor
{
    public class Beacon : MonoBehaviour
    {
        public ParticleSystem[] particles;

        private Destructible destructible;

        void Awake()
        {
            destructible = GetComponent<Destructible>();

            destructible.OnExplosion += onExplosion;
        }

        private void onExplosion(GameObject _gameObject)
        {
            if (particles != null)
            {
                for (var i = 0; i < particles.Length; ++i)
                {
                    particles[i].loop = false;
                }
            }
        }

        void OnEnable()
        {
            if (particles != null)
            {
                for (var i = 0; i < particles.Length; ++i)
                {
                    particles[i].loop = true;
                }
            }
        }

        void Update()
        {


            if (particles != null)
            {
                for (var i = 0; i < particles.Length; ++i)
                {
                    particles[i].playbackSpeed = TimeManager.TimeScale;
                }
            }
        }
    }
}

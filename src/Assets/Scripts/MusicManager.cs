/*
 * Plays background music through one persistent looping AudioSource and switches clips by easing
 * AudioVolumeManager's master volume. PlayLooping queues a clip, and the queue is processed only
 * while no fade is running. Each clip that differs from the current one triggers a linear fade to
 * 0, a clip swap, and a fade back to 1. The fade-in callback then takes the next queued clip.
 * Update advances the active easing and fires its stored callback once it ends.
 */
using UnityEngine;
using System.Collections.Generic;
using aldetor.util;
using System;
using aldetor.balancing;

namespace aldetor
{
    public class MusicManager : MonoBehaviour
    {
        /// <summary>
        /// The first instance to wake sets this; any later instance destroys itself in Awake.
        /// </summary>
        private static MusicManager instance;


        private AudioSource audioSource;

        private AudioClip currentClip;

        private ValueEasing fading;

        private Action fadingAction;

        private List<AudioClip> queuedClips = new List<AudioClip>();

        /// <summary>
        /// AddComponent runs Awake at once, which assigns instance, so the getter can return it in
        /// the same call.
        /// </summary>
        public static MusicManager Instance
        {
            get
            {
                if (instance == null)
                {
                    var obj = new GameObject ("MusicManager");
                    obj.AddComponent<MusicManager> ();
                }
                return instance;
            }
        }

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                Destroy(gameObject);
                // Destroy only takes effect later, so the return keeps the duplicate from
                // configuring audio in the meantime.
                return;
            }

            audioSource = GetComponent<AudioSource>();

            // if we need to create an audiosource and attach it
            if (!audioSource)
            {
                audioSource = gameObject.AddComponent<AudioSource>();
            }

            audioSource.outputAudioMixerGroup = AudioVolumeManager.Instance.MusicMixerGroup;
            audioSource.loop = true;
        }

        private void Update()
        {
            if (fading != null)
            {
                fading.Increase(Time.deltaTime);
                AudioVolumeManager.Instance.MasterVolume = fading.Current;

                if (fading.EndReached)
                {
                    fading = null;
                    // The callback is copied and cleared before it is invoked because it usually
                    // starts the next fade, which sets fadingAction again; clearing it afterwards
                    // would wipe that new callback.
                    var cb = fadingAction;
                    fadingAction = null;
                    if (cb != null)
                        cb();
                }
            }
        }

        private void processQueue()
        {
            if (queuedClips.Count > 0)
            {
                var clip = queuedClips[0];
                queuedClips.RemoveAt(0);

                // A clip equal to the current one skips the fade and moves straight on to the next
                // queued entry.
                if (currentClip != clip)
                {
                    FadeoutMusic(delegate()
                        {
                            audioSource.Stop();

                            currentClip = clip;
                            audioSource.clip = clip;
                            // A null clip leaves the source stopped and currentClip null, so the
                            // following fade-in completes at once.
                            if (clip)
                                audioSource.Play();

                            FadeinMusic(delegate()
                                {
                                    processQueue();
                                });
                        });
                }
                else
                {
                    processQueue();
                }
            }
        }

        private void FadeoutMusic(Action _cb)
        {
            // With nothing playing there is nothing to fade, so the callback runs synchronously.
            if (currentClip == null)
            {
                _cb();
                return;
            }

            fadingAction = _cb;
            fading = new ValueEasing(AudioVolumeManager.Instance.MasterVolume, 0f, 1, SplineEasing.Linear);
        }

        private void FadeinMusic(Action _cb)
        {
            if (currentClip == null)
            {
                _cb();
                return;
            }

            fadingAction = _cb;
            fading = new ValueEasing(AudioVolumeManager.Instance.MasterVolume, 1f, 1, SplineEasing.Linear);
        }

        public void PlayLooping(AudioClip _clip)
        {
            queuedClips.Add(_clip);
            // During a fade the clip only waits in the queue; the fade-in callback's processQueue
            // picks it up.
            if (fading == null)
                processQueue();
        }

    }
}

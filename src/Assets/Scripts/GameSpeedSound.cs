using UnityEngine;
using aldetor;

namespace aldetor
{
    public class GameSpeedSound : MonoBehaviour
    {

        private AudioSource audioSource;

        // Use this for initialization
        void Start()
        {
            audioSource = GetComponent<AudioSource>();
        }

        // Update is called once per frame
        void Update()
        {
            // Pitch follows game speed: a scale of 0.5 plays at half pitch.
            audioSource.pitch = TimeManager.TimeScale;
        }
    }
}

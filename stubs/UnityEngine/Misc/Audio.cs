// Stand-in for Unity's UnityEngine.AudioClip, AudioSource and UnityEngine.Audio.AudioMixer/AudioMixerGroup: keep the source's settings,
// play nothing (the mixer takes its parameters and keeps none).
using UnityEngine.Audio;

namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		[field: SerializeField] public AudioClip clip { get; set; }
		[field: SerializeField] public bool loop { get; set; }
		[field: SerializeField] public float pitch { get; set; } = 1f;
		[field: SerializeField] public AudioMixerGroup outputAudioMixerGroup { get; set; }

		public void Play() { }
		public void Stop() { }
		public void PlayOneShot(AudioClip clip) { }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		public bool SetFloat(string name, float value) => true;

		/// <summary>A mixer made here has no groups.</summary>
		public AudioMixerGroup[] FindMatchingGroups(string subPath) => new AudioMixerGroup[0];
	}

	public class AudioMixerGroup : Object
	{
	}
}

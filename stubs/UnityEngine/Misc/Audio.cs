// Stand-in for Unity's UnityEngine.AudioClip, AudioSource and UnityEngine.Audio.AudioMixer/AudioMixerGroup: keep their settings (the
// mixer its exposed parameters), play nothing.
using System.Collections.Generic;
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
		private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

		public bool SetFloat(string name, float value)
		{
			parameters[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);

		/// <summary>A mixer made here has no groups.</summary>
		public AudioMixerGroup[] FindMatchingGroups(string subPath) => new AudioMixerGroup[0];
	}

	public class AudioMixerGroup : Object
	{
	}
}

/*
 * Holds volume levels and applies them to the first AudioMixer under Resources "config",
 * converting linear levels to decibels for its exposed parameters. Music and SFX levels start from
 * stored local data, and the mixer's master starts at full. SaveSettings writes back music and SFX
 * only; master is not stored.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace aldetor
{
	public class AudioVolumeManager {
		private static AudioVolumeManager instance;
		private AudioMixer mixer;
		private float sfxVolume;
		private float musicVolume;
		private float masterVolume;

		private AudioVolumeManager(){
			AudioMixer[] mixers = Resources.LoadAll<AudioMixer>("config");
			if(mixers.Length > 0){
				mixer = mixers[0];
			}
			musicVolume = LocalDataManager.Instance.GetMusicVolume();
			sfxVolume = LocalDataManager.Instance.GetSFXVolume();

            if (mixer)
            {
                mixer.SetFloat("musicVolume", LinearToDb(musicVolume));
                mixer.SetFloat("sfxVolume", LinearToDb(sfxVolume));
                mixer.SetFloat("masterVolume", LinearToDb(1.0f));
            }
		}

		public static AudioVolumeManager Instance{
			get{
				if(instance == null){
					instance = new AudioVolumeManager();
				}
				return instance;
			}
		}

		/// <summary>
		/// 20·log10 maps 1.0 to 0 dB and 0.5 to about −6 dB. Exactly 0, where log10 has no value,
		/// maps to a −144 dB floor.
		/// </summary>
		float LinearToDb(float _val){
			if(_val != 0){
				return 20.0f * Mathf.Log10(_val);
			}else{
				return -144.0f;
			}
		}

		public AudioMixerGroup MusicMixerGroup{
			get{
				// Returns the first group matching "music", or null if none matches. The mixer
				// itself must have been found.
				AudioMixerGroup[] groups = mixer.FindMatchingGroups("music");
				if(groups.Length > 0){
					return groups[0];
				}
				return null;
			}
		}

		public float SFXVolume{
			get{
				return sfxVolume;
			}set{
				sfxVolume = value;
				if(mixer != null){
					mixer.SetFloat("sfxVolume", LinearToDb(sfxVolume));
				}
			}
		}

		public float MusicVolume{
			get{
				return musicVolume;
			}set{
				musicVolume = value;
				if(mixer != null){
					mixer.SetFloat("musicVolume", LinearToDb(musicVolume));
				}
			}
		}

		public float MasterVolume{
			get{
				return masterVolume;
			}set{
				masterVolume = value;
				if(mixer != null){
					mixer.SetFloat("masterVolume", LinearToDb(masterVolume));
				}
			}
		}

		public void SaveSettings(){
			LocalDataManager.Instance.SetMusicVolume(musicVolume);
			LocalDataManager.Instance.SetSFXVolume(sfxVolume);
		}
	}
}

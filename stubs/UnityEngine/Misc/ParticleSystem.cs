// Stand-in for Unity's UnityEngine.ParticleSystem: plays on a timer of `duration` seconds of game time (times playbackSpeed), for ever if it loops; emits nothing.
using System;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		private bool playing;
		private float time, lastTime, speed = 1f;

		/// <summary>Seconds one cycle lasts (1 s unless the host sets it).</summary>
		[field: SerializeField] public float duration { get; set; } = 1f;
		[field: SerializeField] public bool loop { get; set; }

		public float playbackSpeed
		{
			get => speed;
			set { Advance(); speed = value; }
		}

		public bool isPlaying
		{
			get { Advance(); return playing; }
		}

		public bool isStopped => !isPlaying;

		public void Play()
		{
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
			{
				p.Advance();
				if (!p.playing) { p.playing = true; p.time = 0f; }
			}
		}

		public void Stop()
		{
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.playing = false;
		}

		public bool IsAlive(bool withChildren = true) => withChildren ? Array.Exists(GetComponentsInChildren<ParticleSystem>(), p => p.isPlaying) : isPlaying;

		private void Advance()
		{
			float dt = Time.time - lastTime;
			lastTime = Time.time;
			if (!playing || dt <= 0f) return;
			time += dt * speed;
			if (!loop && time >= duration) playing = false;
		}
	}
}

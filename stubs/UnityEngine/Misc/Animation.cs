// Stand-in for Unity's UnityEngine.Animation, AnimationState, AnimationClip and AnimationCullingType: named clips that play on timers in game time (Time.time) until their length has elapsed; nothing is animated.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimationCullingType
	{
		BasedOnRenderers = 1
	}

	public class Animation : Behaviour
	{
		[SerializeField] private List<AnimationClip> clips = new List<AnimationClip>();
		[SerializeField] private List<string> names = new List<string>();
		private Dictionary<string, AnimationState> states;
		private float lastTime;

		[field: SerializeField] public AnimationCullingType cullingType { get; set; }

		public void AddClip(AnimationClip clip, string newName)
		{
			clips.Add(clip);
			names.Add(newName);
			states = null;
		}

		public AnimationState this[string name] => States.TryGetValue(name, out AnimationState s) ? s : null;

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in States.Values) if (s.playing) return true;
				return false;
			}
		}

		/// <summary>Plays the default clip: the first one added.</summary>
		public bool Play() => names.Count > 0 && Play(names[0]);

		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null || state.clip == null) return false;
			foreach (AnimationState s in states.Values) if (s != state) s.Rewind();
			state.playing = true;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in States.Values) s.Rewind();
		}

		private Dictionary<string, AnimationState> States
		{
			get
			{
				if (states == null)
				{
					states = new Dictionary<string, AnimationState>();
					for (int i = 0; i < names.Count; i++) states[names[i]] = new AnimationState(this, clips[i]);
					lastTime = Time.time;
				}
				float dt = Time.time - lastTime;
				lastTime = Time.time;
				if (dt > 0f) foreach (AnimationState s in states.Values) s.Advance(dt);
				return states;
			}
		}

		internal void Sync() => _ = States;
	}

	/// <summary>One clip's play state: how far it has run and at what speed.</summary>
	public class AnimationState
	{
		private readonly Animation owner;
		private float speedValue = 1f;
		internal readonly AnimationClip clip;
		internal bool playing;
		internal float time;

		internal AnimationState(Animation owner, AnimationClip clip) { this.owner = owner; this.clip = clip; }

		public float speed
		{
			get => speedValue;
			set { owner.Sync(); speedValue = value; }
		}

		internal void Advance(float dt)
		{
			if (!playing) return;
			time += dt * speedValue;
			if (time >= clip.length) Rewind();
		}

		/// <summary>
		/// This also stops play; Unity's Rewind only resets the time.
		/// </summary>
		internal void Rewind()
		{
			playing = false;
			time = 0f;
		}
	}

	/// <summary>A clip; only its length matters here (the host sets it; 1 s by default).</summary>
	public class AnimationClip : Object
	{
		[field: SerializeField] public float length { get; set; } = 1f;
	}
}

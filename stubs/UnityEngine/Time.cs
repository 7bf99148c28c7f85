// Stand-in for Unity's UnityEngine.Time: frame time advanced by Engine.Step; realtimeSinceStartup is that time plus the time the app spent paused (Engine.Pause).
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float smoothDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup => time + pausedSeconds;
		internal static float pausedSeconds;

		internal static void Advance(float delta)
		{
			deltaTime = delta;
			smoothDeltaTime = Engine.frame == 1 ? delta : smoothDeltaTime + (delta - smoothDeltaTime) * 0.2f;
			time += delta;
		}

		internal static void Reset() => deltaTime = smoothDeltaTime = time = pausedSeconds = 0f;
	}
}

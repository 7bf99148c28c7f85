// Stand-in for Unity's UnityEngine.Time: frame time advanced by Engine.Step (realtimeSinceStartup sums the unscaled host deltas).
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float smoothDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeScale { get; set; } = 1f;

		internal static void Advance(float unscaled)
		{
			deltaTime = unscaled * timeScale;
			smoothDeltaTime = Engine.frame == 1 ? deltaTime : smoothDeltaTime + (deltaTime - smoothDeltaTime) * 0.2f;
			time += deltaTime;
			realtimeSinceStartup += unscaled;
		}

		internal static void Reset()
		{
			deltaTime = smoothDeltaTime = time = realtimeSinceStartup = 0f;
			timeScale = 1f;
		}
	}
}

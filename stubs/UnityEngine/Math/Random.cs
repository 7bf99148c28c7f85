// Stand-in for Unity's UnityEngine.Random: float Range and value inclusive, int Range max-exclusive.
namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random rng = new System.Random();

		/// <summary>
		/// Never returns 1, unlike Unity, whose value can be 1.
		/// </summary>
		public static float value => (float)rng.NextDouble();
		public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
		public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
	}
}

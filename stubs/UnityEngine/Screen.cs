// Stand-in for Unity's UnityEngine.Screen: the screen size in pixels, a portrait phone (720x1280) until SetResolution changes it (the host may call it too).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; private set; } = 720;
		public static int height { get; private set; } = 1280;
		public static Resolution currentResolution => new Resolution { width = width, height = height };

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}
}

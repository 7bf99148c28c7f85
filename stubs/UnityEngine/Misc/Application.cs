// Stand-in for Unity's UnityEngine.Application, RuntimePlatform, SystemLanguage and SystemInfo: an Android phone; the data folder is the host's to choose.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11
	}

	public enum SystemLanguage
	{
		English = 10
	}

	public static class Application
	{
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static string version => "1.0";
		public static SystemLanguage systemLanguage => SystemLanguage.English;

		/// <summary>Where PlayerPrefs and saved games live: $ALDETOR_DATA, else ~/.aldetor; the host (or a test) may point it elsewhere.</summary>
		public static string persistentDataPath { get; set; } = Environment.GetEnvironmentVariable("ALDETOR_DATA")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".aldetor");

		/// <summary>Host-facing: true once the game has called Quit().</summary>
		public static bool quitRequested { get; private set; }

		public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			quitRequested = true;
		}
	}

	public static class SystemInfo
	{
		public static string deviceModel => "Headless";
		public static string operatingSystem => Environment.OSVersion.ToString();
		public static string graphicsDeviceName => "Null Device";
	}
}

// Stand-in for Unity's UnityEngine.SceneManagement.Scene and SceneManager: a load takes effect at the end of the frame and runs the builder the host registered in Engine.Scenes.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
		public string path { get; internal set; }
	}

	public static class SceneManager
	{
		static Scene active;
		static readonly List<(string, AsyncOperation)> pending = new List<(string, AsyncOperation)>();

		/// <summary>
		/// Before the first load this gives a default Scene whose name is null, whereas Unity
		/// always has an active scene.
		/// </summary>
		public static Scene GetActiveScene() => active;

		public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			var op = new AsyncOperation();
			pending.Add((sceneName, op));
			return op;
		}

		internal static void LoadPending()
		{
			while (pending.Count > 0)
			{
				var (name, op) = pending[0];
				pending.RemoveAt(0);
				Load(name);
				op.isDone = true;
			}
		}

		static void Load(string name)
		{
			if (name == null || !Engine.Scenes.TryGetValue(name, out var build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return;
			}
			Engine.Unload(false);
			active = new Scene { name = name, path = "Assets/" + name + ".unity" };
			try { build(); }
			catch (Exception e) { Debug.Exception(e); }
		}

		internal static void Reset()
		{
			active = default;
			pending.Clear();
		}
	}
}

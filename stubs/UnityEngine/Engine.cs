// Host-facing driver of the Unity stand-in (not Unity API): runs frames, holds the scene builders and Resources assets, resets for tests.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Scene builders by scene name, called by SceneManager.LoadScene(Async).</summary>
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static readonly List<Object> toDestroy = new List<Object>();
		internal static readonly List<(string path, Object asset)> resources = new List<(string, Object)>();
		internal static int frame;

		/// <summary>Registers an asset for Resources.LoadAll under the folder path.</summary>
		public static void AddResource(string path, Object asset) => resources.Add((path, asset));

		/// <summary>Runs one frame: Start, Update, invokes and coroutines, trigger physics, LateUpdate, end-of-frame coroutines, destroys, scene loads.</summary>
		public static void Step(float deltaTime)
		{
			frame++;
			Time.Advance(deltaTime);
			Each("Start");
			Each("Update");
			MonoBehaviour.RunInvokes();
			Coroutine.Run(false);
			Physics.Step();
			Each("LateUpdate");
			Coroutine.Run(true);
			while (toDestroy.Count > 0)
			{
				var l = toDestroy.ToArray();
				toDestroy.Clear();
				foreach (var o in l) DestroyNow(o);
			}
			SceneManager.LoadPending();
		}

		/// <summary>The app goes to the background for seconds of real time, then comes back: OnApplicationPause(true), then (false), to the active behaviours.</summary>
		public static void Pause(float seconds)
		{
			foreach (var b in behaviours.ToArray()) if (b.enabledCalled) b.Send("OnApplicationPause", true);
			Time.pausedSeconds += seconds;
			foreach (var b in behaviours.ToArray()) if (b.enabledCalled) b.Send("OnApplicationPause", false);
		}

		/// <summary>Sends message to the enabled behaviours there were at the start: Start to those not started yet, the rest to started ones.</summary>
		static void Each(string message)
		{
			bool start = message == "Start";
			int n = behaviours.Count;
			for (int i = 0; i < n && i < behaviours.Count; i++)
			{
				var b = behaviours[i];
				if (!b.enabledCalled || b.started == start) continue;
				b.started = true;
				b.Send(message);
			}
		}

		/// <summary>For tests: destroys every object (DontDestroyOnLoad ones too, running OnDisable/OnDestroy) and clears scene, resources, coroutines, invokes, time, input and the Play Games sign-in.</summary>
		public static void Reset()
		{
			for (int pass = 0; pass < 5 && objects.Count > 0; pass++) Unload(true);
			toDestroy.Clear();
			resources.Clear();
			SceneManager.Reset();
			Coroutine.all.Clear();
			MonoBehaviour.invokes.Clear();
			Physics.pairs.Clear();
			Time.Reset();
			Social.Reset();
			Input.Reset();
			frame = 0;
		}

		/// <summary>Destroys the root objects now, the DontDestroyOnLoad ones only if all.</summary>
		internal static void Unload(bool all)
		{
			foreach (var g in objects.ToArray())
				if ((all || !g.keep) && g.transform.parent == null) DestroyNow(g);
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed || o is Transform) return;
			var gos = new List<GameObject>();
			var mbs = new List<MonoBehaviour>();
			if (o is GameObject g) g.Subtree(gos);
			if (o is MonoBehaviour m) mbs.Add(m);
			foreach (var go in gos)
				foreach (var c in go.comps)
					if (c is MonoBehaviour mb) mbs.Add(mb);
			foreach (var mb in mbs)
				if (mb.enabledCalled) { mb.enabledCalled = false; mb.Send("OnDisable"); }
			foreach (var mb in mbs)
				if (mb.awake && !mb.destroyed) mb.Send("OnDestroy");
			o.destroyed = true;
			if (o is Component oc) { oc.go.comps.Remove(oc); Gone(oc); }
			if (gos.Count == 0) return;
			gos[0].transform.SetParentRaw(null);
			foreach (var go in gos)
			{
				go.destroyed = true;
				objects.Remove(go);
				foreach (var c in go.comps) Gone(c);
			}
		}

		static void Gone(Component c)
		{
			c.destroyed = true;
			if (c is MonoBehaviour mb)
			{
				behaviours.Remove(mb);
				Coroutine.StopAll(mb);
				MonoBehaviour.invokes.RemoveAll(x => x.owner == (object)mb);
			}
			else if (c is Collider col) colliders.Remove(col);
		}
	}
}

// Stand-in for Unity's UnityEngine.MonoBehaviour: lifecycle messages sent by name to the most derived declaration, coroutines, Invoke/CancelInvoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal bool awake, enabledCalled, started;

		internal static MethodInfo Find(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var m)) return m;
			int args = name == "OnTriggerEnter" || name == "OnApplicationPause" ? 1 : 0;
			for (var t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var c in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (c.Name == name && c.GetParameters().Length <= args) { m = c; break; }
			return methods[(type, name)] = m;
		}

		/// <summary>Calls the message method if the class declares one; exceptions are logged, as Unity does.</summary>
		internal void Send(string message, object arg = null)
		{
			var m = Find(GetType(), message);
			if (m == null) return;
			try { m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, arg != null && m.GetParameters().Length == 1 ? new[] { arg } : null, null); }
			catch (Exception e) { Debug.Exception(e); }
		}

		internal void Refresh()
		{
			if (destroyed) return;
			bool active = go.activeInHierarchy;
			if (active && !awake)
			{
				awake = true;
				Send("Awake");
				active = go.activeInHierarchy;
			}
			bool want = active && on;
			if (want != enabledCalled)
			{
				enabledCalled = want;
				Send(want ? "OnEnable" : "OnDisable");
			}
			if (!active) Coroutine.StopAll(this);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Coroutine.Start(this, routine);
		}

		/// <summary>Calls the named method once Time.time has advanced by time seconds.</summary>
		public void Invoke(string methodName, float time)
		{
			invokes.Add((this, methodName, Time.time + time));
		}

		public void CancelInvoke(string methodName)
		{
			invokes.RemoveAll(x => x.owner == (object)this && x.method == methodName);
		}

		internal static void RunInvokes()
		{
			foreach (var x in invokes.ToArray())
			{
				if (x.time > Time.time || !invokes.Remove(x)) continue;
				if (Find(x.owner.GetType(), x.method) == null)
					Debug.LogError("Trying to Invoke method: " + x.owner.GetType().Name + "." + x.method + " couldn't be called.");
				else x.owner.Send(x.method);
			}
		}
	}
}

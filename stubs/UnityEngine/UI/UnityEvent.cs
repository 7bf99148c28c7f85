// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEvent, UnityEvent<T0>): runtime listeners plus persistent calls as the inspector wires them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>A call wired in a scene or prefab: a method of a target object, found by name when the event fires.</summary>
	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string methodName;
	}

	/// <summary>Persistent calls run first (serialized, so Instantiate copies and re-points them), then runtime listeners (not copied).</summary>
	[Serializable]
	public abstract class UnityEventBase
	{
		[SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		/// <summary>Host-facing: wires target.methodName() (or methodName(arg) on a one-argument event) as a scene would.</summary>
		public void AddPersistentListener(Object target, string methodName)
		{
			m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
		}

		protected void InvokePersistent(params object[] args)
		{
			foreach (PersistentCall p in m_PersistentCalls.ToArray())
			{
				if (p.target == null) continue;
				MethodInfo m = FindMethod(p.target.GetType(), p.methodName, args.Length) ?? FindMethod(p.target.GetType(), p.methodName, 0);
				if (m == null) Debug.LogWarning("UnityEvent: no method " + p.methodName + " on " + p.target.GetType().Name);
				else m.Invoke(p.target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : args, null);
			}
		}

		private static MethodInfo FindMethod(Type t, string name, int argc)
		{
			for (; t != null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == argc) return m;
			return null;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		[NonSerialized] private List<UnityAction> calls;
		private List<UnityAction> Calls => calls ??= new List<UnityAction>();

		public void AddListener(UnityAction call) => Calls.Add(call);
		public void RemoveListener(UnityAction call) => Calls.RemoveAll(c => c == call);
		public void RemoveAllListeners() => Calls.Clear();

		public void Invoke()
		{
			InvokePersistent();
			foreach (UnityAction c in Calls.ToArray()) c();
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		[NonSerialized] private List<UnityAction<T0>> calls;
		private List<UnityAction<T0>> Calls => calls ??= new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) => Calls.Add(call);

		public void Invoke(T0 arg0)
		{
			InvokePersistent(arg0);
			foreach (UnityAction<T0> c in Calls.ToArray()) c(arg0);
		}
	}
}

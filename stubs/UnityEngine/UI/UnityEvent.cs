// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEvent, UnityEvent<T0>): runtime listeners (not copied by Instantiate).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public class UnityEvent
	{
		[NonSerialized] private List<UnityAction> calls;
		private List<UnityAction> Calls => calls ??= new List<UnityAction>();

		public void AddListener(UnityAction call) => Calls.Add(call);
		public void RemoveListener(UnityAction call) => Calls.RemoveAll(c => c == call);
		public void RemoveAllListeners() => Calls.Clear();

		public void Invoke()
		{
			foreach (UnityAction c in Calls.ToArray()) c();
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0>
	{
		[NonSerialized] private List<UnityAction<T0>> calls;
		private List<UnityAction<T0>> Calls => calls ??= new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) => Calls.Add(call);

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> c in Calls.ToArray()) c(arg0);
		}
	}
}

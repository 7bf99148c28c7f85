// Stand-in for Unity's coroutine types: CustomYieldInstruction, WaitForSeconds, WaitForEndOfFrame, AsyncOperation and Coroutine (with the scheduler that resumes them).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// CustomYieldInstruction here is only an abstract class; Unity's also implements IEnumerator,
	/// so in this stub it cannot be iterated as a routine.
	/// </summary>
	public abstract class CustomYieldInstruction
	{
		public abstract bool keepWaiting { get; }
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame { }

	/// <summary>
	/// This AsyncOperation has only isDone; Unity's also has progress, priority,
	/// allowSceneActivation and a completed event.
	/// </summary>
	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
	}

	public sealed class Coroutine
	{
		internal static readonly List<Coroutine> all = new List<Coroutine>();
		MonoBehaviour owner;
		IEnumerator routine;
		object wait;
		int frame;
		float until;
		Coroutine waiter;
		bool done;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, routine = routine };
			all.Add(c);
			c.Next();
			return c;
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (var c in all)
				if (c.owner == (object)owner) c.done = true;
		}

		void Next()
		{
			try
			{
				if (!routine.MoveNext()) { Finish(); return; }
			}
			catch (Exception e)
			{
				Debug.Exception(e);
				Finish();
				return;
			}
			wait = routine.Current;
			frame = Engine.frame;
			if (wait is WaitForSeconds w) until = Time.time + w.seconds;
			if (wait is IEnumerator nested) wait = Start(owner, nested);
			if (wait is Coroutine inner && !inner.done) inner.waiter = this;
		}

		void Finish()
		{
			done = true;
			var w = waiter;
			waiter = null;
			if (w != null && !w.done) w.Next();
		}

		bool Ready()
		{
			if (frame >= Engine.frame) return false;
			switch (wait)
			{
				case WaitForSeconds _: return Time.time >= until;
				case WaitForEndOfFrame _: return false;
				case Coroutine c: return c.done;
				case CustomYieldInstruction y: return !y.keepWaiting;
				case AsyncOperation a: return a.isDone;
				default: return true;
			}
		}

		/// <summary>Resumes the coroutines whose wait is over: after Update, or (endOfFrame) those waiting for the end of the frame.</summary>
		internal static void Run(bool endOfFrame)
		{
			foreach (var c in all.ToArray())
			{
				if (c.done) continue;
				bool go;
				try { go = endOfFrame ? c.wait is WaitForEndOfFrame : c.Ready(); }
				catch (Exception e) { Debug.Exception(e); go = false; }
				if (go) c.Next();
			}
			all.RemoveAll(c => c.done);
		}
	}
}

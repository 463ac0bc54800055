// Stand-in for Unity's coroutines and yield instructions (engine: not rebuilt; stepped by the EngineLoop clock).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		static readonly List<Coroutine> running = new List<Coroutine>();
		internal readonly MonoBehaviour owner;
		readonly IEnumerator routine;
		internal bool done;
		int yieldFrame;
		object waitingFor;
		float resumeAt;
		bool atEndOfFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
			running.Add(this);
		}

		internal bool Runs(IEnumerator r) => ReferenceEquals(routine, r);

		internal void Stop()
		{
			done = true;
			running.Remove(this);
			owner.coroutines.Remove(this);
		}

		// Runs the routine up to its next yield and notes what it waits for.
		internal void Step()
		{
			bool more;
			try
			{
				more = routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (done) return;
			if (!more)
			{
				// a routine waiting for this one goes on in the same frame
				Stop();
				foreach (Coroutine waiter in running.ToArray())
					if (waiter.waitingFor == this) waiter.Step();
				return;
			}
			object y = routine.Current;
			yieldFrame = Time.frameCount;
			waitingFor = null;
			atEndOfFrame = y is WaitForEndOfFrame;
			resumeAt = y is WaitForSeconds w ? Time.time + w.seconds : 0;
			if (y is Coroutine || (y != null && IsDoneProperty(y.GetType()) != null))
				waitingFor = y;
			else if (y is IEnumerator nested)
				waitingFor = owner.StartCoroutine(nested);
		}

		static PropertyInfo IsDoneProperty(Type t)
		{
			PropertyInfo p = t.GetProperty("isDone", BindingFlags.Instance | BindingFlags.Public);
			return p != null && p.PropertyType == typeof(bool) ? p : null;
		}

		bool Ready(bool endOfFrame)
		{
			if (done || atEndOfFrame != endOfFrame) return false;
			if (!endOfFrame && yieldFrame >= Time.frameCount) return false;
			if (resumeAt > Time.time + 1e-5f) return false;
			switch (waitingFor)
			{
				case null: return true;
				case Coroutine c: return c.done;
				default: return (bool)IsDoneProperty(waitingFor.GetType()).GetValue(waitingFor);
			}
		}

		// Resumes every coroutine whose wait is over (endOfFrame: those waiting for WaitForEndOfFrame).
		internal static void ResumeAll(bool endOfFrame)
		{
			foreach (Coroutine c in running.ToArray())
				if (c.Ready(endOfFrame)) c.Step();
		}

		internal static void StopEverything()
		{
			foreach (Coroutine c in running.ToArray()) c.Stop();
		}
	}
}

// Stand-in for Unity's Component, Behaviour and MonoBehaviour (engine: not rebuilt; life-cycle messages by name, coroutines, Invoke).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, enableSent, started;

		public GameObject gameObject => go;
		public Transform transform => go.transform;
		internal override string GetName() => go != null ? go.name : base.GetName();
		internal override void SetName(string value) { if (go != null) go.name = value; else base.SetName(value); }
		/// <summary>
		/// A tag that is not defined simply compares false here, where Unity reports an error for
		/// it.
		/// </summary>
		public bool CompareTag(string t) => go.tag == t;

		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);

		internal virtual bool IsEnabled => true;

		// Sends Awake, OnEnable or OnDisable as this component's activity now requires.
		internal void UpdateState()
		{
			if (destroyed || go == null) return;
			bool active = go.activeInHierarchy;
			if (active && !awoken)
			{
				awoken = true;
				Message("Awake");
				if (destroyed) return;
			}
			bool on = go.activeInHierarchy && IsEnabled && awoken;
			if (on && !enableSent)
			{
				enableSent = true;
				Message("OnEnable");
			}
			else if (!on && enableSent)
			{
				enableSent = false;
				Message("OnDisable");
			}
			if (!go.activeInHierarchy && this is MonoBehaviour mb) mb.StopAllCoroutines();
		}

		// OnDisable and OnDestroy, then the component is gone.
		internal void Teardown()
		{
			if (destroyed) return;
			if (enableSent) { enableSent = false; Message("OnDisable"); }
			if (this is MonoBehaviour mb) { mb.StopAllCoroutines(); mb.CancelInvoke(); }
			if (awoken) Message("OnDestroy");
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			if (this is Transform) { go.DestroyNow(); return; }
			Teardown();
			destroyed = true;
			go.components.Remove(this);
		}

		static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();

		// The message method nearest to the component's own class, private ones included.
		internal static MethodInfo FindMessage(Type type, string name, int argCount = 0)
		{
			if (messages.TryGetValue((type, name, argCount), out MethodInfo found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
			return messages[(type, name, argCount)] = found;
		}

		internal bool HasMessage(string name) => FindMessage(GetType(), name) != null;

		// Calls a message by name as the engine does: a thrown exception is logged and the loop goes on.
		internal object Message(string name, params object[] args)
		{
			MethodInfo m = FindMessage(GetType(), name, args.Length);
			if (m == null) return null;
			try
			{
				// A message that returns IEnumerator, such as a coroutine Start, only hands back
				// its enumerator here. Unity starts it as a coroutine.
				return m.Invoke(this, args.Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;

		public bool enabled
		{
			get => isEnabled;
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (!EngineLoop.Deferring) UpdateState();
			}
		}

		internal override bool IsEnabled => isEnabled;
		public bool isActiveAndEnabled => isEnabled && go.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal readonly List<(string method, float at)> invokes = new List<(string, float)>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(this, routine);
			coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.Stop(); }

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in coroutines.ToArray()) if (c.Runs(routine)) c.Stop();
		}

		public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToArray()) c.Stop(); }

		/// <summary>
		/// Any name is queued here, and a missing method is skipped silently when it falls due.
		/// Unity logs an error for a method it cannot call.
		/// </summary>
		public void Invoke(string methodName, float time) => invokes.Add((methodName, Time.time + time));
		public void CancelInvoke() => invokes.Clear();

		// Runs the invokes that are due (called once a frame by the loop).
		internal void RunInvokes()
		{
			for (int i = 0; i < invokes.Count; i++)
			{
				var inv = invokes[i];
				if (inv.at > Time.time + 1e-5f) continue;
				invokes.RemoveAt(i--);
				Message(inv.method);
			}
		}
	}
}

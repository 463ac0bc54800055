// Stand-in for Unity's player loop (engine: not rebuilt): the host and tests drive frames through this class.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineLoop
	{
		public static float FixedStep = 0.02f;
		static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
		static bool inFrame;

		public static bool QuitRequested { get; internal set; }

		// True while a scene builder runs: Awake and OnEnable wait until the scene is complete.
		internal static bool Deferring { get; set; }
		internal static bool InFrame => inFrame;

		public static void Frame()
		{
			inFrame = true;
			Time.Advance(FixedStep);
			Input.NextFrame();
			List<Component> all = Components();
			foreach (Component c in all) c.UpdateState();
			foreach (MonoBehaviour mb in Running(all))
				if (!mb.started)
				{
					mb.started = true;
					mb.Message("Start");
				}
			// No FixedUpdate is sent anywhere in this loop; Unity sends it before Update on its
			// fixed timestep.
			foreach (MonoBehaviour mb in Running(all)) if (mb.started) mb.Message("Update");
			Coroutine.ResumeAll(false);
			foreach (MonoBehaviour mb in Behaviours(Components())) mb.RunInvokes();
			foreach (MonoBehaviour mb in Running(all)) if (mb.started) mb.Message("LateUpdate");
			// OnGUI runs once a frame here, where Unity calls it at least twice a frame, for
			// layout and repaint.
			foreach (MonoBehaviour mb in Running(Components())) if (mb.HasMessage("OnGUI")) mb.Message("OnGUI");
			Coroutine.ResumeAll(true);
			ProcessDestroyQueue();
			inFrame = false;
			SceneManager.LoadPending();
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n && !QuitRequested; i++) Frame();
		}

		public static void RunSeconds(float seconds) => RunFrames(Mathf.CeilToInt(seconds / FixedStep - 1e-4f));

		public static void Reset()
		{
			Deferring = false;
			inFrame = false;
			GameObject.DestroyAll(true);
			destroyQueue.Clear();
			Coroutine.StopEverything();
			QuitRequested = false;
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			Cursor.Reset();
			AndroidJavaObject.Calls.Clear();
			Random.Reset();
			PlayerPrefs.Reset();
			Application.Reset();
			SceneManager.Reset();
		}

		internal static void QueueDestroy(Object obj, float at) => destroyQueue.Add((obj, at));

		static void ProcessDestroyQueue()
		{
			var due = destroyQueue.Where(d => d.at <= Time.time).ToList();
			destroyQueue.RemoveAll(d => d.at <= Time.time);
			foreach (var d in due) d.obj.DestroyNow();
		}

		internal static List<Component> Components() => GameObject.Live().SelectMany(g => g.components.ToArray()).ToList();

		static IEnumerable<MonoBehaviour> Behaviours(List<Component> list) => list.OfType<MonoBehaviour>().Where(mb => !mb.destroyed);

		// Enabled behaviours on active objects, checked as the loop reaches each one.
		internal static IEnumerable<MonoBehaviour> Running(List<Component> list) => Behaviours(list).Where(mb => mb.enabled && mb.enableSent && mb.go.activeInHierarchy);
	}

	public static class Time
	{
		static double scaled, unscaled;
		public static float time => (float)scaled;
		public static float deltaTime { get; private set; }
		/// <summary>
		/// Advances by the frame step here, not by wall-clock time as Unity's does.
		/// </summary>
		public static float realtimeSinceStartup => (float)unscaled;
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;

		internal static void Advance(float step)
		{
			frameCount++;
			deltaTime = step * timeScale;
			scaled += (double)step * timeScale;
			unscaled += step;
		}

		internal static void Reset()
		{
			scaled = unscaled = 0;
			deltaTime = 0;
			frameCount = 0;
			timeScale = 1f;
		}
	}
}

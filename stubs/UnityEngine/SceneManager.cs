// Stand-in for Unity's UnityEngine.SceneManagement (engine: not rebuilt; scenes are built by the builders the host registers).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0 }

	public static class SceneManager
	{
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static (string name, LoadSceneMode mode)? pending;

		// The host registers how each scene that the code loads is built (what Unity's scene files hold).
		public static void RegisterSceneBuilder(string sceneName, Action build)
		{
			builders[sceneName] = build;
		}

		// Inside a frame the load happens when the frame ends, as Unity loads on the next frame; outside, at once.
		public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			if (!builders.ContainsKey(sceneName))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return;
			}
			if (EngineLoop.InFrame) pending = (sceneName, mode);
			else Load(sceneName, mode);
		}

		internal static void LoadPending()
		{
			if (pending == null) return;
			var (name, mode) = pending.Value;
			pending = null;
			Load(name, mode);
		}

		static void Load(string sceneName, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single) GameObject.DestroyAll(false);
			var before = new HashSet<GameObject>(GameObject.Live());
			EngineLoop.Deferring = true;
			try
			{
				builders[sceneName]();
			}
			finally
			{
				EngineLoop.Deferring = false;
			}
			List<GameObject> added = GameObject.Live().Where(g => !before.Contains(g)).ToList();
			// Awake for the whole scene first, then OnEnable.
			foreach (Component c in added.Where(g => g.activeInHierarchy).SelectMany(g => g.components.ToArray()).ToList())
				if (!c.awoken && !c.destroyed && c.go.activeInHierarchy)
				{
					c.awoken = true;
					c.Message("Awake");
				}
			foreach (GameObject g in added) g.UpdateActivation();
		}

		internal static void Reset()
		{
			pending = null;
		}
	}
}

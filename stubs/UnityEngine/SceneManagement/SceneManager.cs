// Stands in for UnityEngine.SceneManagement. Scenes are not written: loading one destroys the scene's objects (not the
// DontDestroyOnLoad ones), asks SceneTable (a hook the Player sets: scene name -> the roots it creates, null when there is no
// such scene) for the new scene, wakes its objects and raises sceneLoaded. As in Unity, LoadScene takes effect at the start of
// the next frame. BuildScenes (a setting) gives the build indices.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
	}

	public static class SceneManager
	{
		public static Func<string, GameObject[]> SceneTable { get; set; }
		public static string[] BuildScenes { get; set; } = new string[0];

		static Scene active;
		static readonly List<string> pending = new List<string>();

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() { return active; }
		public static void LoadScene(string sceneName) { pending.Add(sceneName); }

		internal static void RunPendingLoads()
		{
			var loads = pending.ToArray();
			pending.Clear();
			foreach (var name in loads) Load(name);
		}

		static void Load(string name)
		{
			if (SceneTable == null)
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			foreach (var root in Engine.SceneObjects().Where(g => g.transform.parent == null && !g.dontDestroyOnLoad)) Engine.DestroyNow(root);
			if (Engine.Deferred(() => SceneTable(name)) == null) Debug.LogError("Scene '" + name + "' is not in the scene table");
			active = new Scene { name = name, buildIndex = Array.IndexOf(BuildScenes, name) };
			sceneLoaded?.Invoke(active, LoadSceneMode.Single);
		}
	}
}

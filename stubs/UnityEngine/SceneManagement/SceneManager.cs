// Stands in for UnityEngine.SceneManagement. Scenes are not written: loading one destroys the scene's objects (not the
// DontDestroyOnLoad ones), asks SceneTable (a hook the Player sets) to create the new scene's roots, wakes them and raises
// sceneLoaded. As in Unity, LoadScene takes effect at the start of the next frame. BuildScenes gives the build indices.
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
		public bool isLoaded { get { return name != null; } }
		public bool IsValid() { return name != null; }
		public GameObject[] GetRootGameObjects() { return Engine.SceneObjects().Where(g => g.transform.parent == null && !g.dontDestroyOnLoad).ToArray(); }
		public static bool operator ==(Scene a, Scene b) { return a.name == b.name; }
		public static bool operator !=(Scene a, Scene b) { return a.name != b.name; }
		public override bool Equals(object other) { return other is Scene s && s == this; }
		public override int GetHashCode() { return name == null ? 0 : name.GetHashCode(); }
	}

	public static class SceneManager
	{
		public static Func<string, GameObject[]> SceneTable { get; set; }
		public static string[] BuildScenes { get; set; } = new string[0];

		static Scene active;
		static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;

		public static int sceneCount { get { return active.isLoaded ? 1 : 0; } }
		public static Scene GetActiveScene() { return active; }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSceneAsync(sceneName, mode); }
		public static void LoadScene(int sceneBuildIndex) { LoadScene(BuildScenes[sceneBuildIndex]); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			var op = new AsyncOperation { isDone = false };
			pending.Add((sceneName, mode, op));
			return op;
		}

		internal static void RunPendingLoads()
		{
			var loads = pending.ToArray();
			pending.Clear();
			foreach (var (name, mode, op) in loads) Load(name, mode, op);
		}

		static void Load(string name, LoadSceneMode mode, AsyncOperation op)
		{
			if (SceneTable == null)
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			if (mode == LoadSceneMode.Single)
			{
				var old = active;
				foreach (var root in old.GetRootGameObjects()) Engine.DestroyNow(root);
				if (old.isLoaded) sceneUnloaded?.Invoke(old);
			}
			var made = Engine.Deferred(() => SceneTable(name));
			if (made == null)
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			active = new Scene { name = name, buildIndex = Array.IndexOf(BuildScenes, name) };
			Time.levelLoadTime = Time.time;
			op.isDone = true;
			sceneLoaded?.Invoke(active, mode);
		}
	}
}

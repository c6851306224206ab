// Stand-in for Unity's UnityEngine.SceneManagement: scene 0 "LudoGame" is the main scene; the host
// registers the other build indices with code that builds their objects. LoadScene(i, Additive)
// builds scene i at the start of the next frame and raises sceneLoaded; UnloadSceneAsync
// destroys its objects at the end of the frame and raises sceneUnloaded.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		internal int handle;
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
		public override string ToString() { return name; }
	}

	public static class SceneManager
	{
		internal const string MainName = "LudoGame";
		static readonly Dictionary<int, KeyValuePair<string, Action<Scene>>> registered = new Dictionary<int, KeyValuePair<string, Action<Scene>>>();
		static readonly List<Scene> scenes = new List<Scene>();
		static readonly List<Scene> pending = new List<Scene>();
		static readonly List<Scene> unloading = new List<Scene>();
		static int building, nextHandle = 1;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene> sceneUnloaded;
		public static event Action<Scene, Scene> activeSceneChanged;

		static SceneManager() { Reset(); }

		internal static void Reset()
		{
			registered.Clear(); pending.Clear(); unloading.Clear(); ops.Clear();
			scenes.Clear();
			scenes.Add(new Scene { handle = 0, name = MainName, buildIndex = 0 });
			building = 0; nextHandle = 1;
			sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
		}

		// Host API: what build index i is called and what it holds.
		public static void Register(int buildIndex, string name, Action<Scene> build)
		{
			registered[buildIndex] = new KeyValuePair<string, Action<Scene>>(name, build);
		}

		internal static int CurrentHandle() { return building; }

		public static int sceneCount { get { return scenes.Count; } }
		public static Scene GetSceneAt(int index) { return scenes[index]; }
		public static Scene GetActiveScene() { return scenes[0]; }

		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
		{
			KeyValuePair<string, Action<Scene>> r;
			if (!registered.TryGetValue(sceneBuildIndex, out r))
			{
				Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (mode == LoadSceneMode.Single)
				foreach (Scene s in scenes.ToArray()) if (s.handle != 0) UnloadSceneAsync(s.buildIndex);
			Scene sc = new Scene { handle = nextHandle++, name = r.Key, buildIndex = sceneBuildIndex };
			scenes.Add(sc);
			pending.Add(sc);
		}

		internal static void LoadPending()
		{
			// An unload asked for before the load completes first: its objects are gone when the new scene is found.
			if (pending.Count > 0)
				foreach (Scene u in unloading)
					foreach (GameObject g in Engine.objects.ToArray()) if (g.transform.parent == null && g.sceneHandle == u.handle) Engine.DestroyNow(g);
			foreach (Scene s in pending.ToArray())
			{
				pending.Remove(s);
				int i = scenes.FindIndex(x => x.handle == s.handle);
				if (i < 0) continue;
				Scene loaded = s;
				building = s.handle;
				Engine.Guard(() => registered[s.buildIndex].Value(loaded), null);
				building = 0;
				Engine.Raise(sceneLoaded, loaded, LoadSceneMode.Additive);
			}
		}

		public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
		{
			AsyncOperation op = new AsyncOperation();
			int i = scenes.FindIndex(x => x.buildIndex == sceneBuildIndex && x.handle != 0);
			if (i < 0) { Debug.LogError("Scene to unload is invalid"); return null; }
			Scene s = scenes[i];
			scenes.RemoveAt(i);
			pending.RemoveAll(x => x.handle == s.handle);
			unloading.Add(s);
			foreach (GameObject g in Engine.objects.ToArray())
				if (g.transform.parent == null && g.sceneHandle == s.handle) Object.Destroy(g);
			ops.Add(op);
			return op;
		}
		static readonly List<AsyncOperation> ops = new List<AsyncOperation>();

		internal static void FinishUnloads()
		{
			foreach (AsyncOperation op in ops) op.isDone = true;
			ops.Clear();
			foreach (Scene s in unloading.ToArray())
			{
				unloading.Remove(s);
				Engine.Raise(sceneUnloaded, s);
			}
		}
	}
}

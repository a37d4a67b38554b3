// Stand-in for the Unity engine's scene management: a scene is a name that the host registers with the
// code that fills it (Host.RegisterScene); loading destroys what DontDestroyOnLoad did not keep.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		readonly string sceneName;
		readonly int index;
		internal Scene(string name, int buildIndex) { sceneName = name; index = buildIndex; }
		public string name { get { return sceneName; } }
		public int buildIndex { get { return index; } }
		public bool isLoaded { get { return sceneName != null; } }
		public bool IsValid() { return sceneName != null; }
	}

	public static class SceneManager
	{
		static Scene active;
		public static event UnityAction<Scene, Scene> activeSceneChanged;
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static int sceneCountInBuildSettings { get { int n = 0; while (Host.SceneName(n) != null) n++; return n; } }

		public static Scene GetActiveScene() { return active; }
		public static void LoadScene(string sceneName) { Host.RequestLoad(sceneName); }
		/// <summary>
		/// mode is ignored, and the same request is made as for a single load; Unity keeps the open
		/// scenes for Additive.
		/// </summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Host.RequestLoad(sceneName); }
		public static void LoadScene(int sceneBuildIndex) { Host.RequestLoad(Host.SceneName(sceneBuildIndex)); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		/// <summary>
		/// mode is ignored here as well, and Raise always reports sceneLoaded with Single.
		/// </summary>
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			var op = new AsyncOperation { scene = sceneName };
			if (Host.HasScene(sceneName)) Host.AddLoad(op);
			return op;
		}
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(Host.SceneName(sceneBuildIndex)); }

		internal static void SetActive(Scene scene) { active = scene; }
		internal static void Raise(Scene old, Scene scene)
		{
			activeSceneChanged?.Invoke(old, scene);
			sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
		}
		internal static void Reset() { active = default(Scene); activeSceneChanged = null; sceneLoaded = null; }
	}
}

namespace UnityEngine
{
	// A scene load in progress: it holds at 0.9 while allowSceneActivation is false.
	public class AsyncOperation : YieldInstruction
	{
		internal string scene;
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
		public bool allowSceneActivation = true;
		public int priority;
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
}

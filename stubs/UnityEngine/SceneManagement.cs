// Stand-in for Unity's UnityEngine.SceneManagement: additive loads and unloads that finish on the next
// frame of UnityEngine.Host, built by the host's registered scene builders (Host.Scenes).
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal readonly int handle;
		public string name { get; }
		internal Scene(string name, int handle) { this.name = name; this.handle = handle; }
		public bool isLoaded { get { int h = handle; return h != 0 && Host.loaded.Exists(r => r.handle == h); } }
	}

	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public static class SceneManager
	{
		public static event UnityAction<Scene> sceneUnloaded;
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		/// <summary>
		/// The mode argument is ignored, so Single also loads additively, unlike Unity, which
		/// unloads the other scenes for Single.
		/// </summary>
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Host.QueueScene(sceneName, true);
		public static AsyncOperation UnloadSceneAsync(string sceneName) => Host.QueueScene(sceneName, false);
		public static bool SetActiveScene(Scene scene) => Host.SetActive(scene);
		public static Scene GetSceneByName(string name) => Host.SceneByName(name);
		public static Scene GetActiveScene() => Host.Wrap(Host.active);

		internal static void RaiseLoaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Additive);
		internal static void RaiseUnloaded(Scene scene) => sceneUnloaded?.Invoke(scene);
		internal static void ResetEvents() { sceneLoaded = null; sceneUnloaded = null; }
	}
}

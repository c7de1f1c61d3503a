// Stand-in for the Unity engine: SceneManager and Scene; a load is carried out by Engine.Frame, which has the host build the scene.
namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		internal Scene(string name) { this.name = name; }

		public string name { get; }
		public bool isLoaded { get { return true; } }
	}

	public static class SceneManager
	{
		static Scene active = new Scene("");

		public static Scene GetActiveScene() { return active; }
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.pendingScene = sceneName; }

		internal static void SetActive(string name) { active = new Scene(name); }
	}
}

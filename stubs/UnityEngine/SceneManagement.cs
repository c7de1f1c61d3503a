// Stand-in for the Unity engine: SceneManager and Scene; a load is carried out by Engine.Frame, which has the host build the scene.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		internal Scene(string name, int buildIndex)
		{
			this.name = name;
			this.buildIndex = buildIndex;
		}

		public string name { get; }
		public int buildIndex { get; }
		public bool isLoaded { get { return true; } }
	}

	public static class SceneManager
	{
		// Build indices in the order the scenes are first loaded.
		static List<string> names = new List<string>();
		static Scene active = new Scene("", -1);

		public static Scene GetActiveScene() { return active; }
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.pendingScene = sceneName; }
		public static void LoadScene(int sceneBuildIndex) { LoadScene(names[sceneBuildIndex]); }

		internal static void SetActive(string name)
		{
			if (name != "" && !names.Contains(name)) names.Add(name);
			active = new Scene(name, names.IndexOf(name));
		}
	}
}

// Stand-in for the Unity engine's SceneManager (UnityEngine.SceneManagement): loads a registered scene at the next frame.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName)
		{
			Player.LoadScene(sceneName, false);
		}
	}
}

// Stand-in for the engine: a scene load happens after the current frame.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string p_sceneName)
		{
			StandInHost._pendingScene = p_sceneName;
		}
	}
}

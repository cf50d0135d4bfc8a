// Stand-in for Unity's SceneManager: loading a scene destroys the roots not kept by DontDestroyOnLoad
// and runs the builder the start program registered for that index (at the end of the frame).
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(int sceneBuildIndex)
		{
			Engine.pendingScene = sceneBuildIndex;
		}
	}
}

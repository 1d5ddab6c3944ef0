// Stand-in for UnityEngine.SceneManagement: LoadScene replaces the scene at the end of the frame;
// the new scene's roots come from Runtime.SceneFactory (the player's scene table).
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene { name = Runtime.st_Scene }; }
		public static void LoadScene(string sceneName) { Runtime.st_PendingScene = sceneName; }
	}
}

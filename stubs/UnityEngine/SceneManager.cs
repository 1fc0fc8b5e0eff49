// Stand-in for the Unity engine's scene loading: no scenes are written, so loading one records its
// name (Engine.loadedScene) and drops every object not kept by DontDestroyOnLoad.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Debug.Log("Loading scene " + sceneName);
            Engine.LoadScene(sceneName);
        }
    }
}

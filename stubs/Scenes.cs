// Stands in for Unity's scene loading (UnityEngine.SceneManagement): a load takes effect at the end
// of the frame, in Engine.Frame, from the host's builder for that scene name.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.loading = sceneName;
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.pending = new AsyncOperation { name = sceneName };
    }
}

// Stand-in for Unity's engine (UnityEngine.SceneManagement): scenes are the builders the Host registers
// with EngineHost.RegisterScene; loads finish in the frame loop.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly int m_Index;
        internal Scene(int index) { m_Index = index; }
        public int buildIndex => m_Index;
        public string name => EngineHost.SceneName(m_Index);
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene(EngineHost.s_ActiveScene);

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => EngineHost.QueueScene(sceneBuildIndex, mode, true);
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => EngineHost.QueueScene(EngineHost.SceneIndex(sceneName), mode, true);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => EngineHost.QueueScene(sceneBuildIndex, mode, false);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => EngineHost.QueueScene(EngineHost.SceneIndex(sceneName), mode, false);
    }
}

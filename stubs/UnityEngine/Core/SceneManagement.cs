// Stands in for UnityEngine.SceneManagement.SceneManager and Scene (Unity 5 engine API). A scene is built by the
// builder that the host registered (UnityEngine.StandIn.Host.RegisterScene); a load takes effect at the start of the
// next frame, as in Unity: the current scene's objects are destroyed (but those kept by DontDestroyOnLoad), then the
// scene is built; LoadSceneAsync's AsyncOperation is done once it is built.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string m_Name;
        readonly int m_BuildIndex;
        readonly bool m_Valid;

        internal Scene(string name, int buildIndex) { m_Name = name; m_BuildIndex = buildIndex; m_Valid = true; }

        public string name { get { return m_Name; } }

        // False for the scene of a Resources template (not in any scene), as for a prefab asset in Unity.
        public bool IsValid() { return m_Valid; }
    }

    public class SceneManager
    {
        public static Scene GetActiveScene() { return Engine.s_ActiveScene; }

        public static void LoadScene(string sceneName) { Engine.RequestSceneLoad(Engine.SceneIndex(sceneName), sceneName); }

        public static void LoadScene(int sceneBuildIndex) { Engine.RequestSceneLoad(sceneBuildIndex, "#" + sceneBuildIndex); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.RequestSceneLoad(Engine.SceneIndex(sceneName), sceneName); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Engine.RequestSceneLoad(sceneBuildIndex, "#" + sceneBuildIndex); }
    }
}

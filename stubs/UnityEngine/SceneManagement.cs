// Stand-in for UnityEngine.SceneManagement (Unity's scene loading): scenes are built by functions that the host
// registers in Engine.Scenes; loading, activation and unloading take effect at the end of a frame.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }
        public bool isLoaded => Engine.Loaded.Contains(name);
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation { Load = sceneName, progress = 0.9f };
            Engine.Operations.Add(op);
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { Unload = sceneName };
            Engine.Operations.Add(op);
            return op;
        }

        public static Scene GetActiveScene() => new Scene(Engine.Active);

        public static Scene GetSceneByName(string name) => new Scene(name);

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded)
                return false;
            Engine.Active = scene.name;
            return true;
        }
    }
}

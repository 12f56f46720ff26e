// Stands in for Unity's scene management: loads take effect at the end of the frame, asynchronous
// loads wait for allowSceneActivation.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Progress is 0.9 from the frame after it starts; once activation is allowed, the scene loads
    /// on the next frame and the operation is done.
    /// </summary>
    public class AsyncOperation
    {
        internal readonly string scene;
        internal readonly int frame = Engine.frame;

        internal AsyncOperation(string scene)
        {
            this.scene = scene;
        }

        public bool allowSceneActivation { get; set; } = true;

        public float progress { get; internal set; }

        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName)
        {
            Engine.nextScene = sceneName;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var operation = new AsyncOperation(sceneName);
            Engine.loads.Add(operation);
            return operation;
        }

        internal static void Loaded(string name)
        {
            sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single);
        }

        internal static void Clear()
        {
            sceneLoaded = null;
        }
    }
}

// Stand-in for Unity's scene loading (not Unity's code). There are no scene files: loading a scene
// destroys every object of the current one, at the end of the frame, and makes the new one active.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public class AsyncOperation
    {
        public bool allowSceneActivation = true;
        internal Scene scene;
    }

    public static class SceneManager
    {
        static Scene active = new Scene { name = "", buildIndex = 0 };
        static readonly List<AsyncOperation> pending = new List<AsyncOperation>();
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;
        /// <summary>
        /// Scenes loaded by name get build index −1 here; Unity reports the scene's place in the
        /// build settings.
        /// </summary>
        public static void LoadScene(string sceneName) => Load(sceneName, -1);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Load(sceneName, -1);

        internal static AsyncOperation Load(string sceneName, int buildIndex)
        {
            var op = new AsyncOperation { scene = new Scene { name = sceneName ?? "", buildIndex = buildIndex } };
            pending.Add(op);
            return op;
        }

        internal static void EndOfFrame()
        {
            foreach (AsyncOperation op in pending.ToArray())
            {
                if (!op.allowSceneActivation) continue;
                pending.Remove(op);
                Engine.DestroyAll();
                active = op.scene;
                sceneLoaded?.Invoke(active, LoadSceneMode.Single);
            }
        }

        internal static void Clear()
        {
            pending.Clear();
            active = new Scene { name = "", buildIndex = 0 };
            sceneLoaded = null;
        }
    }
}

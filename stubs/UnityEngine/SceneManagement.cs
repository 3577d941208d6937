// Engine stand-in: scene loading. Engine scenes are not here: a loaded scene is empty; its name is recorded and the callbacks run.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded { get { return name != null; } }
        public bool IsValid() { return name != null; }
        public GameObject[] GetRootGameObjects() { return GameObject.all.Where(g => g.transform.parent == null).ToArray(); }
    }

    public static class SceneManager
    {
        static Scene active = new Scene { name = "Start", buildIndex = 0 };
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> requests = new List<(string, LoadSceneMode, AsyncOperation)>();

        // Every scene loaded so far, in order (the Player prints them; tests read them).
        public static readonly List<string> LoadedScenes = new List<string>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;
        public static int sceneCount { get { return 1; } }

        public static Scene GetActiveScene() { return active; }
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene("Scene" + sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { requests.Add((sceneName, mode, null)); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync("Scene" + sceneBuildIndex, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation { progressValue = 0.9f, frame = Time.frameCount };
            requests.Add((sceneName, mode, op));
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(string sceneName) { var op = new AsyncOperation(); op.Finish(); return op; }

        // A load asked for in one frame happens at the start of the next, as in the engine; an async one takes a frame more,
        // so the objects made in the frame that asked for it get their Start first.
        internal static void LoadPending()
        {
            foreach (var r in requests.ToArray())
            {
                if (r.op != null && (!r.op.allowSceneActivation || Time.frameCount <= r.op.frame + 1)) continue;
                requests.Remove(r);
                var previous = active;
                if (r.mode == LoadSceneMode.Single)
                {
                    foreach (var go in GameObject.all.ToArray())
                        if (go.transform.parent == null && !go.keptOnLoad) go.DestroyNow();
                    sceneUnloaded?.Invoke(previous);
                    active = new Scene { name = r.name, buildIndex = LoadedScenes.Count + 1 };
                    Time.LevelLoaded();
                }
                LoadedScenes.Add(r.name);
                Debug.Log("Scene loaded: " + r.name);
                r.op?.Finish();
                sceneLoaded?.Invoke(new Scene { name = r.name, buildIndex = active.buildIndex }, r.mode);
                EngineLoop.SendToAll("OnLevelWasLoaded", active.buildIndex);
                if (r.mode == LoadSceneMode.Single) activeSceneChanged?.Invoke(previous, active);
            }
        }

        internal static void ResetScenes() { requests.Clear(); LoadedScenes.Clear(); active = new Scene { name = "Start", buildIndex = 0 }; }
    }
}

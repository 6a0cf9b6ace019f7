// Stand-in for the Unity engine: SceneManager, Scene, AsyncOperation. Scene contents come from the host (CreateSceneRoots).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_isDone;
        internal float m_progress;

        public bool isDone => m_isDone;
        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            m_isDone = true;
            m_progress = 1f;
            try
            {
                completed?.Invoke(this);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene : IEquatable<Scene>
    {
        private readonly int m_Handle;

        internal Scene(int handle) { m_Handle = handle; }
        public string name => SceneManager.NameOf(m_Handle);

        public bool Equals(Scene other) => m_Handle == other.m_Handle;
        public override bool Equals(object obj) => obj is Scene s && Equals(s);
        public override int GetHashCode() => m_Handle;
        public override string ToString() => name;
    }

    public static class SceneManager
    {
        internal const int DontDestroyOnLoadHandle = -1;
        private const int FirstHandle = 1;

        private static readonly Dictionary<int, string> s_names = new Dictionary<int, string>();
        private static readonly HashSet<int> s_loaded = new HashSet<int>();
        private static readonly List<KeyValuePair<string, AsyncOperation>> s_pending = new List<KeyValuePair<string, AsyncOperation>>();
        private static int s_nextHandle = FirstHandle;
        private static int s_active = FirstHandle;

        /// <summary>The scene names in build-settings order (buildIndex, LoadScene(int)); the host fills it. Empty: any name loads.</summary>
        public static List<string> ScenesInBuild = new List<string>();

        /// <summary>Set by the host: creates the root objects of the scene of that name (called while it is the active scene).</summary>
        public static Action<string> CreateSceneRoots;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        internal static int ActiveHandle => s_active;

        static SceneManager() => ResetAll();

        internal static string NameOf(int handle)
        {
            if (handle == DontDestroyOnLoadHandle) return "DontDestroyOnLoad";
            return s_names.TryGetValue(handle, out string n) ? n : "";
        }

        public static Scene GetActiveScene() => new Scene(s_active);

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        /// <summary>
        /// Single: destroys the objects of the loaded scenes (not DontDestroyOnLoad ones) at once, makes the new scene
        /// active, has the host create its roots (Awake/OnEnable), then raises sceneLoaded. Start runs next frame.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (ScenesInBuild.Count > 0 && !ScenesInBuild.Contains(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }

            Scene old = GetActiveScene();
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in EngineLoop.LiveGameObjects())
                    if (go.transform.parent is null && go.m_sceneHandle != DontDestroyOnLoadHandle)
                        EngineLoop.DestroyNow(go);
                var unloaded = s_loaded.ToArray();
                s_loaded.Clear();
                foreach (int h in unloaded)
                    Raise(sceneUnloaded, d => d(new Scene(h)));
            }

            int handle = ++s_nextHandle;
            s_names[handle] = sceneName;
            s_loaded.Add(handle);
            int previous = s_active;
            // Unlike Unity, an additive load also makes the new scene active while the host
            // creates its roots, so GetActiveScene called from their Awake or OnEnable returns the
            // new scene. The previous active scene is put back once the roots exist.
            s_active = handle;
            if (mode == LoadSceneMode.Single)
            {
                Time.s_levelLoadTime = Time.s_time;
                Raise(activeSceneChanged, d => d(old, new Scene(handle)));
            }

            try
            {
                CreateSceneRoots?.Invoke(sceneName);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            if (mode == LoadSceneMode.Additive) s_active = previous;

            Raise(sceneLoaded, d => d(new Scene(handle), mode));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        /// <summary>The load happens at the start of the next frame (once allowSceneActivation is true); progress stops at 0.9 until then.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation { m_progress = 0f };
            s_pending.Add(new KeyValuePair<string, AsyncOperation>((mode == LoadSceneMode.Additive ? "+" : "") + sceneName, op));
            return op;
        }

        internal static void ProcessPendingLoads()
        {
            foreach (var p in s_pending.ToArray())
            {
                if (!p.Value.allowSceneActivation)
                {
                    p.Value.m_progress = 0.9f;
                    continue;
                }
                s_pending.Remove(p);
                bool additive = p.Key.StartsWith("+");
                LoadScene(additive ? p.Key.Substring(1) : p.Key, additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
                p.Value.Complete();
            }
        }

        private static void Raise<T>(T handlers, Action<T> call) where T : Delegate
        {
            if (handlers == null) return;
            foreach (Delegate d in handlers.GetInvocationList())
            {
                try
                {
                    call((T)d);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void ResetAll()
        {
            s_names.Clear();
            s_loaded.Clear();
            s_pending.Clear();
            s_nextHandle = FirstHandle;
            s_active = FirstHandle;
            s_names[FirstHandle] = "";
            s_loaded.Add(FirstHandle);
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }
    }
}

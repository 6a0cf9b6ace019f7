// Stand-in for the Unity engine: the player loop (lifecycle messages, frames over virtual time), driven by the host and tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Runs what the Unity player runs: Awake/OnEnable at creation or activation, Start before the first Update,
    /// Update, Invoke calls, coroutines, LateUpdate, end-of-frame coroutines, deferred destroys; then virtual time
    /// advances by 1/Application.targetFrameRate. The first frame tells the game it has the focus and raises
    /// RemoteSettings.Updated; a quit sends OnApplicationQuit. Exceptions in messages are logged and the loop goes on.
    /// </summary>
    public static class EngineLoop
    {
        private sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public double Time;
            public float Repeat;
            public bool Cancelled;
        }

        private static readonly List<GameObject> s_live = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> s_startQueue = new List<MonoBehaviour>();
        private static readonly List<KeyValuePair<Object, double>> s_destroyQueue = new List<KeyValuePair<Object, double>>();
        private static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>While above zero, new components get no lifecycle calls (clones and roots being built).</summary>
        internal static int s_suspend;
        internal static bool s_inFrame;
        internal static bool s_inEndOfFrame;
        private static bool s_gameStarted;
        private static bool s_quitSent;

        /// <summary>Seconds one frame lasts (unscaled): 1/Application.targetFrameRate, 60 fps when not set.</summary>
        public static float FrameDuration => 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);

        // ---- driving ----

        /// <summary>Runs one frame.</summary>
        public static void Frame()
        {
            float dt = FrameDuration;
            s_inFrame = true;
            try
            {
                Time.frameCount++;
                Time.unscaledDeltaTime = dt;
                Time.deltaTime = dt * Time.timeScale;

                SceneManager.ProcessPendingLoads();
                RunStarts();
                if (!s_gameStarted)
                {
                    // The game has started: it has the focus, and the session's remote settings arrive (from the cache offline).
                    s_gameStarted = true;
                    SetFocus(true);
                    RemoteSettings.ForceUpdate();
                }
                foreach (MonoBehaviour b in s_behaviours.ToArray())
                    if (b.m_on && b.m_started && !b.m_destroyed) CallMessage(b, "Update");
                RunInvokes();
                Coroutines.RunPass();
                foreach (MonoBehaviour b in s_behaviours.ToArray())
                    if (b.m_on && b.m_started && !b.m_destroyed) CallMessage(b, "LateUpdate");
                s_inEndOfFrame = true;
                Coroutines.RunEndOfFrame();
                s_inEndOfFrame = false;
                RunDestroys();
                s_live.RemoveAll(g => g.m_destroyed);
                s_behaviours.RemoveAll(b => b.m_destroyed);
                if (Application.isQuitRequested) Quit();
            }
            finally
            {
                s_inFrame = false;
                s_inEndOfFrame = false;
                Input.ClearFrameState();
            }
            Time.s_time += dt * Time.timeScale;
            Time.s_unscaledTime += dt;
        }

        /// <summary>Runs frames until that much unscaled time has passed or Application.Quit() was called.</summary>
        public static void Run(float seconds)
        {
            double end = Time.s_unscaledTime + seconds;
            while (!Application.isQuitRequested && Time.s_unscaledTime < end - 1e-6)
                Frame();
        }

        /// <summary>Runs frames until the condition holds (true) or maxSeconds of unscaled time passed / Quit (false).</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            double end = Time.s_unscaledTime + maxSeconds;
            while (true)
            {
                if (condition()) return true;
                if (Application.isQuitRequested || Time.s_unscaledTime >= end - 1e-6) return false;
                Frame();
            }
        }

        /// <summary>
        /// The app comes back (true) or goes to the background (false), as the player tells every active behaviour:
        /// OnApplicationPause(false) then OnApplicationFocus(true), or OnApplicationFocus(false) then OnApplicationPause(true).
        /// </summary>
        public static void SetFocus(bool focus)
        {
            if (!focus) SendApplicationMessage("OnApplicationFocus", false);
            SendApplicationMessage("OnApplicationPause", !focus);
            if (focus) SendApplicationMessage("OnApplicationFocus", true);
        }

        /// <summary>The player stops (Application.Quit, or the host's time has run out): OnApplicationQuit, once.</summary>
        public static void Quit()
        {
            if (s_quitSent) return;
            s_quitSent = true;
            SendApplicationMessage("OnApplicationQuit");
        }

        private static void SendApplicationMessage(string methodName, params object[] args)
        {
            foreach (MonoBehaviour b in s_behaviours.ToArray())
                if (b.m_on && !b.m_destroyed) CallMessage(b, methodName, args);
        }

        /// <summary>A fresh "process": every object gone at once (no messages), scenes, time, prefs cache, asset cache, quit flag cleared.</summary>
        public static void Reset()
        {
            // As when the player quits: every root is destroyed with its messages, so static subscriptions are undone.
            foreach (GameObject go in s_live.ToArray())
                if (!go.m_destroyed && !go.m_template && go.transform.parent == null) DestroyNow(go);
            foreach (GameObject go in s_live)
            {
                foreach (Component c in go.m_components) c.m_destroyed = true;
                go.m_destroyed = true;
            }
            s_live.Clear();
            s_behaviours.Clear();
            s_startQueue.Clear();
            s_destroyQueue.Clear();
            s_invokes.Clear();
            Coroutines.s_all.Clear();
            s_suspend = 0;
            s_inFrame = false;
            s_inEndOfFrame = false;
            s_gameStarted = false;
            s_quitSent = false;
            Time.ResetAll();
            PlayerPrefs.DropCache();
            SceneManager.ResetAll();
            Resources.ClearCache();
            Application.isQuitRequested = false;
            Application.targetFrameRate = 60;
            Input.ResetAll();
        }

        /// <summary>
        /// Creates a scene root the way a scene file would: a GameObject named after the type carrying it (and its
        /// RequireComponent parts), blank parts filled in, then Awake/OnEnable. Returns the component.
        /// </summary>
        public static Component CreateSceneRoot(Type componentType)
        {
            GameObject go;
            Component c;
            s_suspend++;
            try
            {
                go = new GameObject(componentType.Name);
                c = go.AddComponent(componentType);
                foreach (Component part in go.m_components.ToArray())
                    Object.FillBlankReferences(part);
            }
            finally
            {
                s_suspend--;
            }
            SyncTree(go);
            return c;
        }

        // ---- registry ----

        internal static void Register(GameObject go) => s_live.Add(go);

        internal static void RegisterBehaviour(MonoBehaviour mb) => s_behaviours.Add(mb);

        internal static IEnumerable<GameObject> LiveGameObjects() => s_live.Where(g => !g.m_destroyed).ToArray();

        // ---- lifecycle ----

        /// <summary>Brings one behaviour's Awake/OnEnable/OnDisable state in line with its object's activity.</summary>
        internal static void Sync(MonoBehaviour b)
        {
            if (s_suspend > 0 || b.m_destroyed) return;
            GameObject go = b.m_gameObject;
            if (go is null || go.m_template || go.m_destroyed) return;
            if (!b.m_awoken)
            {
                if (!go.activeInHierarchy) return;
                b.m_awoken = true;
                CallMessage(b, "Awake");
                if (b.m_destroyed) return;
            }
            bool on = b.m_enabled && go.activeInHierarchy;
            if (on && !b.m_on)
            {
                b.m_on = true;
                CallMessage(b, "OnEnable");
                if (b.m_on && !b.m_started && !b.m_startQueued)
                {
                    b.m_startQueued = true;
                    s_startQueue.Add(b);
                }
            }
            else if (!on && b.m_on)
            {
                b.m_on = false;
                CallMessage(b, "OnDisable");
            }
        }

        /// <summary>Syncs every behaviour of the object and its children; an inactive object's coroutines stop.</summary>
        internal static void SyncTree(GameObject go)
        {
            if (s_suspend > 0 || go.m_template || go.m_destroyed) return;
            bool active = go.activeInHierarchy;
            bool deactivating = go.m_deactivating;
            go.m_deactivating = !active && go.m_activeSelf;
            foreach (Component c in go.m_components.ToArray())
            {
                if (!(c is MonoBehaviour mb)) continue;
                Sync(mb);
                if (!active) Coroutines.StopAll(mb);
            }
            foreach (Transform child in go.m_transform.m_children.ToArray())
                SyncTree(child.m_gameObject);
            go.m_deactivating = deactivating;
        }

        private static void RunStarts()
        {
            for (int guard = 0; s_startQueue.Count > 0 && guard < 100; guard++)
            {
                MonoBehaviour[] batch = s_startQueue.ToArray();
                s_startQueue.Clear();
                foreach (MonoBehaviour b in batch)
                {
                    b.m_startQueued = false;
                    if (b.m_destroyed || b.m_started || !b.m_on) continue;
                    b.m_started = true;
                    if (CallMessage(b, "Start") is IEnumerator routine)
                        Coroutines.Start(b, routine, null);
                }
            }
        }

        // ---- messages ----

        /// <summary>Calls the instance method of that name taking those arguments (any visibility), if the type has one; logs its exception.</summary>
        internal static object CallMessage(object target, string methodName, params object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), methodName, args.Length);
            if (m == null) return null;
            try
            {
                return m.Invoke(target, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            var key = (type, name, parameterCount);
            if (s_methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameterCount)
                    {
                        found = m;
                        break;
                    }
                if (found != null) break;
            }
            s_methods[key] = found;
            return found;
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            if (FindMethod(owner.GetType(), method, 0) == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            s_invokes.Add(new InvokeEntry { Owner = owner, Method = method, Time = Time.s_time + Math.Max(0f, time), Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (InvokeEntry e in s_invokes)
                if (ReferenceEquals(e.Owner, owner) && (method == null || e.Method == method))
                    e.Cancelled = true;
            s_invokes.RemoveAll(e => e.Cancelled);
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry e in s_invokes.ToArray())
            {
                if (e.Cancelled) continue;
                if (e.Owner.m_destroyed) { e.Cancelled = true; continue; }
                if (Time.s_time + 1e-5 < e.Time) continue;
                if (e.Repeat > 0f) e.Time += e.Repeat;
                else e.Cancelled = true;
                if (e.Owner.m_gameObject.activeInHierarchy) CallMessage(e.Owner, e.Method);
            }
            s_invokes.RemoveAll(e => e.Cancelled);
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float delay) =>
            s_destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.s_time + Math.Max(0f, delay)));

        private static void RunDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = s_destroyQueue.Where(p => p.Value <= Time.s_time + 1e-5).ToList();
                if (due.Count == 0) return;
                s_destroyQueue.RemoveAll(p => p.Value <= Time.s_time + 1e-5);
                foreach (var p in due) DestroyNow(p.Key);
            }
        }

        /// <summary>Destroys at once: OnDisable, then OnDestroy (for awoken behaviours), then the object is fake null.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.m_destroyed) return;
            switch (obj)
            {
                case GameObject go:
                {
                    if (go.m_template)
                    {
                        Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                        return;
                    }
                    var tree = new List<GameObject>();
                    Collect(go, tree);
                    foreach (GameObject g in tree)
                        foreach (Component c in g.m_components.ToArray())
                            if (c is MonoBehaviour mb && mb.m_on && !mb.m_destroyed)
                            {
                                mb.m_on = false;
                                CallMessage(mb, "OnDisable");
                            }
                    foreach (GameObject g in tree)
                        foreach (Component c in g.m_components.ToArray())
                            if (c is MonoBehaviour mb && mb.m_awoken && !mb.m_destroyed)
                                CallMessage(mb, "OnDestroy");
                    if (!go.m_destroyed) go.m_transform.SetParentRaw(null);
                    foreach (GameObject g in tree)
                    {
                        foreach (Component c in g.m_components)
                        {
                            c.m_destroyed = true;
                            if (c is MonoBehaviour mb) Forget(mb);
                        }
                        g.m_destroyed = true;
                    }
                    break;
                }
                case Transform _:
                    Debug.LogError("Can't destroy Transform component. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                    return;
                case Component comp:
                {
                    if (comp is MonoBehaviour mb && !(mb.m_gameObject is null) && !mb.m_gameObject.m_template)
                    {
                        if (mb.m_on)
                        {
                            mb.m_on = false;
                            CallMessage(mb, "OnDisable");
                        }
                        if (mb.m_awoken && !mb.m_destroyed) CallMessage(mb, "OnDestroy");
                        Forget(mb);
                    }
                    comp.m_gameObject?.m_components.Remove(comp);
                    comp.m_destroyed = true;
                    break;
                }
                default:
                    obj.m_destroyed = true;
                    break;
            }
        }

        private static void Collect(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.m_transform.m_children)
                Collect(child.m_gameObject, list);
        }

        private static void Forget(MonoBehaviour mb)
        {
            Coroutines.StopAll(mb);
            foreach (InvokeEntry e in s_invokes)
                if (ReferenceEquals(e.Owner, mb)) e.Cancelled = true;
        }
    }
}

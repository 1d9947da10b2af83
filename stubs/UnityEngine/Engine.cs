// The frame loop of the Unity engine stand-in: the scene's objects, the life-cycle messages in
// Unity's order, deferred destruction and scene loading. The start (host/) and the tests drive it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<Component> s_components = new List<Component>();
        static readonly List<Object> s_destroyQueue = new List<Object>();
        static readonly List<Action> s_nextFrame = new List<Action>();
        static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, MethodInfo> s_messages = new Dictionary<string, MethodInfo>();
        static string s_pendingLevel;
        static int s_deferRefresh;
        static float s_fixedBacklog;

        /// <summary>Virtual seconds that each frame lasts.</summary>
        public const float FrameTime = 0.02f;

        /// <summary>Every exception a script threw (Unity logs them and goes on; so does this).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        internal static bool BuildingPrefab;

        public static void RegisterScene(string name, Action build) { s_scenes[name] = build; }

        /// <summary>Loads a scene now (the start's first scene); the game's own loads wait for the end of the frame.</summary>
        public static void LoadScene(string name) { s_pendingLevel = name; LoadPendingLevel(); }

        /// <summary>Runs one frame.</summary>
        public static void Frame()
        {
            Time.BeginFrame(FrameTime);
            foreach (Action a in TakeNextFrame()) Guard(a);
            Input.BeginFrame();
            foreach (MonoBehaviour b in Behaviours())
                if (b.m_onEnabled && !b.m_started && !b.m_destroyed) { b.m_started = true; Send(b, "Start"); }
            s_fixedBacklog += Time.deltaTime;
            while (s_fixedBacklog >= Time.fixedDeltaTime - 1e-6f)
            {
                s_fixedBacklog -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                foreach (MonoBehaviour b in Behaviours()) if (Running(b)) Send(b, "FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }
            foreach (MonoBehaviour b in Behaviours()) if (Running(b)) Send(b, "Update");
            foreach (MonoBehaviour b in Behaviours()) if (!b.m_destroyed && b.gameObject.activeInHierarchy) b.Tick();
            foreach (Component c in s_components.ToArray()) if (!c.m_destroyed && c.gameObject.activeInHierarchy) (c as IAnimated)?.Advance(Time.deltaTime);
            // OnGUI is sent once per frame here, while Unity calls it once for each GUI event,
            // which is usually several times a frame.
            foreach (MonoBehaviour b in Behaviours()) if (Running(b)) Send(b, "OnGUI");
            // By index, so what an OnDestroy destroys in turn goes too.
            for (int i = 0; i < s_destroyQueue.Count; i++) DestroyNow(s_destroyQueue[i]);
            s_destroyQueue.Clear();
            if (s_pendingLevel != null) LoadPendingLevel();
        }

        /// <summary>Runs frames for a span of virtual (unscaled) time.</summary>
        public static void Run(float seconds)
        {
            for (int n = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime)); n > 0; n--) Frame();
        }

        /// <summary>Tells every script the app was paused or resumed (OnApplicationPause).</summary>
        public static void SetPaused(bool paused)
        {
            foreach (MonoBehaviour b in Behaviours())
                if (Running(b)) Call(b, Message(b.GetType(), "OnApplicationPause", 1), paused);
        }

        /// <summary>Destroys every object and forgets the scene state, so a test can start over.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            s_objects.Clear(); s_components.Clear(); s_destroyQueue.Clear(); s_nextFrame.Clear();
            s_pendingLevel = null; s_fixedBacklog = 0; Errors.Clear();
            Time.Reset(); Input.Reset(); Application.Reset();
        }

        static bool Running(MonoBehaviour b) { return b.m_onEnabled && b.m_started && !b.m_destroyed; }

        static MonoBehaviour[] Behaviours() { return s_components.OfType<MonoBehaviour>().ToArray(); }

        internal static IEnumerable<GameObject> SceneObjects() { return s_objects; }

        internal static IEnumerable<T> SceneComponents<T>() where T : Component
        {
            return s_components.OfType<T>().Where(c => !c.m_destroyed && c.gameObject.activeInHierarchy);
        }

        /// <summary>Runs an engine callback on the next frame (sign-in answers and the like).</summary>
        public static void NextFrame(Action action) { s_nextFrame.Add(action); }

        static Action[] TakeNextFrame() { Action[] a = s_nextFrame.ToArray(); s_nextFrame.Clear(); return a; }

        static void Guard(Action a) { try { a(); } catch (Exception e) { Report(e); } }

        internal static void AddToScene(GameObject go) { s_objects.Add(go); }

        internal static void AddComponentToScene(Component c) { s_components.Add(c); }

        /// <summary>While scene builders and Instantiate create objects, Awake and OnEnable wait until all exist.</summary>
        internal static void DeferRefresh(Action create, IEnumerable<GameObject> after)
        {
            s_deferRefresh++;
            try { create(); } finally { s_deferRefresh--; }
            foreach (GameObject go in after.ToArray()) Refresh(go);
        }

        /// <summary>Sends Awake, OnEnable and OnDisable to the behaviours under an object whose active state changed.</summary>
        internal static void Refresh(GameObject go)
        {
            if (s_deferRefresh > 0 || go.m_destroyed || !go.m_inScene) return;
            bool active = go.activeInHierarchy;
            foreach (Component c in go.m_components.ToArray())
            {
                var b = c as MonoBehaviour;
                if (b == null || b.m_destroyed) continue;
                if (active && !b.m_awoken) { b.m_awoken = true; Send(b, "Awake"); }
                bool run = active && b.enabled && !b.m_destroyed;
                if (run && !b.m_onEnabled) { b.m_onEnabled = true; Send(b, "OnEnable"); }
                else if (!run && b.m_onEnabled) { b.m_onEnabled = false; Send(b, "OnDisable"); }
                if (!active) b.StopAllCoroutines();
            }
            foreach (Transform child in go.transform.m_children.ToArray()) Refresh(child.gameObject);
        }

        internal static void QueueDestroy(Object obj) { if (!s_destroyQueue.Contains(obj)) s_destroyQueue.Add(obj); }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            var go = obj as GameObject;
            if (go == null) { DestroyComponent((Component)obj); return; }
            var tree = new List<GameObject>();
            Collect(go, tree);
            foreach (GameObject g in tree)
                foreach (MonoBehaviour b in g.m_components.OfType<MonoBehaviour>().ToArray())
                    if (b.m_onEnabled) { b.m_onEnabled = false; Send(b, "OnDisable"); }
            foreach (GameObject g in tree)
                foreach (Component c in g.m_components.ToArray())
                {
                    var b = c as MonoBehaviour;
                    if (b != null && b.m_awoken && !b.m_destroyed) Send(b, "OnDestroy");
                    c.m_destroyed = true;
                    s_components.Remove(c);
                }
            foreach (GameObject g in tree) { g.m_destroyed = true; s_objects.Remove(g); }
            if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
        }

        static void DestroyComponent(Component c)
        {
            var b = c as MonoBehaviour;
            if (b != null && b.m_onEnabled) { b.m_onEnabled = false; Send(b, "OnDisable"); }
            if (b != null && b.m_awoken) Send(b, "OnDestroy");
            c.m_destroyed = true;
            s_components.Remove(c);
            c.gameObject.m_components.Remove(c);
        }

        static void Collect(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.m_children) Collect(child.gameObject, tree);
        }

        internal static void RequestLevel(string name) { s_pendingLevel = name; }

        static void LoadPendingLevel()
        {
            string name = s_pendingLevel;
            s_pendingLevel = null;
            Action build;
            if (!s_scenes.TryGetValue(name, out build)) { Debug.LogError("Level '" + name + "' couldn't be loaded: no builder is registered for it"); return; }
            foreach (GameObject go in s_objects.ToArray())
                if (!go.m_destroyed && go.transform.parent == null && !go.m_keepOnLoad) DestroyNow(go);
            Application.loadedLevelName = name;
            int before = s_objects.Count;
            DeferRefresh(build, s_objects.Skip(before).Where(go => go.transform.parent == null));
        }

        /// <summary>The message method of a script, found whatever its access, the most derived first.</summary>
        internal static MethodInfo Message(Type type, string name, int parameters)
        {
            string key = type.FullName + "." + name + "/" + parameters;
            MethodInfo m;
            if (s_messages.TryGetValue(key, out m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == parameters);
            return s_messages[key] = m;
        }

        static void Send(MonoBehaviour b, string message) { Call(b, Message(b.GetType(), message, 0)); }

        internal static void Call(object target, MethodInfo m, params object[] args)
        {
            if (m == null) return;
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        /// <summary>Calls a method by name on every script of an object (animation events, physics messages).</summary>
        internal static void SendToObject(GameObject go, string message, object arg)
        {
            foreach (MonoBehaviour b in go.m_components.OfType<MonoBehaviour>().ToArray())
            {
                // A disabled script gets no message whose name starts with On here, so it misses
                // physics messages, while Unity sends collision and trigger messages to disabled
                // scripts too.
                if (!b.m_onEnabled && message.StartsWith("On") && message != "onAnimationEnd") continue;
                MethodInfo m = Message(b.GetType(), message, 1);
                if (m != null) Call(b, m, arg);
                else Call(b, Message(b.GetType(), message, 0));
            }
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }
    }

    /// <summary>Engine components that move on with time each frame (animations).</summary>
    internal interface IAnimated { void Advance(float deltaTime); }
}

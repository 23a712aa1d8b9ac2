// Stand-in for the Unity engine: the player loop (scenes, lifecycle, frames, Invoke, coroutines,
// destruction) and the calls that the host program makes in the Unity player's place.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Host
    {
        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float time, repeat;
        }

        /// <summary>
        /// Every step advances time by exactly this much; Unity's deltaTime varies from frame to
        /// frame.
        /// </summary>
        public const float FrameTime = 1f / 30f;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        static List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool building;
        internal static string pendingScene;
        internal static KeyCode keyDown, nextKey;

        // Exceptions thrown by scripts: logged and the frame goes on, as in Unity.
        public static List<Exception> errors = new List<Exception>();
        public static bool quitRequested { get; internal set; }
        public static string sceneName { get; private set; }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        // A prefab stays out of the scene: no Awake, no Update, not found; Instantiate gives active copies.
        public static void MakePrefab(GameObject go) { go.prefab = true; }

        public static void SetPointer(Vector2 screenPosition) { Input.mousePosition = screenPosition; }

        public static void PressKey(KeyCode key) { nextKey = key; }

        // Ends the run as a normal quit does: PlayerPrefs are written.
        public static void Quit()
        {
            PlayerPrefs.Save();
            quitRequested = true;
        }

        // Destroys every object, prefabs and kept ones too, and forgets pending work.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) Kill(go);
            invokes.Clear();
            coroutines.Clear();
            doomed.Clear();
            errors.Clear();
            pendingScene = null;
            quitRequested = false;
        }

        public static void Run(float seconds)
        {
            for (int i = Mathf.RoundToInt(seconds / FrameTime); i > 0 && !quitRequested; i--) Step();
        }

        /// <summary>
        /// Each step sends only Start and Update; Unity's FixedUpdate, LateUpdate and physics
        /// messages are never called here.
        /// </summary>
        public static void Step()
        {
            if (pendingScene != null) LoadPending();
            Time.deltaTime = FrameTime;
            Time.time += FrameTime;
            keyDown = nextKey;
            nextKey = KeyCode.None;
            List<MonoBehaviour> live = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is MonoBehaviour mb && mb.enabled) live.Add(mb);
            }
            foreach (MonoBehaviour mb in live)
            {
                if (mb.started || !Running(mb)) continue;
                mb.started = true;
                Call(mb, "Start", null);
            }
            foreach (MonoBehaviour mb in live)
                if (mb.started && Running(mb)) Call(mb, "Update", null);
            foreach (Invocation inv in invokes.ToArray())
            {
                if (!inv.owner) invokes.Remove(inv);
                if (!inv.owner || inv.time > Time.time + 0.0001f) continue;
                if (inv.repeat < 0) invokes.Remove(inv);
                else inv.time += inv.repeat;
                Call(inv.owner, inv.method, null);
            }
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.owner || !co.owner.gameObject.activeInHierarchy) co.done = true;
                else if (co.until <= Time.time + 0.0001f) co.done = !Advance(co);
                if (co.done) coroutines.Remove(co);
            }
            foreach (KeyValuePair<Object, float> d in doomed.ToArray())
            {
                if (d.Value > Time.time + 0.0001f) continue;
                doomed.Remove(d);
                Kill(d.Key);
            }
            keyDown = KeyCode.None;
        }

        static bool Running(MonoBehaviour mb) { return mb && mb.enabled && mb.gameObject.activeInHierarchy; }

        // Runs a coroutine to its next yield; false when it has ended.
        internal static bool Advance(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Log(e); return false; }
            if (!more) return false;
            object y = co.routine.Current;
            if (y is WaitForSeconds w) co.until = Time.time + w.seconds;
            // The request is finished within the frame, so frames stay repeatable.
            else if (y is WWW www) www.Wait();
            return true;
        }

        static void LoadPending()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject go in objects.ToArray())
                if (!go.transform.root.gameObject.keep && !go.transform.root.gameObject.prefab) Kill(go);
            int first = objects.Count;
            sceneName = name;
            // Awake waits until the builder has wired every field, as a loaded scene's objects do.
            building = true;
            try { scenes[name](); }
            finally { building = false; }
            foreach (GameObject go in objects.GetRange(first, objects.Count - first))
                if (go.activeInHierarchy) AwakenTree(go);
        }

        /// <summary>
        /// Only Awake is sent; Unity follows it with OnEnable for an enabled script, and nothing
        /// here ever calls OnEnable.
        /// </summary>
        internal static void Awaken(Component c)
        {
            if (building || !(c is MonoBehaviour mb) || mb.awoken) return;
            mb.awoken = true;
            Call(mb, "Awake", null);
        }

        internal static void AwakenTree(GameObject go)
        {
            if (building) return;
            foreach (Component c in go.components.ToArray())
                if (go.activeInHierarchy) Awaken(c);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeInHierarchy) AwakenTree(child.gameObject);
        }

        // Calls a method by name, private ones too, with or without its one argument.
        internal static void Call(object target, string name, object arg)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                    foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (mi.Name == name && mi.GetParameters().Length <= 1 && (m == null || mi.GetParameters().Length == (arg == null ? 0 : 1))) m = mi;
                methods[(type, name)] = m;
            }
            if (m == null) return;
            try
            {
                object result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Log(e.InnerException); }
        }

        internal static void Log(Exception e)
        {
            errors.Add(e);
            Console.Error.WriteLine(e);
        }

        // Rethrows the first script exception, for callers that want faults to stop them.
        public static void ThrowErrors()
        {
            if (errors.Count > 0) ExceptionDispatchInfo.Capture(errors[0]).Throw();
        }

        internal static void DestroyLater(Object obj, float delay)
        {
            if (obj) doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        /// <summary>
        /// Removal sends no OnDisable or OnDestroy, which Unity calls on the scripts of a destroyed
        /// object.
        /// </summary>
        static void Kill(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) Kill(child.gameObject);
                foreach (Component c in go.components) c.destroyed = true;
                Transform p = go.transform.m_parent;
                if (!ReferenceEquals(p, null)) p.children.Remove(go.transform);
                go.transform.m_parent = null;
                objects.Remove(go);
            }
            else if (obj is Component c && !(c is Transform)) c.gameObject.components.Remove(c);
            obj.destroyed = true;
        }
    }
}

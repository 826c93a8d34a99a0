/*
 * Stand-in for Unity's player loop: the registry of live objects, the frame (Start, Update,
 * coroutines, InvokeRepeating, LateUpdate, end of frame, destroys, scene change), the game clock
 * and scene loading. `Host.RunFrames` is the host's call: Unity itself runs the loop, so it is the
 * one member here that Unity does not have.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>The host's call, not Unity's: runs frames; keys listed are pressed in the first.</summary>
        public static void RunFrames(int count = 1, params KeyCode[] keysDown)
        {
            for (int i = 0; i < count; i++)
            {
                Input.keysDown = i == 0 ? keysDown : new KeyCode[0];
                Engine.Frame();
            }
            Input.keysDown = new KeyCode[0];
        }
    }

    internal static class Engine
    {
        internal const float Step = 1f / 60f;
        private static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static string pendingScene;
        internal static string activeScene = "";

        static Engine()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        internal static void AddRoot(GameObject go)
        {
            if (!roots.Contains(go))
            {
                roots.Add(go);
            }
        }

        internal static void RemoveRoot(GameObject go)
        {
            roots.Remove(go);
        }

        internal static IEnumerable<GameObject> Roots()
        {
            return roots.Where(g => !g.destroyed).ToList();
        }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            var all = new List<GameObject>();
            foreach (GameObject root in Roots())
            {
                Collect(root.transform, all);
            }
            return all;
        }

        private static void Collect(Transform t, List<GameObject> all)
        {
            all.Add(t.gameObject);
            foreach (Transform child in t.children)
            {
                Collect(child, all);
            }
        }

        internal static void Register(Component c)
        {
            if (c is Behaviour b)
            {
                behaviours.Add(b);
            }
        }

        internal static void Send(Behaviour target, string message)
        {
            MethodInfo m = Find(target.GetType(), message);
            if (m == null)
            {
                return;
            }
            try
            {
                object result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new object[] { false });
                if (result is System.Collections.IEnumerator routine && target is MonoBehaviour mb)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        private static MethodInfo Find(Type type, string message)
        {
            lock (messages)
            {
                if (!messages.TryGetValue((type, message), out MethodInfo found))
                {
                    for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
                    {
                        found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                            .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == (message == "OnApplicationPause" ? 1 : 0));
                    }
                    messages[(type, message)] = found;
                }
                return found;
            }
        }

        private static bool Live(Behaviour b)
        {
            return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// Unlike Unity, this frame never sends FixedUpdate or OnGUI; it runs only Start, Update,
        /// coroutines, invokes, LateUpdate, end-of-frame coroutines, due destroys and the scene
        /// change.
        /// </summary>
        internal static void Frame()
        {
            Time.Advance();
            foreach (Behaviour b in behaviours.ToList())
            {
                if (!b.started && b.awoken && Live(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (Behaviour b in behaviours.ToList())
            {
                if (b.started && Live(b))
                {
                    Send(b, "Update");
                }
            }
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.Ready)
                {
                    co.Step();
                }
            }
            RunInvokes();
            foreach (Behaviour b in behaviours.ToList())
            {
                if (b.started && Live(b))
                {
                    Send(b, "LateUpdate");
                }
            }
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.atEndOfFrame && !co.done)
                {
                    co.Step();
                }
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var pair in pendingDestroys.ToList())
            {
                if (pair.Value <= Time.timeAsDouble)
                {
                    pendingDestroys.Remove(pair);
                    DestroyNow(pair.Key);
                }
            }
            // Unlike Unity, the new scene brings in no objects: the roots not kept on load are
            // destroyed, the name is recorded and a line is logged, which Unity does not do on a
            // scene load.
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                foreach (GameObject root in Roots().Where(r => !r.keptOnLoad))
                {
                    DestroyNow(root);
                }
                activeScene = scene;
                Debug.Log("Scene " + scene + " is active");
            }
        }

        private static void RunInvokes()
        {
            foreach (Behaviour b in behaviours.ToList())
            {
                if (!(b is MonoBehaviour mb) || mb.invocations.Count == 0 || b.destroyed || !b.gameObject.activeInHierarchy)
                {
                    continue;
                }
                foreach (MonoBehaviour.Invocation inv in mb.invocations.ToList())
                {
                    if (inv.time > Time.timeAsDouble)
                    {
                        continue;
                    }
                    if (inv.rate < 0)
                    {
                        mb.invocations.Remove(inv);
                    }
                    else
                    {
                        inv.time += Math.Max(inv.rate, Step);
                    }
                    try
                    {
                        mb.CallByName(inv.method, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException);
                    }
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, double time)
        {
            pendingDestroys.Add(new KeyValuePair<Object, double>(obj, time));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is GameObject go)
            {
                bool wasActive = go.activeInHierarchy;
                foreach (Transform child in go.transform.children.ToList())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component c in go.components.ToList())
                {
                    DestroyComponent(c, wasActive);
                }
                go.destroyed = true;
                if (go.transform.parent != null)
                {
                    go.transform.parent.children.Remove(go.transform);
                }
                roots.Remove(go);
            }
            else if (obj is Component c)
            {
                // A Transform is left alone without any message here, where Unity logs an error on
                // an attempt to destroy one.
                if (c is Transform)
                {
                    return;
                }
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyComponent(Component c, bool wasActive)
        {
            if (c is Behaviour b)
            {
                if (wasActive)
                {
                    b.Deactivate();
                }
                if (b.awoken)
                {
                    Send(b, "OnDestroy");
                }
                (b as MonoBehaviour)?.StopAllCoroutines();
                behaviours.Remove(b);
            }
            c.destroyed = true;
        }
    }

    public static class Time
    {
        private static double s_Time;

        public static int frameCount { get; private set; }

        public static float time
        {
            get { return (float)s_Time; }
        }

        public static double timeAsDouble
        {
            get { return s_Time; }
        }

        /// <summary>
        /// Always 1/60, however long the frame really took, unlike Unity, where deltaTime follows
        /// the measured frame time.
        /// </summary>
        public static float deltaTime
        {
            get { return Engine.Step; }
        }

        internal static void Advance()
        {
            frameCount++;
            s_Time += Engine.Step;
        }
    }
}

// Stands in for the engine's player loop: frames, life-cycle calls, coroutines and deferred Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly List<GameObject> all = new List<GameObject>();
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<(Object obj, float due)> doomed = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static IReadOnlyList<GameObject> AllRootObjects => roots.ToArray();
        public static readonly List<Exception> Exceptions = new List<Exception>();

        internal static GameObject[] LiveObjects() => all.ToArray();
        internal static void Register(GameObject g) { all.Add(g); if (g.tr.parent == null) roots.Add(g); }
        internal static void RootChanged(GameObject g, bool isRoot)
        {
            if (!g.inScene) return;
            if (isRoot) roots.Add(g); else roots.Remove(g);
        }

        /// <summary>
        /// Unlike Unity's player loop, no FixedUpdate or physics step runs here: a step only runs
        /// pending Start calls, Update, coroutines that waited on a frame or on time, LateUpdate,
        /// end-of-frame coroutines and then the Destroy calls that are due.
        /// </summary>
        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            for (bool any = true; any;)
            {
                any = false;
                foreach (var m in behaviours.ToArray())
                    if (m.live && !m.started && !m.destroyed) { m.started = true; any = true; Call(m, "Start"); }
            }
            var list = behaviours.ToArray();
            foreach (var m in list) if (m.live && m.started && !m.destroyed) Call(m, "Update");
            RunCoroutines(list, false);
            foreach (var m in list) if (m.live && m.started && !m.destroyed) Call(m, "LateUpdate");
            RunCoroutines(behaviours.ToArray(), true);
            for (bool any = true; any;)
            {
                any = false;
                foreach (var d in doomed.ToArray())
                    if (d.due <= Time.time) { doomed.Remove(d); any = true; if (!d.obj.destroyed) DestroyNow(d.obj); }
            }
        }

        static void RunCoroutines(MonoBehaviour[] list, bool endOfFrame)
        {
            foreach (var m in list)
                foreach (var co in m.routines.ToArray())
                    if (!m.destroyed && co.Ready(endOfFrame)) co.Advance();
        }

        public static void Reset()
        {
            foreach (var g in roots.ToArray()) if (!g.destroyed) DestroyNow(g);
            all.Clear(); roots.Clear(); behaviours.Clear(); doomed.Clear(); Exceptions.Clear();
            Time.Reset();
            Camera.mainCamera = null;
        }

        internal static void Refresh(GameObject g)
        {
            if (!g.inScene || g.destroyed) return;
            foreach (var c in g.components.ToArray()) Refresh(c);
            foreach (var child in g.tr.children.ToArray()) Refresh(child.go);
        }

        internal static void Refresh(Component c)
        {
            if (!(c is MonoBehaviour m) || m.destroyed || !m.go.inScene) return;
            if (m.go.activeInHierarchy && !m.awoken)
            {
                m.awoken = true;
                behaviours.Add(m);
                Call(m, "Awake");
            }
            bool should = m.awoken && m.isActiveAndEnabled;
            if (should && !m.live) { m.live = true; Call(m, "OnEnable"); }
            else if (!should && m.live) { m.live = false; Call(m, "OnDisable"); }
            if (!m.go.activeInHierarchy) m.StopAllCoroutines();
        }

        internal static void QueueDestroy(Object obj, float t) => doomed.Add((obj, Time.time + t));

        internal static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case GameObject g:
                    var comps = g.GetComponentsInChildren<Component>(true);
                    foreach (var c in comps) if (c is MonoBehaviour m && m.live) { m.live = false; Call(m, "OnDisable"); }
                    foreach (var c in comps) if (c is MonoBehaviour m && m.awoken && !m.destroyed) { m.awoken = false; m.StopAllCoroutines(); Call(m, "OnDestroy"); }
                    if (g.destroyed) return;
                    g.tr.parentTr?.children.Remove(g.tr);
                    Kill(g);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not allowed.");
                    break;
                case Component c:
                    if (c is MonoBehaviour mb)
                    {
                        if (mb.live) { mb.live = false; Call(mb, "OnDisable"); }
                        mb.StopAllCoroutines();
                        if (mb.awoken) { mb.awoken = false; Call(mb, "OnDestroy"); }
                        behaviours.Remove(mb);
                    }
                    c.destroyed = true;
                    c.go?.components.Remove(c);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        static void Kill(GameObject g)
        {
            g.destroyed = true;
            foreach (var c in g.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour m) behaviours.Remove(m);
            }
            all.Remove(g); roots.Remove(g);
            foreach (var child in g.tr.children) Kill(child.go);
        }

        static void Call(MonoBehaviour m, string name)
        {
            var type = m.GetType();
            if (!methods.TryGetValue((type, name), out var mi))
            {
                for (var t = type; mi == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                    mi = t.GetMethod(name, AnyInstance | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(type, name)] = mi;
            }
            if (mi == null) return;
            try
            {
                // Any message found here that returns an IEnumerator is started as a coroutine,
                // Update and LateUpdate included, whereas Unity runs a Start coroutine but reports
                // a script error when Update or LateUpdate is declared as one.
                if (mi.Invoke(m, null) is IEnumerator e && !m.destroyed && m.go.activeInHierarchy) m.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }
    }
}

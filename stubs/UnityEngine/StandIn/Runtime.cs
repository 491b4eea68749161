// A stand-in of the Unity engine: the object registry, the MonoBehaviour lifecycle in Unity's
// order, coroutines and Invoke. Not part of Unity's API; the player drives it through Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class Objects
    {
        static readonly List<GameObject> all = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();

        internal static void Register(GameObject go) { all.Add(go); }
        internal static IEnumerable<GameObject> Live() { return all.Where(g => !g.destroyed).ToArray(); }
        internal static IEnumerable<GameObject> Roots() { return Live().Where(g => g.transform.parent == null); }

        internal static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                // As Unity: a leading '/' asks for a root; otherwise the path may start at any depth.
                foreach (GameObject root in name.StartsWith("/") ? Roots() : Live())
                    if (root.name == parts[0] && root.activeInHierarchy)
                    {
                        Transform t = root.transform.Find(parts[1]);
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            return Live().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        /// <summary>Set while a component's constructor (its field initializers) runs, where Unity
        /// refuses engine calls such as Screen.width.</summary>
        [ThreadStatic] internal static bool Constructing;

        internal static Component NewComponent(Type type, GameObject go)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform)) return go.transform;
            Component c;
            Constructing = true;
            try { c = (Component)Activator.CreateInstance(type, true); }
            catch (TargetInvocationException e) { throw e.InnerException; }
            finally { Constructing = false; }
            c.gameObjectValue = go;
            go.components.Add(c);
            return c;
        }

        internal static void KeepOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            while (go.transform.parent != null) go = go.transform.parent.gameObject;
            go.kept = true;
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj == null) return;
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void FlushDestroyed()
        {
            foreach (var p in pendingDestroy.ToArray())
                if (p.Value <= Time.time)
                {
                    pendingDestroy.Remove(p);
                    DestroyNow(p.Key);
                }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                bool active = go.activeInHierarchy;
                foreach (Component c in go.components.ToArray()) DestroyComponent(c, active);   // its own OnDestroy still finds its children
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                go.destroyed = true;
                all.Remove(go);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (active && mb.enabledValue && mb.awoken) Reflect.Message(mb, "OnDisable");
                Coroutines.Stop(mb, x => true);
                Invokes.Cancel(mb, null);
                if (mb.awoken) Reflect.Message(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        /// <summary>Destroys every root object that DontDestroyOnLoad did not keep.</summary>
        internal static void UnloadScene()
        {
            foreach (GameObject root in Roots().ToArray()) if (!root.kept) DestroyNow(root);
            // Every pending delayed Destroy is dropped, including those aimed at kept objects, so
            // they never happen; in Unity a delayed Destroy of a DontDestroyOnLoad object still
            // runs after a scene load.
            pendingDestroy.Clear();
        }

        internal static void Clear()
        {
            foreach (GameObject root in Roots().ToArray()) DestroyNow(root);
            all.Clear();
            pendingDestroy.Clear();
        }

        /// <summary>Instantiate: copies the tree and the serialised fields, pointing references
        /// inside the copied tree at their copies, as Unity does.</summary>
        internal static Object Clone(Object original, Transform parent)
        {
            if (original is GameObject || original is Component)
            {
                GameObject source = original as GameObject ?? ((Component)original).gameObject;
                var map = new Dictionary<Object, Object>();
                GameObject copy = CopyTree(source, map);
                copy.name = source.name + "(Clone)";
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component from && !(from is Transform)) Serialized.CopyFields(from, (Component)pair.Value, map);
                if (parent != null) copy.transform.SetParent(parent, false);
                if (copy.activeInHierarchy) Lifecycle.ActiveChanged(copy, true);
                return original is GameObject ? copy : map[original];
            }
            return Assets.Copy(original);
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, activeSelfValue = source.activeSelfValue };
            map[source] = copy;
            Transform st = source.transform, ct = copy.transform;
            map[st] = ct;
            ct.localPosition = st.localPosition; ct.localScale = st.localScale; ct.localEulerAngles = st.localEulerAngles;
            // Of a RectTransform only its size and pivot are copied, so anchors stay as a new one
            // has them, where Unity's Instantiate copies every RectTransform setting.
            if (st is RectTransform sr && ct is RectTransform cr) { cr.sizeDelta = sr.sizeDelta; cr.pivot = sr.pivot; }
            foreach (Component c in source.components)
                if (!(c is Transform) && !c.destroyed)
                {
                    Component n = NewComponent(c.GetType(), copy);
                    if (c is Behaviour b) ((Behaviour)n).enabledValue = b.enabledValue;
                    map[c] = n;
                }
            foreach (Transform child in st.children)
                CopyTree(child.gameObject, map).transform.SetParent(ct, false);
            return copy;
        }
    }

    internal static class Lifecycle
    {
        internal static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();

        internal static void Awaken(Component c)
        {
            if (!(c is MonoBehaviour mb) || c.destroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Reflect.Message(mb, "Awake");
            }
            if (mb.enabledValue && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                Reflect.Message(mb, "OnEnable");
                QueueStart(mb);
            }
        }

        static void QueueStart(MonoBehaviour mb)
        {
            if (mb.started || mb.startQueued) return;
            mb.startQueued = true;
            startQueue.Add(mb);
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            foreach (GameObject g in Subtree(go))
                foreach (Component c in g.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    if (nowActive) Awaken(mb);
                    else
                    {
                        if (mb.enabledValue && mb.awoken) Reflect.Message(mb, "OnDisable");
                        Coroutines.Stop(mb, x => true);
                    }
                }
        }

        /// <summary>The object and those below it whose activeInHierarchy follows it.</summary>
        static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelfValue)
                    foreach (GameObject g in Subtree(child.gameObject)) yield return g;
        }

        internal static void EnableChanged(MonoBehaviour mb, bool value)
        {
            // Turning a script on runs Awake here if it has not yet run, whether or not its object
            // is active; Unity does not run Awake for a script on an inactive object.
            if (value) Awaken(mb);
            else if (mb.awoken) Reflect.Message(mb, "OnDisable");
        }

        internal static void RunStarts()
        {
            var queue = startQueue.ToArray();
            startQueue.Clear();
            foreach (MonoBehaviour mb in queue)
            {
                mb.startQueued = false;
                if (mb.destroyed || mb.started) continue;
                if (!mb.enabledValue || !mb.gameObject.activeInHierarchy) continue;
                mb.started = true;
                Reflect.Message(mb, "Start");
            }
        }

        internal static void RunUpdates(string message)
        {
            foreach (GameObject go in Objects.Live())
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && mb.started && !mb.destroyed && mb.enabledValue && go.activeInHierarchy)
                        Reflect.Message(mb, message);
        }

        internal static void Broadcast(string message, object arg)
        {
            foreach (GameObject go in Objects.Live())
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy) Reflect.Message(mb, message, arg);
        }
    }

    internal static class Reflect
    {
        static readonly Dictionary<string, MethodInfo> cache = new Dictionary<string, MethodInfo>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static MethodInfo Method(Type type, string name, int args)
        {
            string key = type.FullName + ":" + name + ":" + args;
            if (cache.TryGetValue(key, out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(Flags | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return cache[key] = m;
        }

        /// <summary>Calls a message method, running it as a coroutine when it returns one.</summary>
        internal static bool Message(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = Method(mb.GetType(), name, args.Length) ?? (args.Length == 1 ? Method(mb.GetType(), name, 0) : null);
            if (m == null) return false;
            try
            {
                object result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : args);
                if (result is IEnumerator routine && mb.gameObject.activeInHierarchy) Coroutines.Start(mb, routine, null);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        internal static bool Call(Component c, string name, object value)
        {
            return c is MonoBehaviour mb && (value == null ? Message(mb, name) : Message(mb, name, value));
        }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
        {
            var co = new Coroutine { Owner = owner, Root = routine, Method = method ?? MethodName(routine) };
            co.Stack.Push(routine);
            running.Add(co);
            Advance(co);
            return co;
        }

        static string MethodName(IEnumerator routine)
        {
            string n = routine?.GetType().Name ?? "";
            int a = n.IndexOf('<'), b = n.IndexOf('>');
            return a >= 0 && b > a ? n.Substring(a + 1, b - a - 1) : n;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in running.ToArray())
                if (co.Owner == (object)owner && which(co)) { co.Done = true; running.Remove(co); }
        }

        static void Advance(Coroutine co)
        {
            co.Waiting = null;
            while (!co.Done && co.Stack.Count > 0)
            {
                IEnumerator top = co.Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (co.Done) return;
                if (!moved) { co.Stack.Pop(); continue; }
                object current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction)) { co.Stack.Push(nested); continue; }
                co.Waiting = current ?? co;
                co.YieldFrame = Host.FrameCount;
                if (current is WaitForSeconds w) co.ResumeAt = Time.time + w.seconds;
                return;
            }
            Finish(co);
        }

        static void Finish(Coroutine co)
        {
            co.Done = true;
            running.Remove(co);
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.Waiting;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is WaitForSeconds) return Time.time >= co.ResumeAt - 1e-4f;
            if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
            if (w is AsyncOperation op) return op.isDone;
            if (w is Coroutine other && other != co) return other.Done;
            return co.YieldFrame < Host.FrameCount;
        }

        internal static void Run(bool endOfFrame)
        {
            foreach (Coroutine co in running.ToArray())
                if (!co.Done && co.Owner != null && Ready(co, endOfFrame)) Advance(co);
        }

        internal static void Clear() { running.Clear(); }
    }

    internal static class Invokes
    {
        class Entry { public MonoBehaviour Owner; public string Method; public float At, Rate; }
        static readonly List<Entry> entries = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string method, float time, float rate)
        {
            entries.Add(new Entry { Owner = owner, Method = method, At = Time.time + time, Rate = rate });
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            entries.RemoveAll(e => e.Owner == (object)owner && (method == null || e.Method == method));
        }

        internal static void Run()
        {
            foreach (Entry e in entries.ToArray())
            {
                if (e.At > Time.time + 1e-4f || !entries.Contains(e)) continue;
                if (e.Rate > 0) e.At += e.Rate; else entries.Remove(e);
                if (e.Owner != null) Reflect.Message(e.Owner, e.Method);
            }
        }

        internal static void Clear() { entries.Clear(); }
    }
}

// Stand-in for the Unity engine's player loop: the object registry, Awake/OnEnable/Start and the
// other messages sent by reflection, coroutines, Invoke, Destroy, Instantiate, scene loading and
// the frame loop that the host drives. Not part of Unity's API; the host and tests call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }
    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waiting;
        internal float until;
        internal bool done;
    }
    public class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public class WaitForSecondsRealtime : YieldInstruction { internal float seconds; public WaitForSecondsRealtime(float time) { seconds = time; } }
    /// <summary>
    /// WaitForEndOfFrame and WaitForFixedUpdate get no special handling in this stub. Like yield
    /// null, they resume at the next frame's coroutine pass after Update. Unity instead resumes
    /// them at the end of the current frame and after the next FixedUpdate.
    /// </summary>
    public class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForFixedUpdate : YieldInstruction { }

    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        class Pending { public MonoBehaviour mb; public string name; public float at; }
        static readonly List<Pending> invokes = new List<Pending>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static int? pendingScene;
        static bool live;
        static float fixedAccumulator;

        /// <summary>Errors and exceptions that the engine logged, as Unity's console would show them.</summary>
        public static readonly List<string> Errors = new List<string>();
        public static int Frame { get; private set; }
        public static Action<string> QuitRequested;

        public static void RegisterScene(int index, Action builder) => scenes[index] = builder;

        internal static void Register(GameObject go) => objects.Add(go);
        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(o => !o.destroyed && o.InScene).ToArray();
        public static IEnumerable<GameObject> AllSceneObjects => SceneObjects();

        /// <summary>Marks a built object as a prefab: kept out of the scene, only cloned.</summary>
        public static void MakePrefab(GameObject go) { go.transform.parent = null; go.prefab = true; }

        public static void Error(string message)
        {
            Errors.Add(message);
            Console.WriteLine(message);
        }

        /// <summary>Clears the whole world, for a fresh start.</summary>
        public static void Reset()
        {
            foreach (var go in objects) go.destroyed = true;
            foreach (var go in objects) foreach (var c in go.components) c.destroyed = true;
            objects.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
            Physics.contacts.Clear();
            pendingScene = null; live = false; fixedAccumulator = 0; Frame = 0;
            Errors.Clear();
            Time.Reset();
            Input.Clear();
        }

        /// <summary>Unloads the scene at once and builds scene index, as a load would.</summary>
        public static void LoadSceneNow(int index)
        {
            pendingScene = null;
            // Objects unloaded here get neither OnDisable nor OnDestroy in this stub, unlike
            // Unity, which sends both to their behaviours when a scene unloads.
            foreach (var go in objects.ToArray())
                if (!go.transform.root.gameObject.dontDestroy) Kill(go, false);
            Sweep();
            Physics.contacts.Clear();
            Application.loadedLevel = index;
            live = false;
            if (scenes.TryGetValue(index, out var build)) build();
            else Error($"Scene {index} couldn't be loaded because it has not been added to the build settings");
            live = true;
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy) WakeObject(go);
        }
        internal static void RequestScene(int index) => pendingScene = index;

        // ---------- lifecycle ----------
        static void WakeObject(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is Behaviour b && !b.destroyed) WakeBehaviour(b);
        }
        static void WakeBehaviour(Behaviour b)
        {
            if (!b.awoken) { b.awoken = true; if (b is MonoBehaviour m) CallMethod(m, "Awake", null); }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy && b is MonoBehaviour mb) CallMethod(mb, "OnEnable", null);
        }
        static IEnumerable<GameObject> ActiveSubtree(GameObject go)
        {
            yield return go;
            foreach (Transform c in go.transform.children.ToArray())
                if (c.gameObject.activeSelf) foreach (var g in ActiveSubtree(c.gameObject)) yield return g;
        }
        internal static void Activated(GameObject go)
        {
            if (!live || !go.InScene) return;
            foreach (var g in ActiveSubtree(go).ToArray()) if (g.activeInHierarchy) WakeObject(g);
        }
        internal static void Deactivating(GameObject go)
        {
            if (!go.InScene) return;
            var stopped = new HashSet<MonoBehaviour>();
            foreach (var g in ActiveSubtree(go).ToArray())
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed)
                    {
                        if (live && mb.enabled && mb.awoken) CallMethod(mb, "OnDisable", null);
                        stopped.Add(mb);
                    }
            coroutines.RemoveAll(co => stopped.Contains(co.owner));
        }
        internal static void EnabledChanged(Behaviour b, bool value)
        {
            if (!live || b.gameObject == null || !b.gameObject.activeInHierarchy || !b.gameObject.InScene) return;
            if (value) WakeBehaviour(b);
            else if (b is MonoBehaviour mb && mb.awoken) CallMethod(mb, "OnDisable", null);
        }
        internal static void ComponentAdded(Component c)
        {
            if (live && c is Behaviour b && c.gameObject.activeInHierarchy && c.gameObject.InScene) WakeBehaviour(b);
        }

        // ---------- reflection ----------
        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
        static MethodInfo[] Methods(Type t, string name)
        {
            if (methodCache.TryGetValue((t, name), out var m)) return m;
            var list = new List<MethodInfo>();
            for (Type x = t; x != null && x != typeof(MonoBehaviour); x = x.BaseType)
                list.AddRange(x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(mi => mi.Name == name));
            return methodCache[(t, name)] = list.ToArray();
        }

        /// <summary>Calls a message on one behaviour, with or without its argument; logs what it throws.</summary>
        internal static bool CallMethod(MonoBehaviour mb, string name, object arg)
        {
            var ms = Methods(mb.GetType(), name);
            if (ms.Length == 0) return false;
            MethodInfo m = ms.FirstOrDefault(x => x.GetParameters().Length == (arg == null ? 0 : 1)) ?? ms[0];
            var ps = m.GetParameters();
            object[] args;
            if (ps.Length == 0) args = null;
            else if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) args = new[] { arg };
            else
            {
                Error($"Failed to call function {name} of class {mb.GetType().Name}: the argument does not fit {m}");
                return true;
            }
            Guard(() =>
            {
                object r = m.Invoke(mb, args);
                // In this stub, a message that returns an IEnumerator runs as a coroutine only for
                // these three names; for any other message the returned routine is dropped. Unity
                // also runs the other collision and trigger messages as coroutines.
                if (r is IEnumerator e && (name == "Start" || name == "OnTriggerEnter" || name == "OnCollisionEnter")) StartCoroutine(mb, e, null);
            });
            return true;
        }

        public static void Guard(Action a)
        {
            try { a(); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
            catch (Exception e) { Report(e); }
        }
        static void Report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            var frame = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Error($"{e.GetType().Name}: {e.Message} {frame}");
        }

        static void Broadcast(string message)
        {
            foreach (var go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed && mb.enabled && mb.started && go.activeInHierarchy)
                        CallMethod(mb, message, null);
            }
        }

        // ---------- coroutines and Invoke ----------
        internal static Coroutine StartCoroutine(MonoBehaviour mb, string name, object value, bool hasValue)
        {
            var ms = Methods(mb.GetType(), name).Where(m => typeof(IEnumerator).IsAssignableFrom(m.ReturnType)).ToArray();
            if (ms.Length == 0) { Error($"Coroutine '{name}' couldn't be started!"); return null; }
            var m = ms[0];
            var ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                if (!hasValue || value == null || ps[0].ParameterType != value.GetType())
                {
                    Error($"Failed to call function {name} of class {mb.GetType().Name}: calling it with {(value == null ? "no parameters" : "a " + value.GetType().Name)} but the function requires a {ps[0].ParameterType.Name}.");
                    return null;
                }
                args = new[] { value };
            }
            IEnumerator e = null;
            Guard(() => e = (IEnumerator)m.Invoke(mb, args));
            return e == null ? null : StartCoroutine(mb, e, name);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (!mb.gameObject.activeInHierarchy)
            {
                Error($"Coroutine couldn't be started because the the game object '{mb.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb, methodName = name, root = routine };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                if (!coroutines.Contains(co)) { co.done = true; return; }
                var top = co.stack.Peek();
                bool more = false;
                Guard(() => more = top.MoveNext());
                if (co.done || !coroutines.Contains(co)) { co.done = true; return; }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; coroutines.Remove(co); return; }
                    continue;
                }
                object y = top.Current;
                co.waiting = y;
                switch (y)
                {
                    case WaitForSeconds w: co.until = Time.time + w.seconds; return;
                    case WaitForSecondsRealtime w: co.until = Time.realtimeSinceStartup + w.seconds; return;
                    case IEnumerator nested: co.stack.Push(nested); co.waiting = null; continue;
                    default: return;
                }
            }
        }

        static bool Ready(Coroutine co)
        {
            switch (co.waiting)
            {
                case WaitForSeconds _: return Time.time >= co.until - 1e-4f;
                case WaitForSecondsRealtime _: return Time.realtimeSinceStartup >= co.until - 1e-4f;
                case Coroutine other: return other.done;
                default: return true;
            }
        }

        internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
        {
            foreach (var co in coroutines.Where(c => c.owner == mb && which(c)).ToArray())
            {
                co.done = true;
                coroutines.Remove(co);
            }
        }

        internal static void Invoke(MonoBehaviour mb, string name, float delay) =>
            invokes.Add(new Pending { mb = mb, name = name, at = Time.time + delay });
        internal static void CancelInvoke(MonoBehaviour mb, string name) =>
            invokes.RemoveAll(p => p.mb == mb && (name == null || p.name == name));
        internal static bool IsInvoking(MonoBehaviour mb, string name) => invokes.Any(p => p.mb == mb && p.name == name);

        // ---------- destroy and instantiate ----------
        internal static void ScheduleDestroy(Object obj, float delay) => destroyQueue.Add((obj, Time.time + delay));

        /// <summary>
        /// No OnDestroy message is sent in this stub, whether a single component or a whole object
        /// is destroyed. Unity calls OnDestroy on each awoken behaviour it destroys.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go) { Kill(go, true); Sweep(); }
            else if (obj is Transform) Error("Destroying the transform component is not permitted.");
            else if (obj is Component c)
            {
                if (live && c is MonoBehaviour mb && mb.enabled && mb.awoken && c.gameObject.activeInHierarchy) CallMethod(mb, "OnDisable", null);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                coroutines.RemoveAll(co => co.owner == c);
                invokes.RemoveAll(i => i.mb == c);
            }
        }

        static void Kill(GameObject go, bool messages)
        {
            if (go.destroyed) return;
            if (messages && go.activeInHierarchy) Deactivating(go);
            foreach (Transform child in go.transform.children.ToArray()) Kill(child.gameObject, false);
            go.transform.parent?.children.Remove(go.transform);
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
        }

        /// <summary>Drops what destroyed objects left behind: the objects, their coroutines and Invokes.</summary>
        static void Sweep()
        {
            objects.RemoveAll(o => o.destroyed);
            coroutines.RemoveAll(c => c.owner.destroyed);
            invokes.RemoveAll(i => i.mb.destroyed);
        }

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            bool wasLive = live;
            live = false;
            GameObject clone = CloneTree(src, null, map);
            clone.name = src.name + "(Clone)";
            foreach (var pair in map) if (pair.Value is Component c && !(c is Transform)) Remap(c, map);
            if (position.HasValue) clone.transform.position = position.Value;
            if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            live = wasLive;
            if (live && clone.activeInHierarchy) foreach (var g in ActiveSubtree(clone).ToArray()) WakeObject(g);
            return original is GameObject ? clone : map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.activeSelfValue = src.activeSelfValue;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localScale = src.transform.localScale;
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)c.ShallowCopy();
                copy.gameObject = go;
                copy.destroyed = false;
                if (copy is Behaviour b) b.awoken = false;
                if (copy is MonoBehaviour m) m.started = false;
                copy.OnCloned();
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    if (v is Object o) { if (map.TryGetValue(o, out var n)) f.SetValue(c, n); }
                    else if (v is Array arr && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
                    {
                        var copy = (Array)arr.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out var n)) copy.SetValue(n, i);
                        f.SetValue(c, copy);
                    }
                    else if (v is IList list && v.GetType().IsGenericType && f.FieldType.IsGenericType)
                    {
                        var copy = (IList)Activator.CreateInstance(v.GetType());
                        foreach (var e in list) copy.Add(e is Object eo && map.TryGetValue(eo, out var n) ? n : e);
                        f.SetValue(c, copy);
                    }
                }
            }
        }

        // ---------- the frame ----------
        /// <summary>Runs one frame of 1/60 s.</summary>
        public static void Step()
        {
            Frame++;
            Time.BeginFrame();
            // Start before the first Update, for everything enabled and active.
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy && go.InScene)
                    foreach (var c in go.components.ToArray())
                        if (c is MonoBehaviour mb && !mb.destroyed && !mb.started && mb.awoken && mb.enabled && go.activeInHierarchy)
                        { mb.started = true; CallMethod(mb, "Start", null); }

            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixed = true;
                Broadcast("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                Time.inFixed = false;
            }

            Broadcast("Update");
            foreach (var p in invokes.Where(p => Time.time >= p.at - 1e-4f).ToArray())
            {
                invokes.Remove(p);
                if (!p.mb.destroyed) CallMethod(p.mb, p.name, null);
            }
            foreach (var co in coroutines.ToArray())
                if (!co.done && coroutines.Contains(co) && Ready(co)) Step(co);
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy && go.InScene)
                    foreach (var c in go.components.ToArray())
                    {
                        if (c is Animator a && a.enabled && !a.destroyed) Guard(() => a.Tick(Time.deltaTime));
                        else if (c is AI.NavMeshAgent n && n.enabled && !n.destroyed) n.Tick(Time.deltaTime);
                    }
            Broadcast("LateUpdate");

            foreach (var d in destroyQueue.Where(d => Time.time >= d.at - 1e-4f).ToArray())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
            objects.RemoveAll(o => o.destroyed);
            Input.EndFrame();
            if (pendingScene.HasValue) LoadSceneNow(pendingScene.Value);
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60);
            for (int i = 0; i < frames; i++) Step();
        }
    }

    /// <summary>Unity's serializer fills public and [SerializeField] fields: no null strings, arrays, lists or serializable classes.</summary>
    static class Serialization
    {
        internal static void Fill(object o)
        {
            for (Type t = o.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsNotSerialized || f.GetValue(o) != null) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(o, "");
                    else if (ft.IsArray) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(ft));
                    else if (ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && ft.IsDefined(typeof(SerializableAttribute), true) && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        var v = Activator.CreateInstance(ft);
                        f.SetValue(o, v);
                        if (!(v is Events.UnityEventBase)) Fill(v);
                    }
                }
        }
    }
}

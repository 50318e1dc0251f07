// Stand-in for the Unity player loop (UnityEngine): the world's objects, messages, coroutines, invokes, Instantiate, Destroy and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class World
    {
        internal class Invoke { public MonoBehaviour owner; public string method; public double next; public float rate; }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> pendingDestroy = new List<Object>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Invoke> invokes = new List<Invoke>();
        internal static bool loading, buildingAsset;
        internal static double time, unscaledTime, fixedAccum;
        internal static int frame;
        internal static object pendingScene;
        internal static List<Exception> errors = new List<Exception>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Reset()
        {
            objects = new List<GameObject>();
            pendingDestroy.Clear(); coroutines.Clear(); invokes.Clear(); errors.Clear();
            loading = buildingAsset = false;
            time = unscaledTime = fixedAccum = 0; frame = 0;
            pendingScene = null;
            Time.timeScale = 1f; Time.deltaTime = 0f;
        }

        internal static object Create(Type type)
        {
            var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (ctor != null) return ctor.Invoke(null);
            var o = RuntimeHelpers.GetUninitializedObject(type);
            // Created without its constructor, as the engine does: only the engine's own state is set.
            ((Object)o).NewId();
            if (o is Behaviour b) b.isEnabled = true;
            return o;
        }

        // ---- messages ----
        static MethodInfo Find(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out var m)) return m;
            for (Type k = t; k != null && k != typeof(MonoBehaviour) && m == null; k = k.BaseType)
                m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name);
            return methods[(t, name)] = m;
        }

        internal static void Send(MonoBehaviour mb, string name, params object[] args)
        {
            var m = Find(mb.GetType(), name);
            if (m == null) return;
            Guard(() => m.Invoke(mb, m.GetParameters().Length == 0 ? null : args));
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Debug.LogException(e);
                errors.Add(e);
            }
        }

        internal static IEnumerable<MonoBehaviour> Scripts(bool activeOnly) =>
            objects.ToList().Where(g => !g.destroyed && (!activeOnly || g.activeInHierarchy))
                .SelectMany(g => g.components.OfType<MonoBehaviour>().ToList());

        static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.isEnabled && mb.go.activeInHierarchy;

        internal static void CallAll(string name)
        {
            foreach (var mb in Scripts(true).ToList())
                if (Live(mb) && mb.started) Send(mb, name);
        }

        // ---- Awake and Start ----
        internal static void AwakeOne(Component c)
        {
            if (c.awoken || c.destroyed || !(c is MonoBehaviour mb)) { c.awoken = true; return; }
            c.awoken = true;
            Send(mb, "Awake");
            if (mb.isEnabled && !mb.destroyed) Send(mb, "OnEnable");
        }

        internal static void AwakeTree(GameObject g)
        {
            if (loading || g.asset || !g.activeInHierarchy) return;
            foreach (var c in g.components.ToList()) AwakeOne(c);
            foreach (Transform child in g.transform.children.ToList()) AwakeTree(child.gameObject);
        }

        internal static void RunStarts()
        {
            foreach (var mb in Scripts(true).ToList())
                if (Live(mb) && mb.awoken && !mb.started) { mb.started = true; Send(mb, "Start"); }
        }

        // ---- coroutines and invokes ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            bool more = false;
            Guard(() => more = c.routine.MoveNext());
            if (!more) { c.done = true; return; }
            object w = c.routine.Current;
            if (w is IEnumerator nested) w = StartCoroutine(c.owner, nested);
            c.wait = w;
            c.yieldFrame = frame;
            if (w is WaitForSeconds s) c.resumeAt = time + s.seconds;
        }

        static bool Ready(Coroutine c)
        {
            switch (c.wait)
            {
                case Coroutine other: return other.done;
                case WaitForSeconds _: return frame > c.yieldFrame && time >= c.resumeAt - 1e-5;
                case WaitUntil u: return frame > c.yieldFrame && u.predicate();
                default: return frame > c.yieldFrame;
            }
        }

        internal static void RunCoroutines()
        {
            bool progress = true;
            while (progress)
            {
                progress = false;
                foreach (var c in coroutines.ToList())
                {
                    if (c.done) continue;
                    if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
                    if (!Ready(c)) continue;
                    Advance(c);
                    progress = true;
                }
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var inv in invokes.ToList())
            {
                if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
                while (time >= inv.next - 1e-5)
                {
                    Send(inv.owner, inv.method);
                    inv.next += inv.rate > 0 ? inv.rate : double.PositiveInfinity;
                }
            }
        }

        // ---- the frame ----
        internal static void Step(float dt)
        {
            int before = errors.Count;
            Input.BeginFrame();
            frame++;
            unscaledTime += dt;
            Photon.Pun.PhotonNetwork.Dispatch();
            RunStarts();
            fixedAccum += dt * Time.timeScale;
            // This loop runs every fixed step the accumulated time allows, unlike Unity, which
            // caps the time a frame may spend on fixed steps with Time.maximumDeltaTime.
            while (Time.timeScale > 0 && fixedAccum >= Time.fixedDeltaTime - 1e-6)
            {
                fixedAccum -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                CallAll("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = dt * Time.timeScale;
            time += dt * Time.timeScale;
            RunStarts();
            CallAll("Update");
            RunCoroutines();
            CallAll("LateUpdate");
            ApplyDestroys();
            ApplySceneLoad();
            Input.EndFrame();
            // With Host.Strict set, the first exception caught during this frame is rethrown after
            // the frame finishes, unlike Unity, which logs script exceptions and keeps running.
            if (Host.Strict && errors.Count > before) ExceptionDispatchInfo.Capture(errors[before]).Throw();
        }

        // ---- destroy ----
        internal static void ApplyDestroys()
        {
            var list = pendingDestroy.ToList();
            pendingDestroy.Clear();
            foreach (var o in list) DestroyNow(o);
        }

        /// <summary>
        /// Scripts get no OnDisable or OnDestroy message here, unlike Unity, which sends OnDestroy
        /// to a destroyed object's scripts and OnDisable to the enabled ones.
        /// </summary>
        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToList()) DestroyNow(child.gameObject);
                g.transform.parentT?.children.Remove(g.transform);
                foreach (var c in g.components) c.destroyed = true;
                objects.Remove(g);
            }
            else if (o is Component c)
            {
                if (c is Transform) { DestroyNow(c.go); return; }
                c.go.components.Remove(c);
            }
            o.destroyed = true;
        }

        // ---- scenes ----
        internal static void ApplySceneLoad()
        {
            if (pendingScene == null) return;
            object s = pendingScene;
            pendingScene = null;
            LoadNow(s);
        }

        internal static void LoadNow(object scene)
        {
            // A name missing from Host.sceneNames still clears the scene and becomes the active
            // scene with build index -1, unlike Unity, which logs an error and loads nothing.
            int index = scene is int i ? i : Host.sceneNames.IndexOf((string)scene);
            string name = scene is int j ? (j >= 0 && j < Host.sceneNames.Count ? Host.sceneNames[j] : "") : (string)scene;
            foreach (var g in objects.Where(g => g.transform.parentT == null && !g.keep).ToList()) DestroyNow(g);
            SceneManager.active = new Scene { name = name, buildIndex = index };
            Host.scenes.TryGetValue(name, out var builder);
            Build(builder);
        }

        internal static void Build(Action builder)
        {
            int first = objects.Count;
            loading = true;
            try { builder?.Invoke(); }
            finally { loading = false; }
            foreach (var g in objects.Skip(first).ToList()) AwakeTree(g);
        }

        // ---- Instantiate ----
        internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation, bool awake) where T : Object
        {
            if (original is GameObject g)
            {
                var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
                var clone = CloneTree(g, null, map);
                foreach (var c in map.Values.OfType<Component>()) Remap(c, map);
                clone.name = g.name + "(Clone)";
                if (position.HasValue) clone.transform.position = position.Value;
                if (rotation.HasValue) clone.transform.rotation = rotation.Value;
                if (awake) AwakeTree(clone);
                return clone as T;
            }
            if (original is Component comp)
                return Instantiate(comp.gameObject, position, rotation, awake).components[comp.go.components.IndexOf(comp)] as T;
            var copy = original.RawClone();
            copy.NewId();
            return (T)copy;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { tag = src.tag, layer = src.layer, active = src.active };
            map[src] = g;
            map[src.transform] = g.transform;
            if (parent != null) { g.transform.parentT = parent; parent.children.Add(g.transform); }
            g.transform.localPosition = src.transform.localPosition;
            g.transform.localRotation = src.transform.localRotation;
            g.transform.localScale = src.transform.localScale;
            foreach (var c in src.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var cc = (Component)c.RawClone();
                cc.NewId();
                cc.go = g;
                cc.awoken = cc.started = false;
                cc.AfterClone();
                g.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in src.transform.children) CloneTree(child.gameObject, g.transform, map);
            return g;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != null && t.Assembly != typeof(World).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    if (v is Object o) { if (map.TryGetValue(o, out var n)) f.SetValue(c, n); }
                    else if (v is Array a)
                    {
                        var copy = (Array)a.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out var n)) copy.SetValue(n, i);
                        f.SetValue(c, copy);
                    }
                    else if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
                    {
                        var copy = (IList)Activator.CreateInstance(v.GetType());
                        foreach (object e in l) copy.Add(e is Object eo && map.TryGetValue(eo, out var n) ? n : e);
                        f.SetValue(c, copy);
                    }
                }
        }
    }
}

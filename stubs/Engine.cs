// Stand-in for the Unity engine core (UnityEngine): objects, scripts, transforms, time, input, logging; run by World and the Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        internal int id;
        internal bool destroyed;
        string objectName;

        public Object() { id = ++lastId; }
        internal void NewId() { id = ++lastId; }

        public virtual string name { get => objectName ?? ""; set => objectName = value; }
        public int GetInstanceID() => id;
        public override string ToString() => name;

        internal static bool Alive(Object o) => (object)o != null && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool la = Alive(a), lb = Alive(b);
            return la && lb ? ReferenceEquals(a, b) : la == lb;
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && !Alive(this);
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public static implicit operator bool(Object o) => Alive(o);

        internal Object RawClone() => (Object)MemberwiseClone();

        public static void Destroy(Object obj) { if (Alive(obj)) World.pendingDestroy.Add(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // The flag goes on the root of the given object's hierarchy, whereas Unity applies
            // DontDestroyOnLoad only to a root object and warns when given a child.
            if (go != null) go.transform.root.gameObject.keep = true;
        }
        public static T Instantiate<T>(T original) where T : Object => World.Instantiate(original, null, null, true);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => World.Instantiate(original, position, rotation, true);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)World.Create(typeof(T));
    }

    /// <summary>A blank placeholder: no art is shipped.</summary>
    public class Sprite : Object { internal Sprite() { } }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, keep, asset;
        public bool activeSelf => active;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.go = this;
            components.Add(transform);
            asset = World.buildingAsset;
            if (!asset) World.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            // Deactivating only clears the flag and sends no OnDisable, unlike Unity, which calls
            // OnDisable on the object's enabled scripts.
            active = value;
            if (value) World.AwakeTree(this);
        }

        public bool CompareTag(string t) => tag == t;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)World.Create(type);
            c.go = this;
            components.Add(c);
            if (!World.loading && !asset && activeInHierarchy) World.AwakeOne(c);
            return c;
        }

        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            Collect(this, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject g, List<T> list)
        {
            if (!g.activeInHierarchy) return;
            list.AddRange(g.components.Where(c => !c.destroyed).OfType<T>());
            foreach (Transform child in g.transform.children.ToArray()) Collect(child.gameObject, list);
        }

        /// <summary>
        /// The name is compared as it stands, so a path containing '/' is not followed, whereas
        /// Unity walks the hierarchy along such a path.
        /// </summary>
        public static GameObject Find(string name) => World.objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => World.objects.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => World.objects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.tag == t;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        internal virtual void AfterClone() { }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && awoken && go.activeInHierarchy) World.Send(mb, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => World.StartCoroutine(this, routine);
        public void StopAllCoroutines() { foreach (var c in World.coroutines) if (ReferenceEquals(c.owner, this)) c.done = true; }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
            => World.invokes.Add(new World.Invoke { owner = this, method = methodName, next = Time.time + time, rate = repeatRate });
    }

    public sealed class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition, localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get => parentT; set => SetParent(value); }
        public Transform root => parentT == null ? this : parentT.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p)
        {
            Vector3 world = position;
            Quaternion rot = rotation;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            position = world;
            rotation = rot;
        }

        public Vector3 position
        {
            // World position is the parent's position plus the local offset, ignoring the parent's
            // rotation and scale, which Unity's transform applies.
            get => parentT == null ? localPosition : parentT.position + localPosition;
            set => localPosition = parentT == null ? value : value - parentT.position;
        }
        public Quaternion rotation
        {
            get => parentT == null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT == null ? value : Inverse(parentT.rotation) * value;
        }
        public Vector3 eulerAngles => rotation.eulerAngles;
        internal Vector3 lossyScale
        {
            get
            {
                Vector3 s = localScale, p = parentT == null ? Vector3.one : parentT.lossyScale;
                return new Vector3(s.x * p.x, s.y * p.y, s.z * p.z);
            }
        }
        public Matrix4x4 localToWorldMatrix => Matrix4x4.TRS(position, rotation, lossyScale);

        public void Translate(Vector3 translation) => position += rotation * translation;
        public void Translate(Vector3 translation, Space relativeTo)
            => position += relativeTo == Space.World ? translation : rotation * translation;
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);

        static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
    }

    public enum Space { World, Self }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitUntil : YieldInstruction
    {
        internal Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal double resumeAt;
        internal int yieldFrame;
        internal bool done;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float time => (float)World.time;
    }

    /// <summary>
    /// Only these keys are defined, and their numeric values are not Unity's key codes.
    /// </summary>
    public enum KeyCode { None, A, B, E, F, G, H, M, N, Y, Alpha1, Alpha2, Escape, LeftShift, Tab }

    public static class Input
    {
        internal static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), pending = new HashSet<string>(), taps = new HashSet<string>();
        internal static string typed = "", pendingTyped = "";
        static readonly HashSet<string> named = new HashSet<string> { "space", "left shift", "right shift", "escape", "tab", "return", "backspace",
            "up", "down", "left", "right", "left ctrl", "right ctrl", "left alt", "right alt", "mouse 0", "mouse 1", "mouse 2" };

        internal static string Check(string key)
        {
            if (key == null || !(named.Contains(key) || (key.Length == 1 && char.IsLetterOrDigit(key[0]) && key == key.ToLowerInvariant())))
                throw new ArgumentException("Input Key named: " + key + " is unknown");
            return key;
        }
        static string Name(KeyCode k) => k switch
        {
            KeyCode.None => "None",
            KeyCode.Alpha1 => "1",
            KeyCode.Alpha2 => "2",
            KeyCode.Escape => "escape",
            KeyCode.LeftShift => "left shift",
            KeyCode.Tab => "tab",
            _ => k.ToString().ToLowerInvariant(),
        };

        public static bool GetKey(string name) => name != "None" && held.Contains(Check(name));
        public static bool GetKeyDown(string name) => name != "None" && down.Contains(Check(name));
        public static bool GetKeyDown(KeyCode key) => GetKeyDown(Name(key));
        public static bool GetButtonDown(string buttonName)
        {
            // Only the Jump button exists, read from the space key; Unity's default input settings
            // also define others, such as Fire1, which throw here.
            if (buttonName != "Jump") throw new ArgumentException("Input Button " + buttonName + " is not setup.");
            return GetKeyDown("space");
        }
        public static bool GetMouseButton(int button) => GetKey("mouse " + button);
        public static bool anyKeyDown => down.Count > 0;
        public static string inputString => typed;

        internal static void BeginFrame()
        {
            down.Clear();
            foreach (string k in pending) { down.Add(k); held.Add(k); }
            pending.Clear();
            typed = pendingTyped;
            pendingTyped = "";
        }
        internal static void EndFrame()
        {
            foreach (string k in taps) if (down.Contains(k)) held.Remove(k);
            taps.RemoveWhere(k => !held.Contains(k));
        }
        internal static void Reset() { held.Clear(); down.Clear(); pending.Clear(); taps.Clear(); typed = pendingTyped = ""; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        static void Write(LogType type, string message, string trace = "")
        {
            if (Host.Echo) Console.WriteLine(type == LogType.Log ? message : type + ": " + message);
            Host.Log.Add(message);
            Application.Raise(message, trace, type);
        }
        public static void Log(object message) => Write(LogType.Log, message?.ToString());
        public static void LogWarning(object message) => Write(LogType.Warning, message?.ToString());
        public static void LogError(object message) => Write(LogType.Error, message?.ToString());
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace);
        public static void LogException(Exception exception, Object context) => LogException(exception);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static string dataPath = System.IO.Path.GetTempPath();
        internal static bool quit;
        /// <summary>
        /// Points at the system temp folder, rather than at a per-application folder as in Unity.
        /// </summary>
        public static string persistentDataPath => dataPath;
        internal static void Raise(string c, string s, LogType t) => logMessageReceived?.Invoke(c, s, t);
        internal static void ResetEvents() => logMessageReceived = null;
        public static void Quit()
        {
            foreach (var mb in World.Scripts(false)) World.Send(mb, "OnApplicationQuit");
            quit = true;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static Matrix4x4 matrix { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }

    public struct LayerMask
    {
        internal static readonly Dictionary<string, int> layers = new Dictionary<string, int>();
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static int NameToLayer(string layerName)
        {
            if (layerName == "Default") return 0;
            // An unknown name gets the next free number from 8 up and keeps it, so the first new
            // name gives 8 and the second gives 9, whereas Unity returns -1 for a layer that is
            // not defined.
            if (!layers.TryGetValue(layerName, out int l)) layers[layerName] = l = 8 + layers.Count;
            return l;
        }
        public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (m, n) => m | 1 << NameToLayer(n));
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
    }

    public class Animator : Behaviour
    {
        internal Dictionary<int, object> values = new Dictionary<int, object>();
        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char ch in name) h = (h ^ ch) * 16777619;
                return h;
            }
        }
        /// <summary>
        /// The trigger is stored as true and nothing clears it, because no state machine runs here;
        /// Unity resets a trigger once a transition uses it.
        /// </summary>
        public void SetTrigger(string name) => values[StringToHash(name)] = true;
        public void SetBool(string name, bool value) => values[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => values[id] = value;
        public void SetFloat(string name, float value) => values[StringToHash(name)] = value;
        public bool GetBool(string name) => values.TryGetValue(StringToHash(name), out var v) && v is bool b && b;
        public float GetFloat(string name) => values.TryGetValue(StringToHash(name), out var v) && v is float f ? f : 0f;
        internal override void AfterClone() => values = new Dictionary<int, object>(values);
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public class MinAttribute : Attribute { public MinAttribute(float min) { } }
    /// <summary>
    /// Ignored by the stub's AddComponent, unlike Unity, which adds the named component along with
    /// the script.
    /// </summary>
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    public class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } }
}

// Stand-in for Unity's modules (UnityEngine.UI, .SceneManagement, .EventSystems, .Audio, .Rendering, audio, Screen, PlayerPrefs, JsonUtility).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public class AudioClip : Object { public float length { get; internal set; } internal AudioClip() { } }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        double startedAt = double.NegativeInfinity;
        /// <summary>
        /// Records the start time and plays no sound; isPlaying then stays true for clip.length
        /// seconds of unscaled time.
        /// </summary>
        public void Play() => startedAt = World.unscaledTime;
        public bool isPlaying => clip != null && World.unscaledTime - startedAt < clip.length;
    }

    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    public static class Screen
    {
        internal static Resolution[] modes = new Resolution[0];
        public static Resolution[] resolutions => modes.ToArray();
        public static bool fullScreen { get => fullScreenMode != FullScreenMode.Windowed; set => fullScreenMode = value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed; }
        public static FullScreenMode fullScreenMode { get; internal set; } = FullScreenMode.FullScreenWindow;
        public static Resolution currentResolution { get; internal set; }
        public static void SetResolution(int width, int height, FullScreenMode mode)
        {
            currentResolution = new Resolution { width = width, height = height };
            fullScreenMode = mode;
        }
    }

    public static class PlayerPrefs
    {
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        /// <summary>
        /// Each get rereads and each set rewrites PlayerPrefs.json in the temp folder, so values
        /// reach disk at once, whereas Unity keeps them in memory until Save or quitting.
        /// </summary>
        static Dictionary<string, string> Read() => File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
        public static bool HasKey(string key) => Read().ContainsKey(key);
        public static string GetString(string key) => Read().TryGetValue(key, out var v) ? v : "";
        public static void SetString(string key, string value)
        {
            var all = Read();
            all[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(all));
        }
    }

    public static class JsonUtility
    {
        static IEnumerable<FieldInfo> Fields(object obj)
        {
            var chain = new List<Type>();
            for (Type t = obj.GetType(); t != null && t.Assembly != typeof(World).Assembly; t = t.BaseType) chain.Insert(0, t);
            return chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized);
        }

        static JsonNode ToNode(object v)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return new JsonObject { ["instanceID"] = o.GetInstanceID() };
                case string s: return JsonValue.Create(s);
                case bool b: return JsonValue.Create(b);
                case Enum e: return JsonValue.Create(Convert.ToInt64(e));
                case IList l: return new JsonArray(l.Cast<object>().Select(ToNode).ToArray());
                case IConvertible c: return JsonValue.Create(Convert.ToDouble(c));
                // Other values, such as a Vector3 or a nested serializable class, become null
                // here, whereas Unity's JsonUtility writes out their fields.
                default: return null;
            }
        }

        static object FromNode(JsonNode n, Type type)
        {
            if (n == null) return null;
            if (typeof(Object).IsAssignableFrom(type))
            {
                int id = n["instanceID"].GetValue<int>();
                return World.objects.SelectMany(g => g.components.Cast<Object>().Prepend(g)).FirstOrDefault(o => o.GetInstanceID() == id && type.IsInstanceOfType(o));
            }
            if (type == typeof(string)) return n.GetValue<string>();
            if (type == typeof(bool)) return n.GetValue<bool>();
            if (type.IsEnum) return Enum.ToObject(type, n.GetValue<long>());
            if (type.IsArray)
            {
                var items = n.AsArray().Select(x => FromNode(x, type.GetElementType())).ToArray();
                var arr = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var x in n.AsArray()) list.Add(FromNode(x, type.GetGenericArguments()[0]));
                return list;
            }
            return Convert.ChangeType(n.GetValue<double>(), type);
        }

        public static string ToJson(object obj)
        {
            var root = new JsonObject();
            foreach (var f in Fields(obj)) root[f.Name] = ToNode(f.GetValue(obj));
            return root.ToJsonString();
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            var root = JsonNode.Parse(json).AsObject();
            foreach (var f in Fields(objectToOverwrite))
                if (root.TryGetPropertyValue(f.Name, out var n)) f.SetValue(objectToOverwrite, FromNode(n, f.FieldType));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        internal static Scene active;
        public static Scene GetActiveScene() => active;
        public static void LoadScene(string sceneName) => World.pendingScene = sceneName;
        public static void LoadScene(int sceneBuildIndex) => World.pendingScene = sceneBuildIndex;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public GameObject pointerClick { get; set; }
        internal PointerEventData() { }
    }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour { public Color color = Color.white; }
    public class Text : Graphic { public string text = ""; }
    public class Image : Graphic { public Sprite sprite; }
    public class InputField : MonoBehaviour { public string text = ""; }

    public class Slider : MonoBehaviour
    {
        float min, max = 1, current;
        public float minValue { get => min; set { min = value; this.value = current; } }
        public float maxValue { get => max; set { max = value; this.value = current; } }
        public float value { get => current; set => current = Math.Clamp(value, min, Math.Max(min, max)); }
    }

    public class Dropdown : MonoBehaviour
    {
        public class OptionData { public string text; public OptionData(string text) { this.text = text; } }
        public List<OptionData> options = new List<OptionData>();
        public int value;
        public string shownText { get; private set; }
        public void ClearOptions() { options.Clear(); value = 0; }
        public void AddOptions(List<string> texts) => options.AddRange(texts.Select(t => new OptionData(t)));
        public void RefreshShownValue() => shownText = value >= 0 && value < options.Count ? options[value].text : "";
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        /// <summary>
        /// Accepts and stores any name, whereas Unity returns false for a parameter the mixer does
        /// not expose.
        /// </summary>
        public bool SetFloat(string name, float value) { floats[name] = value; return true; }
        public bool GetFloat(string name, out float value) => floats.TryGetValue(name, out value);
    }
}

namespace UnityEngine.Rendering
{
    public class Volume : MonoBehaviour { public float weight = 1f; }
}

// The host side of the stand-in: what the editor and the player do (build scenes, register prefabs, press keys, step frames).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<string> sceneNames = new List<string>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string dataDir;

        /// <summary>Every message logged through Debug since the last reset.</summary>
        public static List<string> Log { get; } = new List<string>();
        /// <summary>Exceptions the scripts threw; with Strict, a frame that caught one rethrows it.</summary>
        public static List<Exception> Exceptions => World.errors;
        public static bool Strict { get; set; } = true;
        public static bool Echo { get; set; } = true;
        public static bool HasQuit => Application.quit;

        /// <summary>A fresh world, as on entering play mode: objects, time, input, server, settings and the game's statics.</summary>
        public static void Reset()
        {
            World.Reset();
            Input.Reset();
            Physics2D.Reset();
            PhotonNetwork.Reset();
            LayerMask.layers.Clear();
            sceneNames.Clear();
            scenes.Clear();
            Log.Clear();
            Application.quit = false;
            Application.ResetEvents();
            Random.rng = new System.Random(0);
            Screen.modes = new Resolution[0];
            Screen.fullScreenMode = FullScreenMode.FullScreenWindow;
            Screen.currentResolution = default;
            SceneManagement.SceneManager.active = default;
            if (dataDir != null && Directory.Exists(dataDir)) Directory.Delete(dataDir, true);
            dataDir = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataDir);
            Application.dataPath = dataDir;
            ResetStatics();
        }

        static List<(FieldInfo field, object value)> statics;

        /// <summary>As a domain reload does: every static field of the game's scripts goes back to its first value.</summary>
        static void ResetStatics()
        {
            if (statics == null)
            {
                var mine = typeof(Host).Assembly;
                statics = new List<(FieldInfo, object)>();
                var loaded = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).ToList();
                foreach (var name in loaded.SelectMany(a => a.GetReferencedAssemblies()).ToList())
                    if (!loaded.Any(a => a.GetName().Name == name.Name)) try { loaded.Add(Assembly.Load(name)); } catch (Exception) { }
                foreach (var asm in loaded)
                {
                    if (asm == mine || !asm.GetReferencedAssemblies().Any(a => a.Name == mine.GetName().Name)) continue;
                    if (asm.GetReferencedAssemblies().Any(a => a.Name.StartsWith("xunit"))) continue;
                    foreach (var t in asm.GetTypes().Where(t => !t.IsGenericTypeDefinition))
                    {
                        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                        foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            if (!f.IsLiteral && !f.IsInitOnly) statics.Add((f, f.GetValue(null)));
                    }
                }
            }
            foreach (var (f, v) in statics)
                f.SetValue(null, v is System.Collections.IList l && v.GetType().IsGenericType ? Activator.CreateInstance(v.GetType(), l)
                    : v is Array a ? a.Clone() : v);
        }

        /// <summary>Settings: where persistent data goes (a fresh temporary folder after each reset).</summary>
        public static string DataPath { get => Application.dataPath; set => Application.dataPath = value; }
        public static Resolution[] Resolutions { set => Screen.modes = value.ToArray(); }

        /// <summary>Registers a scene builder under its name, in build order.</summary>
        public static void AddScene(string name, Action build)
        {
            if (!sceneNames.Contains(name)) sceneNames.Add(name);
            scenes[name] = build;
        }

        /// <summary>Loads a registered scene now, as the player does at start.</summary>
        public static void Load(string name) => World.LoadNow(name);

        /// <summary>Builds objects as one scene load: their Awake runs once all of them exist.</summary>
        public static void Build(Action build) => World.Build(build);

        /// <summary>Registers a prefab, as a Resources folder would: its objects stay out of the scene until instantiated.</summary>
        public static GameObject Prefab(string name, Func<GameObject> build)
        {
            World.buildingAsset = true;
            try
            {
                var go = build();
                go.name = name;
                PhotonNetwork.prefabs[name] = go;
                return go;
            }
            finally { World.buildingAsset = false; }
        }

        public static Sprite Sprite(string name) => new Sprite { name = name };
        public static AudioClip Clip(string name, float seconds) => new AudioClip { name = name, length = seconds };

        public static void Step(float dt = 1f / 60f) => World.Step(dt);
        public static void Run(float seconds, float dt = 1f / 60f)
        {
            for (double t = 0; t < seconds - 1e-6; t += dt) World.Step(dt);
        }

        /// <summary>Press and release in the next frame.</summary>
        public static void Press(string key) { Input.pending.Add(Input.Check(key)); Input.taps.Add(key); }
        public static void Hold(string key) => Input.pending.Add(Input.Check(key));
        public static void Release(string key) { Input.held.Remove(key); Input.taps.Remove(key); }
        public static void Type(string text)
        {
            Input.pendingTyped += text;
            foreach (char ch in text.ToLowerInvariant()) if (char.IsLetterOrDigit(ch)) Press(ch.ToString());
        }

        public static void Click(GameObject target)
        {
            var e = new PointerEventData { pointerClick = target };
            foreach (var h in target.GetComponents<IPointerClickHandler>()) h.OnPointerClick(e);
        }
        public static void PointerEnter(GameObject target)
        {
            foreach (var h in target.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(new PointerEventData());
        }
        public static void PointerExit(GameObject target)
        {
            foreach (var h in target.GetComponents<IPointerExitHandler>()) h.OnPointerExit(new PointerEventData());
        }

        // ---- the server, seen from another client ----
        public static string Room => PhotonNetwork.room;

        /// <summary>Another client opens a room.</summary>
        public static void OpenRoom(string name, string nick) => PhotonNetwork.rooms[name] = new List<Player> { PhotonNetwork.NewPlayer(nick) };

        /// <summary>Another client joins the local client's room.</summary>
        public static Player Join(string nick)
        {
            var p = PhotonNetwork.NewPlayer(nick);
            PhotonNetwork.rooms[PhotonNetwork.room].Add(p);
            PhotonNetwork.Reply(cb => cb.OnPlayerEnteredRoom(p));
            return p;
        }

        /// <summary>Another client leaves the local client's room.</summary>
        public static void Leave(Player p)
        {
            PhotonNetwork.rooms[PhotonNetwork.room].Remove(p);
            PhotonNetwork.Reply(cb => cb.OnPlayerLeftRoom(p));
        }

        /// <summary>Gives an object's PhotonView to another client, so that it is not IsMine here.</summary>
        public static void OwnedByOther(GameObject go) => go.GetComponent<PhotonView>().owner = PhotonNetwork.LocalPlayer.ActorNumber + 100;
    }
}

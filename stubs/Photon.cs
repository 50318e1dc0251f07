// Stand-in for Photon PUN and its game server (Photon.Pun, Photon.Realtime): one local client and an in-process server of rooms.
using System;
using System.Collections.Generic;
using System.Linq;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Photon.Realtime
{
    public class Player
    {
        public string NickName { get; set; } = "";
        public int ActorNumber { get; internal set; }
    }
}

namespace Photon.Pun
{
    public interface IPunObservable { void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info); }
    public struct PhotonMessageInfo { }

    public class PhotonStream
    {
        readonly List<object> data;
        int read;
        public PhotonStream(bool write, object[] incomingData) { IsWriting = write; data = new List<object>(incomingData ?? new object[0]); }
        public bool IsWriting { get; }
        public void SendNext(object obj) => data.Add(obj);
        public object ReceiveNext() => data[read++];
        public object[] ToArray() => data.ToArray();
    }

    public class PhotonView : MonoBehaviour
    {
        /// <summary>The owning client's actor number; 0 is a scene object, which the local client runs.</summary>
        internal int owner;
        public bool IsMine => owner == 0 || owner == PhotonNetwork.LocalPlayer.ActorNumber;
    }

    public class MonoBehaviourPun : MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }

    public class MonoBehaviourPunCallbacks : MonoBehaviourPun
    {
        public virtual void OnConnectedToMaster() { }
        public virtual void OnJoinedLobby() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPlayerEnteredRoom(Player newPlayer) { }
        public virtual void OnPlayerLeftRoom(Player otherPlayer) { }
    }

    public static class SceneManagerHelper
    {
        public static string ActiveSceneName => SceneManager.GetActiveScene().name;
    }

    public static class PhotonNetwork
    {
        internal enum State { Disconnected, Connecting, Master, Lobby, Joining, Room }
        internal static State state;
        internal static Player LocalPlayer = new Player { ActorNumber = 1 };
        internal static string room;
        internal static readonly Dictionary<string, List<Player>> rooms = new Dictionary<string, List<Player>>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Queue<Action> replies = new Queue<Action>();
        /// <summary>What this client made with Instantiate; PUN destroys it when the client leaves the room.</summary>
        static readonly List<GameObject> made = new List<GameObject>();
        static int lastActor = 1;

        internal static void Reset()
        {
            state = State.Disconnected; room = null; rooms.Clear(); prefabs.Clear(); replies.Clear(); made.Clear();
            LocalPlayer = new Player { ActorNumber = 1 }; lastActor = 1;
        }

        static void DestroyMade()
        {
            foreach (var go in made) if (go) UnityEngine.Object.Destroy(go);
            made.Clear();
        }

        internal static Player NewPlayer(string nick) => new Player { NickName = nick, ActorNumber = ++lastActor };

        /// <summary>The server's replies reach the scripts from the frame loop, never inside the call.</summary>
        internal static void Dispatch()
        {
            int n = replies.Count;
            for (int i = 0; i < n; i++) replies.Dequeue()();
        }

        internal static void Reply(Action<MonoBehaviourPunCallbacks> callback) => replies.Enqueue(() =>
        {
            foreach (var cb in World.Scripts(true).OfType<MonoBehaviourPunCallbacks>().ToList())
                if (cb.enabled && !cb.destroyed) World.Guard(() => callback(cb));
        });

        public static string NickName { get => LocalPlayer.NickName; set => LocalPlayer.NickName = value; }

        public static bool ConnectUsingSettings()
        {
            if (state != State.Disconnected) return false;
            state = State.Connecting;
            replies.Enqueue(() => { state = State.Master; });
            Reply(cb => cb.OnConnectedToMaster());
            return true;
        }

        public static bool JoinLobby()
        {
            if (state != State.Master) return false;
            replies.Enqueue(() => { state = State.Lobby; });
            Reply(cb => cb.OnJoinedLobby());
            return true;
        }

        public static bool CreateRoom(string roomName) => Enter(roomName, true);
        public static bool JoinRoom(string roomName) => Enter(roomName, false);

        /// <summary>
        /// A null or empty name fails here and a failure only logs a warning, unlike PUN, where
        /// CreateRoom with no name lets the server choose one and a failure calls
        /// OnCreateRoomFailed or OnJoinRoomFailed.
        /// </summary>
        static bool Enter(string roomName, bool create)
        {
            if (state != State.Master && state != State.Lobby) return false;
            var back = state;
            state = State.Joining;
            replies.Enqueue(() =>
            {
                if (string.IsNullOrEmpty(roomName) || rooms.ContainsKey(roomName) == create)
                {
                    state = back;
                    Debug.LogWarning((create ? "CreateRoom failed: " : "JoinRoom failed: ") + roomName);
                    return;
                }
                if (create) rooms[roomName] = new List<Player>();
                rooms[roomName].Add(LocalPlayer);
                room = roomName;
                state = State.Room;
                Reply(cb => cb.OnJoinedRoom());
            });
            return true;
        }

        /// <summary>
        /// Only OnLeftRoom follows here, unlike PUN, which also calls OnConnectedToMaster once the
        /// client is back on the master server.
        /// </summary>
        public static bool LeaveRoom()
        {
            if (state != State.Room) return false;
            replies.Enqueue(() =>
            {
                rooms[room].Remove(LocalPlayer);
                if (rooms[room].Count == 0) rooms.Remove(room);
                DestroyMade();
                room = null;
                state = State.Master;
                Reply(cb => cb.OnLeftRoom());
            });
            return true;
        }

        /// <summary>
        /// Takes effect at once and calls no callback, unlike PUN, which disconnects asynchronously
        /// and then calls OnDisconnected.
        /// </summary>
        public static void Disconnect()
        {
            if (room != null && rooms.TryGetValue(room, out var players))
            {
                players.Remove(LocalPlayer);
                if (players.Count == 0) rooms.Remove(room);
                DestroyMade();
            }
            room = null;
            state = State.Disconnected;
        }

        /// <summary>
        /// Prefabs come only from the prefabs table, the room is not checked, group is ignored and
        /// the object exists only on this client, unlike PUN, which needs a joined room and creates
        /// the object on every client.
        /// </summary>
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0)
        {
            if (!prefabs.TryGetValue(prefabName, out var prefab))
            {
                Debug.LogError("Failed to Load \"" + prefabName + "\" . Verify the Prefab is in a Resources folder.");
                return null;
            }
            var go = World.Instantiate(prefab, position, rotation, false);
            foreach (var view in go.GetComponentsInChildren<PhotonView>()) view.owner = LocalPlayer.ActorNumber;
            made.Add(go);
            World.AwakeTree(go);
            return go;
        }

        public static void LoadLevel(string levelName) => SceneManager.LoadScene(levelName);
        public static void Destroy(GameObject targetGo) => UnityEngine.Object.Destroy(targetGo);
    }
}

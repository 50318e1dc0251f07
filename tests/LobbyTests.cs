/*
 * Exercises the multiplayer menus and room flow, with Photon PUN calls routed through the test
 * host. The tests cover connecting, saving the nickname, creating and joining rooms, spawning the
 * local player through GameManager, join and leave messages, enemy spawning by tag and enemy
 * waves. Scenes registers a four-scene chain and loads Login Manager, which is expected to end in
 * the Lobby. Game builds a GameManager whose private fields are set by reflection. Rooms looks the
 * lobby component up fresh on every use because scene loads replace it.
 */
using System.Collections.Generic;
using System.Linq;
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LobbyTests : GameTest
{
    static string Active => SceneManager.GetActiveScene().name;

    /// <summary>
    /// Sets a public or private instance field by name through reflection; GetField returns null
    /// for an unknown name, so a misspelled field makes SetValue throw.
    /// </summary>
    public static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).SetValue(target, value);

    /// <summary>The chain of scenes: MainMenu (build index 0), Login Manager, Lobby, Game.</summary>
    void Scenes(System.Action game = null)
    {
        Host.AddScene("MainMenu", () => Make.Obj("MainCamera").Add<Camera>());
        Host.AddScene("Login Manager", () => Make.Obj("Connect").Add<ConnectToServer>());
        Host.AddScene("Lobby", () => Make.Obj("Rooms").Add<CreateAndJoinRooms>(r =>
        {
            r.createInput = Make.Obj("Create").Add<InputField>();
            r.joinInput = Make.Obj("Join").Add<InputField>();
        }));
        // A null action gives an empty Game scene.
        Host.AddScene("Game", game);
        Host.Load("Login Manager");
        // 0.1 s is enough for the connect and lobby callbacks to load the Lobby scene.
        Host.Run(0.1f);
    }

    static CreateAndJoinRooms Rooms => GameObject.Find("Rooms").GetComponent<CreateAndJoinRooms>();

    [Fact]
    public void ConnectionJoinsTheLobbyThenLoadsIt()
    {
        Scenes();
        Assert.Equal("Lobby", Active);
    }

    [Fact]
    public void PlayerNameIsSavedAndComesBackOnTheNextStart()
    {
        Host.AddScene("Login Manager", () => Make.Obj("Name").Add<InputField>().gameObject.Add<PlayerNameInputField>());
        Host.Load("Login Manager");
        Host.Step();
        // Without a stored name the nickname starts empty.
        Assert.Equal("", PhotonNetwork.NickName);
        var field = GameObject.Find("Name").GetComponent<PlayerNameInputField>();
        field.SetPlayerName("Ann");
        Assert.Equal("Ann", PhotonNetwork.NickName);
        // An empty name is rejected with a log message instead of being stored.
        field.SetPlayerName("");
        Assert.Contains("Player Name is null or empty", Host.Log);
        // Clearing the live nickname before reloading shows that the name comes back from storage.
        PhotonNetwork.NickName = "";
        Host.Load("Login Manager");
        Host.Step();
        Assert.Equal("Ann", PhotonNetwork.NickName);
        Assert.Equal("Ann", GameObject.Find("Name").GetComponent<InputField>().text);
    }

    [Fact]
    public void RoomsAreCreatedOrJoinedAndEitherWayTheGameLoads()
    {
        Scenes();
        // A room named taken already exists, opened by another player.
        Host.OpenRoom("taken", "Bob");
        Rooms.createInput.text = "taken";
        // Creating a room with a name in use and joining one that does not exist both fail and
        // leave the client in the Lobby with no room.
        Rooms.CreateRoom();
        Rooms.joinInput.text = "missing";
        Rooms.JoinRoom();
        Host.Run(0.1f);
        Assert.Equal(("Lobby", null), (Active, Host.Room));
        // Joining the same unknown name again still fails; only joining the existing room loads
        // Game.
        Rooms.JoinRoom();
        Host.Run(0.1f);
        Rooms.joinInput.text = "taken";
        Rooms.JoinRoom();
        Host.Run(0.1f);
        Assert.Equal(("Game", "taken"), (Active, Host.Room));

        Host.Load("Lobby");
        // After leaving, creating a new room also loads Game.
        PhotonNetwork.LeaveRoom();
        Host.Run(0.1f);
        Rooms.createInput.text = "mine";
        Rooms.CreateRoom();
        Host.Run(0.1f);
        Assert.Equal(("Game", "mine"), (Active, Host.Room));
    }

    /// <summary>
    /// Registers a Player prefab with a PhotonView, MPlayerManager and MCameraFollow so
    /// PhotonNetwork.Instantiate can spawn it by name.
    /// </summary>
    public static GameObject PlayerPrefab() => Host.Prefab("Player", () =>
    {
        var p = new GameObject { tag = "Player" };
        p.AddComponent<PhotonView>();
        p.AddComponent<MPlayerManager>();
        p.AddComponent<MCameraFollow>();
        return p;
    });

    GameManager Game(GameObject prefab, int maxLines = 1, float delay = 1)
    {
        // Spawn point at (3, 4) and empty enemy lists, so only the player is spawned.
        var gm = Make.Obj("GM").Add<GameManager>(g => { g.playerPrefab = prefab; g.spawnPoint = Make.Obj("Spawn", 3, 4); g.enemyType = new List<GameObject>(); g.enemyTypeIndex = new List<int>(); });
        Set(gm, "feedbackText", Make.Obj("Feedback").Add<Text>());
        Set(gm, "fbMaxLines", maxLines);
        Set(gm, "delayTime", delay);
        Make.Obj("MainCamera", 0, 0).Add<Camera>();
        return gm;
    }

    [Fact]
    public void GameRoomSpawnsTheLocalPlayerOnceAndLogsOthers()
    {
        var prefab = PlayerPrefab();
        Scenes(() => Game(prefab));
        Rooms.createInput.text = "room";
        Rooms.CreateRoom();
        Host.Run(0.1f);
        var me = MPlayerManager.LocalPlayerInstance;
        // The local player spawns at the spawn point, owns its view, and the camera is moved to
        // it.
        Assert.True(new Vector3(3, 4) == me.transform.position);
        Assert.True(me.GetComponent<PhotonView>().IsMine);
        Assert.True(new Vector3(3, 4) == Camera.main.transform.position);
        var ann = Host.Join("Ann");
        var bob = Host.Join("Bob");
        Host.Join("Cid");
        Host.Leave(ann);
        Host.Step();
        var text = GameObject.Find("Feedback").GetComponent<Text>();
        // With fbMaxLines 1, the earlier joins are dropped and only the last join and the leave
        // remain; carriage returns are stripped so the check does not depend on line endings.
        Assert.Equal("\n<Color=Blue>Cid</Color> joined us!\n<Color=Yellow>Ann</Color> has left.", text.text.Replace("\r", ""));
        Host.Run(1.1f);
        // About 1 s after the messages, matching delayTime, the feedback text is cleared.
        Assert.Equal("", text.text);

        // Loading Game again while in it must not spawn a second player, and the load is logged as
        // ignored.
        PhotonNetwork.LoadLevel("Game");
        Host.Run(0.1f);
        Assert.Single(GameObject.FindGameObjectsWithTag("Player"));
        Assert.Contains("Ignoring scene (Game) load", Host.Log);
        // LeaveRoom returns to MainMenu, leaves the room and destroys the local player, which
        // Unity's bool conversion then reports as false.
        GameManager.Instance.LeaveRoom();
        Host.Run(0.1f);
        Assert.Equal(("MainMenu", null), (Active, Host.Room));
        Assert.False(me);
    }

    [Fact]
    public void GameRoomReportsAMissingPrefabAndDisconnectsOnQuit()
    {
        GameObject spawner = null;
        var prefab = PlayerPrefab();
        // GameManager gets no prefab and reports the unset playerPrefab, while MSpawnPlayer spawns
        // the player at its own position (7, 1).
        Host.Build(() => { Game(null); spawner = Make.Obj("Spawner", 7, 1); spawner.Add<MSpawnPlayer>(s => s.playerPrefab = prefab); });
        PhotonNetwork.ConnectUsingSettings();
        Host.Run(0.1f);
        Assert.Contains(Host.Log, l => l.Contains("Missing</a></Color> playerPrefab"));
        Assert.True(new Vector3(7, 1) == MPlayerManager.LocalPlayerInstance.transform.position);
        PhotonNetwork.CreateRoom("room");
        Host.Run(0.1f);
        // Quitting leaves the room at once, and the player object is gone by the next frame.
        Application.Quit();
        Assert.Null(Host.Room);
        Host.Step();
        Assert.False(MPlayerManager.LocalPlayerInstance);
    }

    [Fact]
    public void GameManagerSpawnsEachEnemyTypeAtItsPoints()
    {
        var slime = Host.Prefab("Slime", () => new GameObject { tag = "Slime" });
        Host.Build(() =>
        {
            var gm = Game(PlayerPrefab());
            // The two lists pair up by position: the Slime prefab goes to points tagged
            // EnemySpawnType2, the null entry for type 3 spawns nothing at x 9, and exactly one
            // playerPrefab error is expected.
            gm.enemyType = new List<GameObject> { slime, null };
            gm.enemyTypeIndex = new List<int> { 2, 3 };
            Make.Obj("EnemySpawnType2", 1, 0);
            Make.Obj("EnemySpawnType2", 5, 0);
            Make.Obj("EnemySpawnType3", 9, 0);
        });
        Host.Step();
        Assert.Equal(new[] { 1f, 5f }, GameObject.FindGameObjectsWithTag("Slime").Select(s => s.transform.position.x));
        Assert.Single(Host.Log, l => l.Contains("Missing</a></Color> playerPrefab"));
    }

    [Fact]
    public void WavesPauseThenSpawnMoreEachRound()
    {
        // WaveGame loads enemies by the resource name EnnemiType1, spelled as here, while the
        // spawned objects carry the tag EnemyType1.
        Host.Prefab("EnnemiType1", () => new GameObject { tag = "EnemyType1" });
        WaveGame waves = null;
        Text wave = null, count = null;
        Host.Build(() =>
        {
            Make.Obj("EnemySpawnType1", 1, 0);
            // Besides the tagged spawn point at 1, an extra spawner at 9 is added straight to
            // spawners.
            waves = Make.Obj("Waves").Add<WaveGame>(w => w.spawners.Add(Make.Obj("Extra", 9, 0).transform));
            waves.gameObject.Add<PhotonView>();
            Set(waves, "nbWaveText", wave = Make.Obj("Wave").Add<Text>());
            Set(waves, "nbEnemiesText", count = Make.Obj("Count").Add<Text>());
            Set(waves, "pauseTime", 1f);
            Set(waves, "nbEnemiesPerSpawns", 1u);
        });
        // During the 1 s pause the count shows the pause label; then wave 1 starts and one enemy
        // per spawn appears.
        Host.Step();
        Assert.Equal("Enemies [0] --Pause Time", count.text);
        Host.Run(1.05f);
        Assert.Equal("Wave 1", wave.text);
        Host.Run(0.05f);
        Assert.Equal("Enemies [1]", count.text);
        Host.Run(2.1f);
        // Destroying the enemies does not end the wave at once: after 1.1 s it is still wave 1.
        foreach (var e in GameObject.FindGameObjectsWithTag("EnemyType1")) Object.Destroy(e);
        Host.Run(1.1f);
        Assert.Equal("Wave 1", wave.text);
        Host.Run(3);
        // A later spawn uses both spawners, the extra one at 9 first.
        Assert.Equal(new[] { 9f, 1f }, GameObject.FindGameObjectsWithTag("EnemyType1").Select(e => e.transform.position.x));
        foreach (var e in GameObject.FindGameObjectsWithTag("EnemyType1")) Object.Destroy(e);
        // Once another client owns the view, the wave number still advances to 2 but no enemies
        // are spawned locally.
        Host.OwnedByOther(waves.gameObject);
        Host.Run(2.8f);
        Assert.Equal("Wave 2", wave.text);
        Assert.Empty(GameObject.FindGameObjectsWithTag("EnemyType1"));

        // The stream carries two uint values, here 2 and 3; the first becomes nbWaves on the
        // reading copy.
        var send = new PhotonStream(true, null);
        waves.OnPhotonSerializeView(send, default);
        var copy = new GameObject().AddComponent<WaveGame>();
        copy.OnPhotonSerializeView(new PhotonStream(false, send.ToArray()), default);
        Assert.Equal(2u, copy.nbWaves);
        Assert.Equal(new object[] { 2u, 3u }, send.ToArray());
    }
}

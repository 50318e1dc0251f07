/*
 * Runs endless enemy waves: each frame it counts tagged enemies, and once none are left it waits
 * pauseTime, raises the wave number and per-spawner count, then spawns enemies at every spawner.
 * waveInAir keeps a single wave coroutine running at a time, and the wave counters are sent from
 * the owner to the other clients.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using Photon.Pun;

public class WaveGame : MonoBehaviourPunCallbacks, IPunObservable
{
    [Tooltip("The list of spawners in game. Add only other type than Type1.")]
    public System.Collections.Generic.List<Transform> spawners = new System.Collections.Generic.List<Transform>();
    [Tooltip("Pause Time in second")]
    [SerializeField][Min(0.5f)] private float pauseTime = 5.0f;
    [Tooltip("Number of enemies spawn per spawners at the first wave. This number increase by waves.")]
    [SerializeField][Min(1)] private uint nbEnemiesPerSpawns = 2;
    [Tooltip("The number taht will increase the numbers of enemies per spawners.")]
    [SerializeField][Min(1)] private uint incNumber = 1;
    public static WaveGame instance;
    private bool waveInAir;

    [Tooltip("The text mesh of the waves display.")]
    [SerializeField]
    Text nbWaveText = null;

    [Tooltip("The text number of enemies remaining.")]
    [SerializeField]
    Text nbEnemiesText = null;

    [Tooltip("The list of enemies instancied in the game.")]
    [SerializeField]
    private GameObject[] enemies;

    /// <summary>
    /// Starts at 0, so the first spawned wave is shown as Wave 1.
    /// </summary>
    public uint nbWaves { get; private set; } = 0;
    
    void Start()
    {
        // Spawners tagged in the scene are appended to those already set in the inspector.
        foreach (GameObject spawn in GameObject.FindGameObjectsWithTag("EnemySpawnType1"))
        {
            spawners.Add(spawn.transform);
        }
        this.waveInAir = true;
        instance = this;
    }

    void Update()
    {
        enemies = GameObject.FindGameObjectsWithTag("EnemyType1");

        if (!IsStillEnemies() && this.waveInAir)
        {
            nbEnemiesText.text = "Enemies [" + 0 + "] --Pause Time";
            // Cleared before the coroutine starts so the empty enemy count on the following frames
            // cannot start a second wave; StartNewWave sets it back once spawning ends.
            this.waveInAir = false;
            StartCoroutine(StartNewWave());
        }
        Debug.Log("Wave: " + nbWaves);
        Debug.Log("Enemies remaining: " + enemies.Length);
        // The label is rewritten every frame, so it shows the pause text whenever no enemy is
        // left, including while a wave is still spawning its first enemy.
        if (!IsStillEnemies())
        {
            nbEnemiesText.text = "Enemies [" + 0 + "] --Pause Time";
        }
        else
        {
            nbEnemiesText.text = "Enemies [" + enemies.Length + "]";
        }
    }

#region IPunObservable implementation
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if(stream.IsWriting)
        {
            stream.SendNext(nbWaves);
            stream.SendNext(nbEnemiesPerSpawns);
        }
        else
        {
            // Receivers read the values in the same order the writer sent them.
            this.nbWaves = (uint)stream.ReceiveNext();
            this.nbEnemiesPerSpawns = (uint)stream.ReceiveNext();
        }
    }
#endregion

    IEnumerator StartNewWave()
    {
        yield return new WaitForSeconds(pauseTime);
        this.nbWaves++;
        // Each wave adds incNumber; with the defaults 2 and 1, wave 1 spawns 3 per spawner.
        this.nbEnemiesPerSpawns += incNumber;
        nbWaveText.text = "Wave " + nbWaves;
        // The next wave can only start once this one has finished spawning.
        yield return StartCoroutine(SpawnEnemies(nbEnemiesPerSpawns));
        this.waveInAir = true;
    }

    IEnumerator SpawnEnemies(uint numberPerSpawns)
    {
        for (uint i = 0; i < nbEnemiesPerSpawns; i++)
        {
            foreach(Transform s in spawners)
            {
                // Only the owner of this wave loop, the master client, spawns for the room.
                if (photonView.IsMine)
                    PhotonNetwork.Instantiate("EnnemiType1", s.position, Quaternion.identity);
                // The 2 s wait follows each spawner even on clients that do not spawn, so 3 per
                // spawner with 2 spawners takes 12 s.
                yield return new WaitForSeconds(2);
            }
        }
    }

    bool IsStillEnemies()
    {
        if (enemies.Length == 0)
        { // clear all enemies
            return false;
        }
        return true;
    }
}

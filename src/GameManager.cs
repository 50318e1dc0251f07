using System.Collections;
using System.Collections.Generic;
using System;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Photon.Realtime;


/// <summary>
/// Spawns the local player on entering the scene and shows a join/leave log where lines expire
/// after delayTime.
/// </summary>
public class GameManager : MonoBehaviourPunCallbacks
{
    [Header("Logs Panel")]
    [Tooltip("The Ui Text to inform the user about the connection progress")]
    [SerializeField]
    private Text feedbackText;
    [Tooltip("The maximum number of line the text conteiner can have.")]
    [SerializeField]
    private int fbMaxLines = 5;
    [Tooltip("The time delay in seconds the log appear in the feeback box")]
    [SerializeField]
    private float delayTime = 10;
    private string feedbackStr = "";
    private Queue<string> conteiner;



    [Header("Instantiation")]
    [Tooltip("Instantiate a Hero for the player")]
    public GameObject playerPrefab;
    [Tooltip("Instantiate Enemies Types")]
    public List<GameObject> enemyType;
    [Tooltip("Index Type of the enemy in order")]
    public List<int> enemyTypeIndex;
    [Tooltip("Players default spawn for instanciation")]
    public GameObject spawnPoint;
    /// <summary>
    /// Set in Start, so any Awake that reads it sees null.
    /// </summary>
    [HideInInspector] public static GameManager Instance = null;

    private List<Vector2> enemiesSpawnPoints;
    private List<(GameObject, int)> enemyTypeTuples;
    
    void Awake()
    {
        conteiner = new Queue<string>();
        enemiesSpawnPoints = new List<Vector2>();
        // Pairs the two inspector lists by position, so enemyTypeIndex[i] is the spawn tag number
        // for enemyType[i].
        enemyTypeTuples = CreateTupleList();
    }

    void Start()
    {
        Instance = this;
        InstantiatePlayer();
        InstantiateEnemies();
    }
    public override void OnLeftRoom()
    {
        // Build index 0 is loaded once leaving the room completes.
        SceneManager.LoadScene(0);
    }

    public override void OnPlayerEnteredRoom(Player newPlayer)
    {
        AddLog("<Color=Blue>" + newPlayer.NickName + "</Color> joined us!");
        Debug.Log("<Color=Blue>" + newPlayer.NickName + "</Color> joined us!");
    }

    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        AddLog("<Color=Yellow>" + otherPlayer.NickName + "</Color> has left.");
        Debug.Log("<Color=Yellow>" + otherPlayer.NickName + "</Color> has left.");
    }

    

    #region Public Methods
    public void LeaveRoom()
    {
        PhotonNetwork.LeaveRoom();
    }

    public void AddLog(string newLine)
    {
        // The check runs before enqueueing, so the panel holds up to fbMaxLines + 1 lines. With 5,
        // the sixth is kept and the seventh drops the oldest.
        if (conteiner.Count > fbMaxLines)
        {
            conteiner.Dequeue();
        }
        conteiner.Enqueue(newLine);
        LogFeedbackUpdate();
        // Each line starts its own timer, and every timer removes whatever line is oldest when it
        // fires.
        StartCoroutine(RemoveInTime());
    }

    IEnumerator RemoveInTime()
    {
        yield return new WaitForSeconds(delayTime);
        // Lines already dropped by the cap leave timers with nothing of their own to remove.
        if (conteiner.Count > 0)
        {
            conteiner.Dequeue();
        }
        LogFeedbackUpdate();
    }
    #endregion

    #region Update Panel
    public void LogFeedbackUpdate()
    {
        if (feedbackText == null)
        {
            return;
        }

        feedbackStr = "";

        foreach (var line in conteiner)
        {
            // A newline goes before each line, so the text starts with an empty line.
            feedbackStr += Environment.NewLine + line;
        }
        feedbackText.text = feedbackStr;
    }
    #endregion

    #region Spawn Methods
    /// <summary>
    /// Spawn a new Player
    /// </summary>
    void InstantiatePlayer()
    {
        // We're in a room. Spawn a character for the local player. It gets synced by using PhotonNetwork.Instantiate
        if (playerPrefab == null)
        { // #Tip Never assume public properties of Components are filled up properly, always check and inform the developer of it.

            Debug.LogError("<Color=Red><a>Missing</a></Color> playerPrefab Reference. Please set it up in GameObject 'Game Manager'", this);
        }
        else
        {
            // Skips spawning when a local player already exists, so reloading the scene does not
            // add a second one.
            if (MPlayerManager.LocalPlayerInstance == null)
            {
                Debug.LogFormat("Instantiating LocalPlayer from {0}", SceneManagerHelper.ActiveSceneName);
                // we're in a room. spawn a character for the local player. it gets synced by using PhotonNetwork.Instantiate
                PhotonNetwork.Instantiate(this.playerPrefab.name, (Vector2)spawnPoint.transform.position, Quaternion.identity, 0);
            }
            else
            {
                Debug.LogFormat("Ignoring scene ({0}) load", SceneManagerHelper.ActiveSceneName);
            }
        }
    }

    /// <summary>
    /// Spawn enemies
    /// </summary>
    void InstantiateEnemies()
    {
        foreach (var type in enemyTypeTuples)
        {
            // Cleared for each type so it spawns only at points tagged for that type.
            enemiesSpawnPoints.Clear();
            FindAllEnemiesSpawnsByType(type.Item2);

            foreach (var spot in enemiesSpawnPoints)
            {
                // Checked per spot, so a missing prefab logs once for every spawn point of its
                // type.
                if (type.Item1 == null)
                {
                    Debug.LogError("<Color=Red><a>Missing</a></Color> playerPrefab Reference. Please set it up in GameObject 'Game Manager'", this);
                    continue;
                }
                else
                {
                    Debug.LogFormat("We are Instantiating Enemies from {0}", SceneManagerHelper.ActiveSceneName);
                    // PUN loads the prefab by name, so it must be in a Resources folder.
                    PhotonNetwork.Instantiate(type.Item1.name, spot, Quaternion.identity, 0);
                }
            }
        }
    }

    /// <summary>
    /// Create a tuple list from 2 lists to keep the type of each enemies prefab correspond to his index
    /// </summary>
    /// <returns>A list of (enemy type, enemy index) </returns>
    List<(GameObject, int)> CreateTupleList()
    {
        List<(GameObject, int)> newList = new List<(GameObject, int)>();

        // If enemyTypeIndex is shorter, the exception ends the loop and the pairs built so far are
        // kept. Extra indexes are ignored.
        try
        {
            for (int i = 0; i < enemyType.Count; i++)
            {
                newList.Add((enemyType[i], enemyTypeIndex[i]));
            }
        }
        catch (System.ArgumentOutOfRangeException ex)
        {
            Debug.LogException(ex, this);
        }
        return newList;
    }

    /// <summary>
    /// Find spawn points by Tag (Type), and put all the game objects positions in "enemiesSpawnPoints" list
    /// </summary>
    /// <param name="tagIndex"> the index from the tag</param>
    void FindAllEnemiesSpawnsByType(int tagIndex)
    {
        // Index 2 looks for "EnemySpawnType2". The tag must be defined in the project, or the
        // lookup throws.
        string tag = "EnemySpawnType" + tagIndex;
        GameObject[] spawnPts = GameObject.FindGameObjectsWithTag(tag);

        foreach (var s in spawnPts)
        {
            enemiesSpawnPoints.Add(s.transform.position);
        }
    }

    #endregion


    #region MonoBehaviour CallBacks
    void OnApplicationQuit()
    {
        // Disconnects explicitly when the application quits.
        PhotonNetwork.Disconnect();
    }
    #endregion
}

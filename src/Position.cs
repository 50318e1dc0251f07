/*
 * This keeps the player's position ready for saving. Awake reads the Player's x and y into
 * player_x and player_y and registers the first instance as the static instance. Start and every
 * Update rebuild the static pos from those two fields, and Update also refreshes scene with the
 * active scene name. PlayerSpawn reads both values when restoring.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Photon.Pun;

public class Position : MonoBehaviour
{
    public string scene;

    [Tooltip("The position of the Spawn point")]
    [SerializeField] private static Transform playerSpawn;
    [Tooltip("The position of the player")]
    [SerializeField] private static Transform player;
    [Tooltip("The saved position of the PlayerSpawn")] public static Vector3 pos;

    [Tooltip("The x position of the PlayerSpawn")] public float player_x;
    [Tooltip("The y position of the PlayerSpawn")] public float player_y;

    [Tooltip("All the others variable in Position, it's also what will be saved")]public static Position instance;
    void Awake()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        playerSpawn = GameObject.FindGameObjectWithTag("PlayerSpawn").transform;
        player_x = player.position.x;
        player_y = player.position.y;

        // A second Position still overwrites the static player and spawn transforms above before
        // this check, but it does not replace instance.
        if (instance != null)
        {
            Debug.LogWarning("Il y a plus d'une instance de position dans la scène");
            return;
        }
        instance = this;

    }
    void Start()
    {
        // The two-argument Vector3 constructor leaves z at 0.
        pos = new Vector3(player_x, player_y);
    }

    void Update()
    {
        scene=SceneManager.GetActiveScene().name;
        pos = new Vector3(player_x, player_y);
    }
}

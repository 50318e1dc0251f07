/*
 * Teleports the player to the object tagged Portal0 when they stand in this trigger and press E.
 * It fades the screen and holds the player still for about 1.6 s; it never loads another scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class portal : MonoBehaviour
{ 
    /// <summary>
    /// These static references are shared by every portal, and each Awake resets them.
    /// </summary>
    static Animator fadeSystem;
    static GameObject portail;
    static PlayerMovement player;
    [SerializeField] public bool isOnPortal;
    static Text interact;

    public void Awake()
    {
        fadeSystem = GameObject.FindGameObjectWithTag("FadeSystem").GetComponent<Animator>();
        interact = GameObject.FindGameObjectWithTag("InteractUI").GetComponent<Text>();
        portail = GameObject.FindGameObjectWithTag("Portal0");
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerMovement>();
    }

    void Update()
    {
        if (isOnPortal && Input.GetKeyDown(KeyCode.E))
        {
            player.horizontalMovement = 0;
            StartCoroutine(loadNextScene());
            // Clearing isOnPortal stops further E presses from starting a second teleport until
            // the player enters a trigger again.
            isOnPortal = false;
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player"))// CompareTag for compare the tag, here the tag player
        {
            interact.enabled = true;
            isOnPortal = true;
        }
    }

    void OnTriggerExit2D(Collider2D col) 
    {
        // Runs for any collider that leaves, not only the player.
        interact.enabled = false;
        isOnPortal = false;
    }
    public IEnumerator loadNextScene()// IEnumerator for perform actions with time delay (here is the updating action)
    {
        fadeSystem.SetTrigger("FadeIn");
        player.immobilize = true;
        yield return new WaitForSeconds(0.1f);
        // PlayerMovement stays disabled from 0.1 s to 1.6 s, which spans the position change at
        // 0.6 s.
        player.enabled = false;
        yield return new WaitForSeconds(0.5f);
        player.transform.position = portail.transform.position;
        yield return new WaitForSeconds(1f);
        player.enabled = true;
        player.immobilize = false;
    }
}

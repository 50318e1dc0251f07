/*
 * Teleports the local player to the Portal-tagged object when they stand in this trigger and press
 * E. The interact text shows while they are in range. The coroutine fades the screen, halts the
 * player, moves them, then restores control. The static fields are shared by every MPortal, so the
 * last Awake to run sets them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;

public class MPortal : MonoBehaviour
{
    private static Animator fadeSystem;
    private static GameObject portail;
    private static MPlayerMovement player;

    [SerializeField]
    public bool isOnPortal;
    private static Text interact;

    
    public void Awake()
    {
        fadeSystem = GameObject.FindGameObjectWithTag("FadeSystem").GetComponent<Animator>();
        interact = GameObject.FindGameObjectWithTag("InteractUI").GetComponent<Text>();
        portail = GameObject.FindGameObjectWithTag("Portal");
    }

    void Update()
    {
        player = MPlayerManager.LocalPlayerInstance.GetComponent<MPlayerMovement>();
        if (isOnPortal && Input.GetKeyDown(KeyCode.E))
        {
            player.horizontalMovement = 0;
            StartCoroutine(loadNextScene());
            // Cleared at once, so further E presses start no second coroutine until the player
            // enters the trigger again.
            isOnPortal = false;
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player") && col.GetComponent<PhotonView>().IsMine)
        {
            interact.enabled = true;
            isOnPortal = true;
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if (col.CompareTag("Player") && col.GetComponent<PhotonView>().IsMine)
        {
            interact.enabled = false;
            isOnPortal = false;
        }
    }

    public IEnumerator loadNextScene()
    {
        fadeSystem.SetTrigger("FadeIn");
        // Movement is disabled 0.1 s after the fade starts, the player is moved at 0.6 s, and
        // control returns at 1.6 s.
        player.immobilize = true;
        yield return new WaitForSeconds(0.1f);
        player.enabled = false;
        yield return new WaitForSeconds(0.5f);
        player.transform.position = portail.transform.position;
        yield return new WaitForSeconds(1f);
        player.enabled = true;
        player.immobilize = false;
    }
}

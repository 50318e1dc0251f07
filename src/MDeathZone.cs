/*
 * Handles the local player falling into this trigger zone. It fades the screen, freezes movement,
 * applies fallDamage through TakeTrueDamage and moves the player to the PlayerSpawn-tagged object,
 * then restores movement. The health and movement components are fetched from the local player
 * every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;

public class MDeathZone : MonoBehaviourPunCallbacks
{
    MPlayerHealth playHealth;
    MPlayerMovement move;
    public int fallDamage;
    Transform playerSpawn;
    Animator fadeSystem;

    void Awake()
    {
        playerSpawn = GameObject.FindGameObjectWithTag("PlayerSpawn").transform;
        fadeSystem = GameObject.FindGameObjectWithTag("FadeSystem").GetComponent<Animator>();
    }

    void Update()
    {
        playHealth = MPlayerManager.LocalPlayerInstance.GetComponent<MPlayerHealth>();
        move = MPlayerManager.LocalPlayerInstance.GetComponent<MPlayerMovement>();
    }
    void OnTriggerEnter2D(Collider2D col)
    {

        // Only the locally owned player is handled, so each client moves just its own character.
        if (col.CompareTag("Player") && col.GetComponent<PhotonView>().IsMine)
        {
            StartCoroutine(ReplacePlayer(col));
        }
    }

    IEnumerator ReplacePlayer(Collider2D col)
    {
        fadeSystem.SetTrigger("FadeIn");
        move.enabled = false;
        yield return new WaitForSeconds(0.5f);
        playHealth.TakeTrueDamage(fallDamage);
        col.transform.position = playerSpawn.position;
        yield return new WaitForSeconds(1f);
        move.enabled = true;
    }
}

/*
 * Lets the local player climb ladders. Entering a trigger shows the interact text, pressing E sets
 * isClimbing and turns every Ladder-tagged BoxCollider2D into a trigger so the player can pass
 * through, and leaving undoes all three. The collider list and text are static and shared by every
 * MLadder, and each Awake rebuilds them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;

public class MLadder : MonoBehaviour
{
    private bool isInRange;
    private static MPlayerMovement playerMovement;
    private static List<BoxCollider2D> collider;
    private static Text interact;

    void Awake()
    {
        GameObject[] ladders = GameObject.FindGameObjectsWithTag("Ladder");
        interact = GameObject.FindGameObjectWithTag("InteractUI").GetComponent<Text>();
        collider = new List<BoxCollider2D>();
        foreach (GameObject ladder in ladders)
            collider.Add(ladder.GetComponent<BoxCollider2D>());
    }
    
    void Update()
    {
        playerMovement = MPlayerManager.LocalPlayerInstance.GetComponent<MPlayerMovement>();
        if (isInRange && Input.GetKeyDown(KeyCode.E))
        {
            playerMovement.isClimbing = true;
            // Every ladder switches together, not only this one, because the list holds all of
            // them.
            foreach (BoxCollider2D box in collider)
                box.isTrigger = true;
            interact.enabled = false;
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player") && col.GetComponent<PhotonView>().IsMine)
        {
            interact.enabled = true;
            isInRange = true;
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if (col.CompareTag("Player") && col.GetComponent<PhotonView>().IsMine)
        {
            isInRange = false;
            playerMovement.isClimbing = false;
            foreach (BoxCollider2D box in collider)
                box.isTrigger = false;
            interact.enabled = false;
        }
    }
}

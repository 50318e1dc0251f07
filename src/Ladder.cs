/*
 * Lets the player climb ladders. Entering a ladder trigger shows the interact prompt. Pressing E
 * starts climbing and turns every ladder collider into a trigger so the player passes through, and
 * leaving restores solid colliders and stops climbing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Ladder : MonoBehaviour
{
    private bool isInRange;
    /// <summary>
    /// Static fields are shared by all ladders; each Awake finds them again and rebuilds the list
    /// from every object tagged Ladder.
    /// </summary>
    private static PlayerMovement playerMovement;
    private static List<BoxCollider2D> collider;
    private static Text interact;

    void Awake()
    {
        GameObject[] ladders = GameObject.FindGameObjectsWithTag("Ladder");
        playerMovement = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerMovement>();
        interact = GameObject.FindGameObjectWithTag("InteractUI").GetComponent<Text>();
        collider = new List<BoxCollider2D>();
        foreach (GameObject ladder in ladders)
        {
            collider.Add(ladder.GetComponent<BoxCollider2D>());
        }
    }

    void Update()
    {
        // isInRange belongs to each instance, so only the ladder the player touches reacts to E.
        if (isInRange && (Input.GetKeyDown(KeyCode.E)))
        {
            playerMovement.isClimbing = true;
            foreach (BoxCollider2D box in collider)
            {
                box.isTrigger = true;
            }

            interact.enabled = false;
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if(col.CompareTag("Player"))
        {
            interact.enabled = true;
            isInRange = true;
        }
        
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            isInRange = false;

            playerMovement.isClimbing = false;
            foreach (BoxCollider2D box in collider)
            {
                box.isTrigger = false;
            }

            interact.enabled = false;
        }
    }
}

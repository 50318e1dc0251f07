/*
 * A pressure switch reacts to Players and Enemies. Entering the trigger sets isActivated and hides
 * the first sprite found under the parent. Leaving it starts a countdown of trapDuration seconds,
 * after which the switch resets. Spear reads isActivated every frame to run its trap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Interrupteur : MonoBehaviour
{
    public SpriteRenderer[] button;

    public float trapDuration;

    public bool isActivated;

    public GameObject parent;

    private void Awake()
    {
        parent = transform.parent.gameObject;

        // GetComponentsInChildren also searches the parent object itself, so button[0] is the
        // first renderer in that search order.
        button = parent.GetComponentsInChildren<SpriteRenderer>();
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (!col.transform.CompareTag("Player") && !col.transform.CompareTag("Enemy")) { return; }

        // Stepping back on cancels a countdown that is still running.
        StopAllCoroutines();
        isActivated = true;
        button[0].enabled = false;
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (!other.transform.CompareTag("Player") && !other.transform.CompareTag("Enemy")) { return; }

        // Each exit starts its own countdown, and any re-entry stops all of them.
        StartCoroutine(Wait());
    }

    IEnumerator Wait()
    {
        yield return new WaitForSeconds(trapDuration);
        isActivated = false;
        button[0].enabled = true;
    }
}

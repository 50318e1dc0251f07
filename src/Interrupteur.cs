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

        // Holds every SpriteRenderer under the parent; button[0] is the first in hierarchy order
        // and must be the plate sprite.
        button = parent.GetComponentsInChildren<SpriteRenderer>();
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (!col.transform.CompareTag("Player") && !col.transform.CompareTag("Enemy")) { return; }

        isActivated = true;
        button[0].enabled = false;
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        // Any collider leaving starts a countdown, even if something is still standing on the
        // switch.
        StartCoroutine(Wait());
    }

    IEnumerator Wait()
    {
        yield return new WaitForSeconds(trapDuration);
        isActivated = false;
        button[0].enabled = true;
    }
}

/*
 * Disables its box collider on touching anything not tagged Player.
 */
using UnityEngine;

public class W2 : MonoBehaviour
{
    private void OnCollisionEnter2D(Collision2D col)
    {
        if (!col.collider.CompareTag("Player"))
        {
            GetComponent<BoxCollider2D>().enabled = false;
        }
    }
}

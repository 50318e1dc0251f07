/*
 * Disables its circle collider on touching anything not tagged Player.
 */
using UnityEngine;

public class W5 : MonoBehaviour
{
    private void OnCollisionEnter2D(Collision2D col)
    {
        if (!col.collider.CompareTag("Player"))
        {
            GetComponent<CircleCollider2D>().enabled = false;
        }
    }
}

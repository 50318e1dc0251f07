/*
 * Deals the player 2 through TakeTrueDamage on entering this trigger, keeps them immobile each
 * physics step they stay inside, and frees them on exit.
 */
using UnityEngine;


public class Trigger : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            PlayerHealth.instance.TakeTrueDamage(2);
        }
    }
    void OnTriggerStay2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            PlayerMovement.instance.immobilize = true;
        }
    }
    void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            PlayerMovement.instance.immobilize = false;
        }
    }
}

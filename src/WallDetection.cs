/*
 * Sets the shared static pass while a Player-tagged collider is inside this trigger and clears it
 * on exit.
 */
using UnityEngine;


public class WallDetection : MonoBehaviour
{
    public static bool pass;
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            pass = true;
        }
    }
    void OnTriggerExit2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            pass = false;
        }
    }
}

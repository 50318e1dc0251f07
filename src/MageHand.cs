/*
 * Adds 2 to the mage boss's shared hp on any collision except with objects tagged MageBoss,
 * MageZone, MageBounce or Wall.
 */
using UnityEngine;

public class MageHand : MonoBehaviour
{
    void OnCollisionEnter2D(Collision2D col)
    {
        if (!col.collider.CompareTag("MageBoss") && !col.collider.CompareTag("MageZone") && !col.collider.CompareTag("MageBounce") && !col.collider.CompareTag("Wall"))
        {
            MageBoss.hp+=2;
        }
    }
}
